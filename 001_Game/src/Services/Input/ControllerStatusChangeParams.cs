/*
 * Value passed to controller-status callbacks, with a None placeholder whose "Unknown" type makes
 * both IsJoystick and IsKeyBoard false.
 */
namespace Services.Input
{
    public struct ControllerStatusChangeParams
    {
        public string id;
        public string name;
        public string type;

        public bool IsJoystick => type.ToLower() == "joystick";
        public bool IsKeyBoard => type.ToLower() == "keyboard";

        public static ControllerStatusChangeParams None()
        {
            return new ControllerStatusChangeParams() {id = "None", name = "None", type = "Unknown"};
        }
    }
}
