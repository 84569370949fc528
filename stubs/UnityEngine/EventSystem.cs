// Stand-in for Unity's UnityEngine.EventSystems (engine not available here).
// EventSystem.current is the last enabled EventSystem component; pointer-over answers come from
// pointerOverGameObject, which a host may set (false by default).
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public abstract class BaseInputModule : UIBehaviour
    {
    }

    public class StandaloneInputModule : BaseInputModule
    {
    }

    public class TouchInputModule : BaseInputModule
    {
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        public bool pointerOverGameObject { get; set; }

        public BaseInputModule currentInputModule => GetComponent<BaseInputModule>();

        public bool IsPointerOverGameObject() => pointerOverGameObject;
        public bool IsPointerOverGameObject(int pointerId) => pointerOverGameObject;

        void OnEnable() { current = this; }

        void OnDisable()
        {
            if (current == this) current = null;
        }
    }
}
