/*
 * Shows the running objective: its progress as current/target, the remaining time, the reward, and
 * an entrance animation. OnEnable reads the active objective once into getObjective and fills
 * every text from it. It then subscribes to time and progress events so those two labels stay live
 * while the panel is shown. AnimateInProgress collapses each element to zero scale and then pops
 * them in one after another. OnDisable unsubscribes, resets the chip reward display and kills the
 * tweens.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ObjectiveInProgressPanel : MonoBehaviour
{
    [SerializeField] private Text subTitle;
    [SerializeField] private Text objectiveProgress;
    [SerializeField] private Text timeleft;
    [SerializeField] private Text _chipsText;
    [SerializeField] private Text _ticketText;
    [SerializeField] private ChipRewardImages showChips;
    [SerializeField] private TicketRewardImages showTickets;
    [SerializeField] private GameObject chipHolder;
    [SerializeField] private GameObject ticketHolder;
    [SerializeField] private GameObject rewardHolder;
    [SerializeField] private GameObject _titles;
    [SerializeField] private Button _okButton;
    /// <summary>
    /// Exactly two entries are used: index 0 slides in from the left and index 1 from the right. An
    /// array with fewer than two entries makes KillTweens and AnimateInProgress throw
    /// IndexOutOfRangeException.
    /// </summary>
    [SerializeField] private RectTransform[] m_chipsOnSide;

    /// <summary>
    /// Captured once per enable and read by every handler. A change of active objective while the
    /// panel is visible shows only after it is re-enabled.
    /// </summary>
    private ObjectiveData getObjective;
    /// <summary>
    /// Remaining time passed to UITools.FormatTimeSeconds, clamped so it is never negative.
    /// </summary>
    private int _timeleft;

    private void OnEnable()
    {
        // Must run first, because SetText and OnTimeValueUpdated both dereference getObjective.
        getObjective = Singleton<ObjectivesManager>.Instance.GetActiveObjective();
        SetText();
        // Called directly so the label is correct before the first time event arrives.
        OnTimeValueUpdated();
        StartCoroutine(AnimateInProgress());
        TimeManager.OnTimeValueUpdated += OnTimeValueUpdated;
        ObjectivesManager.OnObjectiveProgressChanged += OnObjectiveProgressChanged;
    }

    /// <summary>
    /// Uses the amount carried by the event, not getObjective.currentAmount, and ignores
    /// previousAmount. Chip objectives use the same short-format arguments as SetText, so the label
    /// keeps its look after an update.
    /// </summary>
    private void OnObjectiveProgressChanged(int currentAmount, int previousAmount)
    {
        if (getObjective.objectiveType == ObjectiveType.WIN_CHIPS)
        {
            objectiveProgress.text = UITools.ShortFormatNumber(currentAmount, false, 10000, 3) + "/" + UITools.ShortFormatNumber(getObjective.targetAmount, false, 10000, 3);
        }
        else
        {
            objectiveProgress.text = currentAmount.ToString() + "/" + getObjective.targetAmount.ToString();
        }
    }

    private void OnTimeValueUpdated()
    {
        // Example: endTime 1000 and RealTime 940 give 60; RealTime 1010 gives 0 instead of a
        // negative countdown.
        if (getObjective.endTime < Singleton<TimeManager>.Instance.RealTime)
        {
            _timeleft = 0;
        }
        else
        {
            _timeleft = getObjective.endTime - Singleton<TimeManager>.Instance.RealTime;
        }

        timeleft.text = LanguageManager.GetText("TIMELEFT") + ": <color=#F6194C>" + UITools.FormatTimeSeconds(_timeleft) + "</color>";
    }

    private void OnDisable()
    {
        // Clears the chip display that SetText filled through showChips.Show.
        showChips.Reset();
        StopCoroutine(AnimateInProgress());
        // Stops tweens started by AnimateInProgress so they do not keep running on the hidden
        // panel.
        KillTweens();
        TimeManager.OnTimeValueUpdated -= OnTimeValueUpdated;
        ObjectivesManager.OnObjectiveProgressChanged -= OnObjectiveProgressChanged;
    }

    private void SetText()
    {
        if (getObjective.objectiveType == ObjectiveType.WIN_CHIPS)
        {
            objectiveProgress.text = UITools.ShortFormatNumber(getObjective.currentAmount, false, 10000, 3) + "/" + UITools.ShortFormatNumber(getObjective.targetAmount, false, 10000, 3);
        }
        else
        {
            objectiveProgress.text = getObjective.currentAmount.ToString() + "/" + getObjective.targetAmount.ToString();
        }

        // Each branch turns on exactly one reward text and one holder. A TICKET reward of 0 or
        // less, or any other reward type, matches no branch and leaves the texts and holders as
        // they were.
        if (getObjective.rewardType == ShopProductCurrencyType.CHIPS)
        {
            _chipsText.gameObject.SetActive(true);
            _ticketText.gameObject.SetActive(false);
            _chipsText.text = LanguageManager.GetText("REWARD") + " " + UITools.ShortFormatNumber(getObjective.rewardAmount, true, 1000000000, 3);
            _ticketText.text = "";
            chipHolder.gameObject.SetActive(true);
            ticketHolder.gameObject.SetActive(false);
            showChips.Show(getObjective.rewardAmount);
        }
        else if (getObjective.rewardType == ShopProductCurrencyType.TICKET && getObjective.rewardAmount == 1)
        {
            _chipsText.gameObject.SetActive(false);
            _ticketText.gameObject.SetActive(true);
            _ticketText.text = LanguageManager.GetText("REWARD") + " " + getObjective.rewardAmount.ToString() + " " + LanguageManager.GetText("TICKET").ToLower();
            _chipsText.text = "";
            chipHolder.gameObject.SetActive(false);
            ticketHolder.gameObject.SetActive(true);
            showTickets.Show(getObjective.rewardAmount);
            showTickets.Animate(getObjective.rewardAmount, 0f);
        }
        else if (getObjective.rewardType == ShopProductCurrencyType.TICKET && getObjective.rewardAmount >= 2)
        {
            _chipsText.gameObject.SetActive(false);
            _ticketText.gameObject.SetActive(true);
            _ticketText.text = LanguageManager.GetText("REWARD") + " " + getObjective.rewardAmount.ToString() + " " + LanguageManager.GetText("TICKETS").ToLower();
            _chipsText.text = "";
            chipHolder.gameObject.SetActive(false);
            ticketHolder.gameObject.SetActive(true);
            showTickets.Show(getObjective.rewardAmount);
            showTickets.Animate(getObjective.rewardAmount, 0f);
        }
        // Set whatever the reward type, including when no reward branch matched.
        subTitle.text = Singleton<ObjectivesManager>.Instance.GetObjectiveText(getObjective);
    }

    private void KillTweens()
    {
        // Targets the same objects that AnimateInProgress tweens.
        _titles.transform.DOKill();
        objectiveProgress.DOKill();
        timeleft.DOKill();
        _okButton.transform.DOKill();
        rewardHolder.transform.DOKill();
        m_chipsOnSide[0].DOKill();
        m_chipsOnSide[1].DOKill();
    }

    private IEnumerator AnimateInProgress()
    {
        // Everything starts at zero scale and the side chips start off screen, so the staggered
        // steps below can pop them in.
        _titles.transform.localScale = Vector3.zero;
        objectiveProgress.transform.localScale = Vector3.zero;
        timeleft.transform.localScale = Vector3.zero;
        _okButton.transform.localScale = Vector3.zero;
        rewardHolder.transform.localScale = Vector3.zero;

        m_chipsOnSide[0].anchoredPosition = new Vector2(-1700, -1100);
        m_chipsOnSide[1].anchoredPosition = new Vector2(1700, -1100);

        // Each 0.1 s wait staggers the next element. The title starts at 0.1 s and ends near 0.6
        // s; the OK button starts at 0.5 s and ends near 1.0 s.
        yield return new WaitForSeconds(0.1f);
        _titles.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.1f);
        objectiveProgress.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.1f);
        timeleft.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.1f);
        // The side chips start together with the reward holder and take 1 s, so they settle near
        // 1.4 s, the last of all.
        rewardHolder.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        m_chipsOnSide[0].DOAnchorPos(new Vector2(-1075f, -550f), 1f).SetEase(Ease.OutExpo);
        m_chipsOnSide[1].DOAnchorPos(new Vector2(1050f, -550f), 1f).SetEase(Ease.OutExpo);
        yield return new WaitForSeconds(0.1f);
        _okButton.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
    }

    public void OnOkClicked()
    {
        // Closes the panel through the menu manager by its registered name.
        MenuManager.Instance.Hide("ObjectiveMenu");
    }
}
