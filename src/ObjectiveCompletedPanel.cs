/*
 * Presents a completed objective and lets the player claim its reward. OnEnable makes the claim
 * button usable again, fetches the active objective and fills the reward text and chip or ticket
 * visuals by reward type. It then starts the entrance animation and plays a sound. Claiming takes
 * the finished objective from ObjectivesManager, credits chips or tickets to PlayerManager with
 * particles, and reports the gain through GameEvents. After one second it calls
 * ObjectiveMenu.GetCurrentState. OnDisable resets the chip visuals and kills every tween,
 * including the endlessly rotating rays.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ObjectiveCompletedPanel : MonoBehaviour
{
    [SerializeField] private Text subTitle;
    [SerializeField] private Text _chipsText;
    [SerializeField] private Text _ticketText;
    [SerializeField] private ChipRewardImages showChips;
    [SerializeField] private TicketRewardImages showTickets;
    [SerializeField] private GameObject chipHolder;
    [SerializeField] private GameObject ticketHolder;
    [SerializeField] private GameObject rewardHolder;
    [SerializeField] private ObjectiveMenu _objectiveMenu;

    [SerializeField] private GameObject _titles;
    [SerializeField] private Text _wellDoneText;
    [SerializeField] private Text _claimText;
    [SerializeField] private Button _claimButton;
    [SerializeField] private Image[] _rays;
    [SerializeField] private RectTransform[] m_chipsOnSide;

    private ObjectiveData getObjective;

    private void OnEnable()
    {
        // A claim leaves the button disabled and faded, so each opening restores it.
        _claimButton.interactable = true;
        _claimButton.image.color = new Vector4(255, 255, 255, 1f);
        getObjective = Singleton<ObjectivesManager>.Instance.GetActiveObjective();
        SetText();
        StartCoroutine(AnimateCompleted());
        SoundManager.Instance.PlaySound("SponsorshipReward");
    }

    private void OnDisable()
    {
        showChips.Reset();
        StopCoroutine(AnimateCompleted());
        StopCoroutine(DelayContinue());
        KillTweens();
    }

    /// <summary>
    /// The case is picked by reward type and amount. Chips get a short-formatted number. One ticket
    /// uses the singular "TICKET" text and two or more use the plural "TICKETS". A ticket amount
    /// below 1, or any other type, matches no case, so texts and holders keep whatever they showed
    /// before; the subtitle is set in every case.
    /// </summary>
    private void SetText()
    {
        switch (getObjective.rewardType)
        {
            case ShopProductCurrencyType.CHIPS:
            {
                _chipsText.gameObject.SetActive(true);
                _ticketText.gameObject.SetActive(false);
                _chipsText.text = UITools.ShortFormatNumber(getObjective.rewardAmount);

                // Clearing the unused text keeps a value from an earlier objective from showing.
                _ticketText.text = "";

                chipHolder.gameObject.SetActive(true);
                ticketHolder.gameObject.SetActive(false);

                showChips.Show(getObjective.rewardAmount);
            }
                break;
            // With rewardAmount 1 the label reads as the amount, a space, and the lowercased
            // localized singular word.
            case ShopProductCurrencyType.TICKET when getObjective.rewardAmount == 1:
            {
                _chipsText.gameObject.SetActive(false);
                _ticketText.gameObject.SetActive(true);
                _ticketText.text = getObjective.rewardAmount + " " + LanguageManager.GetText("TICKET").ToLower();

                _chipsText.text = "";

                chipHolder.gameObject.SetActive(false);
                ticketHolder.gameObject.SetActive(true);

                showTickets.Show(getObjective.rewardAmount);
                showTickets.Animate(getObjective.rewardAmount);
            }
                break;
            case ShopProductCurrencyType.TICKET when getObjective.rewardAmount >= 2:
            {
                _chipsText.gameObject.SetActive(false);
                _ticketText.gameObject.SetActive(true);
                _ticketText.text = getObjective.rewardAmount + " " + LanguageManager.GetText("TICKETS").ToLower();

                _chipsText.text = "";

                chipHolder.gameObject.SetActive(false);
                ticketHolder.gameObject.SetActive(true);
                
                showTickets.Show(getObjective.rewardAmount);
                showTickets.Animate(getObjective.rewardAmount);
            }
                break;
        }

        subTitle.text = Singleton<ObjectivesManager>.Instance.GetObjectiveText(getObjective);
    }

    /// <summary>
    /// The rays carry two kinds of tween: a fade on the Image and an endless rotation on its
    /// transform. Both targets are killed, because DOKill on the Image alone would leave the
    /// looping rotation running.
    /// </summary>
    private void KillTweens()
    {
        _titles.transform.DOKill();
        _wellDoneText.DOKill();
        _claimText.DOKill();
        _claimButton.transform.DOKill();
        _rays[0].DOKill();
        _rays[1].DOKill();
        _rays[0].transform.DOKill();
        _rays[1].transform.DOKill();
        rewardHolder.transform.DOKill();
        m_chipsOnSide[0].DOKill();
        m_chipsOnSide[1].DOKill();
    }

    /// <summary>
    /// Lets ObjectiveMenu pick what to show next only after a one-second delay following the claim.
    /// </summary>
    private IEnumerator DelayContinue()
    {
        yield return new WaitForSeconds(1f);
        _objectiveMenu.GetCurrentState();
    }

    private IEnumerator AnimateCompleted()
    {
        _titles.transform.localScale = Vector3.zero;
        _wellDoneText.transform.localScale = Vector3.zero;
        _claimText.transform.localScale = Vector3.zero;
        _claimButton.transform.localScale = Vector3.zero;
        rewardHolder.transform.localScale = Vector3.zero;
        // Color is a struct, so the copy is changed and assigned back. The rays start invisible
        // and later fade to half opacity.
        var col1 = _rays[0].color;
        col1.a = 0;
        _rays[0].color = col1;
        var col2 = _rays[1].color;
        col2.a = 0;
        _rays[1].color = col2;

        m_chipsOnSide[0].anchoredPosition = new Vector2(-1700, -1100);
        m_chipsOnSide[1].anchoredPosition = new Vector2(1700, -1100);;


        // The two ray layers start at once, before any wait. Each takes 35 s per turn, in opposite
        // directions, and SetLoops(-1) repeats them forever until KillTweens stops them.
        _rays[0].transform.DORotate(new Vector3(0f, 0f, 360), 35, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
        _rays[1].transform.DORotate(new Vector3(0f, 0f, -360), 35, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);

        // From here the steps are: titles at 0.1 s, well-done text 0.2, claim text 0.3, reward
        // 0.4, rays and side chips 0.5, claim button 0.6.
        yield return new WaitForSeconds(0.1f);
        _titles.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.1f);
        _wellDoneText.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.1f);
        _claimText.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.1f);
        rewardHolder.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.1f);
        _rays[0].DOFade(.5f, .5f);
        _rays[1].DOFade(.5f, .5f);

        m_chipsOnSide[0].DOAnchorPos(new Vector2(-1075, -550), 1f).SetEase(Ease.OutExpo);
        m_chipsOnSide[1].DOAnchorPos(new Vector2(1050, -550), 1f).SetEase(Ease.OutExpo);

        yield return new WaitForSeconds(0.1f);
        _claimButton.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
    }

    public void OnClaimClicked()
    {
        // A non-interactable Button ignores further clicks, so repeated taps on this panel make no
        // new claims until it is enabled again.
        _claimButton.interactable = false;
        _claimButton.image.color = new Vector4(255, 255, 255, 0.9f);
        var finishedObjective = Singleton<ObjectivesManager>.Instance.ObjectiveRewardClaimed();

        // With a null result nothing is credited and the button stays disabled.
        if (finishedObjective != null)
        {
            switch (finishedObjective.rewardType)
            {
                case ShopProductCurrencyType.CHIPS:
                    // Particles spawn at (0, -150) toward the counter matching the reward type and
                    // carry the reward amount. The player's balance is then raised by the same
                    // amount.
                    MenuParticleManager.Instance.SpawnParticles(new Vector2(0, -150f), ParticleTarget.Chips, finishedObjective.rewardAmount);
                    PlayerManager.Instance.UserChips += finishedObjective.rewardAmount;
                    GameEvents.Source(SourceType.COMPLETED_OBJECTIVE, ShopProductCurrencyType.CHIPS, finishedObjective.rewardAmount);
                    break;
                case ShopProductCurrencyType.TICKET:
                    MenuParticleManager.Instance.SpawnParticles(new Vector2(0, -150f), ParticleTarget.Tickets, finishedObjective.rewardAmount);
                    PlayerManager.Instance.UserTickets += finishedObjective.rewardAmount;
                    GameEvents.Source(SourceType.COMPLETED_OBJECTIVE, ShopProductCurrencyType.TICKET, finishedObjective.rewardAmount);
                    break;
            }

            Singleton<ObjectivesManager>.Instance.ObjectiveRewardClaimed();
            StartCoroutine(DelayContinue());
        }
    }
}
