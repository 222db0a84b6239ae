/*
 * Holds GateControl components and forwards start-up and forced removal to each non-null entry.
 */
using UnityEngine;

public class GateList: MonoBehaviour
{
	// Start gates
	public GateControl[] gateList;
	public void StartUp()
	{
		for( int i=0; i<gateList.Length; i++ )
		{
			if( gateList[i] != null )
			{
				gateList[i].StartUp();
			}
		}
	}

	// Destroy all
	public void KillAll()
	{
		if( gateList != null )
		{
			for( int i=0; i<gateList.Length; i++ )
			{
				if( gateList[i] != null )
				{
					gateList[i].ForceKill();
				}
			}
		}
	}
}
