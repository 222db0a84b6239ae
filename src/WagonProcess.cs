/*
 * Keeps a trailing car a fixed distance behind a master pivot. StartCar records the pivot, sets
 * the heading and measures the spacing from a joint pivot before placing the car. After that, each
 * RecalcPos call turns the car toward the master and places it that spacing behind. Before
 * StartCar, RecalcPos does nothing.
 */
using UnityEngine;

public class WagonProcess : MonoBehaviour
{
    GameObject masterPivot;
    float masterDist;
    bool started = false;

    public void RecalcPos()
    {
        if (started)
        {
            Vector3 altPosOne = masterPivot.transform.position;
            Vector3 altPosTwo = transform.position;

            // Skipped at zero distance, where no heading can be derived.
            if (Vector3.Distance(altPosOne, altPosTwo) > 0)
            {
                float aHeading = CalcAng(altPosOne, altPosTwo).y;
                transform.eulerAngles = new Vector3(0f, aHeading, 0f);
                // Heading plus 180 puts the car behind the master; heading 90 places it masterDist
                // along -x from the master.
                transform.position = DegreesXY(aHeading + 180, masterDist, altPosOne);
            }
        }
    }
    public void StartCar(float hdg, GameObject msPivot, GameObject jtPivot)
    {
        masterPivot = msPivot;
        transform.eulerAngles = new Vector3(0f, hdg, 0f);
        // Spacing is measured before the car is moved.
        masterDist = Vector3.Distance(jtPivot.transform.position, transform.position);
        transform.position = DegreesXY(hdg + 180, masterDist, masterPivot.transform.position); 
        started = true;
    }

    /// <summary>
    /// Returns the heading from dst toward src in 0 to 360, matching DegreesXY: src one unit along
    /// +x from dst gives 90, along +z gives 0.
    /// </summary>
    private Vector3 CalcAng(Vector3 src, Vector3 dst)
    {
        float ang = Vector3.Angle(src - dst, Vector3.forward);
        float sign = Mathf.Sign(Vector3.Dot(Vector3.up, Vector3.Cross(src - dst, Vector3.forward))) * -1;
        float final = sign * ang;
        if (final < 0)
        {
            final += 360;
        }
        return new Vector3(0, final, 0);
    }

    private Vector3 DegreesXY(float Degs, float Rad, Vector3 tPos)
    {
        Vector3 tmpPos = new Vector3(tPos.x, tPos.y, tPos.z);
        tmpPos.x = tPos.x + (Mathf.Cos((Degs - 90) * Mathf.Deg2Rad)) * Rad;
        tmpPos.z = tPos.z - (Mathf.Sin((Degs - 90) * Mathf.Deg2Rad)) * Rad;
        return tmpPos;
    }
}
