/*
 * Displays the spinner progress row. On enable, each entry is marked completed, cooldown or active
 * relative to the spinner manager's progress index. The entries are then scaled in one after
 * another with tweens, and the tweens are killed on disable.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpinProgress : MonoBehaviour
{
    public SpinProgressEntry[] progressEntries;
    SpinnerProgressData data;
    public void Awake()
    {
        // Read in Awake, so SpinnerManager must exist before this object wakes; OnEnable runs
        // after Awake and relies on this data.
        data = Singleton<SpinnerManager>.Instance.progressData;
    }
    void Start()
    {

    }
    private void Update()
    {

    }
    private void OnEnable()
    {
        UpdateProgress();
        StartCoroutine(Animate());
    }

    private void OnDisable()
    {
        KillTweens();
    }
    private void KillTweens()
    {
        for (int i = 0; i < progressEntries.Length; i++)
        {
            progressEntries[i].DOKill();
        }
    }
    IEnumerator Animate()
    {
        // Entries start at zero scale so they can grow in. Each one starts 0.1 s after the
        // previous one and uses an overshooting ease.
        for (int i = 0; i < progressEntries.Length; i++)
        {
            progressEntries[i].transform.localScale = Vector3.zero;
        }
        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < progressEntries.Length; i++)
        {
            progressEntries[i].transform.DOScaleX(1, 0.5f).SetEase(Ease.OutBack);
            progressEntries[i].transform.DOScaleY(1, 0.5f).SetEase(Ease.OutBack);
            yield return new WaitForSeconds(0.1f);

        }

    }
    IEnumerator AnimateBack()
    {
        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < progressEntries.Length; i++)
        {
            progressEntries[i].transform.DOScaleX(0, 0.5f).SetEase(Ease.InBack);
            progressEntries[i].transform.DOScaleY(0, 0.5f).SetEase(Ease.InBack);
            yield return new WaitForSeconds(0.05f);

        }
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(Animate());
    }
    void UpdateProgress()
    {
        for (int i = 0; i < progressEntries.Length; i++)
        {
            // With index 2 and five entries, entries 0 and 1 are completed, entry 2 is in
            // cooldown, and entries 3 and 4 are active.
            if (i < data.index)
            {
                progressEntries[i].State = SpinState.Completed;
            }
            else
            {
                if (i == data.index)
                {
                    progressEntries[i].State = SpinState.Cooldown;
                }
                else
                {
                    progressEntries[i].State = SpinState.Active;
                }
            }
            progressEntries[i].SetState(progressEntries[i].State, false);
        }
    }
}
