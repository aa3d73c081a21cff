// Stand-in for Unity's Animator (UnityEngine): parameters are kept, states are names made current by
// Play, and state machine behaviours get their enter/update/exit calls. No clips are played and no
// transitions run: the host plays the states and sends the animation events.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; }

        /// <summary>Stand-in constructor: clips are assets with a name and a length.</summary>
        public AnimationClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; }

        /// <summary>Stand-in constructor: a controller is an asset holding its clips.</summary>
        public RuntimeAnimatorController(params AnimationClip[] clips) { animationClips = clips; }
    }

    public struct AnimatorStateInfo
    {
        public float length { get; internal set; }
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, List<StateMachineBehaviour>> behaviours = new Dictionary<string, List<StateMachineBehaviour>>();
        string state = "";

        /// <summary>A trigger reads as true from SetTrigger until ResetTrigger or Rebind.</summary>
        public void SetTrigger(string name) => bools[name] = true;
        public void ResetTrigger(string name) => bools[name] = false;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            Call(state, (b, info) => b.OnStateExit(this, info, 0));
            state = stateName;
            Call(state, (b, info) => b.OnStateEnter(this, info, 0));
        }

        public void Rebind()
        {
            bools.Clear();
            floats.Clear();
            state = "";
        }

        /// <summary>Evaluates nothing: there are no clips or transitions to advance.</summary>
        public void Update(float deltaTime) { }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimationClip clip = runtimeAnimatorController?.animationClips.FirstOrDefault(c => c.name == state);
            return new AnimatorStateInfo { length = clip?.length ?? 0f };
        }

        internal void AddBehaviour(string stateName, StateMachineBehaviour behaviour)
        {
            if (!behaviours.TryGetValue(stateName, out var list)) behaviours[stateName] = list = new List<StateMachineBehaviour>();
            list.Add(behaviour);
        }

        internal void UpdateState() => Call(state, (b, info) => b.OnStateUpdate(this, info, 0));

        void Call(string stateName, System.Action<StateMachineBehaviour, AnimatorStateInfo> call)
        {
            if (!behaviours.TryGetValue(stateName, out var list)) return;
            AnimatorStateInfo info = GetCurrentAnimatorStateInfo(0);
            foreach (StateMachineBehaviour b in list.ToList())
            {
                try
                {
                    call(b, info);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
