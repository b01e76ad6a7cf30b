/*
 * Shows one page of friends, country, world or club leaderboard entries as one slot of a
 * three-slot horizontal carousel. While enabled it listens to five Leaderboard.Instance events.
 * Each of the four data events is applied only when its position matches curPosition, and each
 * fill sets the frames' state, which decides their buttons. A move eases the page by step along x
 * in a coroutine, then advances curPosition, snaps to the slot's fixed x and raises the static
 * OnMoveEnd. frame is collected in Start, so data must arrive after it.
 */
namespace RalriRen
{
    using System;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;

    public class LeaderboardPage : MonoBehaviour
    {
        /// <summary>
        /// Static and separate from the buddy page's event; every page instance raises it once per
        /// finished move.
        /// </summary>
        public static event EventHandler OnMoveEnd;
        /// <summary>
        /// The slot this page occupies; it filters incoming page data and changes after each move.
        /// </summary>
        public FramePosition curPosition;

        private LeaderboardFrame[] frame;
        /// <summary>
        /// These are the seconds for SmoothDamp, the x-tolerance that ends the easing loop, and the
        /// x-distance between neighbouring slots.
        /// </summary>
        private float smoothTime = 0.2f;
        private float delta = 0.8f;
        private float step = 1520;

        /// <summary>
        /// Each += has a matching -= in OnDisable, so re-enabling the page never registers a
        /// handler twice, and a disabled page receives neither data nor moves.
        /// </summary>
        public void OnEnable()
        {
            Leaderboard.Instance.OnMove += this.LiderBoardController_OnMove;
            Leaderboard.Instance.OnSendFriendsLeaderboard += LiderBoardController_OnSendFriendsLeaderboard;
            Leaderboard.Instance.OnSendCountryLeaderboard += this.LiderBoardController_OnSendCountryLeaderboard;
            Leaderboard.Instance.OnSendWorldLeaderboard += this.LiderBoardController_OnSendWorldLeaderboard;
            Leaderboard.Instance.OnSendClubLeaderboard += this.LiderBoardController_OnSendClubLeaderboard;
        }      

        public void OnDisable()
        {
            Leaderboard.Instance.OnMove -= this.LiderBoardController_OnMove;
            Leaderboard.Instance.OnSendFriendsLeaderboard -= LiderBoardController_OnSendFriendsLeaderboard;
            Leaderboard.Instance.OnSendCountryLeaderboard -= this.LiderBoardController_OnSendCountryLeaderboard;
            Leaderboard.Instance.OnSendWorldLeaderboard -= this.LiderBoardController_OnSendWorldLeaderboard;
            Leaderboard.Instance.OnSendClubLeaderboard -= this.LiderBoardController_OnSendClubLeaderboard;
        }

        private void Start()
        {
            // Inactive children are included, so frames hidden by an earlier fill can be reused.
            frame = GetComponentsInChildren<LeaderboardFrame>(true);
        }

        /// <summary>
        /// The four data handlers share one pattern: events carry a slot position and only the page
        /// in that slot fills its frames, so one broadcast updates one page.
        /// </summary>
        private void LiderBoardController_OnSendFriendsLeaderboard(object sender, SetPage<FriendsLeaderboard.Friend> e)
        {
            if (e.position == curPosition)
            {
                SetupFriendsFrames(e);
            }
        }

        private void LiderBoardController_OnSendCountryLeaderboard(object sender, SetPage<CountryLeaderboard.Country> e)
        {
            if (e.position == curPosition)
            {
                SetupCountryFrames(e);
            }
        }

        private void LiderBoardController_OnSendWorldLeaderboard(object sender, SetPage<WorldLeaderboard.World> e)
        {
            if (e.position == curPosition)
            {
                SetupWorldFrames(e);
            }
        }

        private void LiderBoardController_OnSendClubLeaderboard(object sender, SetPage<ClubLeaderboard.Club> e)
        {
            if (e.position == curPosition)
            {
                SetupClubFrames(e);
            }
        }

        /// <summary>
        /// Unlike the other fills, every frame is first made active, and a null entry becomes an
        /// empty FriendInvite slot instead of a hidden frame. Frames past the data length are not
        /// reset and keep what they showed before. leaderboard.frame must be no longer than frame,
        /// because entries map to frames by index.
        /// </summary>
        private void SetupFriendsFrames(SetPage<FriendsLeaderboard.Friend> leaderboard)
        {
            foreach (var item in frame)
            {
                item.gameObject.SetActive(true);
            }

            for (int i = 0; i < leaderboard.frame.Length; i++)
            {
                if (leaderboard.frame[i] != null)
                {
                    this.frame[i].ChangeState(LeaderboardFrame.State.FriendActive);
                    this.frame[i].my_name.text = Provider.Instance.Helper.ConvertPlayerName(leaderboard.frame[i].name);
                    // The id is stored as a string; LeaderboardFrame parses user_id back to an int
                    // when sending chips.
                    this.frame[i].user_id = leaderboard.frame[i].id.ToString();
                    this.frame[i].photoPath = leaderboard.frame[i].photo;
                    // Each photo load runs as a coroutine owned by this page, so deactivating the
                    // page stops loads still in progress.
                    StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(leaderboard.frame[i].photo, this.frame[i].photo));
                }
                else
                {
                    this.frame[i].ChangeState(LeaderboardFrame.State.FriendInvite);
                }
            }
        }

