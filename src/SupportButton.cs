/*
 * Support button with a hidden long press: holding it for the set time opens the coupon menu,
 * while a normal click opens a prefilled support email. Pointer handlers record or clear the press
 * start time, Update checks the held duration each frame, and a flag makes the click that follows
 * a long press do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SupportButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    public RectTransform hitArea;

    /// <summary>
    /// Press start time from TimeManager; 0 means no press is being tracked.
    /// </summary>
    private int _startTouch;
    private bool _cancelSupportClick;
    private bool _pressed;
    private int _pressTime = 3;

    void Start()
    {

    }

    public void OnPointerDown(PointerEventData eventData)
    {
        _startTouch = Singleton<TimeManager>.Instance.RealTime;
        _pressed = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        _startTouch = 0;
        _pressed = false;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        _startTouch = 0;
        _pressed = false;
    }

    void Update()
    {
        if (_startTouch != 0)
        {
            //check if the press lasted 3s or longer, if true then display the coupon menu
            if (Singleton<TimeManager>.Instance.RealTime - _startTouch >= _pressTime)
            {
                _cancelSupportClick = true;

                // Clearing the start time makes the menu open once per press instead of every
                // frame.
                _startTouch = 0;

                MenuManager.Instance.Show<CouponMenu>(LanguageManager.GetText("SUPPORT"));
            }
        }
    }

    public void Test()
    {

    }

    public void Clicked()
    {
        //check if we displayed the coupon menu.. if we did dont allow support mail to open
        if (_cancelSupportClick)
        {
            // The flag is consumed so the next ordinary click opens the email again.
            _cancelSupportClick = false;
            return;
        }

        string region = Singleton<GameProgressInfo>.Instance.Region + "_" + Singleton<GameProgressInfo>.Instance.RegionProgress;

        // The subject carries version, region with its progress, platform, OS and device model,
        // separated by vertical bars.
        var subject = "Poker World v" + Application.version + " | "
                                 + region + " | "
                                 + GameManager.Instance.buildPlatform + " | " 
                                 + SystemInfo.operatingSystem + " | " 
                                 + SystemInfo.deviceModel;
        var content = "Please describe your issue or question: ";
        string url = "mailto:" + GameConfig.SUPPORT_EMAIL + "?subject=" + MyEscapeURL(subject) + "&body=" + MyEscapeURL(content);
        Application.OpenURL(url);
    }

    private string MyEscapeURL(string url)
    {
        // EscapeURL encodes spaces as plus signs, which mail clients would show literally, so each
        // plus becomes %20; literal plus characters are already encoded as %2B and are untouched.
        return WWW.EscapeURL(url).Replace("+", "%20");
    }
}
