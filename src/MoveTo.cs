/*
 * Drives the comet intro animation with DOTween. Awake turns the children of transformPathParent
 * into a flat 2D path; MoveComet starts timed tweens for the line, logo, vignette, light, comet
 * and glow. When the line finishes filling, CompletedPath hides the intro elements, raises
 * CometAtEndOfPath and deactivates this object. OnDestroy kills the tweens so none keep running on
 * a destroyed object.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;

public class MoveTo : MonoBehaviour
{
    /// <summary>
    /// Initialised with an empty handler so raising it needs no null check even with no
    /// subscribers.
    /// </summary>
    public static event System.EventHandler CometAtEndOfPath = (a, b) => { };

    [Header("Components")]
    public Transform transformPathParent;
    public Transform vignette;
    public UnityEngine.UI.Image line;
    public UnityEngine.UI.Image dashedLine;
    public Transform glow;
    public CanvasGroup logo;
    public CanvasGroup bottomText;
    public CanvasGroup versionText;
    public Light spotlight;

    [Header("Values")]
    public float scaleSize;
    public float scaleSpeed;

    private List<Vector3> _path = new List<Vector3>();

    void Awake()
    {
        this.FillPath();
        this.line.fillAmount = 0f;
    }

    void OnDestroy()
    {
        this.KillTweens();
    }

    private void FillPath()
    {
        for (int i = 0; i < transformPathParent.childCount; i++)
        {
            this._path.Add(transformPathParent.GetChild(i).position);
            // Relies on _path starting empty so index i is the point just added; z is forced to 0
            // to keep the path flat.
            this._path[i] = new Vector3(_path[i].x, _path[i].y, 0f);
        }
    }

    /// <summary>
    /// Timeline from the call: the line fills from 0.6s to 2.0s and then triggers CompletedPath,
    /// the logo fades in at 1.15s, the vignette slides to its mirrored x from 0.4s to 2.6s, the
    /// light dims from 1.5s to 2.0s, and the comet travels the path over 3s.
    /// </summary>
    public void MoveComet()
    {
        //move line
        this.line.DOFillAmount(1f, 1.4f).SetDelay(0.6f).OnComplete(CompletedPath);

        //fade in logo
        this.logo.DOFade(1f, 0.3f).SetDelay(1.15f);

        //vignette
        this.vignette.DOMoveX(-vignette.transform.position.x, 2.2f).SetDelay(0.4f);

        //light
        this.spotlight.DOIntensity(0f, 0.5f).SetDelay(1.5f);

        //comet
        this.transform.DOPath(this._path.ToArray(), 3, PathType.Linear, PathMode.Sidescroller2D, 5, null);

        //comet glow
        this.glow.DOScale(scaleSize, scaleSpeed).SetLoops(-1, LoopType.Yoyo);
    }

    private void KillTweens()
    {
        this.line.DOKill();
        this.logo.DOKill();
        this.vignette.DOKill();
        this.spotlight.DOKill();
        this.transform.DOKill();
        this.glow.DOKill();
    }

    void CompletedPath()
    {
        this.dashedLine.gameObject.SetActive(false);
        // A zero-duration fade makes the line transparent at once.
        this.line.DOFade(0, 0);

        this.logo.alpha = 0f;
        this.bottomText.DOFade(0, 0.5f).SetEase(Ease.OutSine);
        this.versionText.DOFade(0, 0.5f).SetEase(Ease.OutSine);

        // Subscribers are notified before this object is deactivated.
        CometAtEndOfPath(this, null);

        this.gameObject.SetActive(false);
    }

    private void OnDrawGizmos()
    {
        if (!Application.isPlaying)
        {
            Gizmos.color = Color.green;
            for (int i = 0; i < _path.Count - 1; i++)
            {
                Gizmos.DrawLine(_path[i], _path[i + 1]);
            }
        }
    }
}
