using System.IO;
using System.Linq;
using System.Windows.Forms;
using Control = GTA.Control;
using GTA;
using Xunit;

namespace AutoAirVents.Tests
{
    public class JobTests : ScriptTest
    {
        [Fact]
        public void VentsAnswerOnlyInListedVehicles()
        {
            // Written before Start so the script reads the list on load. "SULTAN" differs in case
            // from the model given to Enter, and the stub's model hash folds ASCII capitals, so
            // both give the same hash.
            File.WriteAllText("scripts/AutoAirVents/VehicleLists/BackLeftAndRightDoorVehicles.cfg", "adder\nSULTAN\n");
            var script = Start();
            var listed = Enter("sultan");
            Frames(script, 5, Keys.O);
            Assert.Equal(0.05f, Left(listed), 3);

            var unlisted = Enter("tailgater");
            Frames(script, 5, Keys.O);
            Assert.Equal(0f, Left(unlisted));
            // In an unlisted vehicle the script shows no subtitle and draws no HUD at all.
            Assert.Null(Frame.Subtitle);
            Assert.Empty(Frame.Drawn);
        }

        [Fact]
        public void KeyboardOpensAndClosesStepByStep()
        {
            // Setting only rewrites a key line that already exists in the copied Settings.ini; a
            // missing key leaves the file unchanged.
            Setting("Opening and Closing Speed", "0.02");
            var script = Start();
            var car = Enter("sultan");
            Frames(script, 15, Keys.O);
            // 15 frames × 0.02 per frame = 0.3 on both back doors.
            Assert.Equal(0.3f, Left(car), 3);
            Assert.Equal(0.3f, Right(car), 3);
            Assert.Equal("Pressed Open", Frame.Subtitle);

            // Closing runs at the same rate, 0.3 − 5 × 0.02 = 0.2. The next ten frames would reach
            // exactly 0, and the test expects the ratio to stop there.
            Frames(script, 5, Keys.L);
            Assert.Equal(0.2f, Left(car), 3);
            Assert.Equal(0.2f, Right(car), 3);
            Assert.Equal("Pressed Close", Frame.Subtitle);
            Frames(script, 10, Keys.L);
            Assert.Equal(0f, Left(car));
            Assert.Equal(0f, Right(car));
        }

        [Fact]
        public void VentsUpKeyComesFromSettings()
        {
            Setting("Vents UP", "P");
            var script = Start();
            var car = Enter("sultan");
            Frames(script, 5, Keys.O);
            // Once Vents UP is remapped to P, the O key no longer opens.
            Assert.Equal(0f, Left(car));
            Frames(script, 5, Keys.P);
            Assert.Equal(0.05f, Left(car), 3);
        }

        [Fact]
        public void GamepadHeadlightAndLookMoveTheVents()
        {
            var script = Start();
            var car = Enter("sultan");
            Game.LastInputMethod = InputMethod.GamePad;
            // Thirty frames at the default rate reach 0.3. The look controls are disabled so the
            // stick moves the vents rather than the camera.
            Frames(script, 30, Control.VehicleHeadlight, Control.LookUpOnly);
            Assert.Equal(0.3f, Left(car), 3);
            Assert.Equal(0.3f, Right(car), 3);
            Assert.Equal("VehicleHeadlight,LookLeftRight,LookUpDown", string.Join(",", Frame.Disabled.OrderBy(c => c)));

            Frames(script, 10, Control.VehicleHeadlight, Control.LookDownOnly);
            Assert.Equal(0.2f, Left(car), 3);
            // In gamepad mode, LookUpOnly without the headlight control, or the keyboard O key,
            // leaves the vents where they are.
            Frames(script, 5, Control.LookUpOnly, Keys.O);
            Assert.Equal(0.2f, Left(car), 3);
        }

        [Fact]
        public void SpeedOpensVentsAndCruisingClosesThem()
        {
            var script = Start();
            var car = Enter("sultan");
            // 99 mph, converted to metres per second as the example does; 120 frames is enough for
            // the vents to reach fully open.
            car.Speed = 99 * 0.44704f;
            Frames(script, 120);
            Assert.Equal(1f, Left(car));
            Assert.Equal(1f, Right(car));

            // The test expects 40 mph with half throttle and 42 mph coasting both to keep the
            // vents open, while 40 mph coasting closes them.
            car.Speed = 40 * 0.44704f;
            car.Acceleration = 0.5f;
            Frames(script, 120);
            Assert.Equal(1f, Left(car));
            car.Speed = 42 * 0.44704f;
            car.Acceleration = 0f;
            Frames(script, 120);
            Assert.Equal(1f, Left(car));
            car.Speed = 40 * 0.44704f;
            Frames(script, 120);
            Assert.Equal(0f, Left(car));
            Assert.Equal(0f, Right(car));
        }

