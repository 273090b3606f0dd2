using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// A ghost in the level: it follows the pointer while dragged, and a click drops an ecto balloon
/// while the level allows them.
/// </summary>
public class GhostPawn : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler
{
    public Entity Entity { get; private set; }

    public UnityEvent onBeginDrag = new UnityEvent();
    public UnityEvent onEndDrag = new UnityEvent();

    private void Awake()
    {
        Entity = GetComponent<Entity>();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        onBeginDrag?.Invoke();
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector3 position = LevelManager.Instance.mainCamera.ScreenToWorldPoint(eventData.position);
        position.z = transform.position.z;
        transform.position = position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        onEndDrag?.Invoke();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (InteractionManager.Instance.spawnEcto)
        {
            InteractionManager.Instance.SpawnEctoBalloon(transform.position);
        }
    }
}
