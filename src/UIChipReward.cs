/*
 * A chip reward widget that shows reward images and counts a text value up to a target amount in
 * Update. The value is prefixed with an optional word. Show sets the target and starts the count.
 * CountUp scales the target by elapsed time over duration and stops once the shown amount equals
 * the target.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIChipReward : MonoBehaviour {

    public ChipRewardImages images;
    public Text value;

    private long currentAmount;
    private long targetAmount;

    private float timer;
    public float duration;
    private bool show;

    private string _prefix = "";

    public void Show(long amount, string prefix = "")
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        targetAmount = amount;
        duration = 0;
        show = true;
        // A trailing space is added only when a prefix is given.
        _prefix = string.IsNullOrEmpty(prefix) ? "" : prefix + " ";

        images.Show(amount);
    }

    private void OnEnable()
    {
        DailyChallengeManager.OnChallengeStarted += OnChallengeStarted;
    }

    private void OnDisable()
    {
        images.Reset();
        DailyChallengeManager.OnChallengeStarted -= OnChallengeStarted;
    }

    private void OnChallengeStarted()
    {
        if (SceneLoader.Instance.GetActiveScene().name == "WorldSceneNewV3")
        {
            images.Reset();
        }
    }

    private void Update()
    {
        if (show)
        {
            CountUp();
        }
    }

    private void CountUp()
    {
        timer += Time.deltaTime;

        // Show sets duration to 0, so once timer is positive the division gives infinity, which is
        // clamped to 1. The full amount then appears on the first counting frame.
        float t = timer / duration;
        if (t > 1)
            t = 1;

        long currentAmount = (long)(targetAmount * (double)t);

        value.text = _prefix + UITools.ShortFormatNumber(currentAmount, true, 10000, 3);

        if (currentAmount == targetAmount)
        {
            show = false;
            timer = 0;
        }
    }
}
