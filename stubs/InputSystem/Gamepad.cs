// Stand-in for the Input System's gamepad: a plain device whose controls the example sets from its
// input, with the members that src/ reads.
namespace UnityEngine.InputSystem
{
    public class InputDevice
    {
    }

    public class ButtonControl
    {
        public bool isPressed;
    }

    public class AxisControl
    {
        public float Value;

        public float ReadValue()
        {
            return Value;
        }
    }

    public class StickControl
    {
        public AxisControl x = new AxisControl();
        public AxisControl y = new AxisControl();
    }

    public class DpadControl
    {
        public ButtonControl left = new ButtonControl();
        public ButtonControl right = new ButtonControl();
    }

    public class Gamepad : InputDevice
    {
        /// <summary>
        /// Here this is a plain field that the example assigns. In the Input System it is read-only
        /// and follows the last-used gamepad.
        /// </summary>
        public static Gamepad current;

        public StickControl leftStick = new StickControl();
        public StickControl rightStick = new StickControl();
        public DpadControl dpad = new DpadControl();
        public ButtonControl buttonNorth = new ButtonControl();
        public ButtonControl buttonSouth = new ButtonControl();
        public ButtonControl buttonEast = new ButtonControl();
        public ButtonControl buttonWest = new ButtonControl();
        public ButtonControl leftShoulder = new ButtonControl();
        public ButtonControl rightShoulder = new ButtonControl();
        public ButtonControl leftStickButton = new ButtonControl();
        public ButtonControl rightStickButton = new ButtonControl();
        public ButtonControl selectButton = new ButtonControl();
    }
}
