/*
 * Scrolls the credits content in an endless linear loop between two offsets from its starting
 * height, and reacts to the main menu entering or leaving the credits state. Entering restarts the
 * scroll, switches music and fades a backdrop in, while leaving restores the menu music and clears
 * the backdrop at once.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UICredits : MonoBehaviour
{
    public RectTransform content;
    public float targetDelta = 100f;
    public float targetDeltaDown = -100f;
    public float scrollTime = 30f;
    public Image fadeBackdrop;
    public BGMSetter menuBGMSetter;
    public BGMSetter creditsBGMSetter;
    
    private Tween tween;
    private float originalPos;

    private void Awake()
    {
        originalPos = content.localPosition.y;
        
        tween = DOTween.To(x =>
        {
            // With a start y of 0 and the default offsets, each loop moves the content from -100
            // to 100 over scrollTime seconds.
            float from = originalPos + targetDeltaDown;
            float to = originalPos + targetDelta;
            float pos = Mathf.Lerp(from, to, x);
            Vector3 localPos = content.localPosition;
            localPos.y = pos;
            content.localPosition = localPos;
        }, 0, 1, scrollTime).SetLoops(-1).SetEase(Ease.Linear);

        UIMainMenu menu = GetComponentInParent<UIMainMenu>();
        // Without a parent main menu the scroll still loops, but nothing restarts it or changes
        // the music.
        if (menu != null)
        {
            menu.onMainMenuStateChanged.AddListener(args =>
            {
                if (args.NewState == UIMainMenu.MenuState.Credits)
                {
                    tween.Restart();
                    creditsBGMSetter.SetBGM();

                    Color color = fadeBackdrop.color;
                    color.a = 0;
                    fadeBackdrop.color = color;
                    
                    fadeBackdrop.DOFade(0.95f, scrollTime / 3).SetEase(Ease.Linear);
                }

                if (args.OldState == UIMainMenu.MenuState.Credits)
                {
                    menuBGMSetter.SetBGM();

                    // Killing the fade first keeps a running fade-in from raising the alpha again
                    // after it is cleared.
                    fadeBackdrop.DOKill();
                    Color color = fadeBackdrop.color;
                    color.a = 0;
                    fadeBackdrop.color = color;
                }
            });
        }
    }
}
