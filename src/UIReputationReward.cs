/*
 * Animates a reputation reward label, counting from zero up to an amount and, on request, back
 * down to zero before fading it out. Show starts the count up, Hide with countDown true starts the
 * count down and spawns reputation particles, and Update advances whichever is active each frame.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIReputationReward : MonoBehaviour {

    public Image image;
    public Text textField;

    bool show = false;
    bool countDown = false;

    float timer;
    float duration;
    float currentAmount;
    float targetAmount;

    public void Show(float amount, float duration = 0)
    {
        targetAmount = amount;
        this.duration = duration;
        show = true;
    }

    // Update is called once per frame
    void Update () {

        if (show)
        {
            CountUp();
        }

        if (countDown)
        {
            CountDown();
        }
    }

    void CountUp()
    {
        timer += Time.deltaTime;
        // The ratio is clamped to 1, so once the timer passes duration the value is exactly the
        // target. For example, a target of 200 with duration 2 shows 100 after 1 s.
        float percentage = timer / duration;

        if(percentage > 1)
        {
            percentage = 1;
        }

        currentAmount = Mathf.Lerp(0, targetAmount, percentage);
        textField.text = ((int)currentAmount).ToString() + " " + LanguageManager.GetText("REPUTATION" );

        if(currentAmount == targetAmount)
        {
            timer = 0;
            show = false;
        }
    }

    void CountDown()
    {
        timer += Time.deltaTime;
        float percentage = timer / duration;

        if (percentage > 1)
        {
            percentage = 1;
        }

        // Each frame lerps from the current value rather than a fixed start, so the value falls
        // faster than linearly. It lands exactly on 0 when the ratio reaches 1, and then both
        // graphics fade.
        currentAmount = Mathf.Lerp(currentAmount, targetAmount, percentage);
        textField.text = ((int)currentAmount).ToString() + " " + LanguageManager.GetText("REPUTATION");

        if (currentAmount == targetAmount)
        {
            textField.DOFade(0f, 0.5f);
            image.DOFade(0f, 0.5f);
            timer = 0;
            countDown = false;
        }
    }

    public void Hide(float duration, bool countDown)
    {
        if (countDown)
        {
            targetAmount = 0;
            timer = 0;
            this.duration = duration;
            this.countDown = true;
            MenuParticleManager.Instance.SpawnParticles(new Vector2(0f, -200f), ParticleTarget.Reputation, 0, 0.5f, ID: IxdeTo.PokerWorld.Buttons.ProfileHUDButton.LevelParticlesID);
        }

        else
        {
            // Without a count-down, only the duration is stored and nothing else changes.
            this.duration = duration;
        }

    }
}
