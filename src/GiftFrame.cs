using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One received gift on the profile's gift page: sender, date, gift name and image. The image
/// shows the default picture until the gift's own has loaded.
/// </summary>
public class GiftFrame : MonoBehaviour
{
    public Text from;
    public Text date;
    public Text my_name;
    public Image photo;
    public Sprite defaultSprite;

    /// <summary>The image's z once its picture has loaded, in front of the frame at z 0.</summary>
    const int visible = -2;

    public void SetDefaulImage()
    {
        photo.sprite = defaultSprite;
        SetDepth(0);
    }

    public void SetVisible()
    {
        SetDepth(visible);
    }

    private void SetDepth(float z)
    {
        Vector3 position = photo.transform.localPosition;
        photo.transform.localPosition = new Vector3(position.x, position.y, z);
    }
}
