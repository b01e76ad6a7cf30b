/*
 * Shows one page of buddy entries as one slot of a three-slot horizontal carousel. Page data from
 * Leaderboard.Instance is applied only when its position equals curPosition. Each move event
 * slides the page by step along x in a coroutine, which then advances curPosition, snaps x to the
 * slot's fixed coordinate and raises the static OnMoveEnd. The frame array is filled in Start, so
 * page data must arrive after Start has run.
 */
namespace RalriRen
{
    using System;
    using System.Collections;
    using UnityEngine;

    public class LeaderboardBuddyPage : MonoBehaviour
    {
        /// <summary>
        /// Static, so it is shared by all instances; each page raises it once per finished move,
        /// with itself as sender.
        /// </summary>
        public static event EventHandler OnMoveEnd;
        /// <summary>
        /// The slot this page occupies: it filters incoming page data and is advanced after every
        /// move.
        /// </summary>
        public FramePosition curPosition;

        private LeaderboardFrame[] frame;
        /// <summary>
        /// These three values are the SmoothDamp time in seconds, the x-tolerance that ends the
        /// easing loop, and the x-distance between neighbouring slots.
        /// </summary>
        private float smoothTime = 0.2f;
        private float delta = 0.8f;
        private float step = 1520;

        /// <summary>
        /// Each subscription has a matching removal in OnDisable, so repeated enable and disable
        /// cycles never attach a handler twice.
        /// </summary>
        public void OnEnable()
        {
            Leaderboard.Instance.OnSendBuddies += this.LiderBoardController_OnSendBuddies;            
            Leaderboard.Instance.OnBuddiesMove += this.LiderBoardController_OnMove;
        }

        public void OnDisable()
        {
            Leaderboard.Instance.OnSendBuddies -= this.LiderBoardController_OnSendBuddies;            
            Leaderboard.Instance.OnBuddiesMove -= this.LiderBoardController_OnMove;
        }

        private void Start()
        {
            // The true argument includes inactive children, so frames hidden by an earlier fill
            // stay in the array and can be shown again.
            frame = GetComponentsInChildren<LeaderboardFrame>(true);
        }

        private void LiderBoardController_OnSendBuddies(object sender, SetPage<Buddies.Buddy> e)
        {
            if (e.position == curPosition)
            {
                SetupBuddiesFrame(e);
            }
        }

        /// <summary>
        /// Entries map to frames by index, so buddy.frame must not be longer than the frame array;
        /// a null entry hides its frame.
        /// </summary>
        private void SetupBuddiesFrame(SetPage<Buddies.Buddy> buddy)
        {
            SetActiveImages(buddy.frame.Length);
            for (int i = 0; i < buddy.frame.Length; i++)
            {
                if (buddy.frame[i] != null)
                {
                    if (!frame[i].gameObject.activeInHierarchy)
                    {
                        frame[i].gameObject.SetActive(true);
                    }
                    frame[i].my_name.text = Provider.Instance.Helper.ConvertPlayerName(buddy.frame[i].name);
                    frame[i].user_id = buddy.frame[i].id;
                    frame[i].photoPath = buddy.frame[i].photo;
                    StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(buddy.frame[i].photo, frame[i].photo));
                }
                else
                {
                    frame[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Example: 6 frames and length 4 give surplus 2, hiding frames 4 and 5. Equal lengths
        /// reactivate every frame; a larger length makes surplus negative and the loop runs zero
        /// times.
        /// </summary>
        private void SetActiveImages(int length)
        {
            if (frame.Length != length)
            {
                int surplus = frame.Length - length;
                for (int i = frame.Length - surplus; i < frame.Length; i++)
                {
                    frame[i].gameObject.SetActive(false);
                }
            }
            else
            {
                foreach (var item in frame)
                {
                    if (!item.gameObject.activeInHierarchy)
                    {
                        item.gameObject.SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// The target is relative to the current x: moving left adds step, moving right subtracts
        /// it.
        /// </summary>
        private void LiderBoardController_OnMove(object sender, FrameMove e)
        {
            if (e.moveLeft) // На лево 
            {
                Vector3 endPos = new Vector3(this.transform.position.x + step, this.transform.position.y, this.transform.position.z);
                this.Move(endPos, e.moveLeft);
            }
            else // На право
            {
                Vector3 endPos = new Vector3(this.transform.position.x - step, this.transform.position.y, this.transform.position.z);
                this.Move(endPos, e.moveLeft);
            }
        }

        private void Move(Vector3 endPos, bool moveLeft)
        {
            MoveSettings moveSetting = new MoveSettings(endPos, moveLeft);
            StartCoroutine("MoveNow", moveSetting);
        }

        /// <summary>
        /// velocity holds SmoothDamp's speed between frames. The loop ends within delta of the
        /// target on the approach side, and the assignment after it closes that gap before
        /// curPosition is advanced.
        /// </summary>
        private IEnumerator MoveNow(MoveSettings settings)
        {
            Vector3 velocity = Vector3.zero;
            if (settings.moveLeft)
            {
                while (this.transform.position.x + delta < settings.position.x)
                {
                    this.transform.position = Vector3.SmoothDamp(this.transform.position, settings.position, ref velocity, smoothTime);
                    yield return new WaitForEndOfFrame();
                }
            }
            else
            {
                while (this.transform.position.x - delta > settings.position.x)
                {
                    this.transform.position = Vector3.SmoothDamp(this.transform.position, settings.position, ref velocity, smoothTime);
                    yield return new WaitForEndOfFrame();
                }
            }
            this.transform.position = settings.position;
            ClarifyPosition(settings.moveLeft);
            this.MoveEnd();
        }

        /// <summary>
        /// curPosition moves one step in the enum's underlying value, with Right wrapping to Left
        /// when moving left and Left to Right when moving right. The switch then sets x absolutely,
        /// so a page at x = 1520 in Right that moves left eases to 3040, becomes Left and lands at
        /// -1520.
        /// </summary>
        private void ClarifyPosition(bool moveLeft)
        {
            if (moveLeft) // На лево 
            {
                if (curPosition != FramePosition.Right)
                {
                    int newPosition = (int)curPosition;
                    newPosition++;
                    curPosition = (FramePosition)newPosition;
                }
                else
                {
                    curPosition = FramePosition.Left;
                }
            }
            else // На право
            {
                if (curPosition != FramePosition.Left)
                {
                    int newPosition = (int)curPosition;
                    newPosition--;
                    curPosition = (FramePosition)newPosition;
                }
                else
                {
                    curPosition = FramePosition.Right;
                }
            }

            switch (curPosition)
            {
                case FramePosition.Left:
                    {
                        this.transform.position = new Vector3(-step, this.transform.position.y, this.transform.position.z);
                        break;
                    }

                case FramePosition.Center:
                    {
                        this.transform.position = new Vector3(0, this.transform.position.y, this.transform.position.z);
                        break;
                    }

                case FramePosition.Right:
                    {
                        this.transform.position = new Vector3(step, this.transform.position.y, this.transform.position.z);
                        break;
                    }
            }
        }

        private void MoveEnd()
        {
            if (OnMoveEnd != null)
            {
                OnMoveEnd(this, EventArgs.Empty);
            }
        }
    }
}
