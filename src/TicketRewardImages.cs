/*
 * Shows a ticket reward count as a row of icons, where the first amount children of this transform
 * are active. Show sets the count instantly. Animate fades and slides the icons in one after
 * another, then AddParticles attaches a new particle emitter under each active TicketImage, aimed
 * along HUD's path to the tickets button. MoveParticles fires those emitters. The layout group is
 * off during the slide, so it cannot snap the icons back mid-tween.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TicketRewardImages : MonoBehaviour
{
    public HorizontalLayoutGroup horizontalLayoutGroup;
    private List<MoveParticlesComp> particles;

    public List<TicketImage> tickets;

    private void Awake()
    {
        particles = new List<MoveParticlesComp>();
    }

    /// <summary>
    /// An amount of zero or less hides every icon, and an amount larger than the child count shows
    /// them all.
    /// </summary>
    public void Show(int amount)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (i < amount)
            {
                t.gameObject.SetActive(true);
            }
            else
            {
                if (t.gameObject.activeSelf)
                    t.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The icons are made transparent instantly but left active, so their layout slots remain.
    /// </summary>
    internal void HideAll()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            var go = transform.GetChild(i);
            go.GetComponent<Image>().DOFade(0, 0);
        }
    }

    public void Animate(int amount, float delay = 0f)
    {
        StartCoroutine(AnimateRoutine(amount, delay));
    }

    IEnumerator AnimateRoutine(int amount, float delay)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (i < amount)
            {
                // Alpha is zeroed before activation, so icons do not flash during the delay.
                t.GetComponent<Image>().DOFade(0, 0);
                t.gameObject.SetActive(true);
            }
            else
            {
                if (t.gameObject.activeSelf)
                    t.gameObject.SetActive(false);
            }
        }

        yield return new WaitForSeconds(delay);

        horizontalLayoutGroup.enabled = false;

        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (i < amount)
            {
                RectTransform rT = t.GetComponent<RectTransform>();
                Image img = t.GetComponent<Image>();

                // The resting X is read while the layout group still controls the position, and
                // each tween returns the icon to it.
                var startX = rT.anchoredPosition.x;

                img.DOFade(0, 0);
                t.gameObject.SetActive(true);
                img.DOFade(1, .5f).SetDelay(.1f * i);
                // Each icon jumps to x 300 and eases back over 0.5 s, staggered by 0.1 s per
                // index. For example, icon 2 starts at 0.2 s and settles at 0.7 s.
                rT.DOAnchorPosX(300, 0).SetDelay(.1f * i);
                rT.DOAnchorPosX(startX, .5f).SetDelay(.1f * i).SetEase(Ease.OutBack);
            }
        }

        // The wait covers the last icon. With amount 3, it waits 0.8 s, while the final tween ends
        // at 0.7 s.
        yield return new WaitForSeconds(.5f + .1f * amount);
        AddParticles();
        horizontalLayoutGroup.enabled = true;
    }

    public void MoveParticles(ParticleTarget target, long totalAmount)
    {
        // Nothing is fired while this row is inactive in the hierarchy.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        for (int i = 0; i < tickets.Count; i++)
        {
            if (tickets[i].gameObject.activeSelf)
                tickets[i].particles.MoveParticles(target, totalAmount);
        }
    }

    public void AddParticles()
    {
        for (int i = 0; i < tickets.Count; i++)
        {
            // The previous emitter is removed and destroyed before a new one is made, so repeated
            // calls do not stack emitters. Inactive tickets end up with none.
            if (tickets[i].particles != null)
            {
                particles.Remove(tickets[i].particles);
                Destroy(tickets[i].particles.gameObject);
            }

            if (tickets[i].gameObject.activeSelf)
            {
                var go = Instantiate(MenuManager.Instance.ticketParticles.gameObject, tickets[i].transform);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                var c = go.GetComponent<MoveParticlesComp>();
                particles.Add(c);
                c.path = HUD.Instance.ParticlePathToTicketsButton;
                tickets[i].particles = c;
            }
        }
    }
}
