// Stand-in for Unity's Input System package (UnityEngine.InputSystem): action assets, maps and
// actions whose phases the host fires (EngineHost.Press/Release). No devices, no bindings, no
// interactions or processors; PlayerInput only holds its asset.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        internal readonly InputActionMap map;

        internal InputAction(string name, InputActionMap map)
        {
            this.name = name;
            this.map = map;
        }

        public string name { get; }

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        /// <summary>Started then performed, carrying the value, while the map is enabled.</summary>
        internal void Press(object value)
        {
            if (map.enabled) started?.Invoke(new CallbackContext(Phase.Started, value));
            if (map.enabled) performed?.Invoke(new CallbackContext(Phase.Performed, value));
        }

        /// <summary>Canceled with no value (ReadValue gives the default), while the map is enabled.</summary>
        internal void Release()
        {
            if (map.enabled) canceled?.Invoke(new CallbackContext(Phase.Canceled, null));
        }

        internal enum Phase { Started, Performed, Canceled }

        public struct CallbackContext
        {
            readonly Phase phase;
            readonly object value;

            internal CallbackContext(Phase phase, object value)
            {
                this.phase = phase;
                this.value = value;
            }

            public bool started => phase == Phase.Started;
            public bool performed => phase == Phase.Performed;
            public bool canceled => phase == Phase.Canceled;

            public TValue ReadValue<TValue>()
            {
                if (value == null) return default;
                if (value is TValue typed) return typed;
                throw new InvalidOperationException($"Cannot read a {typeof(TValue).Name} from an action carrying a {value.GetType().Name}.");
            }
        }
    }

    public class InputActionMap
    {
        internal readonly List<InputAction> actions = new List<InputAction>();

        internal InputActionMap(string name)
        {
            this.name = name;
        }

        public string name { get; }
        public bool enabled { get; private set; }

        public void Enable() => enabled = true;
        public void Disable() => enabled = false;

        public InputAction AddAction(string name)
        {
            var action = new InputAction(name, this);
            actions.Add(action);
            return action;
        }
    }

    public class InputActionAsset : ScriptableObject
    {
        readonly List<InputActionMap> maps = new List<InputActionMap>();

        public InputActionMap AddActionMap(string name)
        {
            var map = new InputActionMap(name);
            maps.Add(map);
            return map;
        }

        /// <summary>
        /// Names must match exactly here, unlike Unity, where this lookup ignores case and also
        /// accepts a map's ID.
        /// </summary>
        public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false)
        {
            foreach (InputActionMap map in maps)
                if (map.name == nameOrId) return map;
            if (throwIfNotFound) throw new ArgumentException($"Cannot find action map '{nameOrId}' in '{name}'.");
            return null;
        }

        /// <summary>The action of that name in any map; throws when there is none.</summary>
        public InputAction this[string actionNameOrId]
        {
            // Only an exact plain name matches in this stub; Unity also ignores case and accepts
            // IDs and "map/action" paths.
            get
            {
                foreach (InputActionMap map in maps)
                    foreach (InputAction action in map.actions)
                        if (action.name == actionNameOrId) return action;
                throw new KeyNotFoundException($"Cannot find action '{actionNameOrId}' in '{name}'.");
            }
        }
    }

    public class PlayerInput : MonoBehaviour
    {
        public InputActionAsset actions;
    }
}
