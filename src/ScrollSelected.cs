/*
 * Reads the open toggle's index from ToggleGroupOpenClose and moves it one forward unless it is
 * already at the last purchase, so with 3 purchases 0 becomes 1 and 2 stays 2. CenterOn scrolls
 * vertically, with 1 at the top and 0 at the bottom.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent (typeof(ScrollRect))]
public class ScrollSelected : MonoBehaviour
{
    public int Selected
    {
        get
        {            
            int selected = GetComponent< ToggleGroupOpenClose>().ToggleOpen();
            if (selected < NetworkManager.Instance.purchases.Count - 1)
            {
                selected += 1;
            }
            return selected;
        }
    }

        // Start is called before the first frame update
        void Start()
    {
        Debug.Log("screen size"+(Screen.width, Screen.height));
    }

    public void CenterOn(float value)
    {
        GetComponent<ScrollRect>().verticalNormalizedPosition = value;
    }


}
