/*
 * A two-position toggle whose knob slides between an on and an off x position. SetOnState places
 * the knob at once and raises no event; a click swaps the shown on and off objects at once, then a
 * coroutine slides the knob and, on arrival, sets the final state and raises OnSetOnState or
 * OnSetOffState. Clicks made while the knob is moving are ignored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RalriRen
{
    public class SwitchButton : MonoBehaviour
    {
        private enum State
        {
            On,
            Off,
            Move
        }

        private tk2dUIItem button;

        /// <summary>
        /// Defaults to On, the first enum member, so Start shows the on object unless SetOnState
        /// ran earlier.
        /// </summary>
        private State state;

        [SerializeField]
        private GameObject on;
        [SerializeField]
        private GameObject off;
        [SerializeField]
        private Transform moveButton;

        public Action OnSetOnState;
        public Action OnSetOffState;

        private float onPos;
        private float offPos;
        private bool positionsTaken;

        public float moveSpeeed = 1f;

        void Start()
        {
            SetupState(state);
            button = GetComponent<tk2dUIItem>();
            button.OnClick += Click;          
        }

        public void SetOnState(bool enable)
        {
            // The knob's x at the first call is taken as the on position and its mirror as off, so
            // the first call must come while the knob sits at the on side.
            if (!positionsTaken)
            {
                onPos = moveButton.localPosition.x;
                offPos = -onPos;
                positionsTaken = true;
            }
            Vector3 newPos = moveButton.transform.localPosition;
            // Puts the knob on its side without animation.
            newPos.x = enable ? onPos : offPos;
            moveButton.transform.localPosition = newPos;
            // Only state changes here; the on and off objects follow state in Start and on each
            // click.
            state = enable ? State.On : State.Off;
        }

        private void Click()
        {        
            // A click in the Move state matches neither branch and is dropped.
            if (state == State.On)
            {
                state = State.Move;
                SetupState(State.Off);
                StartCoroutine(Move(offPos));
            }
            else if (state == State.Off)
            {
                state = State.Move;            
                SetupState(State.On);
                StartCoroutine(Move(onPos));
            }
        }

        private void SetupState(State state)
        {
            if (state == State.On)
            {
                on.SetActive(true);
                off.SetActive(false);
            }
            else if (state == State.Off)
            {
                on.SetActive(false);
                off.SetActive(true);
            }
        }

        private IEnumerator Move(float position)
        {
            Vector3 newPos = Vector3.zero;
            // The target's side of the knob sets the direction; each frame adds moveSpeeed ×
            // deltaTime, so speed 1 at 0.02 s per frame moves 0.02 units and a 1-unit trip takes
            // about 50 frames.
            if (position > moveButton.localPosition.x)
            {
                while(moveButton.localPosition.x < position)
                {
                    newPos = moveButton.localPosition;
                    newPos.x += Time.deltaTime * moveSpeeed;
                    moveButton.localPosition = newPos;
                    yield return new WaitForEndOfFrame();
                }

                // Snaps to the target to remove the last step's overshoot; a move to higher x
                // always ends in Off and raises OnSetOffState.
                newPos = moveButton.localPosition;
                newPos.x = position;
                moveButton.localPosition = newPos;                
                state = State.Off;

                if (OnSetOffState != null)
                {
                    OnSetOffState();
                }
            }
            else
            {
                while (moveButton.localPosition.x > position)
                {
                    newPos = moveButton.localPosition;
                    newPos.x -= Time.deltaTime * moveSpeeed;
                    moveButton.localPosition = newPos;
                    yield return new WaitForEndOfFrame();
                }

                // A move to lower x always ends in On and raises OnSetOnState.
                newPos = moveButton.localPosition;
                newPos.x = position;
                moveButton.localPosition = newPos;    
                state = State.On;

                if (OnSetOnState != null)
                {
                    OnSetOnState();
                }
            }
        }


    }
}
