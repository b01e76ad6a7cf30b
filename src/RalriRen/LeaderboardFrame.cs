/*
 * Drives one leaderboard entry: its photo, its name text and a row of action buttons whose
 * visibility depends on a display state. ChangeState first undoes the previous state and hides all
 * buttons, then shows the buttons for the new state at positions taken from
 * Leaderboard.Instance.buttonsMask. The invite button sends a PvP request to the frame's user_id.
 * The send-chips button asks the server for the chips limit and opens a popup chosen from the
 * reply.
 */
namespace RalriRen
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class LeaderboardFrame : MonoBehaviour
    {
        public enum State
        {            
            Buddy,
            Buddy_Online,
            FriendActive,
            FriendInvite,
            CountryTop,
            WorldTop,
            ClubTop
        }

        /// <summary>
        /// The default values 0 to 4 index buttonHolder, so its inspector order must match: Invite
        /// at 0, SendChips at 1, Brag at 2, Join at 3, Gift at 4.
        /// </summary>
        private enum Button
        {
            Invite,
            SendChips,
            Brag,
            Join,
            Gift
        }

        public GameObject photo;
        public tk2dTextMesh my_name;
        public tk2dTextMesh level;
        public tk2dTextMesh balance;
        [HideInInspector]
        public string user_id;
        [HideInInspector]
        public string photoPath;

        public CustomButton[] buttonHolder;
        /// <summary>
        /// Starts at Buddy, the first enum value, so the first ChangeState has nothing to undo.
        /// </summary>
        private LeaderboardFrame.State curState;

        private void OnEnable()
        {
            // Each enable sets the invite and send-chips actions again. The assignment replaces any previous
            // handler instead of adding to it.
            this.SetupButton(this.IniviteClick, Button.Invite);
            this.SetupButton(this.SendChipsClick, Button.SendChips);
        }

        private void SendChipsClick()
        {
            int id;
            // A user_id that does not parse as an int, or one that equals the player's own id,
            // makes the click do nothing. The reply from GetChipsLimit reaches OpenPopUp.
            if (int.TryParse(user_id, out id))
            {
                if (id != Singleton<PlayerHolder>.Instance.userInfo.id)
                {
                    Provider.Instance.ConnectionManager.GetChipsLimit(this.OpenPopUp, user_id);                    
                }
            }
        }

        private void IniviteClick()
        {
            if (!Provider.Instance.AntiSpamManager.BlockMyPvPAntispam(user_id))
            {
                // Запрос PvP
                int key = UnityEngine.Random.Range(0, 65485);
                Provider.Instance.ConnectionManager.PvpRequest(new string[] { user_id }, new Message("1x1", key.ToString()));
                // The current popup is closed before the waiting popup opens with the player's
                // photo and this frame's photoPath.
                Singleton<PopupViewManager>.Instance.ClosePopup();
                Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.PvPGameRequest_Wait, WindowState.Null, new string[] { Singleton<PlayerHolder>.Instance.userInfo.photo , photoPath});
            }
            else
            {
                StartCoroutine(Singleton<PlayerHandler>.Instance.Wait_1X1_Decline(Singleton<PlayerHolder>.Instance.userInfo.photo));
            }
        }

        private void OpenPopUp(string response)
        {
            // A null result or a false success shows nothing. limit and send arrive as strings and
            // must hold integers for int.Parse; with limit 5000 and send 1200, resLimit is 3800,
            // passed as the popup's fifth value.
            ChipsLimit chipsInfo = JsonFx.Json.JsonReader.Deserialize<ChipsLimit>(response);
            if (chipsInfo != null && chipsInfo.success)
            {
                if (chipsInfo.amount == 0)
                {
                    Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, ErrorMsg.GetError(Error.SendChipsZero));
                }
                else
                {
                    if (chipsInfo.amount > Singleton<PlayerHolder>.Instance.userInfo.balance)
                    {
                        Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, ErrorMsg.GetError(Error.NotMoney));
                    }
                    else
                    {
                        int resLimit = int.Parse(chipsInfo.limit) - int.Parse(chipsInfo.send);
                        Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.SendChips, WindowState.Null, new string[] { this.user_id, my_name.text, chipsInfo.amount.ToString(), chipsInfo.limit, resLimit.ToString() });
                    }
                }
            }
        }

        public void ChangeState(LeaderboardFrame.State state)
        {
            // ExitState must run before the new state's setup, because it hides every button that
            // the setup then shows again. States without a setup branch end with all buttons
            // hidden.
            this.ExitState();
            switch (state)
            {
                case LeaderboardFrame.State.CountryTop:
                    this.SetupCountryState(true);
                    break;
                case LeaderboardFrame.State.FriendActive:
                    this.SetupFriendsActive(true);
                    break;
                case LeaderboardFrame.State.FriendInvite:
                    this.SetupFriendsInvite(true);
                    break;
                case LeaderboardFrame.State.WorldTop:
                    break;
                case LeaderboardFrame.State.ClubTop:
                    break;
                default:                    
                    break;
            }
            this.curState = state;
        }

        private void ExitState()
        {
            switch (curState)
            {
                case LeaderboardFrame.State.CountryTop:
                    break;
                case LeaderboardFrame.State.FriendActive:
                    break;
                case LeaderboardFrame.State.FriendInvite:
                    // Leaving FriendInvite shows the photo again and clears the name.
                    this.SetupFriendsInvite(false);
                    break;
                case LeaderboardFrame.State.WorldTop:
                    break;
                case LeaderboardFrame.State.ClubTop:
                    break;
                default:
                    break;
            }

            this.HideButtons();
        }

        private void SetupFriendsActive(bool enable)
        {
            if (enable)
            {
                this.ShowButton(new Button[] { Button.SendChips, Button.Brag });
            }
        }

        /// <summary>
        /// The photo is hidden while in the invite state and shown otherwise; the name is cleared
        /// in both directions.
        /// </summary>
        private void SetupFriendsInvite(bool enable)
        {
            this.photo.gameObject.SetActive(!enable);
            this.my_name.text = string.Empty;

            if (enable)
            {
                ShowButton(new Button[] { Button.Invite });
            }
        }

        private void SetupCountryState(bool enable)
        {            
        }

        private void HideButtons()
        {
            for (int i = 0; i < this.buttonHolder.Length; i++)
            {
                if (this.buttonHolder[i] != null)
                {
                    this.buttonHolder[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// A button's position comes from its order in the request, not from its kind: FriendActive
        /// puts SendChips at buttonsMask[0] and Brag at buttonsMask[1]. A null slot ends the loop,
        /// so buttons listed after it stay hidden.
        /// </summary>
        private void ShowButton(params Button[] name)
        {
            int number;
            for (int i = 0; i < name.Length; i++)
            {
                number = (int)name[i];
                if (this.buttonHolder[number] == null)
                {
                    return;
                }
                CustomButton button = this.buttonHolder[number];
                if (!button.gameObject.activeInHierarchy)
                {
                    button.gameObject.SetActive(true);
                }
                button.transform.localPosition = Leaderboard.Instance.buttonsMask[i];
            }
        }

        /// <summary>
        /// A missing slot is skipped and that button keeps its current handler.
        /// </summary>
        private void SetupButton(Action action, Button name)
        {
            int number = (int)name;
            if (this.buttonHolder[number] == null)
            {
                return;
            }
            this.buttonHolder[number].OnClick = action;
        }
    }
}
