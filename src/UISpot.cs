/*
 * Name label for a map spot. Init places the upper-cased id above the spot, offset by an amount
 * that grows with spot size, and starts it fully transparent. FadeIn makes it opaque over one
 * second, and Click passes the id to whatever handler is set on OnClick.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UISpot : MonoBehaviour
{
    string _id;
    public Text text;
    public Action<string> OnClick;

    RectTransform _rectTransform;

    public void Init(Spot spot)
    {
        _rectTransform = GetComponent<RectTransform>();
        _id = spot.spotId;

        Vector2 offset = new Vector2();
        switch (spot.size)
        {
            case SpotSize.Small:
                offset = new Vector2(0, 4);
                break;
            case SpotSize.Medium:
                offset = new Vector2(0, 20);
                break;
            case SpotSize.Large:
                offset = new Vector2(0, 45);
                break;
        }

        text.GetComponent<RectTransform>().anchoredPosition = offset;
        text.text = _id.ToUpper();
        text.color = new Color(1, 1, 1, 0);
    }

    public Vector2 AnchoredPosition
    {
        get
        {
            return _rectTransform.anchoredPosition;
        }
        set
        {
            // Alpha fades on an ellipse centred 200 units below the origin. It stays 1 while t is
            // at most 500000, falls linearly to 0 at 700000, and goes negative beyond that; (800,
            // -200) gives t = 640000 and alpha 0.3.
            float t = value.x * value.x + 3f * (value.y + 200f) * (value.y + 200f);
            if (t > 500000f) {
                Alpha = (700000f - t) / 200000f;
            }
            else
                Alpha = 1;
            
            _rectTransform.anchoredPosition = value;
        }
    }

    public float Alpha
    {
        set
        {
            // Only the alpha changes; the text is always set back to white.
            text.color = new Color(1,1,1, value);
        }
    }

    public void Click()
    {
        if(OnClick != null)
        {
            OnClick(_id);
        }
    }

    public void FadeIn()
    {
        text.DOFade(1, 1f);
    }
}
