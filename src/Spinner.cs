/*
 * Runs a vertical prize wheel made of SpinnerItem rows in a ScrollRect. Init stores the
 * SpinnerData, and a coroutine adds one item per entry before adding an infinite scroll and
 * allowing spins. A spin starts from OnClick or a drag: SetWinner finds the item matching the
 * prize and computes targets, SpinWheel tweens the content past the target, and
 * ScrollToRealPosition settles back. DelayedShowPrize then reveals the winner, plays fireworks and
 * reward particles, and opens the next menu. Update and LateUpdate tie click sounds and flipper
 * tilt to the scroll position, and OnDisable resets everything for the next Init.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.EventSystems;
using System.Linq;
using System;

public class Spinner : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private List<ParticleSystem> m_Fireworks = new List<ParticleSystem>();

    [SerializeField] [Header("[1] = scrollRectVelocityY >= 0.4 && <= 0.8")] [Header("[0] = scrollRectVelocityY < 0.4")] [Header("[2] = scrollRectVelocityY > 0.8")] private AnimationCurve[] m_AnimationCurves;

    [Header("Components")]
    [SerializeField] private ScrollRect m_ScrollRect;
    [SerializeField] private RectTransform m_Content;
    [SerializeField] private SpinnerItem m_Prefab;
    [SerializeField] private ContentSizeFitter m_ContentSizeFitter;
    [SerializeField] private VerticalLayoutGroup m_VerticalLayoutGroup;
    [Space]
    [SerializeField] private SpinnerFlipper[] m_Flippers;
    [SerializeField] private Image m_SpotlightWin;
    [SerializeField] private Button m_Button;
    [SerializeField] private CanvasGroup m_WellDoneText;
    [SerializeField] private CanvasGroup m_Glow;
    private CanvasGroup m_SpinnerAlpha;
    [Space]
    [SerializeField] private SpinnerItem m_FakeWinnerItem;
    [SerializeField] private Transform[] m_TransformsToScale;
    [SerializeField] private Transform m_Fade;
    [Space]
    [SerializeField] private Transform m_FireworksParent;

    private List<SpinnerItem> m_SpinnerItems = new List<SpinnerItem>();

    private bool m_IsSpinning;
    private bool m_FirstSpinCompleted;
    private bool m_CanSpin;
    private bool m_PlayFakeSound;

    /// <summary>
    /// Index 0 holds the Up target and index 1 the Down target; SpinWheel indexes by
    /// (int)direction, so Up and Down must cast to 0 and 1.
    /// </summary>
    private float[] m_ScrollTo = new float[2];
    /// <summary>
    /// Overshoot positions 15 to 49 pixels beyond each target in its direction; the wheel tweens
    /// here first and then eases back.
    /// </summary>
    private float[] m_ScrollToOffset = new float[2];
    /// <summary>
    /// Content Y recorded by SetWinner; OnDrag measures drag distance from it.
    /// </summary>
    private float m_ContentAnchorPosY;
    private float m_DragMargin = 100f;
    private float m_SpinTime = 8f;
    /// <summary>
    /// Fake clicks play while spinTimer is between these two values, that is from 0.5 to 2.5
    /// seconds into the 8 second spin.
    /// </summary>
    private float m_FakeTimerMax = 5.5f;
    private float m_FakeTimerMin = 7.5f;

    private SpinDirection m_SavedSpinDirection;
    private SpinnerItem m_Winner;
    private SpinnerItem m_CurrentItem;
    private SpinnerData m_SpinnerData;
    private AudioSource m_SpikeHitSound;

    private void Awake()
    {
        m_SpinnerAlpha = GetComponent<CanvasGroup>();
        m_SpikeHitSound = SoundManager.Instance.GetSound("SpinClick");
        GetFireworks();
    }

    private void GetFireworks()
    {
        for (int i = 0; i < m_FireworksParent.childCount; i++)
        {
            m_Fireworks.Add(m_FireworksParent.GetChild(i).GetComponent<ParticleSystem>());
        }
    }

    private void OnEnable()
    {
        m_WellDoneText.gameObject.SetActive(false);
        m_Glow.alpha = 0f;
        m_SpinnerAlpha.alpha = 1f;
        m_FakeWinnerItem.gameObject.SetActive(false);
        // Zero-duration tweens apply immediately, undoing the previous reveal's fade move and
        // winner scaling.
        m_Fade.DOLocalMoveY(-600f, 0f);
        m_FakeWinnerItem.transform.DOScale(1f, 0f);
    }

    private void OnDisable()
    {
        RemoveSpinnerItems();
        CancelInvoke("OpenProgressMenu");
    }

    /// <summary>
    /// Spinning stays blocked until the AddSpinnerItems coroutine sets m_CanSpin.
    /// </summary>
    public void Init(SpinnerData spinnerData)
    {
        m_SpinnerData = spinnerData;
        StartCoroutine(AddSpinnerItems());
        m_Prefab.gameObject.SetActive(false);

        for (int i = 0; i < m_Flippers.Length; i++)
        {
            m_Flippers[i].SpinType = spinnerData.spinnerType;
        }
    }

    /// <summary>
    /// Items pop in from zero scale one per 0.03 seconds; their tweens carry the SpinnerTween id so
    /// RemoveSpinnerItems can kill them mid-animation.
    /// </summary>
    private IEnumerator AddSpinnerItems()
    {
        for (int i = 0; i < m_SpinnerData.itemDataList.Count; i++)
        {
            SpinnerItem spinnerItem = Instantiate(m_Prefab, m_Content, false);
            spinnerItem.data = m_SpinnerData.itemDataList[i];
            spinnerItem.Init();
            spinnerItem.SetColor(m_SpinnerData.spinnerType);
            m_SpinnerItems.Add(spinnerItem);
            spinnerItem.gameObject.SetActive(true);
            spinnerItem.transform.localScale = Vector2.zero;
            spinnerItem.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack).SetId("SpinnerTween");
            yield return new WaitForSeconds(0.03f);
        }

        // The third item counts as the one currently shown, so the list needs at least three
        // entries; GetNextScrollPosition measures index gaps from it.
        m_CurrentItem = m_SpinnerItems[2];
        gameObject.AddComponent<UI_InfiniteScroll>().Init();
        m_CanSpin = true;
    }

    /// <summary>
    /// Returns the spinner to its pre-Init state: kills SpinnerTween tweens, removes the infinite
    /// scroll and every child of the content, and stops particles, confetti and coroutines. It also
    /// zeroes scroll, middle point and flipper angle.
    /// </summary>
    private void RemoveSpinnerItems()
    {
        DOTween.Kill("SpinnerTween");

        if (gameObject.GetComponent<UI_InfiniteScroll>() != null)
        {
            Destroy(gameObject.GetComponent<UI_InfiniteScroll>());
        }

        foreach (Transform child in m_Content)
        {
            Destroy(child.gameObject);
        }

        m_SpinnerItems = new List<SpinnerItem>();

        for (int i = 0; i < m_Flippers.Length; i++)
        {
            m_Flippers[i].SetFlipperParticleState(false);
        }

        m_ContentSizeFitter.enabled = true;
        m_VerticalLayoutGroup.enabled = true;
        m_Content.anchoredPosition = Vector2.zero;
        m_ScrollRect.velocity = Vector2.zero;
        m_IsSpinning = false;
        m_ScrollRect.vertical = true;
        m_SpotlightWin.gameObject.SetActive(false);
        m_Button.interactable = true;
        CancelInvoke("StopParticles");
        if (ConfettiManager.Instance != null)
        {
            ConfettiManager.Instance.StopConfetti();
        }
        StopAllCoroutines();


        middlepoint = 0f;
        lastAnchoredPositionY = 0f;
        angle = 0f;
        for (int i = 0; i < m_Flippers.Length; i++)
        {
            m_Flippers[i].Angle = angle;
        }
    }

    public void OnClick()
    {
        if (m_IsSpinning) { return; }


        SetWinner();
        // A button spin always goes upward.
        SpinWheel(SpinDirection.Up);
    }

    /// <summary>
    /// Scrolling is disabled so the ScrollRect does not fight the tween.
    /// </summary>
    private void SpinWheel(SpinDirection direction)
    {
        if (m_IsSpinning) { return; }
        m_IsSpinning = true;
        DisableScrolling();
        m_CanSpin = false;
        StartCoroutine(PlayFakeSound());
        // Update counts this down to define the fake-click window.
        spinTimer = m_SpinTime;

        for (int i = 0; i < m_Flippers.Length; i++)
        {
            m_Flippers[i].SetFlipperParticleState(true);
        }

        // Tweens to the overshoot over m_SpinTime with a curve picked from scroll velocity. On
        // completion it settles to the real target and sets m_FirstSpinCompleted, which makes
        // LateUpdate ease the flippers to rest.
        m_Content.DOAnchorPosY(m_ScrollToOffset[(int)direction], m_SpinTime).SetEase(m_AnimationCurves[GetAnimationIndex(GetCalculatedScrollVelocity())]).OnComplete(() => { ScrollToRealPosition(m_ScrollTo[(int)direction], m_ScrollToOffset[(int)direction]); m_FirstSpinCompleted = true; }).SetId("SpinnerTween");

        // The winner becomes the current item, so the next spin's index gap is measured from it.
        m_CurrentItem = m_Winner;

        // Flipper particles stop one second before the main tween ends.
        Invoke("StopParticles", m_SpinTime - 1f);
    }

    private void StopParticles()
    {
        for (int i = 0; i < m_Flippers.Length; i++)
        {
            m_Flippers[i].SetFlipperParticleState(false);
        }
    }

    private void ScrollToRealPosition(float realPos, float offsetPos)
    {
        if (ConfettiManager.Instance != null)
        {
            ConfettiManager.Instance.ShowConfetti(ConfettiManager.Instance.confettiMaterial);
        }


        // Settling takes 2 seconds per 100 pixels of overshoot, e.g. 30 pixels gives 0.6 seconds.
        float anchoredPosY = Mathf.Abs(offsetPos - realPos) * 2.0f / 100;
        m_Content.DOAnchorPosY(realPos, anchoredPosY).SetEase(Ease.InOutCubic).SetId("SpinnerTween");
        StartCoroutine(DelayedShowPrize(anchoredPosY));
    }

    private IEnumerator DelayedShowPrize(float time)
    {
        // Waits for the settle plus 0.2 seconds before the reveal, so the content has stopped
        // moving.
        yield return new WaitForSeconds(time + 0.2f);
        m_ScrollRect.velocity = Vector2.zero;
        // m_IsSpinning is cleared only here, once the reveal begins.
        m_IsSpinning = false;

        m_WellDoneText.alpha = 0f;
        m_WellDoneText.gameObject.SetActive(true);
        m_WellDoneText.DOFade(1, 0.5f).SetId("SpinnerTween");

        m_SpotlightWin.gameObject.SetActive(true);
        m_SpinnerAlpha.DOFade(0, 0.25f);

        // The prize is shown on a separate item copied from the winner's data while the wheel
        // itself fades out.
        m_FakeWinnerItem.gameObject.SetActive(true);
        m_FakeWinnerItem.data = m_Winner.data;
        m_FakeWinnerItem.Init();
        m_FakeWinnerItem.SetColor(m_SpinnerData.spinnerType);

        for (int i = 0; i < m_Flippers.Length; i++)
        {
            m_Flippers[i].FadeOut(0.5f);
        }

        for (int i = 0; i < m_TransformsToScale.Length; i++)
        {
            m_TransformsToScale[i].DOScale(1.3f, 0.5f).SetEase(Ease.InOutExpo);
        }

        SoundManager.Instance.PlaySound("TrophyGold", 0, 0.2f);
        SoundManager.Instance.PlaySound("Bust");
        SoundManager.Instance.PlaySound("NotoriousClimbing");

        yield return new WaitForSeconds(0.55f);

        // After the 0.55 second pause, fireworks, glow and the reward follow together.
        StartCoroutine(Fireworks());
        SoundManager.Instance.PlaySound("Cheering");
        SoundManager.Instance.PlaySound("SponsorshipReward", 0, 0.5f);
        SoundManager.Instance.PlaySound("Bust");

        m_Fade.DOLocalMoveY(400f, 1.5f);
        m_FakeWinnerItem.SetAsWinner();
        m_Glow.DOFade(1, 0.3f).SetId("SpinnerTween");
        GiveReward();
    }

    private IEnumerator Fireworks()
    {
        // Order is reshuffled each time. Sounds are Fireworks plus 1 to 4 by position and
        // Fireworks1 from the fifth on, e.g. i=2 gives Fireworks3 and i=5 gives Fireworks1. The
        // gap between bursts is a random 0.1 to 0.4 seconds.
        m_Fireworks.Shuffle();

        for (int i = 0; i < m_Fireworks.Count; i++)
        {
            m_Fireworks[i].Play();
            var splitString = "Fireworks1".TrimEnd('1') + (i > 3 ? 1 : i + 1);
            SoundManager.Instance.PlaySound(splitString);
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.4f));
        }
    }

    private void GiveReward()
    {
        Vector2 particlePosition = new Vector2(0, 50f);

        // Chips, tickets and reputation spawn particles carrying the winner's amount; other prize
        // types spawn none, and the menu still opens 3 seconds later.
        switch (m_Winner.data.type)
        {
            case SpinnerPrizeType.Chips:
                MenuParticleManager.Instance.SpawnParticles(particlePosition, ParticleTarget.Chips, m_Winner.data.amount);
                break;

            case SpinnerPrizeType.Tickets:
                MenuParticleManager.Instance.SpawnParticles(particlePosition, ParticleTarget.Tickets, m_Winner.data.amount);
                break;

            case SpinnerPrizeType.Reputation:
                MenuParticleManager.Instance.SpawnParticles(particlePosition, ParticleTarget.Reputation, m_Winner.data.amount);
                break;
        }

        Invoke("OpenMenu", 3f);
    }

    private void OpenMenu()
    {
        switch (m_SpinnerData.spinnerType)
        {
            case SpinnerType.PaidSpinner1:
            case SpinnerType.PaidSpinner10:
            case SpinnerType.PaidSpinner30:
                // Paid spins lead back to the spin shop; every other spinner type goes
                // back to the progress menu.
                MenuManager.Instance.ShowWithTransition<SpinShopMenu>(MenuManager.Instance.GetBottomMenu<SpinMenu>());
                break;
            default:
                MenuManager.Instance.ShowWithTransition<SpinProgressMenu>(MenuManager.Instance.GetBottomMenu<SpinMenu>());
                break;
        }
    }

    private SpinnerItem GetSpinnerItemWinner(SpinnerItemData itemData)
    {
        for (int i = 0; i < m_SpinnerItems.Count; i++)
        {
            // Items are matched by amount and prize type; null comes back when none match.
            if (m_SpinnerItems[i].data.amount == itemData.amount && m_SpinnerItems[i].data.type == itemData.type)
            {
                return m_SpinnerItems[i];
            }
        }
        return null;
    }

    private float GetNextScrollPosition(SpinDirection direction, SpinnerItem spinnerItem, int spins = 6)
    {
        switch (direction)
        {
            case SpinDirection.Up:
                // Target is content height times spins, plus current Y, plus the index gap times
                // item height. For example, height 1000, Y 0, current index 2, winner index 5 and
                // item height 160 give 6000 + 480 = 6480.
                return m_Content.rect.height * spins + m_Content.anchoredPosition.y + GetDifferenceBetween(m_CurrentItem, spinnerItem) * spinnerItem.GetComponent<RectTransform>().rect.height;
            case SpinDirection.Down:
                // Down negates the full-height term, so the same case gives -6000 + 480 = -5520.
                return -m_Content.rect.height * spins + m_Content.anchoredPosition.y + GetDifferenceBetween(m_CurrentItem, spinnerItem) * spinnerItem.GetComponent<RectTransform>().rect.height;
            default:
                return 0;
        }
    }

    private int GetDifferenceBetween(SpinnerItem a, SpinnerItem b)
    {
        return GetIndexOfList(b) - GetIndexOfList(a);
    }

    private int GetIndexOfList(SpinnerItem spinnerItem)
    {
        // Matches by amount and type, so with duplicates the first one wins; 0 comes back when
        // nothing matches.
        for (int i = 0; i < m_SpinnerItems.Count; i++)
        {
            if (spinnerItem.data.amount == m_SpinnerItems[i].data.amount && spinnerItem.data.type == m_SpinnerItems[i].data.type)
            {
                return i;
            }
        }

        return 0;
    }

    /// <summary>
    /// Both direction targets and overshoots are computed before the direction is known, so a drag
    /// can still choose either.
    /// </summary>
    private void SetWinner()
    {
        if (m_IsSpinning) { return; }

        m_FirstSpinCompleted = false;
        m_Button.transform.DOScale(0, 0.5f).SetEase(Ease.InBack);
        m_Button.interactable = false;
        m_Winner = GetSpinnerItemWinner(m_SpinnerData.itemDataPrize);
        m_ScrollTo[0] = GetNextScrollPosition(SpinDirection.Up, m_Winner);
        m_ScrollToOffset[0] = m_ScrollTo[0] + UnityEngine.Random.Range(15f, 49f);
        m_ScrollTo[1] = GetNextScrollPosition(SpinDirection.Down, m_Winner);
        m_ScrollToOffset[1] = m_ScrollTo[1] + UnityEngine.Random.Range(-49f, -15f);
        m_ContentAnchorPosY = m_Content.anchoredPosition.y;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!m_CanSpin) { return; }
        if (m_IsSpinning) { return; }
        // Runs at drag start so the start Y and targets exist before OnDrag compares against them.
        SetWinner();
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!m_CanSpin) { return; }
        if (m_IsSpinning) { return; }

        // Moving more than 100 pixels from the start spins in that direction; smaller moves only
        // record the direction for OnEndDrag.
        if (m_Content.anchoredPosition.y > m_ContentAnchorPosY + m_DragMargin)
        {
            SpinWheel(SpinDirection.Up);
        }
        else if (m_Content.anchoredPosition.y < m_ContentAnchorPosY + -m_DragMargin)
        {
            SpinWheel(SpinDirection.Down);
        }

        if (m_Content.anchoredPosition.y > m_ContentAnchorPosY)
        {
            m_SavedSpinDirection = SpinDirection.Up;

        }
        else if (m_Content.anchoredPosition.y < m_ContentAnchorPosY)
        {
            m_SavedSpinDirection = SpinDirection.Down;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!m_CanSpin) { return; }
        if (m_IsSpinning) { return; }
        // A release inside the margin still spins, in the last recorded direction.
        SpinWheel(m_SavedSpinDirection);
        m_ScrollRect.vertical = false;
    }

    private int GetAnimationIndex(float calculatedScrollVelocity)
    {
        if (calculatedScrollVelocity < 0.4f) { return 0; }
        else if (calculatedScrollVelocity >= 0.4f && calculatedScrollVelocity <= 0.8f) { return 1; }
        else if (calculatedScrollVelocity > 0.8f) { return 2; }
        // Reached only for NaN, which fails every comparison above.
        return 0;
    }

    private float GetCalculatedScrollVelocity()
    {
        // Y velocity divided by 1000, clamped to plus or minus 1 and made positive. For example,
        // -600 gives 0.6 and curve 1, and 1500 gives 1 and curve 2.
        float velocity = m_ScrollRect.velocity.y / 1000;

        if (velocity > 1) { velocity = 1; }
        else if (velocity < -1) { velocity = -1; }

        return Math.Abs(velocity);
    }

    float threshold = 55f;
    float spikeTreshold = 30f;
    private void Update()
    {
        spinTimer -= Time.deltaTime;
        // Inside the fake window Update returns early and leaves the latch set, so the first band
        // entry after the window is not clicked.
        if (spinTimer < m_FakeTimerMin && spinTimer > m_FakeTimerMax)
        {
            m_PlayFakeSound = true;
            canPlaySpikeSound = true;
        }
        else
        {
            m_PlayFakeSound = false;
        }

        if (m_PlayFakeSound) { return; }

        // A click plays once each time content Y comes within 30 pixels of middlepoint plus or
        // minus 80; the latch blocks repeats until Y leaves both bands.
        if (m_Content.anchoredPosition.y >= (middlepoint + 80f) - spikeTreshold && m_Content.anchoredPosition.y <= (middlepoint + 80f) + spikeTreshold)
        {
            if (canPlaySpikeSound == true) { return; }
            if (canPlaySpikeSound == false)
            {
                canPlaySpikeSound = true;
            }
            SoundManager.Instance.PlaySound(m_SpikeHitSound, 0, -1f, 1f, true);
        }
        else if (m_Content.anchoredPosition.y >= (middlepoint - 80f) - spikeTreshold && m_Content.anchoredPosition.y <= (middlepoint - 80f) + spikeTreshold)
        {
            if (canPlaySpikeSound == true) { return; }
            if (canPlaySpikeSound == false)
            {
                canPlaySpikeSound = true;
            }
            SoundManager.Instance.PlaySound(m_SpikeHitSound, 0, -1f, 1f, true);
        }
        else
        {
            canPlaySpikeSound = false;
        }
    }

    private IEnumerator PlayFakeSound()
    {
        // Waits for the fake window, then clicks every 0.08 seconds while it lasts, about 25
        // clicks over its 2 seconds.
        yield return new WaitUntil(() => m_PlayFakeSound);

        while (m_PlayFakeSound)
        {
            yield return new WaitForSeconds(0.08f);
            SoundManager.Instance.PlaySound(m_SpikeHitSound, 0, -1f, 1f, true);
        }
    }

    private void LateUpdate()
    {
        // After a completed spin the tilt only eases toward 0.
        if (m_FirstSpinCompleted)
        {
            SetAngle(0, true);
        }
        else
        {
            // Beyond 55 pixels from middlepoint, the per-frame scroll delta, capped at 30, is
            // added to the angle, which snaps to plus or minus 65 once past it; closer in, the
            // angle eases to 0.
            if (Mathf.Abs(m_Content.anchoredPosition.y - middlepoint) > threshold)
            {
                float newAngle = m_Content.anchoredPosition.y - lastAnchoredPositionY;

                if (newAngle > 30) { newAngle = 30; }
                else if (newAngle < -30) { newAngle = -30; }

                angle += newAngle;

                if (angle > 65)
                {
                    SetAngle(65, false);
                }
                else if (angle < -65)
                {
                    SetAngle(-65, false);
                }
            }
            else
            {
                SetAngle(0, true);
            }
        }

        // middlepoint follows the content in 160 pixel steps, so tilt and click bands repeat every
        // 160 pixels.
        if (m_Content.anchoredPosition.y > middlepoint + 160)
        {
            middlepoint += 160;
            SetAngle(0, true);
        }
        else if (m_Content.anchoredPosition.y < middlepoint - 160)
        {
            middlepoint -= 160;
            SetAngle(0, true);
        }

        for (int i = 0; i < m_Flippers.Length; i++)
        {
            m_Flippers[i].Angle = angle;
        }

        lastAnchoredPositionY = m_Content.anchoredPosition.y;
    }

    private void SetAngle(float amount, bool lerp = true)
    {
        // With lerp the angle moves 10 times deltaTime of the way per frame, about a sixth at 60
        // fps; without it, it is set directly.
        if (lerp)
        {
            angle = Mathf.Lerp(angle, amount, 10 * Time.deltaTime);
            return;
        }

        angle = amount;
    }
    float lastAnchoredPositionY;
    float angle;
    bool canPlaySpikeSound;
    float spinTimer;

    private void EnableScrolling()
    {
        m_ScrollRect.vertical = true;
    }

    private void DisableScrolling()
    {
        m_ScrollRect.vertical = false;
        // Zeroing velocity drops drag inertia, so only the tween moves the content.
        m_ScrollRect.velocity = Vector2.zero;
    }
    float middlepoint = 0;
}
