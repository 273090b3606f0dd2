/*
 * Gives a ghost visual feedback for drags and clicks: target scales up when a drag begins and back
 * to 1 when it ends, and a click shakes this object's scale.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;


[RequireComponent(typeof(GhostPawn))]
public class DragScaleFeedback : MonoBehaviour, IPointerClickHandler
{
    public Transform target;
    public float dragBeginScaleTarget = 1.2f;
    public float tweenDuration = .2f;
    
    public void OnPointerClick(PointerEventData eventData)
    {
        // Finishing running tweens first makes repeated clicks start each shake from the settled
        // scale instead of stacking shakes.
        transform.DOComplete(true);
        transform.DOShakeScale(.1f, .25f, 10, 90, true);
    }

    private void Awake()
    {
        var ghost = GetComponent<GhostPawn>();
        ghost.onBeginDrag.AddListener(() => 
        {
            target.DOScale(dragBeginScaleTarget, tweenDuration);
        });
        ghost.onEndDrag.AddListener(() => 
        {
            target.DOScale(1, tweenDuration);
        });
    }
}
