/*
 * Shows an objective that ended unmet: its description, its progress as current/target, and a
 * time-left line. ObjectivesManager decides the ending. If it has new objectives, the panel offers
 * a continue button and a card deck; otherwise it shows an OK button and a used-objectives notice.
 * The matching variant of the entrance animation then plays. Continue records the failure with
 * ObjectivesManager and then asks ObjectiveMenu for its current state.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ObjectiveFailedPanel : MonoBehaviour
{
    [SerializeField] private Text subTitle;
    [SerializeField] private Text objectiveProgress;
    [SerializeField] private Text timeleft;

    [SerializeField] private ObjectiveMenu _objectiveMenu;
    [SerializeField] private GameObject _titles;
    [SerializeField] private Text _newObjectiveText;
    [SerializeField] private Button _continueButton;
    [SerializeField] private RectTransform[] m_chipsOnSide;
    [SerializeField] private RectTransform _cardDeck;
    [SerializeField] private Button _okButton;
    [SerializeField] private GameObject _usedObjectives;

    private ObjectiveData getObjective;
    private int _timeleft;

    private void OnEnable()
    {
        getObjective = Singleton<ObjectivesManager>.Instance.GetActiveObjective();
        SetText();
        CheckForObjectives();
    }

    private void OnDisable()
    {
        StopCoroutine(AnimateFailed());
        KillTweens();
    }

    private void SetText()
    {
        // The time left is set to zero here, so the line always shows a zero countdown, wrapped in
        // a rich-text color tag.
        _timeleft = 0;
        timeleft.text = LanguageManager.GetText("TIMELEFT") + ": <color=#F6194C>" + UITools.FormatTimeSeconds(_timeleft) + "</color>";
        // For example, 3 reached out of a target of 5 shows "3/5".
        objectiveProgress.text = getObjective.currentAmount + "/" + getObjective.targetAmount;
        subTitle.text = Singleton<ObjectivesManager>.Instance.GetObjectiveText(getObjective);
    }

    /// <summary>
    /// Both branches switch the same five objects to opposite states, so only one ending's controls
    /// are visible. The flag passed to AnimateFailed picks the matching animation.
    /// </summary>
    private void CheckForObjectives()
    {
        if (!Singleton<ObjectivesManager>.Instance.AreThereNewObjectives())
        {
            _newObjectiveText.gameObject.SetActive(false);
            _cardDeck.gameObject.SetActive(false);
            _continueButton.gameObject.SetActive(false);
            _okButton.gameObject.SetActive(true);
            _usedObjectives.SetActive(true);
            StartCoroutine(AnimateFailed(true));
        }
        else
        {
            _newObjectiveText.gameObject.SetActive(true);
            _cardDeck.gameObject.SetActive(true);
            _continueButton.gameObject.SetActive(true);
            _okButton.gameObject.SetActive(false);
            _usedObjectives.SetActive(false);
            StartCoroutine(AnimateFailed());
        }
    }

    private void KillTweens()
    {
        _titles.transform.DOKill();
        objectiveProgress.DOKill();
        timeleft.DOKill();
        _newObjectiveText.DOKill();
        _continueButton.DOKill();
        m_chipsOnSide[0].DOKill();
        m_chipsOnSide[1].DOKill();
        _cardDeck.DOKill();
        _usedObjectives.transform.DOKill();
        _okButton.DOKill();
    }

    /// <summary>
    /// Every element is reset to zero scale whatever the flag, so the ending's objects that were
    /// switched off stay collapsed. Steps: titles at 0.1 s, progress 0.2, time left 0.3, notice or
    /// new-objective text 0.4, side chips 0.5, then OK button or continue button with the deck at
    /// 0.6. The out-of-objectives tweens last 0.75 s instead of 0.5 s.
    /// </summary>
    private IEnumerator AnimateFailed(bool outOfObjectives = false)
    {
        _titles.transform.localScale = Vector3.zero;
        objectiveProgress.transform.localScale = Vector3.zero;
        timeleft.transform.localScale = Vector3.zero;
        _newObjectiveText.transform.localScale = Vector3.zero;
        _continueButton.transform.localScale = Vector3.zero;

        m_chipsOnSide[0].anchoredPosition = new Vector2(-1700, -1100);
        m_chipsOnSide[1].anchoredPosition = new Vector2(1700, -1100);

        _cardDeck.anchoredPosition = new Vector2(17, -250);

        _usedObjectives.transform.localScale = Vector3.zero;
        _okButton.transform.localScale = Vector3.zero;

        yield return new WaitForSeconds(0.1f);
        _titles.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.1f);
        objectiveProgress.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.1f);
        timeleft.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.1f);
        if (outOfObjectives)
        {
            _usedObjectives.transform.DOScale(1f, 0.75f).SetEase(Ease.OutBack);
        }
        else
        {
            _newObjectiveText.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        }

        yield return new WaitForSeconds(0.1f);
        m_chipsOnSide[0].DOAnchorPos(new Vector2(-1075, -550), 1f).SetEase(Ease.OutExpo);
        m_chipsOnSide[1].DOAnchorPos(new Vector2(1050, -550), 1f).SetEase(Ease.OutExpo);

        yield return new WaitForSeconds(0.1f);
        if (outOfObjectives)
        {
            _okButton.transform.DOScale(1f, 0.75f).SetEase(Ease.OutBack);
        }
        else
        {
            _continueButton.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
            _cardDeck.DOAnchorPos(new Vector2(17, 25f), 0.5f).SetEase(Ease.OutExpo);
        }
    }

    /// <summary>
    /// The failure is recorded before GetCurrentState is called, so the menu reads the manager
    /// after it has changed.
    /// </summary>
    public void OnContinueClicked()
    {
        Singleton<ObjectivesManager>.Instance.ObjectiveFailed();
        _objectiveMenu.GetCurrentState();
    }
}