        [Fact]
        public void HotOilHoldsTheVentsOpen()
        {
            var script = Start();
            var car = Enter("sultan");
            car.Speed = 100 * 0.44704f;
            car.Acceleration = 1f;
            // Runs frames until the readout reaches 235.
            HeatTo(script, 235);
            car.Speed = 40 * 0.44704f;
            car.Acceleration = 0f;
            Frames(script, 200);
            Assert.Equal(1f, Left(car));
            // Cools for at most 5000 frames until the readout drops below 230; the next 120 frames
            // then let the vents close.
            for (int i = 0; i < 5000 && Temperature >= 230; i++)
                script.RunFrame();
            Frames(script, 120);
            Assert.Equal(0f, Left(car));
        }

        [Fact]
        public void NoAutomaticVentsWhenSpeedAdjustmentIsOff()
        {
            Setting("Allow air vents to adjust based on vehicle speed", "false");
            var script = Start();
            var car = Enter("sultan");
            car.Speed = 120 * 0.44704f;
            Frames(script, 120);
            Assert.Equal(0f, Left(car));
        }

        [Theory]
        [InlineData(Weather.ExtraSunny, 12, 1f, false, 128)]
        [InlineData(Weather.ExtraSunny, 12, 1f, true, 125)]
        [InlineData(Weather.ExtraSunny, 12, 0.5f, false, 123)]
        [InlineData(Weather.ExtraSunny, 12, 0.5f, true, 120)]
        [InlineData(Weather.Blizzard, 12, 1f, false, 111)]
        [InlineData(Weather.ExtraSunny, 22, 1f, false, 113)]
        public void OilRiseFollowsWeatherNightThrottleAndVents(Weather weather, int hour, float throttle, bool open, int readout)
        {
            var script = Start();
            var car = Enter("sultan");
            World.Weather = weather;
            GTA.Chrono.GameClock.Hour = hour;
            car.Acceleration = throttle;
            OpenDoors(car, open ? 1f : 0f);
            Frames(script, 1000);
            Assert.Equal(readout, Temperature);
        }

        [Fact]
        public void OilCoolsFasterWithOpenVentsAndOnFoot()
        {
            var script = Start();
            var car = Enter("sultan");
            car.Acceleration = 1f;
            Frames(script, 1000);
            car.Acceleration = 0f;
            Frames(script, 1000);
            // 1000 frames heating at full throttle, then 1000 coasting, settle at 127. Another
            // 1000 with open vents reach 125.
            Assert.Equal(127, Temperature);
            OpenDoors(car, 1f);
            Frames(script, 1000);
            Assert.Equal(125, Temperature);

            // On foot the oil keeps cooling. One frame back in the car is needed so the HUD draws
            // a readout again. Re-entering the same Vehicle object keeps the cooled 121 instead of
            // the 100 that NewVehicleTakesItsLeftDoorRatioAndColdOil expects for another vehicle.
            Game.Player.Character.CurrentVehicle = null;
            Frames(script, 1001);
            Game.Player.Character.CurrentVehicle = car;
            Frames(script, 1);
            Assert.Equal(121, Temperature);
        }

        [Fact]
        public void HotOilWearsTheEngineAtFullThrottle()
        {
            var script = Start();
            var car = Enter("sultan");
            car.Acceleration = 1f;
            HeatTo(script, 299);
            // At a readout of 299 the engine has not been touched.
            Assert.Equal(1000f, car.EngineHealth);
            HeatTo(script, 301);
            float health = car.EngineHealth;
            Frames(script, 10);
            // Above 300 at full throttle, health drops 1 per frame: 10 frames take off 10.
            Assert.Equal(health - 10, car.EngineHealth);

            HeatTo(script, 401);
            health = car.EngineHealth;
            Frames(script, 10);
            // Above 400 the loss doubles to 2 per frame. With the vents open it falls back to 1
            // per frame (−30 after 20 frames), and at half throttle there is no loss.
            Assert.Equal(health - 20, car.EngineHealth);
            OpenDoors(car, 1f);
            Frames(script, 10);
            Assert.Equal(health - 30, car.EngineHealth);
            car.Acceleration = 0.5f;
            Frames(script, 10);
            Assert.Equal(health - 30, car.EngineHealth);
        }

        [Fact]
        public void NewVehicleTakesItsLeftDoorRatioAndColdOil()
        {
            var script = Start();
            var first = Enter("sultan");
            first.Acceleration = 1f;
            Frames(script, 1000);
            var second = Enter("tailgater");
            // Only the left door is set; after one frame the right door has followed it to 0.4,
            // and the oil readout starts again at 100.
            second.Doors[VehicleDoorIndex.BackLeftDoor].AngleRatio = 0.4f;
            Frames(script, 1);
            Assert.Equal(0.4f, Left(second));
            Assert.Equal(0.4f, Right(second));
            Assert.Equal(100, Temperature);
        }

