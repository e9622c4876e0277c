// Stands in for UnityEngine.EventSystems: UIBehaviour, pointer event data, handler interfaces, ExecuteEvents.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// The event data here keeps only position and pointerId, and the EventSystem passed to its
    /// constructors is ignored, while Unity's event data keeps it and carries much more pointer
    /// state.
    /// </summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() { return enabled && gameObject.activeInHierarchy; }
    }

    public class EventSystem : UIBehaviour { }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public int pointerId { get; set; } = -1;
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerDownHandler> pointerDownHandler { get { return (h, d) => h.OnPointerDown((PointerEventData)d); } }
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get { return (h, d) => h.OnPointerUp((PointerEventData)d); } }
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get { return (h, d) => h.OnPointerClick((PointerEventData)d); } }
        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get { return (h, d) => h.OnPointerEnter((PointerEventData)d); } }
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get { return (h, d) => h.OnPointerExit((PointerEventData)d); } }

        // Calls the handler on each enabled component of the target that implements it.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            bool handled = false;
            foreach (var c in target.GetComponents<Component>())
            {
                var b = c as Behaviour;
                if (c is T && (b == null || b.enabled && b.gameObject.activeInHierarchy))
                {
                    functor((T)(object)c, eventData);
                    handled = true;
                }
            }
            return handled;
        }
    }
}
