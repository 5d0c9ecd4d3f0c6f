// Stand-in for ScriptHookVDotNet's native calls: each native that the script calls does its work on
// the stand-in's state (vehicle doors) or records what the frame draws.
using System;
using System.Linq;

namespace GTA.Native
{
    public enum Hash
    {
        SET_VEHICLE_DOOR_CONTROL, SET_VEHICLE_DOOR_OPEN, SET_VEHICLE_DOOR_SHUT, DRAW_RECT, SET_TEXT_SCALE, SET_TEXT_FONT,
        SET_TEXT_COLOUR, SET_TEXT_DROPSHADOW, BEGIN_TEXT_COMMAND_DISPLAY_TEXT, ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME,
        END_TEXT_COMMAND_DISPLAY_TEXT
    }

    public class InputArgument
    {
        internal readonly object Value;

        private InputArgument(object value)
        {
            Value = value;
        }

        public static implicit operator InputArgument(int value) => new InputArgument(value);
        public static implicit operator InputArgument(float value) => new InputArgument(value);
        public static implicit operator InputArgument(bool value) => new InputArgument(value);
        public static implicit operator InputArgument(string value) => new InputArgument(value);
        public static implicit operator InputArgument(Vehicle value) => new InputArgument(value);
        public static implicit operator InputArgument(Enum value) => new InputArgument(value);
    }

    public static class Function
    {
        // The text being put together: style set before END_TEXT_COMMAND_DISPLAY_TEXT, which draws it and resets it.
        private static Drawn _text = new Drawn();

        public static void Call(Hash hash, params InputArgument[] arguments)
        {
            object[] a = Array.ConvertAll(arguments, argument => argument.Value);
            // Hashes without a case here, such as SET_TEXT_DROPSHADOW and
            // BEGIN_TEXT_COMMAND_DISPLAY_TEXT, do nothing in this stub, whereas the game adds a
            // drop shadow and begins the text command; nothing is drawn on screen either, only
            // recorded in Frame.Drawn.
            switch (hash)
            {
                case Hash.SET_VEHICLE_DOOR_CONTROL:
                    Door(a).AngleRatio = Math.Max(0f, Math.Min(1f, Convert.ToSingle(a[3])));
                    break;
                case Hash.SET_VEHICLE_DOOR_OPEN:
                    Door(a).AngleRatio = 1f;
                    break;
                case Hash.SET_VEHICLE_DOOR_SHUT:
                    Door(a).AngleRatio = 0f;
                    break;
                case Hash.DRAW_RECT:
                    Frame.Drawn.Add(new Drawn { X = Convert.ToSingle(a[0]), Y = Convert.ToSingle(a[1]),
                        Width = Convert.ToSingle(a[2]), Height = Convert.ToSingle(a[3]), Colour = string.Join(",", a.Skip(4)) });
                    break;
                case Hash.SET_TEXT_SCALE:
                    _text.Scale = Convert.ToSingle(a[1]);
                    break;
                case Hash.SET_TEXT_FONT:
                    _text.Font = Convert.ToInt32(a[0]);
                    break;
                case Hash.SET_TEXT_COLOUR:
                    _text.Colour = string.Join(",", a);
                    break;
                case Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME:
                    _text.Text = (string)a[0];
                    break;
                case Hash.END_TEXT_COMMAND_DISPLAY_TEXT:
                    _text.X = Convert.ToSingle(a[0]);
                    _text.Y = Convert.ToSingle(a[1]);
                    Frame.Drawn.Add(_text);
                    _text = new Drawn();
                    break;
            }
        }

        private static VehicleDoor Door(object[] a) => ((Vehicle)a[0]).Doors[(VehicleDoorIndex)a[1]];
    }
}
