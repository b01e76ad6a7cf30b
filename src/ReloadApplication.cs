/*
 * A tk2d button that reloads the scene at build index 0; the button is fetched in Awake and
 * subscribed only while enabled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReloadApplication : MonoBehaviour {

    private tk2dUIItem button;

    void Awake()
    {
        button = GetComponent<tk2dUIItem>();
    }

    void OnEnable()
    {
        button.OnClick += Click;
    }

    void OnDisable()
    {
        button.OnClick -= Click;
    }

    private void Click()
    {
        SceneManager.LoadScene(0);
    }
}
