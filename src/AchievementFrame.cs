/*
 * One achievement slot in the paged achievement grid. The page fills its name, id and photo, and
 * resets it with SetDefaulImage before each load. A click shows the description for two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AchievementFrame : MonoBehaviour
{
    public Button frameButton;
    public GameObject descriptionObject;
    public Text my_name;
    public Image photo;
    public Sprite defaultPhoto;    
    public int id;

    public void SetVisible()
    {
        photo.gameObject.SetActive(true);
    }

    public void ShowDescription()
    {
        StartCoroutine(_showDescription());
    }

    /// <summary>
    /// The button stays non-interactable for the two seconds, so further clicks cannot start an
    /// overlapping run while the description is open.
    /// </summary>
    public IEnumerator _showDescription()
    {
        frameButton.interactable = false;
        descriptionObject.SetActive(true);
        yield return new WaitForSeconds(2.0f);        
        frameButton.interactable = true;
        descriptionObject.SetActive(false);
    }

    /// <summary>
    /// Resets a reused slot. Any description left open by an unfinished run is hidden and the
    /// button is made clickable again.
    /// </summary>
    public void SetDefaulImage()
    {
        this.photo.sprite = defaultPhoto;
        frameButton.interactable = true;
        descriptionObject.SetActive(false);
    }

    private void OnDestroy()
    {
        StopCoroutine(_showDescription());
    }
}
