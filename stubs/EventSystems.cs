// Stand-in for Unity's event system (UnityEngine.EventSystems): the current EventSystem and its
// selected object. No raycasting, pointer, navigation or submit events.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        /// <summary>The enabled EventSystem: set when one is enabled, cleared when it is disabled.</summary>
        public static EventSystem current { get; internal set; }

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;

        private void OnEnable() => current = this;

        private void OnDisable()
        {
            if (ReferenceEquals(current, this)) current = null;
        }
    }
}
