using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One chips pack in the chips shop: its name, its store price and the button that buys it.
/// </summary>
public class BuyChipsFrame : MonoBehaviour
{
    public BuyChipsButton buttonBuy;
    public Text chipsName;
    public Text cost;
}
