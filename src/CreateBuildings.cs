/*
 * Fills a grid of blocks with random building prefabs once at Start, only if MainVars.started is
 * already set. Each block gets two buildings, offset by distance to either side of the block's x,
 * with z jittered by up to ±randomicZ and yaw chosen in 90-degree steps. Positions inside an
 * exclude rectangle are skipped; positions inside a limited rectangle draw from limitedObjects
 * instead.
 */
using UnityEngine;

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

	private int buildingsPerBlock = 2;

	private void Start()
	{
		if (!MainVars.started)
		{
			return;
		}
		int count = 0;
		// Both bounds are inclusive: startPoint.x 0, endPoint.x 70 and step 35 give columns at 0,
		// 35 and 70.
		for (float blockX = startPoint.x; blockX <= endPoint.x; blockX += blockDistanceX)
		{
			for (float blockZ = startPoint.y; blockZ <= endPoint.y; blockZ += blockDistanceZ)
			{
				for (int i = 0; i < buildingsPerBlock; i++)
				{
					float x = 0f;
					float y = 0f;
					// The integer Range excludes its maximum, so the yaw is 0, 90 or 180.
					float angle = Random.Range(0, 3) * 90;
					bool isAllowed = true;
					bool isLimited = false;
					switch (i)
					{
					case 0:
						x = blockX - distance;
						y = blockZ + (Random.Range(0f, randomicZ * 2f) - randomicZ);
						break;
					case 1:
						x = blockX + distance;
						y = blockZ + (Random.Range(0f, randomicZ * 2f) - randomicZ);
						break;
					case 2:
						x = blockX;
						y = blockZ + (Random.Range(0f, randomicZ * 2f) - randomicZ);
						break;
					}
					// Each neighbouring pair of entries is a rectangle, with j as its minimum
					// corner and j+1 as its maximum; edges count as inside. Pairs overlap (0–1,
					// 1–2, …), and fewer than two entries test nothing.
					for (int j = 0; j < excludeArea.Length - 1; j++)
					{
						if (x >= excludeArea[j].x && x <= excludeArea[j + 1].x && y >= excludeArea[j].y && y <= excludeArea[j + 1].y)
						{
							isAllowed = false;
							break;
						}
					}
					for (int k = 0; k < limitedArea.Length - 1; k++)
					{
						if (x >= limitedArea[k].x && x <= limitedArea[k + 1].x && y >= limitedArea[k].y && y <= limitedArea[k + 1].y)
						{
							isLimited = true;
							break;
						}
					}
					// Exclusion wins over limiting when both match.
					if (!isAllowed)
					{
						continue;
					}
					int objectIndex = Random.Range(0, objectList.Length);
					if (isLimited)
					{
						// A limited spot with no limitedObjects gets -1 and is skipped.
						objectIndex = ((limitedObjects.Length <= 0) ? (-1) : Random.Range(0, limitedObjects.Length));
					}
					if (objectIndex < 0)
					{
						continue;
					}
					count++;
					GameObject building = ((!isLimited) ? Object.Instantiate(objectList[objectIndex], highParent) : Object.Instantiate(limitedObjects[objectIndex], highParent));
					building.transform.name = objectName + " (" + count.ToString("0") + ")";
					// The local y holds world z; height is taken from this object's own y.
					building.transform.position = new Vector3(x, transform.position.y, y);
					building.transform.eulerAngles = new Vector3(0f, angle, 0f);
					building.layer = gameObject.layer;
				}
			}
		}
		Debug.Log("Total Objects: " + count.ToString("0"));
	}
}
