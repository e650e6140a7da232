/*
 * Builds DOTween sequences that animate a popup's CanvasGroup body together with its anticlicker
 * Image, picking the tweens from a PopupAnimationTypes value.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace _Project.Develop.Runtime.UI.Core.Popup
{
    public class PopupAnimationsCreator
    {
        public static Sequence CreateShowAnimation(CanvasGroup body, Image anticlicker, PopupAnimationTypes animationType, float anticlickerMaxAlpha)
        {
            // Expand and Fade both fade the anticlicker from 0 to anticlickerMaxAlpha over 0.2 s
            // and Join the body tween so both start together; None gives an empty sequence and
            // unknown values throw.
            return animationType switch
            {
                PopupAnimationTypes.None => DOTween.Sequence(),
                PopupAnimationTypes.Expand => DOTween.Sequence()
                    .Append(anticlicker.DOFade(anticlickerMaxAlpha, 0.2f).From(0f))
                    .Join(body.transform.DOScale(1f, 0.5f).From(0f).SetEase(Ease.OutBack)),
                PopupAnimationTypes.Fade => DOTween.Sequence()
                    .Append(anticlicker.DOFade(anticlickerMaxAlpha, 0.2f).From(0f))
                    .Join(body.DOFade(1f, 0.3f).From(0f)),
                _ => throw new ArgumentException(nameof(animationType)),
            };
        }

        public static Sequence CreateHideAnimation(CanvasGroup body, Image anticlicker, PopupAnimationTypes animationType, float anticlickerMaxAlpha)
        {
            return DOTween.Sequence();
        }
    }
}
