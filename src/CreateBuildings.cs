using UnityEngine;

/// <summary>
/// Scatters buildings on a grid from startPoint to endPoint, where the Vector2 y component is world
/// z.
/// </summary>
public class CreateBuildings : MonoBehaviour
{
	public Transform highParent;

	public GameObject[] objectList;

	public GameObject[] limitedObjects;

	public Vector2[] excludeArea;

	public Vector2[] limitedArea;

	public Vector2 startPoint;

	public Vector2 endPoint;

	public float randomicZ;

	public string objectName = string.Empty;

	public float distance = 10f;

	public float blockDistanceX = 35f;

	public float blockDistanceZ = 35f;

	/// <summary>
	/// Case 2 in the switch is never reached while this stays at 2.
	/// </summary>
	private int buildingsPerBlock = 2;

	private void Start()
	{
		if (!MainVars.started)
		{
			return;
		}
		int num = 0;
		for (float num2 = startPoint.x; num2 <= endPoint.x; num2 += blockDistanceX)
		{
			for (float num3 = startPoint.y; num3 <= endPoint.y; num3 += blockDistanceZ)
			{
				for (int i = 0; i < buildingsPerBlock; i++)
				{
					float x = 0f;
					float y = 0f;
					// Buildings face one of 0, 90 or 180 degrees, because the upper bound of the
					// int Range is excluded.
					float z = Random.Range(0, 3) * 90;
					bool flag = true;
					bool flag2 = false;
					switch (i)
					{
					case 0:
						x = num2 - distance;
						y = num3 + (Random.Range(0f, randomicZ * 2f) - randomicZ);
						break;
					case 1:
						x = num2 + distance;
						y = num3 + (Random.Range(0f, randomicZ * 2f) - randomicZ);
						break;
					case 2:
						x = num2;
						y = num3 + (Random.Range(0f, randomicZ * 2f) - randomicZ);
						break;
					}
					// excludeArea and limitedArea are read as consecutive pairs (min, max), so
					// [0..1], [1..2] and so on. An array of length 1 or less checks nothing.
					for (int j = 0; j < excludeArea.Length - 1; j++)
					{
						if (x >= excludeArea[j].x && x <= excludeArea[j + 1].x && y >= excludeArea[j].y && y <= excludeArea[j + 1].y)
						{
							flag = false;
							break;
						}
					}
					for (int k = 0; k < limitedArea.Length - 1; k++)
					{
						if (x >= limitedArea[k].x && x <= limitedArea[k + 1].x && y >= limitedArea[k].y && y <= limitedArea[k + 1].y)
						{
							flag2 = true;
							break;
						}
					}
					if (!flag)
					{
						continue;
					}
					int num4 = Random.Range(0, objectList.Length);
					if (flag2)
					{
						// Inside a limited area, only limitedObjects are used; if there are none,
						// nothing is placed there.
						num4 = ((limitedObjects.Length <= 0) ? (-1) : Random.Range(0, limitedObjects.Length));
					}
					if (num4 < 0)
					{
						continue;
					}
					num++;
					GameObject gameObject = null;
					gameObject = ((!flag2) ? Object.Instantiate(objectList[num4], highParent) : Object.Instantiate(limitedObjects[num4], highParent));
					gameObject.transform.name = objectName + " (" + num.ToString("0") + ")";
					gameObject.transform.position = new Vector3(x, base.transform.position.y, y);
					gameObject.transform.eulerAngles = new Vector3(0f, z, 0f);
					gameObject.layer = base.gameObject.layer;
				}
			}
		}
		Debug.Log("Total Objects: " + num.ToString("0"));
	}
}
