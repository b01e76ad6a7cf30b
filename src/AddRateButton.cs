/*
 * Passes a click to the shared SitDownController's InitRate: -1 for the Left button, +1 for Right
 * or any other value.
 */
using UnityEngine;
using RalriRen;

public class AddRateButton : MonoBehaviour {

    public enum Ident
    {
        Left,
        Right
    }

    public Ident ident;

    public void Click()
    {
        if(ident == Ident.Left)
        {
            Singleton<SitDownController>.Instance.InitRate(-1);
        }
        else
        {
            Singleton<SitDownController>.Instance.InitRate(1);
        }
    }
}
