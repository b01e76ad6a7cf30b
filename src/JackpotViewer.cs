/*
 * Shows the jackpot: Awake asks the connection manager for the value once, and while enabled each
 * OnGetJackpot event writes the number-formatted value followed by " $".
 */
using UnityEngine;
using UnityEngine.UI;

public class JackpotViewer : MonoBehaviour {

    public Text jackpotValue;

	void Awake() {
        Provider.Instance.ConnectionManager.GetJackpotValue();		
	}

    void OnEnable() {
        Provider.Instance.EventManager.OnGetJackpot += UpdateJackpot;
    }

    void OnDisable() {
        Provider.Instance.EventManager.OnGetJackpot -= UpdateJackpot;
    }

    void UpdateJackpot(string value) {
        jackpotValue.text = Provider.Instance.Helper.ConvertMoney(value, MoneyDisplayMode.MODE_NUMBER) + " $";
    }
}
