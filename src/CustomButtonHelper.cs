/*
 * Routes single touches to tk2d buttons by raycasting from the popups camera, and ignores taps
 * during and shortly after scrolling of the attached tk2dUIScrollableArea. A scroll event sets a
 * flag and a time, and Update clears the flag 0.2 s later. When a touch begins, the first
 * tk2dUIUpDownButton hit gets ButtonDown and is remembered. When it ends, the first ICustomButton
 * hit gets Click, and the remembered button gets ButtonUp.
 */
using UnityEngine;

public class CustomButtonHelper : MonoBehaviour
{
    private tk2dUIScrollableArea area;
    private bool scroll;
    private float checkScrollTime;

    private Ray ray;
    private RaycastHit[] hits;
    private tk2dUIUpDownButton component = null;
    private void Start()
    {
        area = GetComponent<tk2dUIScrollableArea>();        
        area.OnScroll += ScrollNow;        
    }

    private void OnEnable()
    {
        // Start runs once: shown again, the helper takes back the listener that OnDisable removed.
        if (area != null)
            area.OnScroll += ScrollNow;
    }

    private void OnDisable()
    {
        area.OnScroll -= ScrollNow;
    }

    private void ScrollNow(tk2dUIScrollableArea area)
    {
        scroll = true;
        // Every scroll event restamps the time, so taps stay blocked until 0.2 s after the last
        // scroll event.
        checkScrollTime = Time.time;
    }

    private void Update()
    {
        if (scroll)
        {
            Debug.Log("area.Value: " + area.Value);
            if (Time.time > checkScrollTime + 0.2f)
            {
                scroll = false;
            }
        }

        if (Input.touchCount == 1)
        {
            if (Input.touches[0].phase == TouchPhase.Began)
            {
                if (!scroll)
                {
                    ray = Provider.Instance.ApplicationManager.PopupsCamera.ScreenPointToRay(Input.mousePosition);
                    // RaycastAll returns hits in no guaranteed order, so the button pressed is
                    // whichever matching hit comes first in the array.
                    hits = Physics.RaycastAll(ray);
                    foreach (RaycastHit hit in hits)
                    {
                        component = hit.collider.gameObject.GetComponent(typeof(tk2dUIUpDownButton)) as tk2dUIUpDownButton;
                        if (component != null)
                        {
                            component.ButtonDown();
                            break;
                        }
                    }
                }
            }

            if (Input.touches[0].phase == TouchPhase.Ended)
            {
                if (!scroll)
                {
                    ray = Provider.Instance.ApplicationManager.PopupsCamera.ScreenPointToRay(Input.mousePosition);
                    hits = Physics.RaycastAll(ray);
                    foreach (RaycastHit hit in hits)
                    {
                        ICustomButton customButton = hit.collider.gameObject.GetComponent(typeof(ICustomButton)) as ICustomButton;
                        if (customButton != null)
                        {
                            customButton.Click();
                            break;
                        }
                    }
                }
                // This sits outside the scroll check, so a pressed button is released even if
                // scrolling began during the touch.
                if (component != null)
                {
                    component.ButtonUp();
                    component = null;
                }
            }
        }

    }
}
