/*
 * Rotates players around the table's seat slots. Each UserViewController carries a
 * staticElementsID slot. A rotation shifts every slot by rotateTo minus the new position, wrapping
 * within the controller count, and moves the bet shape, dealer and blinds markers to the new slot.
 * The coroutine animates this in three phases of about timer seconds each, while the plain
 * RotateUsers overload jumps straight to the end state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UsersMover : MonoBehaviour
{
    /// <summary>
    /// Static reference to whichever instance ran Awake most recently.
    /// </summary>
    public static UsersMover Instance;
    public Transform[] rateShapesPositions;
    public Transform[] chipsTargets;
    public Transform[] dealerPos;
    public Transform[] blindsPos;
    [Space]
    public GameObject[] userPositions;
    public GameObject[] userFrames;
    public Image[] smallPhoto;
    public Image[] smallFrame;



    public GameObject[] movementObject;

    public int rotateTo = 0;
    public UserViewController[] controllers = null;

    private void Awake()
    {
        Instance = this;
        // The middle index; for example, 9 controllers give 4 and 6 give 2.
        rotateTo = (controllers.Length - 1) / 2;
    }

    public IEnumerator RotateUsers(int position, float timer)
    {
        if (position != rotateTo)
        {
            // startIndex keeps each controller's slot from before the shift and serves as the
            // start point of the movement phase.
            int[] startIndex = new int[controllers.Length];
            for (int i = 0; i < controllers.Length; i++)
            {
                startIndex[i] = controllers[i].staticElementsID;
                // Example with 5 controllers, rotateTo 2 and position 4: the shift is -2, so slot
                // 1 becomes -1 and wraps to 4, and slot 4 becomes 2. A single wrap is enough while
                // both values stay within 0 to count-1.
                controllers[i].staticElementsID += rotateTo - position;
                if (controllers[i].staticElementsID > (controllers.Length - 1))
                {
                    controllers[i].staticElementsID -= controllers.Length;
                }
                else if (controllers[i].staticElementsID < 0)
                {
                    controllers[i].staticElementsID = controllers.Length + controllers[i].staticElementsID;
                }

                
                controllers[i].shape.transform.position = rateShapesPositions[controllers[i].staticElementsID].position;
                controllers[i].dealer.transform.position = dealerPos[controllers[i].staticElementsID].position;
                controllers[i].blinds.transform.position = blindsPos[controllers[i].staticElementsID].position;
            }
            rotateTo = position;
            float fade = 0;
            // Phase 1, with fade going from 0 to 1: the small photos and frames fade in while the
            // full frames shrink to zero. smallPhoto and smallFrame are indexed by userFrames'
            // index, so they must be at least as long.
            for (int i = 0; i < smallFrame.Length; i++)
            {
                smallFrame[i].gameObject.SetActive(true);
            }
            do
            {
                for (int i = 0; i < userFrames.Length; i++)
                {
                    smallPhoto[i].color = new Color(smallPhoto[i].color.r, smallPhoto[i].color.g, smallPhoto[i].color.b, Mathf.Lerp(0, 1, fade));
                    smallFrame[i].color = new Color(smallFrame[i].color.r, smallFrame[i].color.g, smallFrame[i].color.b, Mathf.Lerp(0, 1, fade));
                    userFrames[i].transform.localScale = new Vector3(Mathf.Lerp(1, 0, fade), Mathf.Lerp(1, 0, fade), Mathf.Lerp(1, 0, fade));
                }
                // Each frame advances by deltaTime / timer. Values are drawn before this
                // increment, so the last drawn frame is just under the end value.
                fade += Time.deltaTime / timer;
                yield return new WaitForEndOfFrame();
            }
            while (fade < 1);
            // Phase 2: chip targets and seat objects slide from their old slots to the new ones.
            // movementObject[i] is paired with controllers[i] and startIndex[i].
            float move = 0;
            do
            {
                for (int i = 0; i < movementObject.Length; i++)
                {
                    controllers[i].targetChips.transform.position = Vector3.Lerp(chipsTargets[startIndex[i]].position, chipsTargets[controllers[i].staticElementsID].position, move);
                    movementObject[i].transform.position = Vector3.Lerp(userPositions[startIndex[i]].transform.position, userPositions[controllers[i].staticElementsID].transform.position, move);
                }
                move += Time.deltaTime / timer;
                yield return new WaitForEndOfFrame();
            }
            while (move < 1);
            // rotateTo already equals the target here, so this call shifts by zero and only snaps
            // positions and frame scales to their final values.
            RotateUsers(rotateTo);
            fade = 1;
            // Phase 3, with fade going from 1 to 0: the small photos and frames fade out and each
            // full frame grows back to its final scale.
            do
            {
                for (int i = 0; i < userFrames.Length; i++)
                {
                    smallPhoto[i].color = new Color(smallPhoto[i].color.r, smallPhoto[i].color.g, smallPhoto[i].color.b, Mathf.Lerp(0, 1, fade));
                    smallFrame[i].color = new Color(smallFrame[i].color.r, smallFrame[i].color.g, smallFrame[i].color.b, Mathf.Lerp(0, 1, fade));
                    float scale = 1;
                    // The frame at index rotateTo gets a scale of 1.1 when a player controller
                    // exists; every other frame, or every frame when there is none, gets 0.9.
                    if (i == rotateTo && SingletonCustom<RoomGameManager>.Instance.playerController != null)
                    {
                        scale = 1.1f;
                    }
                    else
                    {
                        scale = 0.9f;
                    }
                    userFrames[i].transform.localScale = new Vector3(Mathf.Lerp(scale, 0, fade), Mathf.Lerp(scale, 0, fade), Mathf.Lerp(scale, 0, fade));
                }
                fade -= Time.deltaTime / timer;
                yield return new WaitForEndOfFrame();
            }
            while (fade > 0);
            // Snaps everything again after the last fade step, then hides the small frames shown
            // in phase 1.
            RotateUsers(rotateTo);
            for (int i = 0; i < smallFrame.Length;i++)
            {
                smallFrame[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Applies the same slot shift and wrap as the coroutine, all at once and without animation.
    /// Called with the current rotateTo, it only places everything again at the existing slots.
    /// </summary>
    public void RotateUsers(int position)
    {
        int[] startIndex = new int[controllers.Length];
        for (int i = 0; i < controllers.Length; i++)
        {
            startIndex[i] = controllers[i].staticElementsID;
            controllers[i].staticElementsID += rotateTo - position;
            if (controllers[i].staticElementsID > (controllers.Length - 1))
            {
                controllers[i].staticElementsID -= controllers.Length;
            }
            else if (controllers[i].staticElementsID < 0)
            {
                controllers[i].staticElementsID = controllers.Length + controllers[i].staticElementsID;
            }


            controllers[i].shape.transform.position = rateShapesPositions[controllers[i].staticElementsID].position;
            controllers[i].dealer.transform.position = dealerPos[controllers[i].staticElementsID].position;
            controllers[i].blinds.transform.position = blindsPos[controllers[i].staticElementsID].position;
        }
        for (int i = 0; i < movementObject.Length; i++)
        {
            controllers[i].targetChips.transform.position = Vector3.Lerp(chipsTargets[startIndex[i]].position, chipsTargets[controllers[i].staticElementsID].position, 1);
            movementObject[i].transform.position = Vector3.Lerp(userPositions[startIndex[i]].transform.position, userPositions[controllers[i].staticElementsID].transform.position, 1);
        }

        rotateTo = position;

        for (int i = 0; i < movementObject.Length; i++)
        {
            controllers[i].targetChips.transform.position = chipsTargets[controllers[i].staticElementsID].position;
            movementObject[i].transform.position = userPositions[controllers[i].staticElementsID].transform.position;
        }
        for (int i = 0; i < userFrames.Length; i++)
        {
            float scale = 1;
            if (i == rotateTo && SingletonCustom<RoomGameManager>.Instance.playerController != null)
            {
                scale = 1.1f;
            }
            else
            {
                scale = 0.9f;
            }
            userFrames[i].transform.localScale = new Vector3(scale, scale, scale);
        }
    }
}
