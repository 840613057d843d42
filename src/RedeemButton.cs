/*
 * Opens the coupon menu, passing it the localized redeem title, when clicked; Start and Update are
 * empty.
 */
using UnityEngine;

public class RedeemButton : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void Clicked()
    {
        MenuManager.Instance.Show<CouponMenu>(LanguageManager.GetText("REDEEM_TITLE"));
    }

}
