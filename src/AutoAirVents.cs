/*
 * Drives the two back doors of listed vehicles as adjustable air vents, and simulates an oil
 * temperature that rises or falls with weather, time of day, acceleration and vent position.
 * Settings come from two INI files and a list of model names, all read in the constructor. OnTick
 * then runs every frame: it finds the player's vehicle, holds the doors at a stored angle, opens
 * or closes them by speed or on key and gamepad input, damages the engine when the oil is hot, and
 * draws the temperature HUD. The angle fields are shared by the hold logic, the open and close
 * helpers and the temperature model, so the order of steps in OnTick matters. An edit mode moves
 * the HUD layout with the arrow keys and saves it back to the HUD file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using GTA;
using GTA.Native;
using GTA.UI;
using GTA.Chrono;
using static GTA.Control;
using static GTA.InputMethod;

namespace AutoAirVents
{
    public class AutoAirVents : Script
    {
        /// <summary>
        /// Keyboard keys that open and close the vents manually; they are parsed from Settings.ini
        /// and fall back to O and L.
        /// </summary>
        private Keys RaiseVentsKey, LowerVentsKey;
        private Ped _character;
        private Vehicle _vehicle, _lastVeh;
        /// <summary>
        /// Model names from the vehicle list file; only vehicles whose model hash matches one of
        /// these entries get vent control.
        /// </summary>
        private List<string> BackLeftAndRightDoorVehicles = new List<string>();
        private VehicleDoorIndex leftBackDoor = VehicleDoorIndex.BackLeftDoor;
        private VehicleDoorIndex rightBackDoor = VehicleDoorIndex.BackRightDoor;
        /// <summary>
        /// In this declaration only _units has an initializer, so every other float starts at 0
        /// until the INI loaders run. _angle and _angle2 are the angles this script drives the left
        /// and right doors to. _doorCurrentAngle and _doorCurrentAngle2 are the ratios read back
        /// from the game each tick. _staticAngle is the angle held when no input is active.
        /// </summary>
        private float _doorSpeed, _staticAngle, _angle, _angle2, _doorCurrentAngle, _doorCurrentAngle2, _openSpeed, _closeSpeed,
            _rectXpos, _rectYpos, _rectXwidth, _rectYheight, _oLabelXpos, _oLabelYpos, _oilTempXpos, _oilTempYpos, _fontSize, _units = 0.0001f;
        private bool _allowAdjustmentToSpeed, _openVentsAutomatically, _closeVentsAutomatically, _wasInVehicleThisFrame, _supportCurrentVehicle,
            _showHUD, _editMode;
        /// <summary>
        /// Oil temperatures are stored times 1000 as ints, so the minimum of 100000 shows as 100
        /// and the limit of 230000 shows as 230 on the HUD.
        /// </summary>
        private int _editCounter, _HUDFont, _minOilTemp = 100000, _maxOilTemp = 230000, _currentOilTemperature = 100000;

        public AutoAirVents()
        {
            // Settings and the vehicle list are loaded before Tick is subscribed, so the first
            // tick already has speeds, keys and the model list.
            INISettings();
            LoadHUDsettings();
            ReadVehicles();

            Tick += OnTick;
            // One millisecond between ticks, so OnTick runs about once per game frame and every
            // per-tick step is effectively per frame.
            Interval = 1;
        }

        private void INISettings()
        {
            var settings = ScriptSettings.Load("scripts\\AutoAirVents\\Settings.ini");

            // GetValue returns the given default when a section or key is missing, so a missing
            // file still yields usable values.
            _doorSpeed = settings.GetValue<float>("Global Settings", "Opening and Closing Speed", 0.01f);
            _showHUD = settings.GetValue<bool>("Global Settings", "Show HUD", true);
            _editMode = settings.GetValue<bool>("Global Settings", "Edit Mode", false);
            _allowAdjustmentToSpeed = settings.GetValue<bool>("Automatic Open/Close Settings", "Allow air vents to adjust based on vehicle speed", true);
            // Speeds are set in miles per hour and converted to metres per second with 0.44704.
            // The default 99 mph becomes about 44.26 m/s, matching the units of Vehicle.Speed.
            _openSpeed = settings.GetValue<float>("Automatic Open/Close Settings", "Speed when the air vents begin to open", 99f) * 0.44704f;
            _closeSpeed = settings.GetValue<float>("Automatic Open/Close Settings", "Speed when the air vents begin to close", 37f) * 0.44704f;
            RaiseVentsKey = settings.GetValue<Keys>("Keyboard Settings", "Vents UP", Keys.O);
            LowerVentsKey = settings.GetValue<Keys>("Keyboard Settings", "Vents DOWN", Keys.L);
        }

        private void LoadHUDsettings()
        {
            var hud = ScriptSettings.Load("scripts\\AutoAirVents\\Hud.ini");

            _rectXpos = hud.GetValue<float>("HUD SETTINGS", "RECTANGLE X POSITION", 0.283f);
            _rectYpos = hud.GetValue<float>("HUD SETTINGS", "RECTANGLE Y POSITION", 0.9775f);
            _rectXwidth = hud.GetValue<float>("HUD SETTINGS", "RECTANGLE WIDTH", 0.045f);
            _rectYheight = hud.GetValue<float>("HUD SETTINGS", "RECTANGLE HEIGHT", 0.025f);
            _oLabelXpos = hud.GetValue<float>("HUD SETTINGS", "OIL LABEL X POSITION", 0.263f);
            _oLabelYpos = hud.GetValue<float>("HUD SETTINGS", "OIL LABEL Y POSITION", 0.9675f);
            _oilTempXpos = hud.GetValue<float>("HUD SETTINGS", "OIL TEMP X POSITION", 0.273f);
            _oilTempYpos = hud.GetValue<float>("HUD SETTINGS", "OIL TEMP Y POSITION", 0.9775f);
            _fontSize = hud.GetValue<float>("HUD SETTINGS", "FONT SIZE", 0.2f);
            _HUDFont = hud.GetValue<int>("HUD SETTINGS", "FONT", 1);
        }

        /// <summary>
        /// Writes the built-in HUD defaults into Hud.ini and saves the file.
        /// </summary>
        private void CreateHUDsettings()
        {
            ScriptSettings hud = ScriptSettings.Load("scripts\\AutoAirVents\\Hud.ini");

            hud.SetValue<float>("HUD Settings", "Rectangle X Position", 0.283f);
            hud.SetValue<float>("HUD Settings", "Rectangle Y Position", 0.9775f);
            hud.SetValue<float>("HUD SETTINGS", "RECTANGLE WIDTH", 0.045f);
            hud.SetValue<float>("HUD SETTINGS", "RECTANGLE HEIGHT", 0.025f);
            hud.SetValue<float>("HUD SETTINGS", "OIL LABEL X POSITION", 0.263f);
            hud.SetValue<float>("HUD SETTINGS", "OIL LABEL POSITION", 0.9675f);
            hud.SetValue<float>("HUD SETTINGS", "OIL TEMP X POSITION", 0.273f);
            hud.SetValue<float>("HUD SETTINGS", "OIL TEMP Y POSITION", 0.9775f);
            hud.SetValue<float>("HUD SETTINGS", "FONT SIZE", 0.2f);
            hud.SetValue<float>("HUD SETTINGS", "FONT", 1);
            hud.Save();
        }

        /// <summary>
        /// Loads the existing file first so other entries are kept, overwrites it with the current
        /// HUD fields and saves. The Enter handler reloads right after calling this.
        /// </summary>
        private void SaveHUDsettings()
        {
            ScriptSettings hud = ScriptSettings.Load("scripts\\AutoAirVents\\Hud.ini");

            hud.SetValue<float>("HUD Settings", "Rectangle X Position", _rectXpos);
            hud.SetValue<float>("HUD Settings", "Rectangle Y Position", _rectYpos);
            hud.SetValue<float>("HUD SETTINGS", "RECTANGLE WIDTH", _rectXwidth);
            hud.SetValue<float>("HUD SETTINGS", "RECTANGLE HEIGHT", _rectYheight);
            hud.SetValue<float>("HUD SETTINGS", "OIL LABEL X POSITION", _oLabelXpos);
            hud.SetValue<float>("HUD SETTINGS", "OIL LABEL Y POSITION", _oLabelYpos);
            hud.SetValue<float>("HUD SETTINGS", "OIL TEMP X POSITION", _oilTempXpos);
            hud.SetValue<float>("HUD SETTINGS", "OIL TEMP Y POSITION", _oilTempYpos);
            hud.SetValue<float>("HUD SETTINGS", "FONT SIZE", _fontSize);
            hud.SetValue<float>("HUD SETTINGS", "FONT", _HUDFont);
            hud.Save();
        }

        private void ReadVehicles()
        {
            // Each line of the file is taken as one model name. File.ReadAllLines throws if the
            // file or folder does not exist, which would stop the constructor.
            BackLeftAndRightDoorVehicles = File.ReadAllLines(@"scripts\AutoAirVents\VehicleLists\BackLeftAndRightDoorVehicles.cfg").ToList();
        }

        private void OnTick(object sender, EventArgs e)
        {
            _character = Game.Player.Character;
            Vehicle playerVeh = _character.CurrentVehicle;

            if (playerVeh == null)
            {
                // The flag is cleared on leaving, so the model scan runs again when the player
                // next enters any vehicle.
                if (_wasInVehicleThisFrame)
                {
                    _wasInVehicleThisFrame = false;
                }
                // Outside a vehicle the oil cools by 3 per tick while above the minimum. It can
                // end slightly below it: 100002 becomes 99999 and then stops.
                if (_currentOilTemperature > _minOilTemp)
                {
                    _currentOilTemperature -= 3;
                }
                return;
            }
            else if (!_wasInVehicleThisFrame || _vehicle != playerVeh)
            {
                // The model scan only runs on entering a vehicle or switching to another one;
                // later ticks reuse the stored _supportCurrentVehicle result.
                _vehicle = playerVeh;
                _wasInVehicleThisFrame = true;

                for (int i = 0; i < BackLeftAndRightDoorVehicles.Count; i++)
                {
                    // Names are lowercased before hashing and the unsigned hash is cast to int to
                    // compare with the signed model hash. If the list is empty the loop body never
                    // runs, and the flag keeps its previous value.
                    if ((int)StringHash.AtStringHashUtf8(BackLeftAndRightDoorVehicles[i].ToLower(), 0u) == _vehicle.Model.Hash)
                    {
                        _supportCurrentVehicle = true;
                        break;
                    }
                    else if (i == BackLeftAndRightDoorVehicles.Count - 1)
                    {
                        _supportCurrentVehicle = false;
                        // Reaching the last entry without a match returns from the whole tick, not
                        // just the loop. Later ticks in the same vehicle stop at the check below
                        // instead.
                        return;
                    }
                }
            }
            if (!_supportCurrentVehicle)
                return;

            // The real door ratios are read first, because the hold logic and both door helpers
            // compare against them this tick.
            _doorCurrentAngle = _vehicle.Doors[VehicleDoorIndex.BackLeftDoor].AngleRatio;
            _doorCurrentAngle2 = _vehicle.Doors[VehicleDoorIndex.BackRightDoor].AngleRatio;

            if (_lastVeh == null)
            {
                // On the first supported vehicle _lastVeh is filled here. That vehicle then takes
                // the same-vehicle branch below and does not reset the oil temperature.
                _lastVeh = _vehicle;
            }

            // The hold logic runs only when nothing is moving the doors: speed below the open
            // threshold, no automatic close in progress and no vent key or gamepad combination
            // held. Otherwise it would overwrite the angle being driven.
            if (!VentsNeedToOpen() && !_closeVentsAutomatically && !isKeyboardScoopin() && !isGamepadScoopin())
            {
                // Syncing the driven angles to the real door ratios means the next open or close
                // step starts from where the doors actually are.
                _angle = _doorCurrentAngle;
                _angle2 = _doorCurrentAngle2;

                if (_lastVeh == _vehicle)
                {
                    // While a door sits partly open (between 0.1 and 1), the stored angle is
                    // re-applied every tick to hold it.
                    if ((_doorCurrentAngle > 0.1f) && (_doorCurrentAngle < 1f) || (_doorCurrentAngle2 > 0.1f) && (_doorCurrentAngle2 < 1f))
                    {
                        Function.Call(Hash.SET_VEHICLE_DOOR_CONTROL, _vehicle, leftBackDoor, 5, _staticAngle);
                        Function.Call(Hash.SET_VEHICLE_DOOR_CONTROL, _vehicle, rightBackDoor, 5, _staticAngle);
                    }
                }
                else
                {
                    // On a vehicle change the new vehicle's left door ratio becomes the held angle
                    // for both doors, and the oil temperature restarts at the minimum.
                    _staticAngle = _doorCurrentAngle;
                    Function.Call(Hash.SET_VEHICLE_DOOR_CONTROL, _vehicle, leftBackDoor, 5, _staticAngle);
                    Function.Call(Hash.SET_VEHICLE_DOOR_CONTROL, _vehicle, rightBackDoor, 5, _staticAngle);
                    _currentOilTemperature = _minOilTemp;
                    _lastVeh = _vehicle;
                }
            }

            // Temperature is updated before engine damage, so the damage check uses this tick's
            // value.
            Overheating();
            EngHealth();

            if (_allowAdjustmentToSpeed)
            {
                if (VentsNeedToOpen())
                {
                    _openVentsAutomatically = true;
                }
                if (_openVentsAutomatically)
                {
                    slowlyOpenDoor(ref _vehicle);
                    // Exact equality works because slowlyOpenDoor assigns the literal 1.1f once
                    // _angle reaches 1. With the default step of 0.01 from a closed door, that is
                    // about 100 ticks of opening, then one more tick.
                    if (_staticAngle == 1.1f)
                    {
                        _openVentsAutomatically = false;
                    }
                }
                // Closing starts only inside a 2 m/s band above the close speed with acceleration
                // exactly zero. While the oil is at or above the limit, closing is paused but the
                // flag stays set.
                if (VentsNeedToClose() && !OilTooHot())
                {
                    _closeVentsAutomatically = true;
                }
                if (_closeVentsAutomatically && !OilTooHot())
                {
                    slowlyCloseDoor(ref _vehicle);
                    // slowlyCloseDoor sets _staticAngle to -0.1 once _angle is at or below 0.1,
                    // and that ends automatic closing here.
                    if (_staticAngle <= 0f)
                    {
                        _closeVentsAutomatically = false;
                    }
                }
            }

            if (isGamepadScoopin())
            {
                // While the gamepad vent combination is held, the headlight control is disabled so
                // the button is not also used by the game for lights.
                Game.DisableControlThisFrame(VehicleHeadlight);
            }

            if (Game.LastInputMethod == InputMethod.GamePad)
            {
                if (Game.IsControlPressed(VehicleHeadlight))
                {
                    // Holding the headlight button on a gamepad turns the right stick's vertical
                    // axis into vent control, so camera look is disabled meanwhile.
                    Game.DisableControlThisFrame(LookLeftRight);
                    Game.DisableControlThisFrame(LookUpDown);

                    if (Game.IsControlPressed(LookUpOnly))
                    {
                        slowlyOpenDoor(ref _vehicle);
                    }
                    if (Game.IsControlPressed(LookDownOnly))
                    {
                        slowlyCloseDoor(ref _vehicle);
                    }
                }
            }
            else
            {
                if (Game.IsKeyPressed(RaiseVentsKey))
                {
                    slowlyOpenDoor(ref _vehicle);
                    GTA.UI.Screen.ShowSubtitle("Pressed Open", 2500);
                }
                if (Game.IsKeyPressed(LowerVentsKey))
                {
                    slowlyCloseDoor(ref _vehicle);
                    GTA.UI.Screen.ShowSubtitle("Pressed Close", 2500);
                }
            }

            if (Game.IsControlJustPressed(VehicleHeadlight))
            {
                // The first press of the headlight control rereads both INI files, so edited
                // settings take effect without restarting the script.
                INISettings();
                LoadHUDsettings();
            }

            if (_showHUD)
            {
                TempDraw();
            }

            if (_editMode)
            {
                Game.DisableControlThisFrame(Phone);

                // Shift steps through the six edit modes. Wait(100) stops one press from skipping
                // several modes. At 7 the counter wraps to 1 on the next tick, so mode 6 leads
                // back to mode 1.
                if (_editCounter < 7)
                {
                    if (Game.IsKeyPressed(Keys.ShiftKey))
                    {
                        _editCounter++;
                        Wait(100);
                    }
                }
                else
                {
                    _editCounter = 1;
                }

                if (Game.IsKeyPressed(Keys.H))
                {
                    // Reloading from the file throws away arrow-key changes that were not saved.
                    LoadHUDsettings();
                }

                // Holding Ctrl makes each arrow step 0.0001 of screen space instead of 0.001, for
                // fine placement.
                if (Game.IsKeyPressed(Keys.ControlKey))
                {
                    _units = 0.0001f;
                }
                else
                {
                    _units = 0.001f;
                }

                renderHelpText();
                DisplayCurrentMode();

                // Saving and then reloading keeps the fields equal to what the file now holds. The
                // 200 ms wait stops a held Enter from saving on every tick.
                if (Game.IsKeyPressed(Keys.Enter))
                {
                    SaveHUDsettings();
                    Notification.PostTicker("Saved!", false, false);
                    LoadHUDsettings();
                    Wait(200);
                }
            }
        }

        /// <summary>
        /// Moves both doors one step of _doorSpeed per call toward open. Once _angle reaches 1,
        /// both doors are set to 1.1 and _staticAngle becomes 1.1, which the automatic-open logic
        /// treats as done.
        /// </summary>
        private void slowlyOpenDoor(ref Vehicle veh)
        {
            // When the real door is already fully open, the doors are also explicitly opened with
            // the open-door native.
            if (_doorCurrentAngle >= 1.0f)
            {
                Function.Call(Hash.SET_VEHICLE_DOOR_OPEN, veh, leftBackDoor, false, false);
                Function.Call(Hash.SET_VEHICLE_DOOR_OPEN, veh, rightBackDoor, false, false);
            }

            if (_angle < 1f)
            {
                _angle += _doorSpeed;
                _angle2 += _doorSpeed;
                _staticAngle = _angle;

                Function.Call(Hash.SET_VEHICLE_DOOR_CONTROL, veh, leftBackDoor, 5, _angle);
                Function.Call(Hash.SET_VEHICLE_DOOR_CONTROL, veh, rightBackDoor, 5, _angle2);
            }
            else
            {
                Function.Call(Hash.SET_VEHICLE_DOOR_CONTROL, veh, leftBackDoor, 5, 1.1f);
                Function.Call(Hash.SET_VEHICLE_DOOR_CONTROL, veh, rightBackDoor, 5, 1.1f);
                _staticAngle = 1.1f;
            }
        }

        /// <summary>
        /// Moves both doors one step toward closed while _angle is above 0.1. Below that it marks
        /// _staticAngle as -0.1. Once the real left door is at or below 0.1, it shuts both doors
        /// and zeroes the driven angles.
        /// </summary>
        private void slowlyCloseDoor(ref Vehicle veh)
        {
            if (_angle > 0.1f)
            {
                _angle -= _doorSpeed;
                _angle2 -= _doorSpeed;
                _staticAngle = _angle;

                Function.Call(Hash.SET_VEHICLE_DOOR_CONTROL, veh, leftBackDoor, 5, _angle);
                Function.Call(Hash.SET_VEHICLE_DOOR_CONTROL, veh, rightBackDoor, 5, _angle2);
            }
            else
            {
                _staticAngle = -0.1f;
            }
            if (_doorCurrentAngle <= 0.1f)
            {
                if (_angle != 0)
                {
                    if (!isGamepadScoopin() && !isKeyboardScoopin())
                    {
                        Function.Call(Hash.SET_VEHICLE_DOOR_SHUT, veh, leftBackDoor, false);
                        Function.Call(Hash.SET_VEHICLE_DOOR_SHUT, veh, rightBackDoor, false);
                    }
                    else
                    {
                        Function.Call(Hash.SET_VEHICLE_DOOR_SHUT, veh, leftBackDoor, false);
                        Function.Call(Hash.SET_VEHICLE_DOOR_SHUT, veh, rightBackDoor, false);
                    }
                }
                // Zeroing the angles makes OilTempControl and EngHealth treat the vents as closed
                // from the next call on.
                _angle = 0f;
                _angle2 = 0f;
            }
        }

        private bool VentsNeedToOpen()
        {
            if (_vehicle.Speed >= _openSpeed)
                return true;

            return false;
        }

        private bool VentsNeedToClose()
        {
            // Besides the speed band, the vehicle's Acceleration must be exactly zero, so closing
            // only begins at a steady speed. For example, with the default 37 mph (about 16.54
            // m/s), speeds from 16.54 up to 18.54 m/s qualify.
            if (_vehicle.Speed >= _closeSpeed && _vehicle.Speed < _closeSpeed + 2f && _vehicle.Acceleration == 0f)
                return true;

            return false;
        }

        private void Overheating()
        {
            // At night every weather uses the same rates. By day the current weather picks the
            // increase and decrease values, and weather values not listed leave the temperature
            // unchanged for that tick.
            if (!IsNightTime())
            {
                switch (World.Weather)
                {
                    case Weather.Unknown:
                        OilTempControl(10, 3);
                        break;
                    case Weather.ExtraSunny:
                        OilTempControl(25, 2);
                        break;
                    case Weather.Clear:
                        OilTempControl(14, 2);
                        break;
                    case Weather.Clouds:
                        OilTempControl(10, 4);
                        break;
                    case Weather.Smog:
                        OilTempControl(12, 3);
                        break;
                    case Weather.Foggy:
                        OilTempControl(12, 5);
                        break;
                    case Weather.Overcast:
                        OilTempControl(10, 4);
                        break;
                    case Weather.Raining:
                        OilTempControl(12, 5);
                        break;
                    case Weather.ThunderStorm:
                        OilTempControl(10, 5);
                        break;
                    case Weather.Clearing:
                        OilTempControl(10, 3);
                        break;
                    case Weather.Neutral:
                        OilTempControl(10, 3);
                        break;
                    case Weather.Snowing:
                        OilTempControl(9, 7);
                        break;
                    case Weather.Blizzard:
                        OilTempControl(8, 12);
                        break;
                    case Weather.Snowlight:
                        OilTempControl(9, 7);
                        break;
                    case Weather.Christmas:
                        OilTempControl(10, 7);
                        break;
                }
            }
            else
            {
                OilTempControl(10, 3);
            }
        }

        /// <summary>
        /// With vents open (_angle above 0), strong acceleration adds the full increase and
        /// moderate acceleration adds 5 less. With vents closed, it adds 3 more and 2 less. Example
        /// for ExtraSunny (25, 2): open gives +25 or +20, closed gives +28 or +23. When coasting
        /// above the minimum, open cools by 2 and closed by 1 per tick. No upper bound is applied.
        /// </summary>
        private void OilTempControl(int unitsIncrease, int unitsDecrease)
        {
            if (_angle > 0f)
            {
                if (_vehicle.Acceleration >= 1f)
                {
                    _currentOilTemperature += unitsIncrease;
                }
                else if (_vehicle.Acceleration >= 0.5)
                {
                    // For weathers whose increase is below 5 this would lower the value, but the
                    // table above only passes increases of 8 or more, so the smallest case,
                    // Blizzard, gives +3.
                    _currentOilTemperature += unitsIncrease - 5;
                }
                else if (_currentOilTemperature > _minOilTemp)
                {
                    _currentOilTemperature -= unitsDecrease;
                }
            }
            else
            {
                if (_vehicle.Acceleration >= 1f)
                {
                    _currentOilTemperature += unitsIncrease + 3;
                }
                else if (_vehicle.Acceleration >= 0.5)
                {
                    _currentOilTemperature += unitsIncrease - 2;
                }
                else if (_currentOilTemperature > _minOilTemp)
                {
                    _currentOilTemperature -= unitsDecrease - 1;
                }
            }
        }

        private bool OilTooHot()
        {
            if (_currentOilTemperature >= _maxOilTemp)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True while either vent key is held. The hold logic and slowlyCloseDoor use it to tell
        /// manual movement apart from idle.
        /// </summary>
        private bool isKeyboardScoopin()
        {
            return Game.IsKeyPressed(RaiseVentsKey) || Game.IsKeyPressed(LowerVentsKey);
        }

        /// <summary>
        /// True only when the last input came from a gamepad and the headlight button is held
        /// together with look up or look down.
        /// </summary>
        private bool isGamepadScoopin()
        {
            if (Game.LastInputMethod == GamePad && Game.IsControlPressed(VehicleHeadlight))
            {
                if (Game.IsControlPressed(LookDownOnly))
                {
                    return true;
                }
                if (Game.IsControlPressed(LookUpOnly))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool IsNightTime()
        {
            var hour = GameClock.Hour;
            // Hours 21 to 6 count as night; 20:59 is still day and 7:00 is day again.
            return hour > 20 || hour < 7;
        }

        /// <summary>
        /// Engine damage applies only under strong acceleration (1 or more). Above 400000 (shown as
        /// 400), it costs 2 health per tick with vents closed and 1 with them open. Between 300000
        /// and 400000, only closed vents cost 1.
        /// </summary>
        private void EngHealth()
        {
            if (_vehicle.Acceleration >= 1f)
            {
                if (_currentOilTemperature > 400000)
                {
                    if (_angle == 0f)
                    {
                        _vehicle.EngineHealth -= 2f;
                    }
                    else if (_angle > 0f)
                    {
                        _vehicle.EngineHealth -= 1f;
                    }
                }
                else if (_currentOilTemperature > 300000)
                {
                    if (_angle == 0f)
                        _vehicle.EngineHealth -= 1f;
                }
            }
        }

        /// <summary>
        /// Before Shift is first pressed the counter is 0 and only the start prompt shows. After
        /// that the full help and the current mode label are drawn each tick.
        /// </summary>
        private void renderHelpText()
        {
            if (_editCounter > 0)
            {
                DrawText("Press SHIFT to select what to edit!", 0.3f, 0.30f);
                DrawText("Move with arrow keys! Hold CTRL for precise movement!", 0.3f, 0.35f);
                DrawText("Press H to reset unsaved changes!", 0.3f, 0.4f);
                DrawText("Press ENTER to save your changes!", 0.3f, 0.45f);
                DrawText("Currently editing:", 0.3f, 0.5f);
            }
            else
            {
                DrawText("Press SHIFT to begin editing!", 0.45f, 0.45f);
            }
        }

        /// <summary>
        /// Counter values 1 to 6 each draw a label and apply the arrow keys to one HUD property.
        /// Value 7 exists for a single tick before the wrap and draws nothing.
        /// </summary>
        private void DisplayCurrentMode()
        {
            switch (_editCounter)
            {
                case 1:
                    DrawText("Background Position", 0.45f, 0.5f);
                    BackgroundPosEdit();
                    break;

                case 2:
                    DrawText("Background Size", 0.45f, 0.5f);
                    BackgroundSizeEdit();
                    break;

                case 3:
                    DrawText("Oil Label Position", 0.45f, 0.5f);
                    LabelPosEdit();
                    break;

                case 4:
                    DrawText("Oil Temp Position", 0.45f, 0.5f);
                    OilPosEdit();
                    break;

                case 5:
                    DrawText("Font Size", 0.45f, 0.5f);
                    FontSizeEdit();
                    break;

                case 6:
                    DrawText("Font Type: ", 0.45f, 0.5f);
                    FontTypeEdit();
                    break;

                default:
                    break;
            }
        }

        void TempDraw()
        {
            // Draws a black rectangle with alpha 144 behind the text; the coordinates are
            // fractions of the screen.
            Function.Call(Hash.DRAW_RECT, _rectXpos, _rectYpos, _rectXwidth, _rectYheight, 0, 0, 0, 144);

            Function.Call(Hash.SET_TEXT_SCALE, 0.400f, _fontSize);
            Function.Call(Hash.SET_TEXT_FONT, _HUDFont);
            Function.Call(Hash.SET_TEXT_COLOUR, 255, 255, 255, 255);
            Function.Call(Hash.SET_TEXT_DROPSHADOW, 0, 0, 0, 0, 0);
            Function.Call(Hash.BEGIN_TEXT_COMMAND_DISPLAY_TEXT, "STRING");
            Function.Call(Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, "Oil Temp:");
            Function.Call(Hash.END_TEXT_COMMAND_DISPLAY_TEXT, _oLabelXpos, _oLabelYpos);

            Function.Call(Hash.SET_TEXT_SCALE, 0.400f, _fontSize);
            Function.Call(Hash.SET_TEXT_FONT, _HUDFont);
            // The value turns red at or above the limit that also blocks automatic closing. Below
            // it, it uses the other fixed colour.
            if (_currentOilTemperature >= _maxOilTemp)
            {
                Function.Call(Hash.SET_TEXT_COLOUR, 235, 84, 84, 255);
            }
            else
            {
                Function.Call(Hash.SET_TEXT_COLOUR, 20, 255, 192, 255);
            }
            Function.Call(Hash.SET_TEXT_DROPSHADOW, 0, 0, 0, 0, 0);
            Function.Call(Hash.BEGIN_TEXT_COMMAND_DISPLAY_TEXT, "STRING");
            // Integer division drops the last three digits, so 123456 is shown as 123.
            Function.Call(Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, (_currentOilTemperature / 1000).ToString());
            Function.Call(Hash.END_TEXT_COMMAND_DISPLAY_TEXT, _oilTempXpos, _oilTempYpos);
        }

        private void BackgroundPosEdit()
        {
            if (LeftArrow())
                _rectXpos -= _units;

            if (RightArrow())
                _rectXpos += _units;

            if (UpArrow())
                _rectYpos -= _units;

            if (DownArrow())
                _rectYpos += _units;
        }

        /// <summary>
        /// Right and Up enlarge the box, Left and Down shrink it. Nothing stops width or height
        /// from going below zero.
        /// </summary>
        private void BackgroundSizeEdit()
        {
            if (LeftArrow())
                _rectXwidth -= _units;

            if (RightArrow())
                _rectXwidth += _units;

            if (UpArrow())
                _rectYheight += _units;

            if (DownArrow())
                _rectYheight -= _units;
        }

        private void LabelPosEdit()
        {
            if (LeftArrow())
                _oLabelXpos -= _units;

            if (RightArrow())
                _oLabelXpos += _units;

            if (UpArrow())
                _oLabelYpos -= _units;

            if (DownArrow())
                _oLabelYpos += _units;
        }

        private void OilPosEdit()
        {
            if (LeftArrow())
                _oilTempXpos -= _units;

            if (RightArrow())
                _oilTempXpos += _units;

            if (UpArrow())
                _oilTempYpos -= _units;

            if (DownArrow())
                _oilTempYpos += _units;
        }

        /// <summary>
        /// Right and Up grow the font and Left and Down shrink it, by the same _units step used for
        /// positions.
        /// </summary>
        private void FontSizeEdit()
        {
            if (LeftArrow())
                _fontSize -= _units;

            if (RightArrow())
                _fontSize += _units;

            if (UpArrow())
                _fontSize += _units;

            if (DownArrow())
                _fontSize -= _units;
        }

        /// <summary>
        /// Font indices stay between 0 and 10. Each step waits 100 ms, so a held key changes the
        /// font about ten times per second instead of every tick.
        /// </summary>
        private void FontTypeEdit()
        {
            if (LeftArrow() && _HUDFont > 0)
            {
                _HUDFont -= 1;
                Wait(100);
            }

            if (RightArrow() && _HUDFont < 10)
            {
                _HUDFont += 1;
                Wait(100);
            }

            if (UpArrow() && _HUDFont < 10)
            {
                _HUDFont += 1;
                Wait(100);
            }

            if (DownArrow() && _HUDFont > 0)
            {
                _HUDFont -= 1;
                Wait(100);
            }
        }

        /// <summary>
        /// Like the other arrow helpers, this checks whether the key is held, not newly pressed, so
        /// each tick a key is down moves the chosen value by one _units step.
        /// </summary>
        private bool LeftArrow()
        {
            if (Game.IsKeyPressed(Keys.Left))
            {
                return true;
            }

            return false;
        }

        private bool RightArrow()
        {
            if (Game.IsKeyPressed(Keys.Right))
            {
                return true;
            }

            return false;
        }

        private bool UpArrow()
        {
            if (Game.IsKeyPressed(Keys.Up))
            {
                return true;
            }

            return false;
        }

        private bool DownArrow()
        {
            if (Game.IsKeyPressed(Keys.Down))
            {
                return true;
            }

            return false;
        }

        private void SaveNow()
        {

        }

        /// <summary>
        /// Edit-mode text uses a fixed scale and white colour, independent of the HUD font settings
        /// being edited.
        /// </summary>
        private void DrawText(string text, float x, float y)
        {
            Function.Call(Hash.BEGIN_TEXT_COMMAND_DISPLAY_TEXT, "STRING");
            Function.Call(Hash.SET_TEXT_SCALE, 0.400f, 0.600f);
            Function.Call(Hash.SET_TEXT_COLOUR, 255, 255, 255, 255);
            Function.Call(Hash.SET_TEXT_DROPSHADOW, 0, 0, 0, 0, 0);
            Function.Call(Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, text);
            Function.Call(Hash.END_TEXT_COMMAND_DISPLAY_TEXT, x, y);
        }
    }
}
