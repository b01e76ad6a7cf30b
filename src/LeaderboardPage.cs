/*
 * One sliding leaderboard page. It listens to LeaderBoardController events and fills its child
 * LeaderboardFrame items only with pages addressed to its current FramePosition. It slides
 * horizontally whenever the controller signals a move. After each slide it advances its slot,
 * wrapping from one end to the other, snaps to that slot's x coordinate and raises the static
 * OnMoveEnd event. Handlers are added in OnEnable and removed in OnDisable, and the frames are
 * collected in Start, so page data must not arrive before Start has run.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using System;

public class LeaderboardPage : MonoBehaviour {


	/// <summary>
	/// Slot this page occupies; incoming pages are applied only when their position equals it, and
	/// ClarifyPosition updates it after every slide.
	/// </summary>
	public FramePosition curPosition;
    /// <summary>
    /// Child frames in hierarchy order; entry i of an incoming page fills frame[i], so a page must
    /// not carry more entries than there are frames.
    /// </summary>
    private LeaderboardFrame[] frame;

    /// <summary>
    /// Raised by each page when its slide has finished; because it is static, subscribers can tell
    /// pages apart only by the sender.
    /// </summary>
    public static event EventHandler OnMoveEnd;

    /// <summary>
    /// Approximate time in seconds that SmoothDamp takes to reach the target.
    /// </summary>
    private float smoothTime = 0.2f;
    /// <summary>
    /// Distance on x from the target at which the damped slide stops and snaps to it.
    /// </summary>
    private float delta = 0.8f;
    /// <summary>
    /// Horizontal distance between adjacent slots; the slots sit at x = -step, 0 and step.
    /// </summary>
    private float step = 1600.0f;


    #region Monobehaviour

    public void OnEnable()
    {
        SingletonCustom<LeaderBoardController>.Instance.OnMove += new EventHandler<FrameMove>(LiderBoardController_OnMove);
        SingletonCustom<LeaderBoardController>.Instance.OnSendFriendsLeaderboard += new EventHandler<SetPage<FriendsLeaderboard.Friend>>(LiderBoardController_OnSendFriendsLeaderboard);
        SingletonCustom<LeaderBoardController>.Instance.OnSendCountryLeaderboard += new EventHandler<SetPage<CountryLeaderboard.Country>>(LiderBoardController_OnSendCountryLeaderboard);
        SingletonCustom<LeaderBoardController>.Instance.OnSendWorldLeaderboard += new EventHandler<SetPage<WorldLeaderboard.World>>(LiderBoardController_OnSendWorldLeaderboard);
        SingletonCustom<LeaderBoardController>.Instance.OnSendBuddies += new EventHandler<SetPage<Buddies.Buddy>>(LiderBoardController_OnSendBuddies);
        SingletonCustom<LeaderBoardController>.Instance.OnSendClubLeaderboard += new EventHandler<SetPage<ClubLeaderboard.Club>>(LiderBoardController_OnSendClubLeaderboard);
    }
    #endregion

	public void OnDisable()
	{
		// Removing with a newly created delegate works because delegates for the same instance
		// method on the same object compare equal.
		SingletonCustom<LeaderBoardController>.Instance.OnMove -= new EventHandler<FrameMove>(LiderBoardController_OnMove);
		SingletonCustom<LeaderBoardController>.Instance.OnSendFriendsLeaderboard -= new EventHandler<SetPage<FriendsLeaderboard.Friend>>(LiderBoardController_OnSendFriendsLeaderboard);
		SingletonCustom<LeaderBoardController>.Instance.OnSendCountryLeaderboard -= new EventHandler<SetPage<CountryLeaderboard.Country>>(LiderBoardController_OnSendCountryLeaderboard);
		SingletonCustom<LeaderBoardController>.Instance.OnSendWorldLeaderboard -= new EventHandler<SetPage<WorldLeaderboard.World>>(LiderBoardController_OnSendWorldLeaderboard);
		SingletonCustom<LeaderBoardController>.Instance.OnSendBuddies -= new EventHandler<SetPage<Buddies.Buddy>>(LiderBoardController_OnSendBuddies);
		SingletonCustom<LeaderBoardController>.Instance.OnSendClubLeaderboard -= new EventHandler<SetPage<ClubLeaderboard.Club>>(LiderBoardController_OnSendClubLeaderboard);
	}

	private void Start() {
		// Passing true also collects inactive children, so frames hidden by an earlier page are
		// still found.
		frame = GetComponentsInChildren<LeaderboardFrame> (true);
        
	}

	#region Event Methods

	/// <summary>
	/// Each handler ignores pages addressed to another slot, so only the page at the matching
	/// position redraws.
	/// </summary>
	void LiderBoardController_OnSendFriendsLeaderboard(object sender, SetPage<FriendsLeaderboard.Friend> e)
	{
		if (e.position == curPosition)
        {
            SetupFriendsFrames(e);
		}
	}

	void LiderBoardController_OnSendCountryLeaderboard(object sender, SetPage<CountryLeaderboard.Country> e)
	{
		if (e.position == curPosition) {
			SetupCountryFrames(e);
		}
	}

	void LiderBoardController_OnSendWorldLeaderboard(object sender, SetPage<WorldLeaderboard.World> e)
	{
		if (e.position == curPosition) {
			SetupWorldFrames(e);
		}
	}

	void LiderBoardController_OnSendBuddies(object sender, SetPage<Buddies.Buddy> e)
	{
		if (e.position == curPosition) {
			SetupBuddiesFrame(e);
		}
	}

	void LiderBoardController_OnSendClubLeaderboard(object sender, SetPage<ClubLeaderboard.Club> e)
	{
		if (e.position == curPosition) {
            SetupClubFrames(e);
		}
	}
	#endregion


	#region USER INFO
	/// <summary>
	/// Fills frame i from entry i and hides the frame of any null entry. The brag and send-gift
	/// controls are switched off on the player's own row, and on other rows brag depends on the
	/// facebook field.
	/// </summary>
	private void SetupFriendsFrames(SetPage<FriendsLeaderboard.Friend> leaderboard)
	{

        foreach (LeaderboardFrame l in frame)//set frame active 
        {
            l.gameObject.SetActive(true);
        }

		for (int i = 0; i < leaderboard.frame.Length; i++) {
		
			if (leaderboard.frame[i] != null) {
				// Names are shortened by ConvertPlayerName with 10 as its limit argument, and
				// balances use the short money display mode.
				frame[i].my_name.text = Provider.Instance.Helper.ConvertPlayerName(leaderboard.frame[i].name, 10);
				frame[i].level.text = leaderboard.frame[i].rank;
				frame[i].user_id = leaderboard.frame[i].id.ToString();
				frame[i].balance.text = Provider.Instance.Helper.ConvertMoney (leaderboard.frame[i].balance.ToString (), MoneyDisplayMode.MODE_SHORT_CUT, 1, null, null);

				// The photo loads in a coroutine run by this page, so deactivating the page's
				// GameObject stops any load still running.
				StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(leaderboard.frame[i].photo, frame[i].photo, null));
				frame[i].playerPhoto = leaderboard.frame[i].photo;

                frame[i].ChangeState(LeaderboardFrame.State.FriendActive);
                frame[i].EnableBragButton(true);

                if(leaderboard.frame[i].id == Singleton<PlayerHolder>.Instance.userInfo.id)
                { 
                    frame[i].DeactivateBragSendGift(false);
                }
                else
                { 
                    frame[i].DeactivateBragSendGift(true);

                    // The facebook field is compared as the string "1"; any other value, including
                    // null, takes the false branch.
                    if(leaderboard.frame[i].facebook != "1")
                    {
                        frame[i].DeactivetaBrag(false);
                    }
                    else
                    {
                        frame[i].DeactivetaBrag(true);
                    }
                }

            }else{
				frame[i].gameObject.SetActive(false);	
			}
		}
		
	}

	/// <summary>
	/// Same flow as the friends page, except that SetActiveImages first hides surplus frames, rows
	/// get the CountryTop state and the brag button is disabled on every row.
	/// </summary>
	private void SetupCountryFrames(SetPage<CountryLeaderboard.Country> leaderboard)
	{

		SetActiveImages (leaderboard.frame.Length);

		for (int i = 0; i < leaderboard.frame.Length; i++) {
		
			if (leaderboard.frame[i] != null) {

                // Re-activates a frame hidden by an earlier page that had a null entry at this
                // index.
                if(!frame[i].gameObject.activeInHierarchy)
                {
                    frame[i].gameObject.SetActive(true);
                }

				frame[i].my_name.text = Provider.Instance.Helper.ConvertPlayerName(leaderboard.frame[i].name, 10);
				frame[i].level.text = leaderboard.frame[i].rank;
                frame[i].user_id = leaderboard.frame[i].id.ToString();
				frame[i].balance.text = Provider.Instance.Helper.ConvertMoney (leaderboard.frame[i].balance.ToString (), MoneyDisplayMode.MODE_SHORT_CUT, 1, null, null);

				StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(leaderboard.frame[i].photo, frame[i].photo, null));
				frame[i].playerPhoto = leaderboard.frame[i].photo;

                frame[i].ChangeState(LeaderboardFrame.State.CountryTop);
                frame[i].EnableBragButton(false);

                if(leaderboard.frame[i].id == Singleton<PlayerHolder>.Instance.userInfo.id)
                { 
                    frame[i].DeactivateBragSendGift(false);
                }
                else
                { 
                    frame[i].DeactivateBragSendGift(true);
                }

			}else{
				frame[i].gameObject.SetActive(false);	
			}
		}

	}

	/// <summary>
	/// Identical to the country setup except that rows get the WorldTop state.
	/// </summary>
	private void SetupWorldFrames(SetPage<WorldLeaderboard.World> leaderboard)
	{

		SetActiveImages (leaderboard.frame.Length);

		for (int i = 0; i < leaderboard.frame.Length; i++) {
		
			if (leaderboard.frame[i] != null) {

                if(!frame[i].gameObject.activeInHierarchy)
                {
                    frame[i].gameObject.SetActive(true);
                }

				frame[i].my_name.text = Provider.Instance.Helper.ConvertPlayerName(leaderboard.frame[i].name, 10);
				frame[i].level.text = leaderboard.frame[i].rank;
                frame[i].user_id = leaderboard.frame[i].id.ToString();
				frame[i].balance.text = Provider.Instance.Helper.ConvertMoney (leaderboard.frame[i].balance.ToString (), MoneyDisplayMode.MODE_SHORT_CUT, 1, null, null);

				StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(leaderboard.frame[i].photo, frame[i].photo, null));
				frame[i].playerPhoto = leaderboard.frame[i].photo;

                frame[i].ChangeState(LeaderboardFrame.State.WorldTop);
                frame[i].EnableBragButton(false);

                if(leaderboard.frame[i].id == Singleton<PlayerHolder>.Instance.userInfo.id)
                { 
                    frame[i].DeactivateBragSendGift(false);
                }
                else
                { 
                    frame[i].DeactivateBragSendGift(true);
                }


			}else{
				frame[i].gameObject.SetActive(false);	
			}
		}

	}

	/// <summary>
	/// Buddy ids are assigned as they are and no rank is written. The row state follows the
	/// controller's current tab; for any tab other than AllBuddies or Online, a frame keeps its
	/// previous state.
	/// </summary>
	private void SetupBuddiesFrame(SetPage<Buddies.Buddy> buddy)
	{
		SetActiveImages (buddy.frame.Length);

		for (int i = 0; i < buddy.frame.Length; i++) {
		
			if (buddy.frame[i] != null) {

                if(!frame[i].gameObject.activeInHierarchy)
                {
                    frame[i].gameObject.SetActive(true);
                }

				frame[i].online = buddy.frame[i].online;
				frame[i].gameInfo = buddy.frame[i].gameInfo;
				frame[i].my_name.text = Provider.Instance.Helper.ConvertPlayerName(buddy.frame[i].name, 10);
				frame[i].user_id = buddy.frame[i].id;
				frame[i].balance.text = Provider.Instance.Helper.ConvertMoney (buddy.frame[i].balance.ToString (), MoneyDisplayMode.MODE_SHORT_CUT, 1, null, null);

				StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(buddy.frame[i].photo, frame[i].photo, null));
				frame[i].playerPhoto = buddy.frame[i].photo;

                if(SingletonCustom<LeaderBoardController>.Instance.curTad == TabLeaderbordName.AllBuddies)
                { 
				    frame[i].ChangeState(LeaderboardFrame.State.Buddy);
                }
                else if(SingletonCustom<LeaderBoardController>.Instance.curTad == TabLeaderbordName.Online)
                {
                    frame[i].ChangeState(LeaderboardFrame.State.Buddy_Online);
                }

			}else{
				frame[i].gameObject.SetActive(false);	
			}
		}
	}

	/// <summary>
	/// Like the friends setup, but it hides surplus frames first. DeactivetaBrag receives true
	/// exactly when the facebook field is "1", the same rule the friends setup writes as an
	/// if/else.
	/// </summary>
	private void SetupClubFrames(SetPage<ClubLeaderboard.Club> leaderboard)
	{

		SetActiveImages (leaderboard.frame.Length);

		for (int i = 0; i < leaderboard.frame.Length; i++) {
		
			if (leaderboard.frame[i] != null) {

                if(!frame[i].gameObject.activeInHierarchy)
                {
                    frame[i].gameObject.SetActive(true);
                }

				frame[i].my_name.text = Provider.Instance.Helper.ConvertPlayerName(leaderboard.frame[i].name, 10);
				frame[i].level.text = leaderboard.frame[i].rank;
                frame[i].user_id = leaderboard.frame[i].id.ToString();
				frame[i].balance.text = Provider.Instance.Helper.ConvertMoney (leaderboard.frame[i].balance.ToString (), MoneyDisplayMode.MODE_SHORT_CUT, 1, null, null);

				StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(leaderboard.frame[i].photo, frame[i].photo, null));
				frame[i].playerPhoto = leaderboard.frame[i].photo;
                frame[i].ChangeState(LeaderboardFrame.State.ClubTop);
                frame[i].EnableBragButton(true);

                if(leaderboard.frame[i].id == Singleton<PlayerHolder>.Instance.userInfo.id)
                { 
                    frame[i].DeactivateBragSendGift(false);
                }
                else
                { 
                    frame[i].DeactivateBragSendGift(true);
                    frame[i].DeactivetaBrag(leaderboard.frame[i].facebook == "1");
                }
			}else{
				frame[i].gameObject.SetActive(false);	
			}
		}

	}

	/// <summary>
	/// Hides every frame at or beyond the page length, or activates all frames when the lengths
	/// match. Example: with 10 frames and a length of 7, distanse is 3, the loop starts at 10 - 3 =
	/// 7 and hides frames 7 to 9. If length exceeds the frame count, distanse is negative, the
	/// start index lies past the end and nothing is hidden.
	/// </summary>
	private void SetActiveImages(int length)
	{
		if (frame.Length != length) {
	
			int distanse = frame.Length - length;
			for (int i = frame.Length - distanse; i < frame.Length; i++) {
				frame [i].gameObject.SetActive (false);
			}
			
		} else {
			foreach (LeaderboardFrame l in frame) {
                if(!l.gameObject.activeInHierarchy)
                {
                    l.gameObject.SetActive(true);
                }
			}
		}
	}
    #endregion

	#region Move 
	/// <summary>
	/// The target is measured from the current x rather than from the slot's fixed x: moveLeft adds
	/// step and otherwise step is subtracted. Example: from Center at x = 0, moveLeft targets 1600.
	/// </summary>
	void LiderBoardController_OnMove (object sender, FrameMove e)
	{
		if (e.moveLeft) {

			Vector3 position = new Vector3 (transform.position.x + step, transform.position.y, transform.position.z);
			Move (position, e.moveLeft);
		
		} else {
		
			Vector3 position = new Vector3 (transform.position.x - step, transform.position.y, transform.position.z);
			Move (position, e.moveLeft);
		
		}
	}

	/// <summary>
	/// Starts MoveNow by its string name, passing the settings as its single argument.
	/// </summary>
	private void Move(Vector3 endPos, bool moveLeft)
	{
		MoveSettings settings = new MoveSettings (endPos, moveLeft);

		StartCoroutine ("MoveNow", settings);
	}

	/// <summary>
	/// Damps toward the target each frame until x is within delta of it, then snaps exactly,
	/// updates the slot and raises OnMoveEnd. velocity is local, so each slide starts from rest.
	/// Example: sliding from 0 toward 1600, the loop runs while x + 0.8 &lt; 1600, so it ends once
	/// x reaches 1599.2.
	/// </summary>
	private IEnumerator MoveNow(MoveSettings settings)
	{
		Vector3 velocity = Vector3.zero;
	
		if (settings.moveLeft) {
			while (transform.position.x + delta < settings.position.x) {
			
				transform.position = Vector3.SmoothDamp (transform.position, settings.position, ref velocity, smoothTime);
				yield return new WaitForEndOfFrame ();
			}
		} else {
			while (transform.position.x - delta > settings.position.x) {
			
				transform.position = Vector3.SmoothDamp (transform.position, settings.position, ref velocity, smoothTime);
				yield return new WaitForEndOfFrame ();
			}
		}

		transform.position = settings.position;
		ClarifyPosition (settings.moveLeft);
		MoveEnd ();
	}

	/// <summary>
	/// When moveLeft is set, moves curPosition to the next enum value, wrapping from Right to Left;
	/// otherwise it moves to the previous value, wrapping from Left to Right. It then snaps x to
	/// -step, 0 or step for Left, Center or Right. A wrap therefore becomes a jump: a page at Right
	/// (1600) sliding left reaches 3200, becomes Left and is placed at -1600.
	/// </summary>
	private void ClarifyPosition(bool moveLeft)
	{
		if (moveLeft) {
			if (curPosition != FramePosition.Right) {
				int cur = (int)curPosition;
				cur++;
				curPosition = (FramePosition)cur;
			}else{
				curPosition = FramePosition.Left;
			}

		} else {
			if (curPosition != FramePosition.Left) {
				int cur = (int)curPosition;
				cur--;
				curPosition = (FramePosition)cur;
			}else{
				curPosition = FramePosition.Right;
			}

		}

		switch (curPosition) {
		case FramePosition.Left:
			transform.position = new Vector3 (-step, transform.position.y, transform.position.z);
			break;
		case FramePosition.Center:
			transform.position = new Vector3 (0, transform.position.y, transform.position.z);
			break;
		case FramePosition.Right:
			transform.position = new Vector3 (step, transform.position.y, transform.position.z);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Called only after the final position and curPosition are set, so handlers see the new slot.
	/// </summary>
	void MoveEnd ()
	{
		if (OnMoveEnd != null) {

			OnMoveEnd (this, EventArgs.Empty);
		}
	}
	#endregion
}
