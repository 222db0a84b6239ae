/*
 * Shows two values as overlapping bars by setting the x scale of the child objects "levelbar_min"
 * (green) and "levelbar_max" (yellow), which Start finds once before applying the inspector
 * values. Each value is capped at maxValue, the yellow one is raised to at least the green one,
 * and both are mapped onto a length from 0.001 to maxBar.
 */
using UnityEngine;

public class PercentBar : MonoBehaviour
{
    GameObject greenBar;
    GameObject yellowBar;
    public float currentValue1;
    public float currentValue2;
    public float maxValue = 100.0f;
    public float maxBar = 100.0f;
	
	void Start ()
    {
        Transform check;
        check=transform.Find("levelbar_min");
        if (check!=null)
            greenBar=check.gameObject;
        check=transform.Find("levelbar_max");
        if (check != null)
            yellowBar=check.gameObject;
        SetValue();
	}
	
	void Update ()
    {
	
	}

	void SetValue()
    {
        SetValue(currentValue1, currentValue2);
	}

    public void SetValue(float newValue1,float newValue2, float newMax)
    {
        maxValue=newMax;
        SetValue(newValue1,newValue2);
    }
	
    public void SetValue(float newValue1,float newValue2)
    {
        // Nothing is stored or drawn until both limits are positive and both children were found,
        // so calls made before Start leave the values unchanged.
        if ((maxValue>0)&(maxBar>0)&(greenBar!=null)&(yellowBar!=null))
        {
            currentValue1=newValue1;
            currentValue2=newValue2;
            if (currentValue1 > maxValue)
                currentValue1=maxValue;
            if (currentValue2 > maxValue)
                currentValue2=maxValue;
            if (currentValue2 < currentValue1)
                currentValue2=currentValue1;
            // Example with maxValue 100 and maxBar 50: values 30 and 20 become 30 and 30, giving
            // both bars an x scale of 15.
            float newSize=(currentValue1*maxBar)/maxValue;
            if (newSize < 0.001f)
                newSize = 0.001f;
            if (newSize > maxBar)
                newSize = maxBar;
            greenBar.transform.localScale=new Vector3(newSize,greenBar.transform.localScale.y,greenBar.transform.localScale.z);

            if (yellowBar!=null)
            {
                newSize=(currentValue2*maxBar)/maxValue;
                if (newSize<0.001f)
                    newSize=0.001f;
                if (newSize>maxBar)
                    newSize=maxBar;
                yellowBar.transform.localScale=new Vector3(newSize,yellowBar.transform.localScale.y,yellowBar.transform.localScale.z);
            }
        }
    }
}
