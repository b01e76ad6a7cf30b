using UnityEngine;

/// <summary>
/// The leaderboard's row of tabs: a tab click switches the controller's tab and marks that tab
/// selected and the others not.
/// </summary>
public class LeaderboardTopButtonController : SingletonCustom<LeaderboardTopButtonController>
{
    private LeaderboardTabs[] tabs;

    private void Start()
    {
        Select(SingletonCustom<LeaderBoardController>.Instance.curTad);
    }

    public void SendButton(TabLeaderbordName tab)
    {
        Select(tab);
        SingletonCustom<LeaderBoardController>.Instance.SetTab(tab);
    }

    private void Select(TabLeaderbordName tab)
    {
        if (tabs == null)
        {
            tabs = GetComponentsInChildren<LeaderboardTabs>(true);
        }
        foreach (LeaderboardTabs item in tabs)
        {
            item.OnSelect(item.myName == tab);
        }
    }
}
