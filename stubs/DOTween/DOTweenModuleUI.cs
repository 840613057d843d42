// Stand-in for DOTween's UI module (DG.Tweening.DOTweenModuleUI): DO* tweens on CanvasGroup, Graphic, Image, Outline, RectTransform, ScrollRect, Text.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.To(() => target.alpha, x => target.alpha = x, endValue, duration).SetTarget(target);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.ToAlpha(() => target.color, x => target.color = x, endValue, duration).SetTarget(target);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Graphic target, Color endValue, float duration)
        {
            return DOTween.To(() => target.color, x => target.color = x, endValue, duration).SetTarget(target);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Outline target, Color endValue, float duration)
        {
            return DOTween.To(() => target.effectColor, x => target.effectColor = x, endValue, duration).SetTarget(target);
        }

        public static TweenerCore<float, float, FloatOptions> DOFillAmount(this Image target, float endValue, float duration)
        {
            endValue = Math.Max(0f, Math.Min(1f, endValue));
            return DOTween.To(() => target.fillAmount, x => target.fillAmount = x, endValue, duration).SetTarget(target);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Shortcuts.V2(target, () => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration, snapping);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Shortcuts.Axis(target, () => target.anchoredPosition, x => target.anchoredPosition = x, 0, endValue, duration, snapping);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Shortcuts.Axis(target, () => target.anchoredPosition, x => target.anchoredPosition = x, 1, endValue, duration, snapping);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Shortcuts.V2(target, () => target.sizeDelta, x => target.sizeDelta = x, endValue, duration, snapping);
        }

        public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => target.verticalNormalizedPosition, x => target.verticalNormalizedPosition = snapping ? (float)Math.Round(x) : x, endValue, duration).SetTarget(target);
        }

        // Writes the new string over the old one character by character, ending on the whole new string.
        public static TweenerCore<string, string, StringOptions> DOText(this Text target, string endValue, float duration)
        {
            // Rich-text tags are cut through here like any other characters, and there is no
            // scramble mode. DOTween's DOText keeps rich-text tags whole by default.
            return new TweenerCore<string, string, StringOptions>(() => target.text ?? "", x => target.text = x, endValue ?? "", duration, (a, b, t) =>
            {
                int n = (int)Math.Round(b.Length * Math.Max(0f, Math.Min(1f, t)));
                return b.Substring(0, n) + (a.Length > n ? a.Substring(n) : "");
            }).SetTarget(target);
        }
    }
}
