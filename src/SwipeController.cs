using System;
using UnityEngine;

/// <summary>
/// Tells a horizontal swipe of one finger: a touch that ends at least minDistance pixels left
/// (OnSwipeLeft) or right (OnSwipeRight) of where it began, more sideways than up or down.
/// </summary>
public class SwipeController : MonoBehaviour
{
    public Action OnSwipeLeft;
    public Action OnSwipeRight;
    public float minDistance = 100f;

    private Vector3 start;
    private bool touching;

    private void Update()
    {
        if (Input.touchCount != 1)
        {
            return;
        }
        // Input.mousePosition follows the first touch, as CustomButtonHelper also reads it.
        if (Input.touches[0].phase == TouchPhase.Began)
        {
            start = Input.mousePosition;
            touching = true;
        }
        else if (Input.touches[0].phase == TouchPhase.Ended && touching)
        {
            touching = false;
            float dx = Input.mousePosition.x - start.x;
            float dy = Input.mousePosition.y - start.y;
            if (Math.Abs(dx) >= minDistance && Math.Abs(dx) > Math.Abs(dy))
            {
                Action swipe = dx < 0 ? OnSwipeLeft : OnSwipeRight;
                if (swipe != null)
                {
                    swipe();
                }
            }
        }
    }
}
