// Stand-in for Unity's UI package (UnityEngine.UI) and the UI bits of UnityEngine (CanvasGroup,
// Material, UnityEvent): the values the scripts set and read, and the change events. No layout,
// no rendering, no shaders, no pointer or navigation events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    /// <summary>Listeners added at run time, called in order by Invoke.</summary>
    public class UnityEvent<T0>
    {
        readonly List<Action<T0>> listeners = new List<Action<T0>>();

        public void AddListener(Action<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (Action<T0> listener in listeners.ToArray()) listener(arg0);
        }
    }
}

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    /// <summary>Only the integer properties the scripts set; the host makes a blank one with EngineHost.CreateMaterial.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        internal Material() { }

        public Material(Material source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            foreach (KeyValuePair<string, int> pair in source.ints) ints[pair.Key] = pair.Value;
        }

        public void SetInt(string name, int value) => ints[name] = value;

        public int GetInt(string name) => ints.TryGetValue(name, out int value) ? value : 0;
    }
}

namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        [SerializeField] float current = 0f;

        public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();

        /// <summary>Clamped to 0..1; onValueChanged fires when it changes.</summary>
        public float value
        {
            get => current;
            set
            {
                float clamped = Mathf.Clamp01(value);
                if (clamped.Equals(current)) return;
                current = clamped;
                onValueChanged.Invoke(current);
            }
        }
    }

    public class Toggle : MonoBehaviour
    {
        [SerializeField] bool on;

        public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();

        /// <summary>onValueChanged fires when it changes.</summary>
        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(on);
            }
        }
    }

    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
        public Material material;

        /// <summary>The material the image would draw with; subclasses change it.</summary>
        public virtual Material materialForRendering => material;
    }

    public class RawImage : MonoBehaviour
    {
    }
}
