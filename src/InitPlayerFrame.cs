/*
 * Fills the player frame once at Start from the player holder's user info: the name, the balance
 * formatted by ConvertMoney, and the photo loaded by a coroutine.
 */
using UnityEngine;

public class InitPlayerFrame : MonoBehaviour {
    public GameObject photo;
    public tk2dTextMesh my_name;
    public tk2dTextMesh balance;

    void Start() {
        my_name.text = Singleton<PlayerHolder>.Instance.userInfo.userName;
        balance.text = Provider.Instance.Helper.ConvertMoney(Singleton<PlayerHolder>.Instance.userInfo.balance.ToString(), 9, false);
        StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(Singleton<PlayerHolder>.Instance.userInfo.photo, photo));
    }
}
