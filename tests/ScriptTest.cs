using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GTA;
using GTA.Chrono;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AutoAirVents.Tests
{
    /// <summary>
    /// Each test runs in a new game folder holding a copy of the shipped scripts\AutoAirVents files, with
    /// the stand-in game set back to a daytime ExtraSunny world, keyboard input and nothing held.
    /// </summary>
    public abstract class ScriptTest
    {
        protected ScriptTest()
        {
            string folder = Path.Combine(Path.GetTempPath(), "AutoAirVentsTest", Path.GetRandomFileName());
            string shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "scripts");
            foreach (string file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(folder, "scripts", file.Substring(shipped.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            Environment.CurrentDirectory = folder;
            Game.Held.Clear();
            Game.LastInputMethod = InputMethod.MouseAndKeyboard;
            Game.Player.Character.CurrentVehicle = null;
            World.Weather = Weather.ExtraSunny;
            GameClock.Hour = 12;
        }

        protected const string SettingsFile = "scripts/AutoAirVents/Settings.ini";
        protected const string HudFile = "scripts/AutoAirVents/Hud.ini";

        /// <summary>Sets one key of the copied Settings.ini.</summary>
        protected static void Setting(string key, string value)
        {
            string text = File.ReadAllText(SettingsFile);
            File.WriteAllText(SettingsFile, Regex.Replace(text, "^" + Regex.Escape(key) + "=.*$", key + "=" + value, RegexOptions.Multiline));
        }

        /// <summary>Loads the script as the host does and runs its first frame.</summary>
        protected static AutoAirVents Start()
        {
            var script = new AutoAirVents();
            script.RunFrame();
            return script;
        }

        protected static Vehicle Enter(string model)
        {
            return Game.Player.Character.CurrentVehicle = new Vehicle(model);
        }

        protected static void Frames(Script script, int count, params object[] held)
        {
            foreach (object input in held)
                Game.Held.Add(input);
            for (int i = 0; i < count; i++)
                script.RunFrame();
            foreach (object input in held)
                Game.Held.Remove(input);
        }

        protected static float Left(Vehicle vehicle) => vehicle.Doors[VehicleDoorIndex.BackLeftDoor].AngleRatio;

        protected static float Right(Vehicle vehicle) => vehicle.Doors[VehicleDoorIndex.BackRightDoor].AngleRatio;

        protected static void OpenDoors(Vehicle vehicle, float ratio)
        {
            vehicle.Doors[VehicleDoorIndex.BackLeftDoor].AngleRatio = vehicle.Doors[VehicleDoorIndex.BackRightDoor].AngleRatio = ratio;
        }

        /// <summary>The HUD's oil temperature readout as the last frame drew it.</summary>
        protected static Drawn Readout => Frame.Drawn.Last(d => d.Text != null && d.Text.All(char.IsDigit));

        protected static int Temperature => int.Parse(Readout.Text);

        /// <summary>Runs frames until the readout shows at least the given value (20000 at the most).</summary>
        protected static void HeatTo(Script script, int readout)
        {
            for (int i = 0; i < 20000; i++)
            {
                script.RunFrame();
                if (Temperature >= readout)
                    break;
            }
        }
    }
}
