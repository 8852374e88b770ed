// Stand-in for the engine's Animator: keeps the parameters set on it, readable from outside. The
// clips' animation events are the host's part: a trigger tied to a method name calls that method
// on this GameObject in the animation-event phase of the frame step.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        internal Dictionary<string, string> events = new Dictionary<string, string>();
        [NonSerialized] public readonly List<string> triggers = new List<string>();
        [NonSerialized] private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        [NonSerialized] private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            if (events.TryGetValue(name, out string method))
            {
                Engine.AnimationEvents.Add((gameObject, method));
            }
        }

        public void SetBool(string name, bool value)
        {
            _bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return _bools.TryGetValue(name, out bool value) && value;
        }

        public void SetFloat(string name, float value)
        {
            _floats[name] = value;
        }

        public float GetFloat(string name)
        {
            return _floats.TryGetValue(name, out float value) ? value : 0;
        }
    }
}
