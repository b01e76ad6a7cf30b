using System;
using UnityEngine;

/// <summary>
/// Opens the raise or the bet panel and sets SliderDataController up for it: a raise goes from the
/// last bet plus the last raise (at least a small bet) up to the player's stack plus the chips
/// already bet; a bet from the small bet up to the stack.
/// </summary>
public class RaiseController : Singleton<RaiseController>
{
    public GameObject raisePanel;
    public GameObject betPanel;

    public void EnableRaiseController()
    {
        SliderDataController slider = Singleton<SliderDataController>.Instance;
        slider.SetSliderState(SliderState.Raise);
        UserViewController player = SingletonCustom<RoomGameManager>.Instance.playerController;
        if (player != null)
        {
            GameInfo info = Singleton<PlayerHolder>.Instance.gameInfo;
            slider.SetMinAmount(Math.Min(info.lastBetAmount + Math.Max(info.lastRaiseAmount, info.smallBet), player.GetUserStack() + player.GetShapeData()));
            slider.SetMaxAmount(player.GetUserStack());
        }
        betPanel.SetActive(false);
        raisePanel.SetActive(true);
        slider.Init();
    }

    public void EnableBetController()
    {
        Singleton<SliderDataController>.Instance.SetSliderState(SliderState.None);
        raisePanel.SetActive(false);
        betPanel.SetActive(true);
        Singleton<SliderDataController>.Instance.Init();
    }
}
