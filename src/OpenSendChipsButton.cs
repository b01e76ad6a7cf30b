/*
 * Per-player button data for chips actions. Click opens the chips shop for this player once in-app
 * purchasing is ready. Otherwise it parks this button on LeaderBoardController, sets the
 * open-before-init flag and starts in-app initialization. OpenPopUp turns a JSON chips-limit
 * response into a message popup or the send-chips popup.
 */
using JsonFx.Json;
using UnityEngine;

public class OpenSendChipsButton : MonoBehaviour, ICustomButton
{
    [HideInInspector]
    public string playerId;
    [HideInInspector]
    public string playerName;
    [HideInInspector]
    public string playerPhoto;

    private void OpenPopUp(string response)
    {
        if (Provider.Instance.InAppManager.IsInitialized())
        {
            ChipsLimit limit = JsonReader.Deserialize<ChipsLimit>(response);
            // Nothing opens when the response deserializes to null or when success is false.
            if (limit != null && limit.success)
            {
                if (limit.amount == 0)
                {
                    Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, ErrorMsg.GetError(Error.ItsYourLimit));
                }
                else if (limit.amount > Singleton<PlayerHolder>.Instance.userInfo.balance)
                {
                    Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, ErrorMsg.GetError(Error.BuyChips));
                }
                else
                {
                    // limit and send arrive as strings. For example, limit "5000" and send "1500"
                    // leave 3500 that can still be sent. int.Parse throws if either value is not
                    // an integer.
                    int freeLimit = int.Parse(limit.limit) - int.Parse(limit.send);
                    // The extra strings are passed in this order: playerId, playerName, amount,
                    // limit, free limit.
                    Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.SendChips, WindowState.Null, playerId, playerName, limit.amount.ToString(), limit.limit, freeLimit.ToString());
                    Singleton<PopupViewManager>.Instance.RemovePopupFromStackFromType(WindowType.ProfileRoot);
                }
            }
        }
        else
        {
            SingletonCustom<LeaderBoardController>.Instance.openBeforeInitInApp = true;
            SingletonCustom<LeaderBoardController>.Instance.tempOpenSendChips = this;
            Provider.Instance.InAppManager.Init();
        }
    }

    public void Click()
    {
        if (Provider.Instance.InAppManager.IsInitialized())
        {
            Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ChipsShop, WindowState.Null, playerId, playerName, playerPhoto);
        }
        else
        {
            SingletonCustom<LeaderBoardController>.Instance.openBeforeInitInApp = true;
            SingletonCustom<LeaderBoardController>.Instance.tempOpenSendChips = this;
            Provider.Instance.InAppManager.Init();
        }
    }
}
