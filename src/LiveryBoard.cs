/*
 * Keeps a list of livery rows under dataPos in step with a requested count, reusing rows already
 * created. ListFill adds rows only for new indices and calls the fill callback for every index, so
 * callers refresh each row through SetLivery and SetStatus. It then destroys any rows beyond the
 * count. Each row's LiveryBoardItem reports clicks and check taps back to Clicked and Checked.
 * These forward to the caller's delegates unless the board is locked.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class LiveryBoard : MonoBehaviour
{
    public delegate void CallbackFunction(int clickIndex);
    public delegate void CheckFunction(int clickIndex);
    public delegate void ClickFunction(int clickIndex);
    public bool refreshing = false;
    public GameObject dataField;
    public Sprite checkedIcon;
    public Sprite uncheckedIcon;
    public Transform dataPos;
    private CheckFunction checkFunction;
    private ClickFunction clickFunction;
    private CallbackFunction callbackFunction;
    private bool isLocked = false;
    private bool isActive = true;

    private List<GameObject> dataList = new List<GameObject>();

    /// <summary>
    /// pFunc fills row i once ListFill has made sure that row exists. chFunc handles check taps and
    /// ckFunc handles row clicks.
    /// </summary>
    public void SetProcess(CallbackFunction pFunc, CheckFunction chFunc, ClickFunction ckFunc)
    {
        callbackFunction = pFunc;
        checkFunction = chFunc;
        clickFunction = ckFunc;
    }
    /// <summary>
    /// Needs a ScrollRect on the same object. Passing false stops scrolling and blocks both click
    /// and check forwarding.
    /// </summary>
    public void SetActive(bool actv)
    {
        GetComponent<ScrollRect>().enabled = actv;
        isLocked = !actv;
    }
    /// <summary>
    /// Afterwards isActive stays false, so later ListFill calls do nothing.
    /// </summary>
    public void Clear()
    {
        isActive = false;
        for (int pos = 0; pos < dataList.Count; pos++)
        {
            Destroy(dataList[pos]);
        }
        dataList.Clear();
    }

    public void ListFill(int dataCount)
    {
        if (isActive)
        {
            // refreshing blocks a nested fill started from the fill callback.
            if (!refreshing)
            {
                refreshing = true;

                for (int pos = 0; pos < dataCount; pos++)
                {
                    // Existing rows are kept. For example, going from 5 to 7 creates only rows 5
                    // and 6 but calls the fill callback for all seven.
                    if (pos >= dataList.Count)
                    {
                        dataList.Add(Instantiate(dataField, dataPos));
                        LiveryBoardItem dataControl = dataList[pos].GetComponent<LiveryBoardItem>();
                        dataControl.SetControl(Checked, Clicked, pos);
                        dataList[pos].SetActive(true);
                    }
                    if (callbackFunction != null)
                    {
                        callbackFunction(pos);
                    }
                }
                if (dataList.Count > dataCount)
                {
                    // Trimming runs from the end: going from 7 rows to 4 destroys indices 6, 5 and
                    // 4.
                    for (int pos = dataList.Count - 1; pos >= dataCount; pos--)
                    {
                        Destroy(dataList[pos]);
                        dataList.RemoveAt(pos);
                    }
                }
                refreshing = false;
            }
        }
    }

    public void SetLivery(int index, string tIcon, bool tCoin)
    {
        Image buttonObject = dataList[index].transform.Find("Click").gameObject.transform.Find("Button").GetComponent<Image>();
        GameObject coinObject = dataList[index].transform.Find("Coin").gameObject;
        // If the texture load returns null, the previous sprite stays and only the path is logged.
        Texture2D newTex2d = ResourceData.Texture2DLoad(tIcon);
        if (newTex2d != null)
        {
            buttonObject.sprite = Sprite.Create(newTex2d, new Rect(0, 0, newTex2d.width, newTex2d.height), new Vector2(0.5f, 0.5f), 100.0f);
        }
        else
        {
            Debug.Log("ERROR: " + tIcon);
        }
        coinObject.SetActive(tCoin);
    }
    /// <summary>
    /// 0 hides the check mark, 1 shows it unchecked and 2 shows it checked. Any other value changes
    /// nothing.
    /// </summary>
    public void SetStatus(int index, int tStatus)
    {
        GameObject checkpic = dataList[index].transform.Find("Check").gameObject;
        Image checkobj = checkpic.GetComponent<Image>();
        switch (tStatus)
        {
            case 0:
                checkpic.SetActive(false);
                checkobj.sprite = uncheckedIcon;
                break;
            case 1:
                checkpic.SetActive(true);
                checkobj.sprite = uncheckedIcon;
                break;
            case 2:
                checkpic.SetActive(true);
                checkobj.sprite = checkedIcon;
                break;
        }
    }

    public void Clicked(int clickIndex)
    {
        if (!isLocked)
        {
            clickFunction(clickIndex);
        }
    }
    public void Checked(int clickIndex)
    {
        if (!isLocked)
        {
            checkFunction(clickIndex);
        }
    }
}
