/*
 * Turns each text line that a serial panel sends on a named port into simulator actions through
 * the XPlaneConnector connector. managingValuesFromArduino first checks for the ready and identity
 * announcements. Those update the per-port label and kind maps, may replay audio-panel state, and
 * then return. Any other line is logged and, while chosenProfile is 1, matched against a long
 * chain of exact key strings; each key sends one command or writes one or more dataref values.
 * Potentiometer lines carry a number after a fixed prefix and are scaled to a fraction or a range;
 * the overhead one also sets the backlight LED level sent back to the device, keeping smoothing
 * state in _ovhEma and _lastOvhLevel between calls. Lines that reach the end are also passed to
 * HandleAcpData.
 */
using System;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Serilog;
using XPlaneConnector;
using XPlaneConnector.DataRefs;


namespace XPlaneConnectorExample
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Called once per received line, with the port it came from. Control leaves early for null
        /// input, for the two announcement forms, and for an overhead pot reading while
        /// _tolisDcAlive is false. Every other line, matched or not, ends in HandleAcpData, so a
        /// key this chain handles is still offered to the audio-panel handler afterwards.
        /// </summary>
        private void managingValuesFromArduino(string portName, string data)
        {
            // A null line does nothing at all, not even HandleAcpData. An empty string passes this
            // check and skips the announcement tests and the key chain, but it is still logged and
            // handed to HandleAcpData.
            if (data == null) return;

            // ---- 1) Device advertises itself with its name and firmware version -----------------
            // Tags the port with a friendly label and decides which panel it is by name.
            if (data.StartsWith("Sim Gauges", StringComparison.OrdinalIgnoreCase)
                && data.IndexOf("is ready to work", StringComparison.OrdinalIgnoreCase) >= 0
                && data.IndexOf("firmware version", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                // The label and the version are both pulled from the same announcement text. The
                // identity tests above are ordinal and ignore case, so the device may send its
                // prefix in any casing.
                string devLabel = ExtractDeviceLabel(data);
                string fwVersion = ExtractFirmwareVersion(data);
                string pretty = devLabel;
                // The version is appended only when one was extracted: a label 'Panel' with
                // version '1.2' becomes 'Panel FW 1.2', and with no version it stays 'Panel'.
                if (!string.IsNullOrEmpty(fwVersion)) pretty += " FW " + fwVersion;
                // A later announcement on the same port overwrites the stored label, so the map
                // keeps the most recent identity seen for each port.
                _labelByPortName[portName] = pretty;

                // A port already known as ACP1/ACP2 keeps its kind.
                DeviceKind kExisting;
                // For a port with no entry, TryGetValue leaves kExisting at default(DeviceKind),
                // so the name-based inference below runs unless that default is ACP1 or ACP2. A
                // port already marked ACP1 or ACP2 keeps that kind here, whatever the announcement
                // text says.
                _kindByPortName.TryGetValue(portName, out kExisting);
                if (kExisting != DeviceKind.ACP1 && kExisting != DeviceKind.ACP2)
                    _kindByPortName[portName] = InferKindFromIdentityText(devLabel);

                // The detection goes both to the Serilog log and, when the polelogow box exists,
                // to the on-screen log with a DateTime.Now timestamp.
                Log.Information("[" + portName + "] Identified device: " + pretty);
                // Control.Invoke runs the append on the thread that owns polelogow and blocks
                // until it finishes, because WinForms controls may only be changed from that
                // thread. The null check keeps a missing box from causing a
                // NullReferenceException.
                if (polelogow != null)
                    polelogow.Invoke((Action)(() => polelogow.AppendText(Environment.NewLine + DateTime.Now + " [" + portName + "] Detected " + pretty)));

                DeviceKind k;
                // The kind is read again after the update above. A port that has just been
                // inferred as ACP1 or ACP2 therefore gets its state replayed on this same
                // announcement, not on the next one.
                if (_kindByPortName.TryGetValue(portName, out k))
                {
                    if (k == DeviceKind.ACP1) ResendAcp1State();
                    else if (k == DeviceKind.ACP2) ResendAcp2State();
                }
                // Returning here keeps announcement text out of the key chain and out of
                // HandleAcpData.
                return;
            }

            // ---- 2) Simple ready message without a device name ------------------------------------
            if (data.StartsWith("Sim Gauges", StringComparison.OrdinalIgnoreCase) &&
                    data.IndexOf("is ready to work", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                // This branch must stay after the identity branch. Its test is a subset of the one
                // above, so if it came first it would swallow announcements that carry a firmware
                // version, and no label would ever be stored. Only a port whose kind was learned
                // earlier gets its panel state resent here; an unknown port is ignored.
                DeviceKind k;
                if (_kindByPortName.TryGetValue(portName, out k))
                {
                    if (k == DeviceKind.ACP1) ResendAcp1State();
                    else if (k == DeviceKind.ACP2) ResendAcp2State();
                }
                // Like the identity branch, the plain ready message ends processing without
                // reaching HandleAcpData.
                return;
            }

            // Every line that is not an announcement is logged before any profile or power check,
            // so unmatched keys still show up in the log.
            Log.Information("data: " + data);

            // Key handling exists only for profile 1. With any other profile the chain is skipped
            // and the line goes straight to HandleAcpData.
            if (chosenProfile == 1)
            {
                // The chain compares whole strings with ==, which is ordinal and case-sensitive.
                // It stops at the first match, so a line is acted on by at most one branch. A key
                // string that differs by a space or by case matches nothing.
                if (data != "" )
                {
                    // Two-position switches arrive as two inputs, one per side. Pressing one side
                    // and releasing the other mean the same position, so each pair is tested
                    // together. Here multi1_9 PRESSED or multi1_8 RELEASED sends beacon on, and
                    // the opposite pair sends beacon off.
                    if (data == "a320ovh_multi1_9 PRESSED" || data == "a320ovh_multi1_8 RELEASED")
                    {
                        // Command branches go through SendCommand and fire a simulator action.
                        // Dataref branches instead store a value with SetDataRefValue.
                        connector.SendCommand(Commands.BeaconOnTolis);
                    }
                    else if (data == "a320ovh_multi1_9 RELEASED" || data == "a320ovh_multi1_8 PRESSED")
                    {
                        connector.SendCommand(Commands.BeaconOffTolis);
                    }
                    else if (data == "a320ovh_multi5_8 PRESSED")
                    {
                        // Value-type switches write an array element by its dataref name, and the
                        // index in brackets picks one of the three IR switches. For these keys
                        // PRESSED writes 0 and RELEASED writes 1.
                        connector.SetDataRefValue("AirbusFBW/IRSwitchArray[0]", 0);
                    }
                    else if (data == "a320ovh_multi5_8 RELEASED")
                    {
                        connector.SetDataRefValue("AirbusFBW/IRSwitchArray[0]", 1);
                    }
                    else if (data == "a320ovh_multi5_10 RELEASED")
                    {
                        connector.SetDataRefValue("AirbusFBW/IRSwitchArray[1]", 1);
                    }
                    else if (data == "a320ovh_multi5_10 PRESSED")
                    {
                        connector.SetDataRefValue("AirbusFBW/IRSwitchArray[1]", 0);
                    }
                    else if (data == "a320ovh_multi5_9 PRESSED")
                    {
                        connector.SetDataRefValue("AirbusFBW/IRSwitchArray[2]", 0);
                    }
                    else if (data == "a320ovh_multi5_9 RELEASED")
                    {
                        connector.SetDataRefValue("AirbusFBW/IRSwitchArray[2]", 1);
                    }

                    else if (data == "a320ovh_multi4_15 PRESSED")
                    {
                        // Each ADIRU selector has three positions, each on its own input, and only
                        // PRESSED is handled. The value 0, 1 or 2 depends on which input fired,
                        // and index 0, 1 or 2 picks the selector; multi5_0 PRESSED, for example,
                        // stores 1 in element 0.
                        connector.SetDataRefValue("AirbusFBW/ADIRUSwitchArray[0]", 0);
                    }
                    else if (data == "a320ovh_multi5_2 PRESSED")
                    {
                        connector.SetDataRefValue("AirbusFBW/ADIRUSwitchArray[1]", 0);
                    }
                    else if (data == "a320ovh_multi4_12 PRESSED")
                    {
                        connector.SetDataRefValue("AirbusFBW/ADIRUSwitchArray[2]", 0);
                    }
                    else if (data == "a320ovh_multi5_0 PRESSED")
                    {
                        connector.SetDataRefValue("AirbusFBW/ADIRUSwitchArray[0]", 1);
                    }
                    else if (data == "a320ovh_multi5_3 PRESSED")
                    {
                        connector.SetDataRefValue("AirbusFBW/ADIRUSwitchArray[1]", 1);
                    }
                    else if (data == "a320ovh_multi4_13 PRESSED")
                    {
                        connector.SetDataRefValue("AirbusFBW/ADIRUSwitchArray[2]", 1);
                    }
                    else if (data == "a320ovh_multi5_1 PRESSED")
                    {
                        connector.SetDataRefValue("AirbusFBW/ADIRUSwitchArray[0]", 2);
                    }
                    else if (data == "a320ovh_multi5_4 PRESSED")
                    {
                        connector.SetDataRefValue("AirbusFBW/ADIRUSwitchArray[1]", 2);
                    }
                    else if (data == "a320ovh_multi4_14 PRESSED")
                    {
                        connector.SetDataRefValue("AirbusFBW/ADIRUSwitchArray[2]", 2);
                    }
                    else if(data == "a320ovh_multi3_2 PRESSED") // ENGINE 1 MASTER
                    {
                        // Engine master 1 lives in element 7 of the fuel overhead array: 1 while
                        // the input is pressed, 0 once it is released.
                        connector.SetDataRefValue("AirbusFBW/FuelOHPArray[7]", 1);
                    }
                    else if (data == "a320ovh_multi3_2 RELEASED") //ENGINE 1  MASTER
                    {
                        connector.SetDataRefValue("AirbusFBW/FuelOHPArray[7]", 0);
                    }
                    else if (data == "a320ovh_multi4_4 PRESSED") // fire test eng1
                    {
                        // Test buttons send a begin command on PRESSED and an end command on
                        // RELEASED, so the test lasts as long as the button is held. Each begin
                        // relies on the matching RELEASED line arriving to send its end.
                        connector.SendCommand(Commands.FireTestEng1Tolisbegin);
                    }
                    else if (data == "a320ovh_multi4_4 RELEASED") // fire test eng 1
                    {
                        connector.SendCommand(Commands.FireTestEng1Tolisend);
                    }
                    else if (data == "a320ovh_multi4_6 PRESSED") // fire test eng2
                    {
                        connector.SendCommand(Commands.FireTestEng2Tolisbegin);
                    }
                    else if (data == "a320ovh_multi4_6 RELEASED") // eng 2
                    {
                        connector.SendCommand(Commands.FireTestEng2Tolisend);
                    }
                    else if (data == "a320ovh_multi4_5 PRESSED") // fire test APU
                    {
                        connector.SendCommand(Commands.FireTestApuTolisbegin);
                    }
                    else if (data == "a320ovh_multi4_5 RELEASED") // fire test APU
                    {
                        connector.SendCommand(Commands.FireTestApuTolisend);
                    }
                    else if (data == "a320ovh_multi3_5 RELEASED") // left fuel tank1 pump
                    {
                        // These pump inputs are inverted compared with engine master: RELEASED
                        // writes 1 and PRESSED writes 0.
                        connector.SetDataRefValue("AirbusFBW/FuelOHPArray[2]", 1);
                    }
                    else if (data == "a320ovh_multi3_5 PRESSED") 
                    {
                        connector.SetDataRefValue("AirbusFBW/FuelOHPArray[2]", 0);
                    }
                    else if (data == "a320ovh_multi3_6 RELEASED") // left fuel tank 2 pump
                    {
                        connector.SetDataRefValue("AirbusFBW/FuelOHPArray[3]", 1);
                    }
                    else if (data == "a320ovh_multi3_6 PRESSED") 
                    {
                        connector.SetDataRefValue("AirbusFBW/FuelOHPArray[3]", 0);
                    }
                    else if (data == "a320ovh_multi2_9 RELEASED") // TERRAIN ON - TERR ON ND
                    {
                        // From here several toggles are driven by commands instead of values. For
                        // this key and most of those that follow, RELEASED sends the on command
                        // and PRESSED sends the off command.
                        connector.SendCommand(Commands.TerrainOnTolis);
                    }
                    else if (data == "a320ovh_multi2_9 PRESSED") // terrrain off 
                    {
                        connector.SendCommand(Commands.TerrainOffTolis);
                    }
                    else if (data == "a320ovh_multi2_8 RELEASED")
                    {
                        connector.SendCommand(Commands.SystemOnTolis);
                    }
                    else if (data == "a320ovh_multi2_8 PRESSED")
                    {
                        connector.SendCommand(Commands.SystemOffTolis);
                    }
                    else if (data == "a320ovh_multi3_0 RELEASED")
                    {
                        connector.SendCommand(Commands.GSmodeOnTolis);
                    }
                    else if (data == "a320ovh_multi3_0 PRESSED")
                    {
                        connector.SendCommand(Commands.GSmodeOffTolis);
                    }
                    else if (data == "a320ovh_multi3_3 RELEASED") // eng1 l wing1 
                    {
                        // The wing fuel pump commands follow the same pattern: RELEASED sends on
                        // and PRESSED sends off.
                        connector.SendCommand(Commands.FuelPumpLWing1OnTolis);
                    }
                    else if (data == "a320ovh_multi3_3 PRESSED") // eng1 l wing1 
                    {
                        connector.SendCommand(Commands.FuelPumpLWing1OffTolis);
                    }
                    else if (data == "a320ovh_multi3_4 RELEASED") // eng1 r wing1 
                    {
                        connector.SendCommand(Commands.FuelPumpLWing2OnTolis);
                    }
                    else if (data == "a320ovh_multi3_4 PRESSED") // eng1 r wing1 
                    {
                        connector.SendCommand(Commands.FuelPumpLWing2OffTolis);
                    }
                    else if (data == "a320ovh_multi3_8 RELEASED") // eng2 l wing1 
                    {
                        connector.SendCommand(Commands.FuelPumpRWing1OnTolis);
                    }
                    else if (data == "a320ovh_multi3_8 PRESSED") // eng2 l wing1 
                    {
                        connector.SendCommand(Commands.FuelPumpRWing1OffTolis);
                    }
                    else if (data == "a320ovh_multi3_9 RELEASED") // eng2 r wing2 
                    {
                        connector.SendCommand(Commands.FuelPumpRWing2OnTolis);
                    }
                    else if (data == "a320ovh_multi3_9 PRESSED") // eng2 r wing2 
                    {
                        connector.SendCommand(Commands.FuelPumpRWing2OffTolis);
                    }
                    else if (data == "a320ovh_multi3_1 RELEASED") // Flap 3
                    {
                        connector.SendCommand(Commands.Flap3OnTolis);
                    }
                    else if (data == "a320ovh_multi3_1 PRESSED") // flap 3 
                    {
                        connector.SendCommand(Commands.Flap3offTolis);
                    }
                    else if (data == "a320ovh_multi3_10 RELEASED") // bat 1 
                    {
                        // The batteries use the same RELEASED-on, PRESSED-off scheme with one
                        // command each way.
                        connector.SendCommand(Commands.Bat1OnTolis);
                    }
                    else if (data == "a320ovh_multi3_10 PRESSED") // bat 1 
                    {
                        connector.SendCommand(Commands.Bat1OffTolis);
                    }
                    else if (data == "a320ovh_multi3_11 RELEASED") // bat 2 
                    {
                        connector.SendCommand(Commands.Bat2OnTolis);
                    }
                    else if (data == "a320ovh_multi3_11 PRESSED") // bat 2
                    {
                        connector.SendCommand(Commands.Bat2OffTolis);
                    }
                    else if (data == "a320ovh_multi4_9 PRESSED") // EXT PWR
                    {
                        // EXT PWR reacts only to PRESSED and sends a toggle command, so each press
                        // flips the state and no held position is tracked.
                        connector.SendCommand(Commands.ExtPowToggleTolis);
                    }
                    else if (data == "a320ovh_multi3_13 PRESSED") // WING ANTI ICE OFF
                    {
                        connector.SendCommand(Commands.WingOffTolis);
                    }
                    else if (data == "a320ovh_multi3_13 RELEASED") // WING ANTI ICE ON
                    {
                        connector.SendCommand(Commands.WingOnTolis);
                    }
                    else if (data == "a320ovh_multi3_14 RELEASED") // Eng 1
                    {
                        connector.SendCommand(Commands.Eng1OnTolis);
                    }
                    else if (data == "a320ovh_multi3_14 PRESSED") // Eng 1
                    {
                        connector.SendCommand(Commands.Eng1OffTolis);
                    }
                    else if (data == "a320ovh_multi3_15 RELEASED") // eng 2
                    {
                        connector.SendCommand(Commands.Eng2OnTolis);
                    }
                    else if (data == "a320ovh_multi3_15 PRESSED") // eng2
                    {
                        connector.SendCommand(Commands.Eng2OffTolis);
                    }
                    else if (data == "a320ovh_multi4_0 RELEASED") // oxy
                    {
                        // Crew oxygen is a direct value write: RELEASED gives 1 and PRESSED gives
                        // 0.
                        connector.SetDataRefValue("AirbusFBW/CrewOxySwitch", 1);
                    }
                    else if (data == "a320ovh_multi4_0 PRESSED") // OXY
                    {
                        connector.SetDataRefValue("AirbusFBW/CrewOxySwitch", 0);
                    }
                    else if (data == "a320ovh_multi4_10 PRESSED") // FWD
                    {
                        // Only PRESSED is handled for the call button; its RELEASED line runs
                        // through the chain without any effect.
                        connector.SendCommand(Commands.CallsFWD);
                    }
                    else if (data == "a320ovh_multi4_1 PRESSED") // PACK 1 AUTO 
                    {
                        // The pack switches and the APU bleed switch store 0 while pressed and 1
                        // when released.
                        connector.SetDataRefValue("AirbusFBW/Pack1Switch", 0);
                    }
                    else if (data == "a320ovh_multi4_1 RELEASED") // PACK 1 OFF
                    {
                        connector.SetDataRefValue("AirbusFBW/Pack1Switch", 1);
                    }
                    else if (data == "a320ovh_multi4_3 PRESSED") // PACK 2 AUTO 
                    {
                        connector.SetDataRefValue("AirbusFBW/Pack2Switch", 0);
                    }
                    else if (data == "a320ovh_multi4_3 RELEASED") // PACK 2 OFF
                    {
                        connector.SetDataRefValue("AirbusFBW/Pack2Switch", 1);
                    }
                    else if (data == "a320ovh_multi4_2 PRESSED") // APU BLEED PUSH
                    {
                        connector.SetDataRefValue("AirbusFBW/APUBleedSwitch", 0);
                    }
                    else if (data == "a320ovh_multi4_2 RELEASED") // APU BLEED 
                    {
                        connector.SetDataRefValue("AirbusFBW/APUBleedSwitch", 1);
                    }
                    else if (data == "a320ovh_multi5_5 PRESSED") // wipers off
                    {
                        // The wiper selector has one input per position. Each input writes the
                        // same value, 0, 1 or 2, to both the left and the right wiper datarefs, so
                        // the two sides always move together.
                        connector.SetDataRefValue("AirbusFBW/LeftWiperSwitch", 0);
                        connector.SetDataRefValue("AirbusFBW/RightWiperSwitch", 0);
                    }
                    else if (data == "a320ovh_multi5_6 PRESSED") // wipers slow
                    {
                        connector.SetDataRefValue("AirbusFBW/LeftWiperSwitch", 1);
                        connector.SetDataRefValue("AirbusFBW/RightWiperSwitch", 1);
                    }
                    else if (data == "a320ovh_multi5_7 PRESSED") // wipers fast
                    {
                        connector.SetDataRefValue("AirbusFBW/LeftWiperSwitch", 2);
                        connector.SetDataRefValue("AirbusFBW/RightWiperSwitch", 2);
                    }
                    else if (data == "a320ovh_multi1_5 PRESSED")
                    {
                        // Three-position switches use two inputs around a centre position.
                        // Pressing one input writes 2, pressing the other writes 0, and releasing
                        // either writes 1. For element 7, multi1_5 PRESSED gives 2, multi1_4
                        // PRESSED gives 0, and either RELEASED returns it to 1.
                        connector.SetDataRefValue("AirbusFBW/OHPLightSwitches[7]", 2);
                    }
                    else if (data == "a320ovh_multi1_4 PRESSED")
                    {
                        connector.SetDataRefValue("AirbusFBW/OHPLightSwitches[7]", 0);
                    }
                    else if (data == "a320ovh_multi1_5 RELEASED" || data == "a320ovh_multi1_4 RELEASED")
                    {
                        connector.SetDataRefValue("AirbusFBW/OHPLightSwitches[7]", 1);
                    }
                    else if (data == "a320ovh_multi1_11 PRESSED")
                    {
                        // These two inputs send separate on and off commands on PRESSED only;
                        // their releases are not handled.
                        connector.SendCommand(Commands.WingOnSwitchTolis);
                    }
                    else if (data == "a320ovh_multi1_10 PRESSED")
                    {
                        connector.SendCommand(Commands.WingOffSwitchTolis);
                    }
                    else if (data == "a320ovh_multi1_6 PRESSED")
                    {
                        // Element 2 uses the same centre-on-release scheme, with multi1_6 giving 0
                        // and multi1_7 giving 2.
                        connector.SetDataRefValue("AirbusFBW/OHPLightSwitches[2]", 0);
                    }
                    else if (data == "a320ovh_multi1_6 RELEASED" || data == "a320ovh_multi1_7 RELEASED")
                    {
                        connector.SetDataRefValue("AirbusFBW/OHPLightSwitches[2]", 1);
                    }
                    else if (data == "a320ovh_multi1_7 PRESSED")
                    {
                        connector.SetDataRefValue("AirbusFBW/OHPLightSwitches[2]", 2);
                    }
                    else if (data == "a320ovh_multi1_14 PRESSED")
                    {
                        // Element 6 has two inputs and no release handling: multi1_14 PRESSED
                        // writes 0 and multi1_15 PRESSED writes 1.
                        connector.SetDataRefValue("AirbusFBW/OHPLightSwitches[6]", 0);
                    }
                    else if (data == "a320ovh_multi1_15 PRESSED")
                    {
                        connector.SetDataRefValue("AirbusFBW/OHPLightSwitches[6]", 1);
                    }
                    else if (data == "a320ovh_multi1_0 RELEASED" || data == "a320ovh_multi1_1 RELEASED")
                    {
                        // Element 4 follows the three-position scheme: multi1_0 PRESSED gives 0,
                        // multi1_1 PRESSED gives 2, and either release gives 1.
                        connector.SetDataRefValue("AirbusFBW/OHPLightSwitches[4]", 1);
                    }
                    else if (data == "a320ovh_multi1_1 PRESSED")
                    {
                        connector.SetDataRefValue("AirbusFBW/OHPLightSwitches[4]", 2);
                    }
                    else if (data == "a320ovh_multi1_0 PRESSED")
                    {
                        connector.SetDataRefValue("AirbusFBW/OHPLightSwitches[4]", 0);
                    }
                    else if (data == "a320ovh_multi1_2 RELEASED" || data == "a320ovh_multi1_3 RELEASED")
                    {
                        // Element 5 is the same: multi1_2 PRESSED gives 0, multi1_3 PRESSED gives
                        // 2, and either release gives 1.
                        connector.SetDataRefValue("AirbusFBW/OHPLightSwitches[5]", 1);
                    }
                    else if (data == "a320ovh_multi1_3 PRESSED")
                    {
                        connector.SetDataRefValue("AirbusFBW/OHPLightSwitches[5]", 2);
                    }
                    else if (data == "a320ovh_multi1_2 PRESSED")
                    {
                        connector.SetDataRefValue("AirbusFBW/OHPLightSwitches[5]", 0);
                    }
                    else if (data == "a320ovh_multi2_0 PRESSED")
                    {
                        // Element 3 is the same: multi2_0 PRESSED gives 0, multi2_1 PRESSED gives
                        // 2, and either release gives 1.
                        connector.SetDataRefValue("AirbusFBW/OHPLightSwitches[3]", 0);
                    }
                    else if (data == "a320ovh_multi2_1 PRESSED")
                    {
                        connector.SetDataRefValue("AirbusFBW/OHPLightSwitches[3]", 2);
                    }
                    else if (data == "a320ovh_multi2_0 RELEASED" || data == "a320ovh_multi2_1 RELEASED")
                    {
                        connector.SetDataRefValue("AirbusFBW/OHPLightSwitches[3]", 1);
                    }
                    else if (data == "a320ovh_multi3_12 RELEASED")
                    {
                        connector.SendCommand(Commands.MSOnTolis);
                    }
                    else if (data == "a320ovh_multi3_12 PRESSED")
                    {
                        connector.SendCommand(Commands.MSOffTolis);
                    }
                    else if (data == "a320ovh_multi4_11 PRESSED") // start toggle
                    {
                        // Start toggle acts on PRESSED only and sends one command per press.
                        connector.SendCommand(Commands.StartToggleolis);
                    }

                    else if (data == "a320ovh_multi2_7 PRESSED")
                    {
                        // Element 9 is set on PRESSED only, to 1 from multi2_7 and to 0 from
                        // multi2_6.
                        connector.SetDataRefValue("AirbusFBW/OHPLightSwitches[9]", 1);
                    }
                    else if (data == "a320ovh_multi2_6 PRESSED") // OFF
                    {
                        connector.SetDataRefValue("AirbusFBW/OHPLightSwitches[9]", 0);
                    }
                    else if (data == "a320ovh_multi2_14 PRESSED")
                    {
                        // Element 8 follows the three-position scheme: multi2_14 gives 2,
                        // multi2_15 gives 0, and either release gives 1.
                        connector.SetDataRefValue("AirbusFBW/OHPLightSwitches[8]", 2);
                    }
                    else if (data == "a320ovh_multi2_15 RELEASED" || data == "a320ovh_multi2_14 RELEASED")
                    {
                        connector.SetDataRefValue("AirbusFBW/OHPLightSwitches[8]", 1);
                    }
                    else if (data == "a320ovh_multi2_15 PRESSED")
                    {
                        connector.SetDataRefValue("AirbusFBW/OHPLightSwitches[8]", 0);
                    }
                    else if (data == "a320ovh_multi2_13 RELEASED" || data == "a320ovh_multi2_12 RELEASED") // annunciator release
                    {
                        // Annunciator mode uses the same scheme: either release writes 1,
                        // multi2_13 PRESSED writes 0, and multi2_12 PRESSED writes 2.
                        connector.SetDataRefValue("AirbusFBW/AnnunMode", 1);
                    }
                    else if (data == "a320ovh_multi2_13 PRESSED")
                    {
                        connector.SetDataRefValue("AirbusFBW/AnnunMode", 0);
                    }
                    else if (data == "a320ovh_multi2_12 PRESSED")
                    {
                        connector.SetDataRefValue("AirbusFBW/AnnunMode", 2);
                    }
                    else if (data == "a320ovh_multi2_2 PRESSED")
                    {
                        // Element 11 has two pressed-only inputs, writing 0 and 1.
                        connector.SetDataRefValue("AirbusFBW/OHPLightSwitches[11]", 0);
                    }
                    else if (data == "a320ovh_multi2_3 PRESSED")
                    {
                        connector.SetDataRefValue("AirbusFBW/OHPLightSwitches[11]", 1);
                    }
                    else if (data == "a320ovh_multi2_4 PRESSED") // RWY 
                    {
                        // Element 12: multi2_4 PRESSED gives 0, multi2_5 PRESSED gives 2, and
                        // either release gives 1.
                        connector.SetDataRefValue("AirbusFBW/OHPLightSwitches[12]", 0);
                    }
                    else if (data == "a320ovh_multi2_5 RELEASED" || data == "a320ovh_multi2_4 RELEASED") // RWY 
                    {
                        connector.SetDataRefValue("AirbusFBW/OHPLightSwitches[12]", 1);
                    }
                    else if (data == "a320ovh_multi2_5 PRESSED") // RWY 
                    {
                        connector.SetDataRefValue("AirbusFBW/OHPLightSwitches[12]", 2);
                    }
                    else if (data == "a320ovh_multi2_10 PRESSED")
                    {
                        // Element 10: multi2_10 PRESSED gives 2, multi2_11 PRESSED gives 0, and
                        // either release gives 1.
                        connector.SetDataRefValue("AirbusFBW/OHPLightSwitches[10]", 2);
                    }
                    else if (data == "a320ovh_multi2_11 PRESSED")
                    {
                        connector.SetDataRefValue("AirbusFBW/OHPLightSwitches[10]", 0);
                    }
                    else if (data == "a320ovh_multi2_10 RELEASED" || data == "a320ovh_multi2_11 RELEASED")
                    {
                        connector.SetDataRefValue("AirbusFBW/OHPLightSwitches[10]", 1);
                    }

                    else if (data == "a320ovh_multi4_7 PRESSED")
                    {
                        // The two assignable buttons do whatever leftBlackKorry or rightBlackKorry
                        // names at the moment of the press. The names are compared exactly, and a
                        // value that matches none of the four choices does nothing.
                        if (leftBlackKorry == "Yellow Elec Pump")
                        {
                            // The pump is toggled from the last known state held in
                            // tmpTolisA320OVH_yellowelecpump: 0 writes 1, and any other value
                            // writes 0. The field itself is not updated by this write.
                            if (tmpTolisA320OVH_yellowelecpump == 0)
                            {
                                connector.SetDataRefValue("AirbusFBW/HydOHPArray[3]", 1);
                            }
                            else
                            {
                                connector.SetDataRefValue("AirbusFBW/HydOHPArray[3]", 0);
                            }
                        }
                        else if (leftBlackKorry == "Chrono")
                        {
                            connector.SendCommand(Commands.ChronoTolis);
                        }
                        else if (leftBlackKorry == "Master Caution")
                        {
                            connector.SendCommand(Commands.MCTolis);
                        }
                        else if (leftBlackKorry == "Master Warning")
                        {
                            connector.SendCommand(Commands.MWTolis);
                        }
                    }
                    else if (data == "a320ovh_multi4_7 RELEASED")
                    {
                    }
                    else if (data == "a320ovh_multi4_8 PRESSED")
                    {

                        // The right button offers the same four choices as the left one, read from
                        // rightBlackKorry instead.
                        if (rightBlackKorry == "Yellow Elec Pump")
                        {
                            if (tmpTolisA320OVH_yellowelecpump == 0)
                            {
                                connector.SetDataRefValue("AirbusFBW/HydOHPArray[3]", 1);
                            }
                            else
                            {
                                connector.SetDataRefValue("AirbusFBW/HydOHPArray[3]", 0);
                            }
                        }
                        else if (rightBlackKorry == "Chrono")
                        {
                            connector.SendCommand(Commands.ChronoTolis);
                        }
                        else if (rightBlackKorry == "Master Caution")
                        {
                            connector.SendCommand(Commands.MCTolis);
                        }
                        else if (rightBlackKorry == "Master Warning")
                        {
                            connector.SendCommand(Commands.MWTolis);
                        }
                    }
                    else if (data == "a320ovh_multi4_8 RELEASED")
                    {
                    }
                    else if (data.StartsWith("a320ovh_potvalue"))
                    {
                        // Without live DC power the overhead backlight is switched off
                        // and the pot reading is ignored.
                        if (!_tolisDcAlive)
                        {
                            // When DC is off, the LED is driven to 0 once and then left alone.
                            // Setting _lastOvhLevel to 0 stops repeated a320ovh_led0 messages for
                            // as long as power stays off. The return leaves the whole method, so
                            // neither the brightness dataref nor HandleAcpData sees this reading.
                            if (_lastOvhLevel != 0)
                            {
                                sendSimWarArduino("a320ovh_led0");
                                _lastOvhLevel = 0;
                            }
                            return;
                        }

                        // The number follows the prefix, optionally after underscores or spaces,
                        // so 'a320ovh_potvalue_2048' and 'a320ovh_potvalue 2048' both yield
                        // '2048'. Text that does not parse as an int is ignored, with no LED or
                        // dataref update.
                        string valStr = data.Substring("a320ovh_potvalue".Length).TrimStart('_', ' ');
                        
                        if (int.TryParse(valStr, out int rawVal))
                        {
                            // Clamp the ADC reading
                            if (rawVal < 0) rawVal = 0;
                            // After clamping, rawVal lies in 0 to 4095, the span that every
                            // threshold below is measured against.
                            if (rawVal > 4095) rawVal = 4095;

                            // PWM noise gate + smoothing for the overhead backlight.
                            int ovhLevel;
                            // A last level of 0 or below counts as off. Turning on needs a reading
                            // of 140 or more, while a lit backlight only drops straight to off at
                            // 80 or less. A reading between 81 and 139 therefore cannot switch the
                            // light back on once it is off, and does not cut it abruptly while it
                            // is lit.
                            if (_lastOvhLevel <= 0)
                            {
                                // Currently off: a reading under the floor leaves it off.
                                if (rawVal < 140) ovhLevel = 0;                        // PWM_NOISE_FLOOR
                                else if (rawVal >= 4000) ovhLevel = 255;
                                else
                                {
                                    // From off, the reading is mapped linearly from 140..4000 onto
                                    // 0..1; rawVal 2070 gives (2070 - 140) / 3860 = 0.5.
                                    float looseNorm = (rawVal - 140) / 3860.0f;
                                    // A negative _ovhEma means there is no history, so the first
                                    // reading is taken as is. Later readings move the average 35%
                                    // of the way toward the new value: from 0.5, a reading of 0.7
                                    // gives 0.5 + 0.35 × 0.2 = 0.57.
                                    if (_ovhEma < 0) _ovhEma = looseNorm; else _ovhEma += 0.35f * (looseNorm - _ovhEma);
                                    // The average is scaled to 0..255 with halves rounded away
                                    // from zero, so 0.5 gives 127.5, which rounds to 128.
                                    ovhLevel = (int)Math.Round(_ovhEma * 255, MidpointRounding.AwayFromZero);
                                    // Readings of 4000 and above skip the average and leave
                                    // _ovhEma unchanged. After a full-scale reading, the next
                                    // mid-range reading therefore blends with the value held
                                    // before it.
                                    if (ovhLevel < 0) ovhLevel = 0; if (ovhLevel > 255) ovhLevel = 255;
                                }
                            }
                            else
                            {
                                // Already on: lower off threshold and a small hysteresis band.
                                if (rawVal <= 80) { ovhLevel = 0; _ovhEma = -1.0; }   // PWM_NOISE_FLOOR + hysteresis; unseeds the filter
                                else if (rawVal >= 4000) ovhLevel = 255;
                                else
                                {
                                    // While lit, the same 140..4000 mapping is used. Readings from
                                    // 81 to 139 give a negative value that is clamped to 0, which
                                    // pulls the average down without resetting it.
                                    float normalized = (rawVal - 140) / 3860.0f; // PWM_NOISE_FLOOR
                                    if (normalized < 0f) normalized = 0f;
                                    if (normalized > 1f) normalized = 1f;
                                    // The filter is reseeded if the off branch left it negative.
                                    // Otherwise it moves 45% toward the new value, faster than the
                                    // 35% used while off: from 0.5 toward 0.7 it reaches 0.59.
                                    if (_ovhEma < 0) _ovhEma = normalized;
                                    else _ovhEma += 0.45f * (normalized - _ovhEma);
                                    ovhLevel = (int)Math.Round(_ovhEma * 255, MidpointRounding.AwayFromZero);
                                    if (ovhLevel < 0) ovhLevel = 0; if (ovhLevel > 255) ovhLevel = 255;

                                    // Hysteresis band: a level within 3 steps of the last sent value
                                    // is treated as noise and suppressed.
                                    if (Math.Abs(ovhLevel - _lastOvhLevel) < 3) ovhLevel = _lastOvhLevel;
                                }
                            }
                            // Only a changed level is sent back to the panel. With _lastOvhLevel
                            // at 128, a new level of 130 is pulled back to 128 by the hysteresis
                            // step and nothing is sent, while 131 is sent and stored. The off,
                            // full-on and first-on paths skip that step.
                            if (ovhLevel != _lastOvhLevel)
                            {
                                // The LED command carries the level as decimal text, for example
                                // a320ovh_led128. Storing it afterwards drives both the next
                                // comparison and the on/off choice at the top of this block.
                                sendSimWarArduino($"a320ovh_led{ovhLevel}");
                                _lastOvhLevel = ovhLevel;
                            }

                            // The dataref gets its own unsmoothed value straight from the raw
                            // reading, so the sim follows the knob without the filter's lag or the
                            // LED hysteresis. It is written on every parsed reading, even when the
                            // LED level did not change.
                            float normalizedForDataRef;
                            // A reading of 80 or less gives 0, and 4000 or more gives 1. In
                            // between, the same 140..4000 line is used: values from 81 to 139 come
                            // out negative and are clamped to 0 below, and rawVal 2070 gives 0.5.
                            if (rawVal <= 80) normalizedForDataRef = 0.0f;                 // same zone as the PWM dead-zone
                            else if (rawVal >= 4000) normalizedForDataRef = 1.0f;
                            else normalizedForDataRef = (rawVal - 140) / 3860.0f;          // PWM_NOISE_FLOOR

                            if (normalizedForDataRef < 0) normalizedForDataRef = 0;
                            if (normalizedForDataRef > 1) normalizedForDataRef = 1;

                            // The target here is passed as a member of DataRefs rather than a name
                            // string, unlike most writes in this method.
                            connector.SetDataRefValue(DataRefs.TolisA320OVH_integltset, normalizedForDataRef);
                        }
                    }
                    
                    else if (data.StartsWith("a320ecam_pot1"))
                    {
                        // The ECAM brightness knobs use a simpler scale without smoothing.
                        // Underscores or spaces between the prefix and the number are trimmed
                        // before parsing.
                        string valStr = data.Substring("a320ecam_pot1".Length).TrimStart('_', ' ');

                        if (int.TryParse(valStr, out int rawVal))
                        {
                            float fraction;

                            // Readings below 101 snap to 0 and readings above 3995 snap to 1,
                            // giving dead zones at both ends of travel.
                            if (rawVal < 101)
                            {
                                fraction = 0.0f;
                            }
                            else if (rawVal > 3995)
                            {
                                fraction = 1.0f;
                            }
                            else
                            {
                                // In between, the reading is divided by the full 4095 span rather
                                // than rescaled. So 2048 gives about 0.5001, and the edges of the
                                // middle band sit near 0.025 and 0.976 before the snap.
                                fraction = rawVal / 4095.0f;
                            }


                            // The upper display gets this value; pot2 below does the same for the
                            // lower display.
                            connector.SetDataRefValue(DataRefs.TolisA320_ecam_upper, fraction);
                        }
                    }
                    else if (data.StartsWith("a320ecam_pot2"))
                    {
                        string valStr = data.Substring("a320ecam_pot2".Length).TrimStart('_', ' ');
                        if (int.TryParse(valStr, out int rawVal))
                        {
                            float fraction;

                            if (rawVal < 101)
                            {
                                fraction = 0.0f;
                            }
                            else if (rawVal > 3995)
                            {
                                fraction = 1.0f;
                            }
                            else
                            {
                                fraction = rawVal / 4095.0f;
                            }
                            connector.SetDataRefValue(DataRefs.TolisA320_ecam_lower, fraction);
                        }
                    }
                    else if (data == "a320rmp_multi1_0 PRESSED") // VHF1
                    {
                        // Radio panel 1 selector keys act on PRESSED only and send one command
                        // each. Their releases, like any other unlisted key, match nothing in the
                        // chain.
                        connector.SendCommand(Commands.TolisA320_RMP_VHF1);
                    }
                    else if (data == "a320rmp_multi1_1 PRESSED") // VHF2
                    {
                        connector.SendCommand(Commands.TolisA320_RMP_VHF2);
                    }
                    else if (data == "a320rmp_multi1_2 PRESSED") // VHF3
                    {
                        connector.SendCommand(Commands.TolisA320_RMP_VHF3);
                    }
                    else if (data == "a320rmp_multi1_3 PRESSED") // HF1
                    {
                        connector.SendCommand(Commands.TolisA320_RMP_HF1);
                    }
                    else if (data == "a320rmp_multi1_4 PRESSED") // HF2
                    {
                        connector.SendCommand(Commands.TolisA320_RMP_HF2);
                    }
                    else if (data == "a320rmp_multi1_5 PRESSED") // AM
                    {
                        connector.SendCommand(Commands.TolisA320_RMP_AM);
                    }
                    else if (data == "a320rmp_multi1_6 PRESSED") // NAV
                    {
                        connector.SendCommand(Commands.TolisA320_RMP_NAV);
                    }
                    else if (data == "a320rmp_multi1_7 PRESSED") // VOR
                    {
                        connector.SendCommand(Commands.TolisA320_RMP_VOR);
                    }
                    else if (data == "a320rmp_multi1_8 PRESSED") // ILS
                    {
                        connector.SendCommand(Commands.TolisA320_RMP_ILS);
                    }
                    else if (data == "a320rmp_multi1_9 PRESSED") // BCN
                    {
                    }
                    else if (data == "a320rmp_multi1_11 PRESSED") // ADF
                    {
                        connector.SendCommand(Commands.TolisA320_RMP_ADF);
                    }
                    else if (data == "a320rmp_multi1_12 PRESSED") // NAV 1
                    {
                        // multi1_12 sends the same NAV command as multi1_6, so both inputs have
                        // the same effect.
                        connector.SendCommand(Commands.TolisA320_RMP_NAV);
                    }
                    else if (data == "a320rmp_multi1_13 PRESSED") // SWAP
                    {
                        connector.SendCommand(Commands.TolisA320_RMP_SWAP);
                    }
                    else if (data == "a320rmp_multi1_15 PRESSED") // RMP1 on
                    {
                        // Panel power is two pressed-only inputs, writing 1 for on and 0 for off.
                        connector.SetDataRefValue("AirbusFBW/RMP1Switch", 1);
                    }
                    else if (data == "a320rmp_multi1_14 PRESSED") // RMP1 off
                    {
                        connector.SetDataRefValue("AirbusFBW/RMP1Switch", 0);
                    }
                    else if (data == "a320rmp_enc1_inc") // freq large up
                    {
                        // Each encoder step arrives as its own _inc or _dec line and sends exactly
                        // one command, so a fast turn yields one command per line received.
                        connector.SendCommand(Commands.TolisA320_RMP_FREQ_LARGE_UP);
                    }
                    else if (data == "a320rmp_enc1_dec") // freq large down
                    {
                        connector.SendCommand(Commands.TolisA320_RMP_FREQ_LARGE_DOWN);
                    }
                    else if (data == "a320rmp_enc2_inc") // freq small up
                    {
                        connector.SendCommand(Commands.TolisA320_RMP_FREQ_SMALL_UP);
                    }
                    else if (data == "a320rmp_enc2_dec") // freq small down
                    {
                        connector.SendCommand(Commands.TolisA320_RMP_FREQ_SMALL_DOWN);
                    }
                    else if (data == "a320rmp2_multi1_0 PRESSED") // VHF1 CDU
                    {
                        // Radio panel 2 repeats the panel 1 layout under the a320rmp2 prefix, with
                        // its own RMP2 commands and its own power dataref.
                        connector.SendCommand(Commands.TolisA320_RMP2_VHF1);
                    }
                    else if (data == "a320rmp2_multi1_1 PRESSED") // VHF2  CDU
                    {
                        connector.SendCommand(Commands.TolisA320_RMP2_VHF2);
                    }
                    else if (data == "a320rmp2_multi1_2 PRESSED") // VHF3  CDU
                    {
                        connector.SendCommand(Commands.TolisA320_RMP2_VHF3);
                    }
                    else if (data == "a320rmp2_multi1_3 PRESSED") // HF1  CDU
                    {
                        connector.SendCommand(Commands.TolisA320_RMP2_HF1);
                    }
                    else if (data == "a320rmp2_multi1_4 PRESSED") // HF2  CDU
                    {
                        connector.SendCommand(Commands.TolisA320_RMP2_HF2);
                    }
                    else if (data == "a320rmp2_multi1_5 PRESSED") // AM
                    {
                        connector.SendCommand(Commands.TolisA320_RMP2_AM);
                    }
                    else if (data == "a320rmp2_multi1_6 PRESSED") // NAV CDU
                    {
                        connector.SendCommand(Commands.TolisA320_RMP2_NAV);
                    }
                    else if (data == "a320rmp2_multi1_7 PRESSED") // VOR CDU
                    {
                        connector.SendCommand(Commands.TolisA320_RMP2_VOR);
                    }
                    else if (data == "a320rmp2_multi1_8 PRESSED") // ILS CDU
                    {
                        connector.SendCommand(Commands.TolisA320_RMP2_ILS);
                    }
                    else if (data == "a320rmp2_multi1_9 PRESSED") // BCN CDU
                    {
                    }
                    else if (data == "a320rmp2_multi1_11 PRESSED") // ADF CDU
                    {
                        connector.SendCommand(Commands.TolisA320_RMP2_ADF);
                    }
                    else if (data == "a320rmp2_multi1_12 PRESSED") // NAV 2
                    {
                        connector.SendCommand(Commands.TolisA320_RMP2_NAV);
                    }
                    else if (data == "a320rmp2_multi1_13 PRESSED") // SWAP RMP2
                    {
                        connector.SendCommand(Commands.TolisA320_RMP2_SWAP);
                    }
                    else if (data == "a320rmp2_multi1_15 PRESSED") // RMP2 on
                    {
                        connector.SetDataRefValue("AirbusFBW/RMP2Switch", 1);
                    }
                    else if (data == "a320rmp2_multi1_14 PRESSED") // RMP2 off
                    {
                        connector.SetDataRefValue("AirbusFBW/RMP2Switch", 0);
                    }
                    else if (data == "a320rmp2_enc1_inc") // freq large up for rmp2
                    {
                        connector.SendCommand(Commands.TolisA320_RMP2_FREQ_LARGE_UP);
                    }
                    else if (data == "a320rmp2_enc1_dec") // freq large down for rmp2
                    {
                        connector.SendCommand(Commands.TolisA320_RMP2_FREQ_LARGE_DOWN);
                    }
                    else if (data == "a320rmp2_enc2_inc") // freq small up for rmp2
                    {
                        connector.SendCommand(Commands.TolisA320_RMP2_FREQ_SMALL_UP);
                    }
                    else if (data == "a320rmp2_enc2_dec") // freq small down for rmp2
                    {
                        connector.SendCommand(Commands.TolisA320_RMP2_FREQ_SMALL_DOWN);
                    }
                    else if (data == "a320tcas_multi1_1 PRESSED") // 1 ACPT 
                    {
                        // TCAS keypad keys send one command per press; multi1_8 is mapped to key
                        // 0.
                        connector.SendCommand(Commands.TolisA320_TCAS_KEY1);
                    }
                    else if (data == "a320tcas_multi1_2 PRESSED") // 2 RCL
                    {
                        connector.SendCommand(Commands.TolisA320_TCAS_KEY2);
                    }
                    else if (data == "a320tcas_multi1_3 PRESSED") // 3 DEL
                    {
                        connector.SendCommand(Commands.TolisA320_TCAS_KEY3);
                    }
                    else if (data == "a320tcas_multi1_4 PRESSED") // 4 FL (*)
                    {
                        connector.SendCommand(Commands.TolisA320_TCAS_KEY4);
                    }
                    else if (data == "a320tcas_multi1_5 PRESSED") // 5 FLZ
                    {
                        connector.SendCommand(Commands.TolisA320_TCAS_KEY5);
                    }
                    else if (data == "a320tcas_multi1_6 PRESSED") // 6 UP
                    {
                        connector.SendCommand(Commands.TolisA320_TCAS_KEY6);
                    }
                    else if (data == "a320tcas_multi1_7 PRESSED") // 7
                    {
                        connector.SendCommand(Commands.TolisA320_TCAS_KEY7);
                    }
                    else if (data == "a320tcas_multi1_8 PRESSED") //  0 
                    {
                        connector.SendCommand(Commands.TolisA320_TCAS_KEY0);
                    }
                    else if (data == "a320tcas_multi1_9 PRESSED") // CLR 
                    {
                        connector.SendCommand(Commands.TolisA320_TCAS_KEYCLR);
                    }
                    else if (data == "a320tcas_multi1_10 PRESSED") // A SHORT
                    {
                        // The transponder system choice is a value write: 1 for multi1_10 and 2
                        // for multi1_11.
                        connector.SetDataRefValue("AirbusFBW/XPDRSystem", 1);
                    }
                    else if (data == "a320tcas_multi1_11 PRESSED") // B LONG
                    {
                        connector.SetDataRefValue("AirbusFBW/XPDRSystem", 2);
                    }
                    else if (data == "a320tcas_multi1_12 PRESSED") // ABV (*)
                    {
                    }
                    else if (data == "a320tcas_multi1_0 PRESSED") // IDT
                    {
                        connector.SendCommand(Commands.TolisA320_TCAS_KEYident);
                    }
                    else if (data == "a320tcas_multi1_13 PRESSED") // OFF
                    {
                        connector.SetDataRefValue("AirbusFBW/XPDRTCASMode", 0);
                    }
                    else if (data == "a320tcas_multi1_14 PRESSED") // STBY
                    {
                        // STBY is the only key in this group that writes two datarefs, TCAS mode 1
                        // and then power 2.
                        connector.SetDataRefValue("AirbusFBW/XPDRTCASMode", 1);
                        connector.SetDataRefValue("AirbusFBW/XPDRPower", 2);

                    }
                    else if (data == "a320tcas_multi1_15 PRESSED") // XPDR1
                    {
                        // XPDRPower takes values 0 to 4 across these inputs: 1 for multi1_15, 0
                        // for multi2_1, 3 for multi2_2, 4 for multi2_3, and 2 from STBY above.
                        connector.SetDataRefValue("AirbusFBW/XPDRPower", 1);
                    }
                    else if (data == "a320tcas_multi2_0 PRESSED") // XPDR2
                    {
                    }
                    else if (data == "a320tcas_multi2_1 PRESSED") // ALT RPTG OFF
                    {
                        connector.SetDataRefValue("AirbusFBW/XPDRPower", 0);
                    }
                    else if (data == "a320tcas_multi2_2 PRESSED")
                    {
                        connector.SetDataRefValue("AirbusFBW/XPDRPower", 3);
                    }
                    else if (data == "a320tcas_multi2_3 PRESSED") // test
                    {
                        connector.SetDataRefValue("AirbusFBW/XPDRPower", 4);
                    }
                    else if (data == "a320tcas_multi2_4 PRESSED")
                    {
                    }
                    else if (data == "a320tcas_multi2_5 PRESSED") // TA/RA 
                    {
                        // The altitude select writes 1, 0 and 2 for multi2_5, multi2_6 and
                        // multi2_7.
                        connector.SetDataRefValue("AirbusFBW/XPDRTCASAltSelect", 1);

                    }
                    else if (data == "a320tcas_multi2_6 PRESSED") // TAONLY
                    {
                        connector.SetDataRefValue("AirbusFBW/XPDRTCASAltSelect", 0);
                    }
                    else if (data == "a320tcas_multi2_7 PRESSED") // BELOW
                    {
                        connector.SetDataRefValue("AirbusFBW/XPDRTCASAltSelect", 2);
                    }
                    else if (data == "a320ecam_multi1_0 PRESSED") // TO CONFIG
                    {
                        // ECAM page and control keys send one command per press. Releases are
                        // ignored, apart from the explicit empty branch for multi1_0.
                        connector.SendCommand(Commands.TolisA320_ECAM_toconfig);
                    }
                    else if (data == "a320ecam_multi1_1 PRESSED") // ENGINE
                    {
                        connector.SendCommand(Commands.TolisA320_ECAM_engine);
                    }
                    else if (data == "a320ecam_multi1_2 PRESSED") // PRESS
                    {
                        connector.SendCommand(Commands.TolisA320_ECAM_press);
                    }
                    else if (data == "a320ecam_multi1_3 PRESSED") // HYD
                    {
                        connector.SendCommand(Commands.TolisA320_ECAM_hyd);
                    }
                    else if (data == "a320ecam_multi1_4 PRESSED") // APU
                    {
                        connector.SendCommand(Commands.TolisA320_ECAM_apu);
                    }
                    else if (data == "a320ecam_multi1_5 PRESSED") // EMER CANCEL
                    {
                        connector.SendCommand(Commands.TolisA320_ECAM_emer);
                    }
                    else if (data == "a320ecam_multi1_6 PRESSED") // BLEED
                    {
                        connector.SendCommand(Commands.TolisA320_ECAM_bleed);
                    }
                    else if (data == "a320ecam_multi1_7 PRESSED") // ELEC
                    {
                        connector.SendCommand(Commands.TolisA320_ECAM_elec);
                    }
                    else if (data == "a320ecam_multi1_8 PRESSED") // Fuel
                    {
                        connector.SendCommand(Commands.TolisA320_ECAM_fuel);
                    }
                    else if (data == "a320ecam_multi1_9 PRESSED") // Cond
                    {
                        connector.SendCommand(Commands.TolisA320_ECAM_cond);
                    }
                    else if (data == "a320ecam_multi1_10 PRESSED") // Door
                    {
                        connector.SendCommand(Commands.TolisA320_ECAM_door);
                    }
                    else if (data == "a320ecam_multi1_11 PRESSED") // WHEEL
                    {
                        connector.SendCommand(Commands.TolisA320_ECAM_wheel);
                    }
                    else if (data == "a320ecam_multi1_12 PRESSED") // F-CTL
                    {
                        connector.SendCommand(Commands.TolisA320_ECAM_fctl);
                    }
                    else if (data == "a320ecam_multi1_13 PRESSED") // ALL 
                    {
                        connector.SendCommand(Commands.TolisA320_ECAM_all);
                    }
                    else if (data == "a320ecam_multi1_14 PRESSED") //  CLR Left
                    {
                        connector.SendCommand(Commands.TolisA320_ECAM_clr_l);
                    }
                    else if (data == "a320ecam_multi1_15 PRESSED") //  STS
                    {
                        connector.SendCommand(Commands.TolisA320_ECAM_sts);
                    }
                    else if (data == "a320ecam_clr_PRESSED") //  CLR Right
                    {
                        // These two keys use an underscore instead of a space before PRESSED and
                        // must be matched exactly as the panel sends them.
                        connector.SendCommand(Commands.TolisA320_ECAM_clr_r);
                    }
                    else if (data == "a320ecam_rcl_PRESSED") //  RCL
                    {
                        connector.SendCommand(Commands.TolisA320_ECAM_rcl);
                    }
                    else if (data == "a320ecam_multi1_0 RELEASED") // TO CONFIG released: nothing to send
                    {
                    }

                    else if (data == "a320ecam_multi2_0 PRESSED") // L
                    {
                        // The switching selectors store -1, 0 or 1 for L, NORM and R, each
                        // position on its own pressed input. The same layout repeats for the four
                        // datarefs below.
                        connector.SetDataRefValue("AirbusFBW/AttitudeSwitching", -1);
                    }
                    else if (data == "a320ecam_multi2_1 PRESSED") // NORM
                    {
                        connector.SetDataRefValue("AirbusFBW/AttitudeSwitching", 0);
                    }
                    else if (data == "a320ecam_multi2_2 PRESSED") // R
                    {
                        connector.SetDataRefValue("AirbusFBW/AttitudeSwitching", 1);
                    }
                    else if (data == "a320ecam_multi2_3 PRESSED") // L
                    {
                        connector.SetDataRefValue("AirbusFBW/AirDataSwitching", -1);
                    }
                    else if (data == "a320ecam_multi2_4 PRESSED") // NORM
                    {
                        connector.SetDataRefValue("AirbusFBW/AirDataSwitching", 0);
                    }
                    else if (data == "a320ecam_multi2_5 PRESSED") // R
                    {
                        connector.SetDataRefValue("AirbusFBW/AirDataSwitching", 1);
                    }
                    else if (data == "a320ecam_multi2_6 PRESSED")
                    {
                        connector.SetDataRefValue("AirbusFBW/DMCSwitching", -1);
                    }
                    else if (data == "a320ecam_multi2_7 PRESSED") // NORM
                    {
                        connector.SetDataRefValue("AirbusFBW/DMCSwitching", 0);
                    }
                    else if (data == "a320ecam_multi2_8 PRESSED")
                    {
                        connector.SetDataRefValue("AirbusFBW/DMCSwitching", 1);
                    }
                    else if (data == "a320ecam_multi2_9 PRESSED") // L
                    {
                        connector.SetDataRefValue("AirbusFBW/ECAMNDSwitching", -1);
                    }
                    else if (data == "a320ecam_multi2_10 PRESSED") // NORM
                    {
                        connector.SetDataRefValue("AirbusFBW/ECAMNDSwitching", 0);
                    }
                    else if (data == "a320ecam_multi2_11 PRESSED") // R
                    {
                        connector.SetDataRefValue("AirbusFBW/ECAMNDSwitching", 1);
                    }
                    else if (data == "a320gwl_AUTOLAND_PRESSED") // autoland
                    {

                    }
                    else if (data == "a320gwl_AUTOLAND_RELEASED") // autoland release
                    {

                    }
                    else if (data == "a320gwl_MASTERWARN_PRESSED") // master warn PRESSED
                    {
                        // The master warning and master caution keys on both sides send the same
                        // commands, so either side acknowledges them. Empty branches around these
                        // keys accept the line without any action.
                        connector.SendCommand(Commands.MWTolis); // master warning 1
                    }
                    else if (data == "a320gwl_MASTERWARN_RELEASED") // master warn RELEASED
                    {

                    }
                    else if (data == "a320gwl_MASTERCAUT_PRESSED") // master caution PRESSED
                    {
                        connector.SendCommand(Commands.MCTolis); // master caution
                    }
                    else if (data == "a320gwl_CHRONO_PRESSED") // chrono PRESSED
                    {
                        connector.SendCommand(Commands.ChronoTolis); // chrono
                    }
                    else if (data == "a320gwl_CHRONO_RELEASED") // chrono RELEASED
                    {
                    }
                    else if (data == "a320gwl_SIDESTICK_PRESSED") // sidestick PRESSED
                    {
                    }
                    else if (data == "a320gwl_SIDESTICK_RELEASED") // sidestick RELEASED
                    {
                    }
                    else if (data == "a320gwr_AUTOLAND_PRESSED") // autoland RIGHT PRESSED
                    {
                    }
                    else if (data == "a320gwr_AUTOLAND_RELEASED") // autoland RIGHT RELEASED
                    {
                    }
                    else if (data == "a320gwr_MASTERWARN_PRESSED") // master warn RIGHT PRESSED
                    {
                        connector.SendCommand(Commands.MWTolis); // master warning 1
                    }
                    else if (data == "a320gwr_MASTERWARN_RELEASED") // master warn RIGHT RELEASED
                    {
                    }
                    else if (data == "a320gwr_MASTERCAUT_PRESSED") // master caution PRESSED RIGHT
                    {
                        connector.SendCommand(Commands.MCTolis); // master caution
                    }
                    else if (data == "a320gwr_MASTERCAUT_RELEASED") // master caution RELEASED RIGHT
                    {
                    }
                    else if (data == "a320gwr_CHRONO_PRESSED") // chrono PRESSED RIGHT
                    {
                        // Unlike master warning and master caution, the right chrono has its own
                        // command, separate from the left one.
                        connector.SendCommand(Commands.ChronoFoTolis); // chrono
                    }
                    else if (data == "a320gwr_CHRONO_RELEASED") // chrono RELEASED RIGHT
                    {
                    }
                    else if (data == "a320gwr_SIDESTICK_PRESSED") // sidestick PRESSED RIGHT
                    {
                    }
                    else if (data == "a320gwr_SIDESTICK_RELEASED") // sidestick RELEASED RIGHT
                    {
                    }
                    else if (data.StartsWith("a320inr_pot1_"))
                    {
                        // Here the number must follow the prefix directly, because the prefix
                        // already ends in an underscore and nothing is trimmed;
                        // 'a320inr_pot1_1024' gives 1024.
                        string valStr = data.Substring("a320inr_pot1_".Length);

                        if (int.TryParse(valStr, out int rawVal))
                        {
                            // Map from 0-4095 to 0.0-1.0
                            float fraction = rawVal / 4095.0f;


                            // The reading is not clamped before the write, so the fraction is
                            // rawVal / 4095 as parsed: 1024 gives 0.25 and 4095 gives 1.0.
                            connector.SetDataRefValue("AirbusFBW/PedestalFloodBrightnessLevel", fraction);
                        }
                    }
                    else if (data == "a320inr_btn1_press")
                    {

                    }
                    else if (data == "a320inr_btn2_press")
                    {
                    }
                    else if (data.StartsWith("a320inl_pot1_"))
                    {
                        // Panel flood uses the same parsing and scaling as the pedestal pot above.
                        string valStr = data.Substring("a320inl_pot1_".Length);

                        if (int.TryParse(valStr, out int rawVal))
                        {
                            // Map from 0-4095 to 0.0-1.0
                            float fraction = rawVal / 4095.0f;


                            connector.SetDataRefValue("AirbusFBW/PanelFloodBrightnessLevel", fraction);
                        }
                    }
                    else if (data.StartsWith("a320inl_pot2_"))
                    {
                        string valStr = data.Substring("a320inl_pot2_".Length);

                        if (int.TryParse(valStr, out int rawVal))
                        {
                            // Map from 0-4095 to 0.0-1.0
                            float fraction = rawVal / 4095.0f;
                            // This pot also logs its computed fraction, on top of the raw line
                            // already logged at the top of the method.
                            Log.Information("inl pot 2: " + fraction.ToString());
                            connector.SetDataRefValue("AirbusFBW/PanelBrightnessLevel", fraction);
                        }
                    }
                    else if (data == "a320wxr_multi1_0 PRESSED") // mode
                    {
                        // The radar mode selector writes 0 to 3, one value per pressed input.
                        connector.SetDataRefValue("AirbusFBW/WXSwitchMode", 0);
                    }
                    else if (data == "a320wxr_multi1_1 PRESSED") // mode
                    {
                        connector.SetDataRefValue("AirbusFBW/WXSwitchMode", 1);
                    }
                    else if (data == "a320wxr_multi1_2 PRESSED") // mode
                    {
                        connector.SetDataRefValue("AirbusFBW/WXSwitchMode", 2);
                    }
                    else if (data == "a320wxr_multi1_3 PRESSED") // mode
                    {
                        connector.SetDataRefValue("AirbusFBW/WXSwitchMode", 3);
                    }
                    else if (data == "a320wxr_multi1_5 PRESSED") // multiscan
                    {
                        // Multiscan uses two pressed-only inputs: 1 on multi1_5 and 0 on multi1_4.
                        connector.SetDataRefValue("AirbusFBW/WXSwitchMultiscan", 1); // ON
                    }
                    else if (data == "a320wxr_multi1_4 PRESSED") // multiscan
                    {
                        connector.SetDataRefValue("AirbusFBW/WXSwitchMultiscan", 0); // OFF
                    }
                    else if (data == "a320wxr_multi1_6 PRESSED") // GCS OFF
                    {
                        // GCS OFF sends begin on press and end on release, so the command lasts as
                        // long as the button is held.
                        connector.SendCommand(Commands.A320WxrGcsOffBegin);
                    }
                    else if (data == "a320wxr_multi1_6 RELEASED") // GCS OFF
                    {
                        connector.SendCommand(Commands.A320WxrGcsOffEnd);
                    }
                    else if (data == "a320wxr_multi1_9 PRESSED") // PWS
                    {
                        // PWS writes 2 or 0 on its two pressed inputs; releases write nothing.
                        connector.SetDataRefValue("AirbusFBW/WXSwitchPWS", 2);
                    }
                    else if (data == "a320wxr_multi1_8 PRESSED") // PWS
                    {
                        connector.SetDataRefValue("AirbusFBW/WXSwitchPWS", 0);
                    }
                    else if (data == "a320wxr_multi1_11 PRESSED") // power
                    {
                        // Radar power follows the three-position scheme: multi1_11 PRESSED gives
                        // 2, multi1_10 PRESSED gives 0, and either release gives 1.
                        connector.SetDataRefValue("AirbusFBW/WXPowerSwitch", 2);
                    }
                    else if (data == "a320wxr_multi1_10 RELEASED") // power
                    {
                        connector.SetDataRefValue("AirbusFBW/WXPowerSwitch", 1);
                    }
                    else if (data == "a320wxr_multi1_10 PRESSED") // power
                    {
                        connector.SetDataRefValue("AirbusFBW/WXPowerSwitch", 0);
                    }
                    else if (data == "a320wxr_multi1_11 RELEASED") // power
                    {
                        connector.SetDataRefValue("AirbusFBW/WXPowerSwitch", 1);
                    }
                    else if (data.StartsWith("a320wxr_pot1_"))
                    {
                        // Gain and tilt readings are parsed like the flood pots, with the number
                        // directly after the prefix and no trimming.
                        string valStr = data.Substring("a320wxr_pot1_".Length);

                        if (int.TryParse(valStr, out int rawVal))
                        {
                            // Map to the radar gain range
                            float val = MapPotToRange(rawVal, -150f, 120f, 10f);

                            // MapPotToRange receives the raw reading with bounds -150 and 120 and
                            // a last argument of 10, and its result is written unchanged as the
                            // gain.
                            connector.SetDataRefValue("AirbusFBW/WXRadarGain", val);
                        }
                    }
                    else if (data.StartsWith("a320wxr_pot2_"))
                    {
                        string valStr = data.Substring("a320wxr_pot2_".Length);

                        if (int.TryParse(valStr, out int rawVal))
                        {
                            // Map to the radar tilt range
                            float val = MapPotToRange(rawVal, -120f, 120f, 5f);

                            // Tilt calls the same helper with bounds -120 and 120 and a last
                            // argument of 5, and writes the result unchanged.
                            connector.SetDataRefValue("AirbusFBW/WXRadarTilt", val);
                        }
                    }
                }


            }

            // ACP1/ACP2 audio control panels speak their own message grammar.
            HandleAcpData(portName, data);
        }
    }
}
