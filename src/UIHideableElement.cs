/*
 * Shows and hides a UI element by fading its CanvasGroup alpha with DOTween, optionally animated.
 * Hide always turns off interaction and raycast blocking. Show only turns each back on when its
 * public flag allows it.
 */
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(CanvasGroup))]
public class UIHideableElement : MonoBehaviour
{
	public bool interactable = true;
	public bool blocksRaycast = true;

	private CanvasGroup canvasGroup;

	protected virtual void Awake()
	{
		canvasGroup = GetComponent<CanvasGroup>();
	}

	public void Hide(bool animated = false)
	{
		Hide(animated, 1f);
	}

	public virtual void Hide(bool animated, float time)
	{
		// Fetches the CanvasGroup here if Awake has not run yet, so Hide works on an object that
		// is still inactive.
		if (canvasGroup == null) { Awake(); }

		// Stops any running fade so an earlier Show tween cannot raise the alpha again.
		canvasGroup.DOKill();
		canvasGroup.interactable = false;
		canvasGroup.blocksRaycasts = false;

		if (!animated)
		{
			canvasGroup.alpha = 0;
			return;
		}

		canvasGroup.DOFade(0f, time).SetEase(Ease.OutQuint);
	}

	public void Show(bool animated = false)
	{
		Show(animated, 1f);
	}

	public virtual void Show(bool animated, float time)
	{
		if (canvasGroup == null) { Awake(); }

		if (interactable)
			canvasGroup.interactable = true;

		if (blocksRaycast)
			canvasGroup.blocksRaycasts = true;

		if (animated)
		{
			// Completing the running tween first means a half-done hide fade snaps to its end
			// before the new fade starts.
			canvasGroup.DOKill(true);
			canvasGroup.DOFade(1f, time).SetEase(Ease.OutQuint);
			return;
		}

		canvasGroup.alpha = 1;
	}
}
