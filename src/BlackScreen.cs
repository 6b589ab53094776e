/*
 * Fades a full-screen black overlay in and out with DOTween, and raises OnFullFade at the moment
 * the overlay is fully opaque so listeners can swap scene content while the screen is black.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BlackScreen : MonoBehaviour
{
    public GameObject blackScreenGO;
    public CanvasGroup canvasGroup;

    public Action OnFullFade;

    public float fadeTime = 1;

    public void StartShow()
    {
        canvasGroup.alpha = 0;
        blackScreenGO.SetActive(true);        

        // The whole effect takes twice fadeTime. With fadeTime 1, the screen is fully black at 1 s
        // and the overlay is hidden again at 2 s.
        DOTween.To(() => canvasGroup.alpha , x => canvasGroup.alpha = x, 1, fadeTime).OnComplete(delegate
        {
            if (OnFullFade != null)
                OnFullFade();
            DOTween.To(() => canvasGroup.alpha, x => canvasGroup.alpha = x, 0, fadeTime).OnComplete(delegate
            {
                blackScreenGO.SetActive(false);
            });
        });
    }

    public void HideBlackScreen()
    {

    }
}
