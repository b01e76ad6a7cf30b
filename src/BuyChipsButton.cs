using UnityEngine;

/// <summary>
/// The buy button of a chips pack (BuyChipsFrame): ChipsShop gives it the pack's store code and id,
/// and its click buys that code through InAppManager.
/// </summary>
public class BuyChipsButton : MonoBehaviour, ICustomButton
{
    public string code;
    public string id;

    public void InitKey(string code, string id)
    {
        this.code = code;
        this.id = id;
    }

    public void Click()
    {
        if (!string.IsNullOrEmpty(code))
        {
            Provider.Instance.InAppManager.BuyProductID(code);
        }
    }
}
