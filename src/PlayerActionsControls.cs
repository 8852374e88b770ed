using UnityEngine.InputSystem;

/// <summary>
/// Wrapper of the project's input actions: the Land map, one action a control.
/// </summary>
public class PlayerActionsControls
{
    public LandActions Land { get; } = new LandActions();

    public void Enable()
    {
        Land.Enable();
    }

    public void Disable()
    {
        Land.Disable();
    }

    public class LandActions
    {
        public InputAction Jump { get; } = new InputAction("Jump", "<Keyboard>/space");
        public InputAction Dash { get; } = new InputAction("Dash", "<Keyboard>/leftShift");
        public InputAction Attack { get; } = new InputAction("Attack", "<Mouse>/leftButton");
        public InputAction Minimap { get; } = new InputAction("Minimap", "<Keyboard>/tab");
        public InputAction OneWayPlatform { get; } = new InputAction("OneWayPlatform", "<Keyboard>/s");
        public InputAction IngameMenu { get; } = new InputAction("IngameMenu", "<Keyboard>/escape");

        private InputAction[] All => new[] { Jump, Dash, Attack, Minimap, OneWayPlatform, IngameMenu };

        public void Enable()
        {
            foreach (InputAction action in All)
            {
                action.Enable();
            }
        }

        public void Disable()
        {
            foreach (InputAction action in All)
            {
                action.Disable();
            }
        }
    }
}
