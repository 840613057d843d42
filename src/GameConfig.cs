/*
 * Keeps the game's external links and the ad-service game IDs for each platform as public static
 * strings. Any code can read them through the class name, with no component in the scene. They are
 * mutable statics rather than constants, so a value assigned at runtime replaces the initializer
 * for every later reader.
 */
using UnityEngine;

public class GameConfig : MonoBehaviour
{

	public static string WEBSITE                = "https://www.game-site.example/";
	public static string SUPPORT_EMAIL          = "support@poker-service.example";
    public static string HELPSHIFT_URL          = "https://your-domain.helpshift.com/a/your-app/";
    public static string COUPON_URL             = "https://verify.poker-service.example/coupon";
    public static string PRIVACY_POLICY_URL     = "https://www.game-site.example/privacy/";
    public static string PLAY_STORE_URL         = "http://play.google.com/store/apps/details?id=YOUR_PACKAGE_NAME";
    public static string APP_STORE_URL          = "https://itunes.apple.com/us/app/apple-store/idYOUR_APP_ID?mt=8";
    public static string STEAM_URL              = "https://store.steampowered.com/app/YOUR_STEAM_APP_ID";
    public static string GAMEROOM_URL           = "https://apps.facebook.com/YOUR_APP_NAMESPACE/";
    public static string SURVEY_URL             = "https://docs.google.com/forms/d/e/YOUR_FORM_ID/viewform";
    public static string FACEBOOK_URL           = "https://www.facebook.com/YOUR_PAGE/";
    public static string PROMO_URL              = "https://verify.poker-service.example/promo/get_promo";

    /// <summary>
    /// UnityAdsAPIProxy.Start passes the Android ID on GooglePlay builds and the iOS ID on iOS
    /// builds.
    /// </summary>
    public static string UNITY_ADS_GAMEID_ANDROID   = "YOUR_UNITY_ADS_GAME_ID_ANDROID";
	public static string UNITY_ADS_GAMEID_IOS       = "YOUR_UNITY_ADS_GAME_ID_IOS";
}
