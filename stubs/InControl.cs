// Stand-in for InControl (input devices): one device that keeps its last motor values; not the real library.
namespace InControl
{
    public class InputDevice
    {
        public float LeftMotor, RightMotor;
        public void Vibrate(float left, float right) { LeftMotor = left; RightMotor = right; }
    }

    public static class InputManager
    {
        public static InputDevice ActiveDevice { get; set; } = new InputDevice();
    }
}