        /// <summary>
        /// Surplus frames are hidden first, then entries are filled by index and a null entry hides
        /// its frame. ChangeState runs before the name is set, because leaving FriendInvite clears
        /// the name text.
        /// </summary>
        private void SetupCountryFrames(SetPage<CountryLeaderboard.Country> leaderboard)
        {
            SetActiveImages(leaderboard.frame.Length);
            for (int i = 0; i < leaderboard.frame.Length; i++)
            {
                if (leaderboard.frame[i] != null)
                {
                    if (!this.frame[i].gameObject.activeInHierarchy)
                    {
                        this.frame[i].gameObject.SetActive(true);
                    }
                    this.frame[i].ChangeState(LeaderboardFrame.State.CountryTop);
                    this.frame[i].my_name.text = Provider.Instance.Helper.ConvertPlayerName(leaderboard.frame[i].name);
                    this.frame[i].user_id = leaderboard.frame[i].id.ToString();
                    this.frame[i].photoPath = leaderboard.frame[i].photo;
                    StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(leaderboard.frame[i].photo, this.frame[i].photo));
                }
                else
                {
                    this.frame[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Same pattern with WorldTop, a state that leaves the frame's buttons hidden.
        /// </summary>
        private void SetupWorldFrames(SetPage<WorldLeaderboard.World> leaderboard)
        {
            SetActiveImages(leaderboard.frame.Length);
            for (int i = 0; i < leaderboard.frame.Length; i++)
            {
                if (leaderboard.frame[i] != null)
                {
                    if (!this.frame[i].gameObject.activeInHierarchy)
                    {
                        this.frame[i].gameObject.SetActive(true);
                    }
                    this.frame[i].ChangeState(LeaderboardFrame.State.WorldTop);
                    this.frame[i].my_name.text = Provider.Instance.Helper.ConvertPlayerName(leaderboard.frame[i].name);
                    this.frame[i].user_id = leaderboard.frame[i].id.ToString();
                    this.frame[i].photoPath = leaderboard.frame[i].photo;
                    StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(leaderboard.frame[i].photo, this.frame[i].photo));
                }
                else
                {
                    this.frame[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// ClubTop, like WorldTop, only hides the frame's buttons, so club entries show no actions.
        /// </summary>
        private void SetupClubFrames(SetPage<ClubLeaderboard.Club> leaderboard)
        {
            SetActiveImages(leaderboard.frame.Length);
            for (int i = 0; i < leaderboard.frame.Length; i++)
            {
                if (leaderboard.frame[i] != null)
                {
                    if (!this.frame[i].gameObject.activeInHierarchy)
                    {
                        this.frame[i].gameObject.SetActive(true);
                    }
                    this.frame[i].ChangeState(LeaderboardFrame.State.ClubTop);
                    this.frame[i].my_name.text = Provider.Instance.Helper.ConvertPlayerName(leaderboard.frame[i].name);
                    this.frame[i].user_id = leaderboard.frame[i].id.ToString();
                    this.frame[i].photoPath = leaderboard.frame[i].photo;
                    StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(leaderboard.frame[i].photo, this.frame[i].photo));
                }
                else
                {
                    this.frame[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Example: with 8 frames and length 5, surplus is 3 and frames 5 to 7 are hidden. Equal
        /// lengths reactivate any hidden frame; a larger length makes surplus negative and the loop
        /// does nothing.
        /// </summary>
        private void SetActiveImages(int length)
        {
            if (frame.Length != length)
            {
                int surplus = frame.Length - length;
                for (int i = frame.Length - surplus; i < frame.Length; i++)
                {
                    this.frame[i].gameObject.SetActive(false);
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
        /// The target is relative to the current x: moving left adds step (1520), moving right
        /// subtracts it.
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
            // The coroutine is started by name, with the settings object as its single argument.
            StartCoroutine("MoveNow", moveSetting);
        }

        /// <summary>
        /// velocity carries SmoothDamp's speed from frame to frame. Easing stops within delta (0.8)
        /// of the target on the approach side, and the assignment after the loop closes the
        /// remaining gap.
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
        /// curPosition moves one step in the enum's underlying value, wrapping Right to Left when
        /// moving left and Left to Right when moving right. The switch then sets x absolutely, so a
        /// wrapped page jumps to the far side: at x = 1520, moving left eases to 3040, becomes Left
        /// and ends at -1520.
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

        /// <summary>
        /// The null check skips raising the event when no listener is attached.
        /// </summary>
        private void MoveEnd()
        {
            if (OnMoveEnd != null)
            {
                OnMoveEnd(this, EventArgs.Empty);
            }
        }
    }
}
