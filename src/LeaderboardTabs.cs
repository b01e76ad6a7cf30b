/*
 * Leaderboard tab button. A click resets the attached list to its start position and its frames to
 * their defaults. Then, unless the leaderboard is moving, it reports this tab to the top button
 * controller and raises the static OnChangeToggle event with null arguments. OnSelect colours the
 * title with the active or inactive colour.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class LeaderboardTabs : MonoBehaviour {

    public TabLeaderbordName myName;

    [SerializeField]
	public Text title;

    [SerializeField]
	public Color active, inactive;

    public LeaderboardList userList;

    public static event EventHandler OnChangeToggle;

    #region btn
    public void Click()
	{
        if(userList != null) 
        {
            userList.ToStartPosition();

            for (int i = 0; i < userList.frames.Count; i++)
            {
                userList.frames[i].SetDefault();
                userList.frames[i].photo.tag = "Untagged";
            }
        }

        if (!SingletonCustom<LeaderBoardController>.Instance.isMoving) 
        {
			
            SingletonCustom<LeaderboardTopButtonController>.Instance.SendButton(myName);

            if(OnChangeToggle != null)
            {
                OnChangeToggle(this, null);
            }
		}
	}
#endregion


    public void OnSelect(bool enable)
    {
        if (enable)
        {
            title.color = active;
        }
        else
        {
            title.color = inactive;
        }
    }
}
