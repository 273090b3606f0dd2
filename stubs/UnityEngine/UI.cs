// Stand-in for Unity's UI, event system and render pipeline volume types that the scripts use. It
// is not Unity: no layout and no drawing; pointer events go through the scene's raycasters.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public interface IMaterialModifier
    {
        Material GetModifiedMaterial(Material baseMaterial);
    }

    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
        public bool preserveAspect;
        public Material material = new Material { name = "Default UI Material" };

        public Material materialForRendering =>
            GetComponents<IMaterialModifier>().Aggregate(material, (m, modifier) => modifier.GetModifiedMaterial(m));

        /// <summary>
        /// Empty in this stub, while in Unity it marks the graphic for a material rebuild.
        /// </summary>
        public void SetMaterialDirty() { }
    }

    public class Button : MonoBehaviour, IPointerClickHandler
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();

        /// <summary>Goes through only when every CanvasGroup on its object and above is interactable too.</summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            // Unlike Unity, this stub ignores which pointer button was pressed and whether the
            // button itself is active and enabled.
            if (interactable && GetComponentsInParent<CanvasGroup>().All(g => g.interactable)) onClick.Invoke();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }

    public class PointerEventData
    {
        public Vector2 position;
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public BaseRaycaster module;
        public float distance;
        public Vector3 worldPosition, worldNormal;
        public Vector2 screenPosition;
        public int displayIndex, index;
    }

    public abstract class BaseRaycaster : MonoBehaviour
    {
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
    }

    [RequireComponent(typeof(Camera))]
    public class Physics2DRaycaster : BaseRaycaster
    {
        public int eventMask = -1;
        public Camera eventCamera => GetComponent<Camera>();
        public int finalEventMask => eventCamera.cullingMask & eventMask;

        protected bool ComputeRayAndDistance(PointerEventData eventData, ref Ray ray, ref int eventDisplayIndex, ref float distanceToClipPlane)
        {
            // This stub always returns true and leaves the display index unchanged. Unity's
            // version returns false when the pointer is on another display or outside the camera's
            // view.
            ray = eventCamera.ScreenPointToRay(eventData.position);
            distanceToClipPlane = eventCamera.farClipPlane - eventCamera.nearClipPlane;
            return true;
        }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Ray ray = default;
            float distance = 0f;
            int display = 0;
            ComputeRayAndDistance(eventData, ref ray, ref display, ref distance);
            foreach (RaycastHit2D hit in Physics2D.GetRayIntersectionAll(ray, distance, finalEventMask))
                resultAppendList.Add(new RaycastResult { gameObject = hit.collider.gameObject, module = this, distance = hit.distance, index = resultAppendList.Count });
        }
    }

    /// <summary>
    /// Sends a host's pointer to the first hit of the scene's raycasters, and from there to the
    /// nearest object up its parents that handles the event.
    /// </summary>
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        private void Awake() => current = this;

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            // Unity sorts the gathered results, but this stub keeps them in raycaster order. Pick
            // therefore takes the nearest hit of the first raycaster that reports one, not the
            // nearest hit overall.
            foreach (BaseRaycaster raycaster in Engine.Live<BaseRaycaster>().Where(r => r.enabled)) raycaster.Raycast(eventData, raycastResults);
        }

        GameObject Pick(Vector2 position)
        {
            var results = new List<RaycastResult>();
            RaycastAll(new PointerEventData { position = position }, results);
            return results.Count > 0 ? results[0].gameObject : null;
        }

        static T[] Handlers<T>(GameObject target)
        {
            for (Transform t = target?.transform; t != null; t = t.parent)
            {
                T[] handlers = t.GetComponents<T>();
                if (handlers.Length > 0) return handlers;
            }
            return new T[0];
        }

        public GameObject Click(Vector2 position)
        {
            GameObject target = Pick(position);
            foreach (IPointerClickHandler h in Handlers<IPointerClickHandler>(target)) h.OnPointerClick(new PointerEventData { position = position });
            return target;
        }

        /// <summary>Drags from one point to another over the given frames.</summary>
        public GameObject Drag(Vector2 from, Vector2 to, int frames)
        {
            GameObject target = Pick(from);
            foreach (IBeginDragHandler h in Handlers<IBeginDragHandler>(target)) h.OnBeginDrag(new PointerEventData { position = from });
            for (int i = 1; i <= frames; i++)
            {
                Engine.Run(1);
                foreach (IDragHandler h in Handlers<IDragHandler>(target)) h.OnDrag(new PointerEventData { position = from + (to - from) * ((float)i / frames) });
            }
            foreach (IEndDragHandler h in Handlers<IEndDragHandler>(target)) h.OnEndDrag(new PointerEventData { position = to });
            return target;
        }
    }

    /// <summary>Calls its UnityEvent when its object is clicked.</summary>
    public class EventTrigger : MonoBehaviour, IPointerClickHandler
    {
        public UnityEvent onPointerClick = new UnityEvent();
        public void OnPointerClick(PointerEventData eventData) => onPointerClick.Invoke();
    }
}

namespace UnityEngine.Rendering
{
    public enum CompareFunction { NotEqual = 6 }

    public class Volume : Behaviour
    {
        VolumeProfile profileInstance;
        public VolumeProfile profile => profileInstance ??= new VolumeProfile();
    }

    public class VolumeProfile : ScriptableObject
    {
        public readonly List<VolumeComponent> components = new List<VolumeComponent>();

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            component = components.OfType<T>().FirstOrDefault();
            return component != null;
        }

        public T Add<T>() where T : VolumeComponent, new()
        {
            // This stub adds a second component of a type that is already present, while Unity
            // throws in that case.
            var component = new T();
            components.Add(component);
            return component;
        }
    }

    public class VolumeComponent : ScriptableObject
    {
        public void SetAllOverridesTo(bool state)
        {
            foreach (var f in GetType().GetFields().Where(f => typeof(VolumeParameter).IsAssignableFrom(f.FieldType)))
                ((VolumeParameter)f.GetValue(this)).overrideState = state;
        }
    }

    public abstract class VolumeParameter
    {
        public bool overrideState;
    }

    public class VolumeParameter<T> : VolumeParameter
    {
        protected T m_Value;
        public VolumeParameter(T value, bool overrideState = false) { m_Value = value; this.overrideState = overrideState; }
        public virtual T value { get => m_Value; set => m_Value = value; }
    }

    public class ColorParameter : VolumeParameter<Color>
    {
        public ColorParameter(Color value, bool overrideState = false) : base(value, overrideState) { }
    }

    public class ClampedFloatParameter : VolumeParameter<float>
    {
        public readonly float min, max;
        public ClampedFloatParameter(float value, float min, float max, bool overrideState = false) : base(value, overrideState) { this.min = min; this.max = max; }
        public override float value { get => m_Value; set => m_Value = Mathf.Clamp(value, min, max); }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public interface IPostProcessComponent
    {
        bool IsActive();
        bool IsTileCompatible();
    }
}
