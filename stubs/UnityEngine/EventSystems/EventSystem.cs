// Stand-in for UnityEngine.EventSystems' EventSystem and EventTrigger (the Unity engine is not available here): no pointer raycasts.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        private static readonly List<EventSystem> s_Enabled = new List<EventSystem>();

        // The last enabled event system that is still alive.
        public static EventSystem current
        {
            get { s_Enabled.RemoveAll(e => e == null); return s_Enabled.Count > 0 ? s_Enabled[s_Enabled.Count - 1] : null; }
        }

        // No UI is drawn here, so the pointer is never over a UI element.
        public bool IsPointerOverGameObject() => false;

        protected virtual void OnEnable() { s_Enabled.Remove(this); s_Enabled.Add(this); }
        protected virtual void OnDisable() => s_Enabled.Remove(this);
    }

    public class EventTrigger : MonoBehaviour { }
}
