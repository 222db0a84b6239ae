/*
 * Scatters random prefabs from objectList over a jittered grid on the active terrain, once, on the
 * first Update after MainVars.started becomes true. Points falling inside the empty rectangle are
 * skipped. Each placed object is parented to this transform and set at the sampled terrain height.
 */
using UnityEngine;

public class CreateObjects : MonoBehaviour
{
	public GameObject[] objectList;

	public float minX;

	public float maxX;

	public float minZ;

	public float maxZ;

	public float minEmptyX;

	public float maxEmptyX;

	public float minEmptyZ;

	public float maxEmptyZ;

	public string objectName = string.Empty;

	public float objectDistance = 3f;

	public float objectRandomDistance = 1f;

	private bool isInit;

	private void Update()
	{
		if (isInit || !MainVars.started)
		{
			return;
		}
		isInit = true;
		int count = 1;
		// Upper bounds are exclusive. The jitter is applied before the empty-area test, so grid
		// points near that rectangle can land on either side of its edge.
		for (float gridX = minX; gridX < maxX; gridX += objectDistance)
		{
			for (float gridZ = minZ; gridZ < maxZ; gridZ += objectDistance)
			{
				float x = gridX + (Random.Range(0f, objectRandomDistance * 2f) - objectRandomDistance);
				float z = gridZ + (Random.Range(0f, objectRandomDistance * 2f) - objectRandomDistance);
				if (x >= minEmptyX && x <= maxEmptyX && z >= minEmptyZ && z <= maxEmptyZ)
				{
					continue;
				}
				int objectIndex = Random.Range(0, objectList.Length);
				Vector3 position = new Vector3(x, 0f, z);
				GameObject newObject = Object.Instantiate(objectList[objectIndex], transform);
				position.y = Terrain.activeTerrain.SampleHeight(position);
				newObject.transform.name = objectName + " (" + count.ToString("0") + ")";
				newObject.transform.position = position;
				newObject.SetActive(true);
				count++;
			}
		}
		// count starts at 1, so this figure is one more than the number of props placed.
		Debug.Log("Total of Random Objects: " + count.ToString("0"));
	}
}
