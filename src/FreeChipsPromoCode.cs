/*
 * Promo-code card whose click opens CouponMenu, passing the localized USE_PROMO_CODE text.
 */
using UnityEngine;

public class FreeChipsPromoCode : MonoBehaviour
{
    void Start ()
    {
		
	}
	
	void Update ()
    {
		
	}

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void OnClick()
    {
        MenuManager.Instance.Show<CouponMenu>(LanguageManager.GetText("USE_PROMO_CODE"));
    }
}