        [Fact]
        public void HudDrawsAtHudIniPositionsAndTurnsRed()
        {
            File.WriteAllText(HudFile, "[HUD SETTINGS]\nRECTANGLE X POSITION=0.5\nRECTANGLE Y POSITION=0.6\nRECTANGLE WIDTH=0.1\n" +
                "RECTANGLE HEIGHT=0.2\nOIL LABEL X POSITION=0.3\nOIL LABEL Y POSITION=0.4\nOIL TEMP X POSITION=0.7\n" +
                "OIL TEMP Y POSITION=0.8\nFONT SIZE=0.5\nFONT=4\n");
            var script = Start();
            var car = Enter("sultan");
            Frames(script, 1);
            // The rectangle is drawn first and the "Oil Temp:" label second; Readout picks the
            // last all-digit text.
            Drawn rectangle = Frame.Drawn[0], label = Frame.Drawn[1];
            Assert.Equal(new[] { 0.5f, 0.6f, 0.1f, 0.2f }, new[] { rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height });
            // Colours come through the stub as the native's arguments joined by commas, so the
            // rectangle is black at alpha 144.
            Assert.Equal("0,0,0,144", rectangle.Colour);
            Assert.Equal(new object[] { "Oil Temp:", 0.3f, 0.4f, 4, 0.5f }, new object[] { label.Text, label.X, label.Y, label.Font, label.Scale });
            Assert.Equal(new object[] { "100", 0.7f, 0.8f, 4, "20,255,192,255" }, new object[] { Readout.Text, Readout.X, Readout.Y, Readout.Font, Readout.Colour });

            car.Acceleration = 1f;
            HeatTo(script, 229);
            Assert.Equal("20,255,192,255", Readout.Colour);
            // The readout turns from its normal colour to red at 230, not at 229.
            HeatTo(script, 230);
            Assert.Equal("235,84,84,255", Readout.Colour);
        }

        [Fact]
        public void NoHudWhenShowHudIsOff()
        {
            Setting("Show HUD", "false");
            var script = Start();
            Enter("sultan");
            Frames(script, 1);
            Assert.Empty(Frame.Drawn);
        }

        [Fact]
        public void EditModeMovesSavesAndReadsBackTheHud()
        {
            Setting("Edit Mode", "true");
            var script = Start();
            Enter("sultan");
            Frames(script, 1);
            Assert.Contains(Frame.Drawn, d => d.Text == "Press SHIFT to begin editing!");
            // Edit mode draws its prompt and disables the Phone control, even before editing
            // begins.
            Assert.Contains(Control.Phone, Frame.Disabled);

            Frames(script, 1, Keys.ShiftKey);
            Frames(script, 10, Keys.Right);
            Frames(script, 10, Keys.Up, Keys.ControlKey);
            Assert.Contains(Frame.Drawn, d => d.Text == "Background Position");
            // A second Shift run moves the editing on from the background to the oil label, as the
            // drawn titles show.
            Frames(script, 2, Keys.ShiftKey);
            Frames(script, 10, Keys.Up);
            Assert.Contains(Frame.Drawn, d => d.Text == "Oil Label Position");
            Frames(script, 1, Keys.Enter);
            Assert.Equal("Saved!", Frame.Ticker);

            // A new AutoAirVents loads the Hud.ini that Enter saved, so its first frame already
            // draws the edited positions.
            Frames(new AutoAirVents(), 1);
            Drawn rectangle = Frame.Drawn[0], label = Frame.Drawn[1];
            Assert.Equal(0.293f, rectangle.X, 4);
            Assert.Equal(0.9765f, rectangle.Y, 4);
            Assert.Equal(0.9575f, label.Y, 4);
        }

        [Fact]
        public void HeadlightReloadsSettingsAndHud()
        {
            var script = Start();
            var car = Enter("sultan");
            // Both files change after Start, so the new values only take effect through the
            // headlight press.
            Setting("Opening and Closing Speed", "0.05");
            File.WriteAllText(HudFile, "[HUD SETTINGS]\nFONT=7\n");
            // The headlight control is held for a single frame, which is its just-pressed frame.
            Frames(script, 1, Control.VehicleHeadlight);
            Frames(script, 2, Keys.O);
            // Two frames at the reloaded 0.05 give 0.1, and the readout uses the reloaded font 7.
            Assert.Equal(0.1f, Left(car), 3);
            Assert.Equal(7, Readout.Font);
        }
        [Fact]
        public void PartlyOpenDoorsAreHeldAtTheirRatio()
        {
            var script = Start();
            var car = Enter("sultan");
            Frames(script, 30, Keys.O);
            Frames(script, 1);
            // The right door is disturbed after the vents have stopped moving; the next frame puts
            // it back to the script's 0.3.
            car.Doors[VehicleDoorIndex.BackRightDoor].AngleRatio = 0.5f;
            Frames(script, 1);
            Assert.Equal(0.3f, Right(car), 3);
        }

        [Fact]
        public void HResetsUnsavedHudEdits()
        {
            Setting("Edit Mode", "true");
            var script = Start();
            Enter("sultan");
            Frames(script, 1, Keys.ShiftKey);
            Frames(script, 11, Keys.Right);
            Assert.Equal(0.293f, Frame.Drawn[0].X, 4);
            // H throws away the unsaved move; the frame after it draws the rectangle back at
            // 0.283.
            Frames(script, 1, Keys.H);
            Frames(script, 1);
            Assert.Equal(0.283f, Frame.Drawn[0].X, 4);
        }
    }
}
