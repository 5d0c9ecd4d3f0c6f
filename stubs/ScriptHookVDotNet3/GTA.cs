// Stand-in for ScriptHookVDotNet and the game: the script host, the player, vehicles, input,
// weather and clock, kept as plain state that a host program (the example or the tests) sets.
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace GTA
{
    public enum Control { VehicleHeadlight, LookLeftRight, LookUpDown, LookUpOnly, LookDownOnly, Phone }

    public enum InputMethod { MouseAndKeyboard, GamePad }

    public enum VehicleDoorIndex { BackLeftDoor, BackRightDoor }

    public enum Weather
    {
        Unknown, ExtraSunny, Clear, Clouds, Smog, Foggy, Overcast, Raining, ThunderStorm, Clearing, Neutral,
        Snowing, Blizzard, Snowlight, Christmas
    }

    public abstract class Script
    {
        public event EventHandler Tick;

        public int Interval { get; set; }

        public void Wait(int ms)
        {
            Thread.Sleep(ms);
        }

        /// <summary>
        /// Host side: one game frame. Clears what the last frame drew and disabled, then raises Tick.
        /// </summary>
        public void RunFrame()
        {
            Frame.Drawn.Clear();
            Frame.Disabled.Clear();
            Frame.Subtitle = Frame.Ticker = null;
            Tick?.Invoke(this, EventArgs.Empty);
            Game.HeldLastFrame = new HashSet<object>(Game.Held);
        }
    }

    /// <summary>
    /// What one frame drew, showed as a subtitle, posted as a ticker and disabled, for the host to read.
    /// </summary>
    public static class Frame
    {
        public static readonly List<Drawn> Drawn = new List<Drawn>();
        public static readonly HashSet<Control> Disabled = new HashSet<Control>();
        public static string Subtitle, Ticker;
    }

    /// <summary>
    /// A drawn text (Text set) or rectangle (Text null, with Width and Height). Colour is "R,G,B,A".
    /// </summary>
    public class Drawn
    {
        public string Text, Colour;
        public float X, Y, Width, Height, Scale;
        public int Font;
    }

    public static class Game
    {
        /// <summary>Host side: the keys (Keys) and controls (Control) held now.</summary>
        public static readonly HashSet<object> Held = new HashSet<object>();
        internal static HashSet<object> HeldLastFrame = new HashSet<object>();

        public static Player Player { get; } = new Player();

        public static InputMethod LastInputMethod { get; set; }

        public static bool IsKeyPressed(Keys key) => Held.Contains(key);

        public static bool IsControlPressed(Control control) => Held.Contains(control);

        public static bool IsControlJustPressed(Control control) => Held.Contains(control) && !HeldLastFrame.Contains(control);

        public static void DisableControlThisFrame(Control control) => Frame.Disabled.Add(control);
    }

    public class Player
    {
        public Ped Character { get; } = new Ped();
    }

    public class Ped
    {
        /// <summary>The vehicle the player sits in, or null; set by the host.</summary>
        public Vehicle CurrentVehicle { get; set; }
    }

    public struct Model
    {
        public Model(string name)
        {
            Hash = (int)StringHash.AtStringHashUtf8(name, 0u);
        }

        public int Hash { get; }
    }

    public class VehicleDoor
    {
        public float AngleRatio { get; set; }
    }

    public class Vehicle
    {
        public Vehicle(string model)
        {
            Model = new Model(model);
        }

        public Model Model { get; }

        /// <summary>Metres per second.</summary>
        public float Speed { get; set; }

        /// <summary>The throttle, 0 to 1.</summary>
        public float Acceleration { get; set; }

        public float EngineHealth { get; set; } = 1000f;

        public Dictionary<VehicleDoorIndex, VehicleDoor> Doors { get; } = new Dictionary<VehicleDoorIndex, VehicleDoor>
        {
            { VehicleDoorIndex.BackLeftDoor, new VehicleDoor() },
            { VehicleDoorIndex.BackRightDoor, new VehicleDoor() },
        };
    }

    public static class World
    {
        public static Weather Weather { get; set; } = Weather.ExtraSunny;
    }

    public static class StringHash
    {
        /// <summary>
        /// Jenkins one-at-a-time hash of the UTF-8 bytes, ASCII capitals folded to lower case and '\' to '/'.
        /// </summary>
        public static uint AtStringHashUtf8(string text, uint initialHash)
        {
            uint hash = initialHash;
            foreach (byte b in Encoding.UTF8.GetBytes(text))
            {
                uint c = b >= 'A' && b <= 'Z' ? b + 32u : b == '\\' ? (uint)'/' : b;
                hash += c;
                hash += hash << 10;
                hash ^= hash >> 6;
            }
            hash += hash << 3;
            hash ^= hash >> 11;
            hash += hash << 15;
            return hash;
        }
    }
}

namespace GTA.Chrono
{
    public static class GameClock
    {
        public static int Hour { get; set; } = 12;
    }
}
