/*
 * Slides the top and bottom UI panels together to y -250 and 250 over 1 s. It then runs the
 * callback, hides both panels and resets their local positions to 400 and -400, so the animation
 * can be replayed.
 */
using System;
using DG.Tweening;
using PELRAVAN;
using UnityEngine;

public class MaskCtrl : Singleton<MaskCtrl>
{
    public RectTransform top;
    public RectTransform bot;
    

    public void PlayAnim(Action callback)
    {
        Sequence sequence = DOTween.Sequence();
        sequence.Append(top.DOAnchorPosY(-250f, 1f).SetEase(Ease.Linear));
        sequence.Join(bot.DOAnchorPosY(250f, 1f).SetEase(Ease.Linear));
        sequence.OnComplete(() =>
        {
            callback.Invoke();
            top.gameObject.SetActive(false);
            bot.gameObject.SetActive(false);
            top.transform.localPosition = new Vector3(0,400,0);
            bot.transform.localPosition = new Vector3(0,-400,0);
        });
    }
}
