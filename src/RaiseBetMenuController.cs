/*
 * Routes a click to the shared RaiseController: Raise enables the raise controller, and any other
 * value enables the bet controller.
 */
using UnityEngine;

public class RaiseBetMenuController : MonoBehaviour {

    public enum Init
    {
        Raise,
        Bet
    }

    public Init init;

    public void Click()
    {
        if(init == Init.Raise)
        {
            Singleton<RaiseController>.Instance.EnableRaiseController();
        }
        else
        {
            Singleton<RaiseController>.Instance.EnableBetController();
        }
    }
}
