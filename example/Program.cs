// Plays the game's part for AutoAirVents: loads the script as ScriptHookVDotNet does, then takes typed
// commands (see README.md) that drive the stand-in game and run frames of the script.
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using GTA;
using GTA.Chrono;

static class Program
{
    /// <summary>
    /// Reads commands until standard input ends, splitting each line on spaces into a command and
    /// up to two arguments; extra words are ignored. A missing argument reaches the parsers as null
    /// and surfaces as ArgumentNullException, which is an ArgumentException. That, bad numbers, bad
    /// enum names and unknown commands all print "? line: message", and reading goes on.
    /// </summary>
    static void Main()
    {
        // One script instance serves every command, so anything it keeps between frames carries
        // over from one "frames" command to the next.
        var script = new AutoAirVents.AutoAirVents();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            try
            {
                Run(script, words[0], words.Length > 1 ? words[1] : null, words.Length > 2 ? words[2] : null);
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException)
            {
                Console.WriteLine("? " + line + ": " + e.Message);
            }
        }
    }

    static void Run(Script script, string command, string value, string value2)
    {
        // Read before the switch; Car turns a null here into the "no vehicle" ArgumentException
        // for the commands that need a car.
        Vehicle vehicle = Game.Player.Character.CurrentVehicle;
        switch (command)
        {
            case "vehicle":
                Game.Player.Character.CurrentVehicle = value == "none" ? null : new Vehicle(value);
                break;
            case "speed":
                // Input is miles per hour, stored as metres per second: "speed 99" gives 99 ×
                // 0.44704 ≈ 44.26.
                Car(vehicle).Speed = Number(value) * 0.44704f;
                break;
            case "throttle":
                Car(vehicle).Acceleration = Number(value);
                break;
            case "door":
                // The ratio is stored as given, with no clamping to 0–1; any side word other than
                // left or right throws.
                Car(vehicle).Doors[value == "left" ? VehicleDoorIndex.BackLeftDoor
                    : value == "right" ? VehicleDoorIndex.BackRightDoor : throw new ArgumentException("left or right")].AngleRatio = Number(value2);
                break;
            case "weather":
                World.Weather = (Weather)Enum.Parse(typeof(Weather), value, true);
                break;
            case "hour":
                GameClock.Hour = int.Parse(value);
                break;
            case "input":
                Game.LastInputMethod = value == "gamepad" ? InputMethod.GamePad
                    : value == "keyboard" ? InputMethod.MouseAndKeyboard : throw new ArgumentException("keyboard or gamepad");
                break;
            case "press":
            case "release":
                // Control names are tried first, then Keys names, both ignoring case.
                // Enum.TryParse also accepts digits, so numeric text always becomes a Control
                // value, never a key.
                object input = Enum.TryParse(value, true, out GTA.Control control) ? control : (object)(Keys)Enum.Parse(typeof(Keys), value, true);
                // Held is a set: pressing an input twice, or releasing one not held, changes
                // nothing. An input stays held through later frames until released.
                if (command == "press")
                    Game.Held.Add(input);
                else
                    Game.Held.Remove(input);
                break;
            case "frames":
                // A count of zero or less runs no frame but still prints the state.
                for (int i = int.Parse(value); i > 0; i--)
                    script.RunFrame();
                Print(Game.Player.Character.CurrentVehicle);
                break;
            default:
                throw new ArgumentException("unknown command");
        }
    }

    static Vehicle Car(Vehicle vehicle) => vehicle ?? throw new ArgumentException("no vehicle");

    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    static void Print(Vehicle vehicle)
    {
        string car = vehicle == null ? "on foot" : string.Format(CultureInfo.InvariantCulture, "doors {0:0.###} {1:0.###} engine {2}",
            vehicle.Doors[VehicleDoorIndex.BackLeftDoor].AngleRatio, vehicle.Doors[VehicleDoorIndex.BackRightDoor].AngleRatio, vehicle.EngineHealth);
        // Rectangles have no Text and are left out; texts appear in the order they were drawn.
        var texts = Frame.Drawn.Where(d => d.Text != null)
            .Select(d => string.Format(CultureInfo.InvariantCulture, "\"{0}\" at {1},{2} colour {3}", d.Text, d.X, d.Y, d.Colour));
        Console.WriteLine(string.Join(" | ", new[] { car }.Concat(texts)
            .Concat(new[] { "subtitle " + Frame.Subtitle, "ticker " + Frame.Ticker, "disabled " + string.Join(",", Frame.Disabled) })));
    }
}
