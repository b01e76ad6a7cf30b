/*
 * Holds the create-room form state: a player count kept within 2..9 and indices into the
 * configured speed and bet lists, each shown in its own text mesh. Start checks the Inspector
 * references and then sets the defaults. The arrow-button components call InitSpped,
 * InitPlayerCount and InitBets to step these values. CreateRoom checks the name and password and
 * then passes the chosen values to the connection manager as strings.
 */
using UnityEngine;

public class CreateRoomController : Singleton<CreateRoomController>
{
    public tk2dTextMesh roomName;
    public tk2dUITextInput password;

    string smallBet;
    string maxPlayers;
    string autoFold;

    #region addidional notifications

    public tk2dTextMesh speed;
    public tk2dTextMesh playerCount;
    public tk2dTextMesh smallBets;

    /// <summary>
    /// Index into pokerConfiguration.speeds.speeds; InitSpped wraps it around both ends of that
    /// list.
    /// </summary>
    int currentSpeedIndex;
    int currentPlayers;
    /// <summary>
    /// Index into pokerConfiguration.bets.bets; InitBets keeps it between 0 and 4 and does not
    /// wrap.
    /// </summary>
    int currentBetsIndex;

    #endregion

    private void Start()
    {
        // If any reference is unassigned, the defaults are never set and all three counters stay
        // at 0.
        if (roomName == null || password == null
            || speed == null || playerCount == null || smallBets == null)
        {
            Debug.LogError("[CreateRoomController] Field is empty!");
            return;
        }

        InitVievData();
    }

    #region Private Methods

    private void InitVievData()
    {
        currentPlayers = 5;
        playerCount.text = currentPlayers.ToString();

        currentSpeedIndex = 0;
        speed.text = Singleton<ConfigurationData>.Instance.pokerConfiguration.speeds.speeds[currentSpeedIndex].name;

        currentBetsIndex = 0;
        smallBets.text = CalculateBetsText(Singleton<ConfigurationData>.Instance.pokerConfiguration.bets.bets[currentBetsIndex].value);
    }

    private string CalculateBetsText(decimal bets)
    {
        // For bets 10 this returns "5/10 - " followed by ConvertMoney of -100 and of -2000, joined
        // by "/". The halving is decimal division, so a value of 5 shows as 2.5.
        return (bets / 2).ToString() + "/" + bets.ToString()
            + " - " + Provider.Instance.Helper.ConvertMoney((-10) * bets, 0, false) + "/" + Provider.Instance.Helper.ConvertMoney((-200) * bets, 0, false);
    }

    #endregion

    // input system

    #region Actions

    public void CreateRoom()
    {
        // The checks run in order, and each failure opens a message popup and returns before
        // anything is sent.
        if(roomName.text == string.Empty)
        {
            Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, "Room name is empty!");
            return;
        }

        if (password.Text.Contains(" "))
        {
            Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, "Please enter a valid Password \n (Password sould not contain spaces)");
            return;
        }

        // The bet and speed are sent as the configured values at the current indices, not as their
        // displayed text.
        Provider.Instance.ConnectionManager.CreateRoom(roomName.text, 
            Singleton<ConfigurationData>.Instance.pokerConfiguration.bets.bets[currentBetsIndex].value.ToString(), 
            currentPlayers.ToString(),
            Singleton<ConfigurationData>.Instance.pokerConfiguration.speeds.speeds[currentSpeedIndex].value.ToString(),
            password.Text
            );
    }

    public void InitSpped(ButtonDirection direction)
    {
        if (direction == ButtonDirection.Left)
        {
            // Stepping left from the first speed wraps to the last one, and stepping right from
            // the last wraps back to 0.
            if (currentSpeedIndex > 0)
                currentSpeedIndex--;
            else
                currentSpeedIndex = Singleton<ConfigurationData>.Instance.pokerConfiguration.speeds.speeds.Count - 1;
        }
        else
        {
            if (currentSpeedIndex < Singleton<ConfigurationData>.Instance.pokerConfiguration.speeds.speeds.Count - 1)
                currentSpeedIndex++;
            else
                currentSpeedIndex = 0;
        }

        speed.text = Singleton<ConfigurationData>.Instance.pokerConfiguration.speeds.speeds[currentSpeedIndex].name;
    }

    public void InitPlayerCount(ButtonDirection direction)
    {
        if (direction == ButtonDirection.Left)
        {
            // Left stops at 2 and right stops at 9, and the label is rewritten only when the count
            // changes.
            if (currentPlayers > 2)
            {
                currentPlayers--;
                playerCount.text = currentPlayers.ToString();
            }
        }
        else
        {
            if (currentPlayers < 9)
            {
                currentPlayers++;
                playerCount.text = currentPlayers.ToString();
            }
        }
    }

    public void InitBets(ButtonDirection direction)
    {
        if (direction == ButtonDirection.Left)
        {
            if (currentBetsIndex > 0)
            {
                currentBetsIndex--;
                smallBets.text = CalculateBetsText(Singleton<ConfigurationData>.Instance.pokerConfiguration.bets.bets[currentBetsIndex].value);
            }
        }
        else
        {
            // Right stops at index 4 and left stops at 0, with no wrap-around, unlike the speed
            // selector. Index 4 reads the fifth configured bet.
            if (currentBetsIndex < 4)
            {
                currentBetsIndex++;
                smallBets.text = CalculateBetsText(Singleton<ConfigurationData>.Instance.pokerConfiguration.bets.bets[currentBetsIndex].value);
            }
        }
    }

    #endregion
}
