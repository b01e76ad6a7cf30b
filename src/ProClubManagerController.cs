/*
 * Runs the club manager window for the player's own club. Start gathers the child tab buttons,
 * listens for tab changes and requests the club details. The JSON reply fills the details and
 * leave pages' labels and starts the club image download. A leave click subscribes to the leave
 * reply and sends the request. On success it refreshes the user's club and, once user data arrives
 * successfully, opens the ProClubManager start page. Each reply handler unsubscribes itself.
 */
using System;
using UnityEngine;

public class ProClubManagerController : Singleton<ProClubManagerController>
{
    private ProClubTabButton[] buttons;
    public ProClubDetails details;
    public LeaveProClubPage leave;
    public ClubInfo clubInfo;

    string imageSize = "120x120/";

    private void OnEnable()
    {
        LeaveClubButton.OnLeaveClick += LeaveClub;
    }
       
    private void OnDisable()
    {        
        LeaveClubButton.OnLeaveClick -= LeaveClub;
    }

    private void Start()
    {
        buttons = GetComponentsInChildren<ProClubTabButton>();
        ProClubTabButton.OnChangeToggle += ProClubTabButton_OnChangeToggle;
        InitPages();
    }

    private void OnDestroy()
    {
        ProClubTabButton.OnChangeToggle -= ProClubTabButton_OnChangeToggle;
    }

    /// <summary>
    /// Every active tab is disabled first. The clicked tab is not active yet, because it raises
    /// this event before setting isActive. Tabs up to and including the clicked one get z =
    /// -2*index, and later ones +2*index. With four tabs and the second clicked, that gives z 0,
    /// -2, 4, 6.
    /// </summary>
    private void ProClubTabButton_OnChangeToggle(ProClubTabButton _button)
    {
        bool isMove = false;
        int index = 0;
        foreach(var button in buttons)
        {
            if (button.isActive)
            {
                button.Disable();
            }
            if (!isMove)
            {
                var temp = button.transform.localPosition;
                temp.z = index * -2;
                button.transform.localPosition = temp;
                if (button == _button)
                {
                    isMove = true;
                }
            } else
            {
                var temp = button.transform.localPosition;
                temp.z = index * 2;
                button.transform.localPosition = temp;
            }
            index++;
        }
    }

    private void InitPages()
    {
        Provider.Instance.ConnectionManager.GetClubDetails(SetClubDetails, Singleton<DirectoryHolder>.Instance.userData.club.id);
    }

    private void SetClubDetails(string response)
    {
        // A null result or success false leaves all labels unchanged.
        clubInfo = JsonFx.Json.JsonReader.Deserialize<ClubInfo>(response);
        if (clubInfo != null)
        {
            if (clubInfo.success)
            {
                details.header.text = clubInfo.info.name;
                details.clubName.text = clubInfo.info.name;
                leave.clubName.text = clubInfo.info.name;
                details.clubRank.text = clubInfo.info.rank;
                details.clubBonus.text = clubInfo.info.bonus;
                details.clubMembers.text = clubInfo.info.users;
                details.clubRespect.text = clubInfo.info.respect;
                details.multiplier.text = clubInfo.info.multiplier;
                StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(GetClubImagePath(clubInfo.info.pic), details.image, null));
            }
        }
    }

    private string GetClubImagePath(string pic)
    {
        string path = string.Empty;
        // The last "clubs" entry wins, and the path is that entry's path, then "120x120/", then
        // pic.
        foreach (ConfigurationData.Urls.Url url in Singleton<ConfigurationData>.Instance.pokerConfiguration.urls.urls)
        {
            if (url.type == "clubs")
            {
                path = url.path;
            }
        }
        return path + imageSize + pic;
    }

    private void LeaveClub(object sender, EventArgs e)
    {
        // The reply handler is attached before the request is sent, so it is in place when the
        // answer comes back.
        Provider.Instance.ConnectionManager.OnClubLeave += ConnectionManager_OnClubLeave;
        Provider.Instance.ConnectionManager.LeaveClub(Singleton<DirectoryHolder>.Instance.userData.club.id);
    }

    private void ConnectionManager_OnClubLeave(object sender, ConnectionManager.ClubResponse e)
    {
        if (e.success)
        {
            Provider.Instance.ConnectionManager.GetUserClub();
            // CloseManager handles the next user-data result and detaches itself whatever the
            // status.
            Provider.Instance.ConnectionManager.GetUserDataEvent += CloseManager;
        }
        // Detached even on failure, so a later leave click does not leave two copies of the
        // handler attached.
        Provider.Instance.ConnectionManager.OnClubLeave -= ConnectionManager_OnClubLeave;
    }

    private void CloseManager(RequestStatus status)
    {
        if (status == RequestStatus.Success)
        {
            Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ProClubManager_StartPage);
        }
        Provider.Instance.ConnectionManager.GetUserDataEvent -= CloseManager;
    }
}
