// Stand-in for the engine's input: UnityEngine.Input axes and UnityEngine.InputSystem actions, fed
// from the host side (Host.Axis, Host.Press, Host.Release); a press or release counts for the
// next frame only.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        internal static readonly Dictionary<string, int> Pressed = new Dictionary<string, int>();
        internal static readonly Dictionary<string, int> Released = new Dictionary<string, int>();

        public static float GetAxis(string axisName)
        {
            return GetAxisRaw(axisName);
        }

        public static float GetAxisRaw(string axisName)
        {
            return Axes.TryGetValue(axisName, out float value) ? value : 0;
        }
    }
}

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        private bool _enabled;

        public InputAction(string name = null, string binding = null)
        {
            this.name = name;
            this.binding = binding;
        }

        public string name { get; }
        public string binding { get; }

        public void Enable()
        {
            _enabled = true;
        }

        public void Disable()
        {
            _enabled = false;
        }

        public bool WasPressedThisFrame()
        {
            return _enabled && Input.Pressed.TryGetValue(binding, out int frame) && frame == Engine.Frame;
        }

        public bool WasReleasedThisFrame()
        {
            return _enabled && Input.Released.TryGetValue(binding, out int frame) && frame == Engine.Frame;
        }
    }
}
