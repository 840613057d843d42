/*
 * Menu entry for an owned status symbol; SetInfo stores the info but assigns the same jewellery
 * sprite and glow whatever the info holds.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatusSymbolMenuItemOwned : MonoBehaviour
{
    public Image symbolImage;
    public Image symbolImageGlow;
    public Button button;

    private StatusSymbolInfo _info;

    void Start()
    {

    }

    public void SetInfo(StatusSymbolInfo info)
    {
        _info = info;
        symbolImage.sprite = SpriteLibrary.GetSprite("JEWELLERY_0");
        symbolImageGlow.sprite = SpriteLibrary.GetSprite("JEWELLERY_0_GLOW");
    }

    public void Click()
    {

    }
}
