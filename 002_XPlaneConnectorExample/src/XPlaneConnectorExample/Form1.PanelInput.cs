/*
 * Routes each text line that a serial-connected panel sends to the simulator. Device banners are
 * handled first. A banner that carries a firmware version records a display label and a device
 * kind for the port, then pushes the current state back to that device. A shorter banner only
 * re-sends state to ACP units. ILCP lines go to their own handler. With profile 1 active, the
 * remaining lines are matched against a long chain of exact switch, encoder and potentiometer
 * messages, which become X-Plane commands or dataref writes. Any line that does not return early
 * is then also passed to HandleAcpData.
 */
using System;
using XPlaneConnector.DataRefs;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Windows.Forms;
using System.Security.Policy;
using XPlaneConnector;
using Serilog;
using RalleRel;

namespace XPlaneConnectorExample
{
    public partial class Form1 : Form
    {
            /// <summary>
            /// Called with the port a line arrived on and the line itself. Per-port state lives in
            /// _labelByPortName and _kindByPortName: this method writes them when a device
            /// announces itself and reads them to decide which state to re-send. The banner checks
            /// ignore case. The chain below compares with == and fixed prefixes, so a switch
            /// message must match its text exactly, including case, to trigger anything.
            /// </summary>
            private void managingValuesFromArduino(string portName, string data)
            {
                // A null line is dropped before any state is touched, since every check below
                // calls methods on data.
                if (data == null) return;

                // The full banner must be tested before the shorter one below, because both start
                // with the same words. If the order were swapped, a banner that carries a firmware
                // version would land in the short branch, and the port would never get a label or
                // a kind.
                if (data.StartsWith("Sim Gauges", StringComparison.OrdinalIgnoreCase) &&
                    data.IndexOf("is ready to work", StringComparison.OrdinalIgnoreCase) >= 0 &&
                    data.IndexOf("firmware version", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    // Label and firmware text are both parsed out of the same banner line. When no
                    // firmware text is found, the label is stored alone. Otherwise the two are
                    // joined, so label X with firmware 1.2 becomes "X FW 1.2".
                    var label = ExtractDeviceLabel(data);
                    var fw = ExtractFirmwareVersion(data);
                    var pretty = label;
                    if (!string.IsNullOrEmpty(fw))
                        pretty += " FW " + fw;
                    // The indexer adds or replaces, so a device that announces itself again on the
                    // same port overwrites its earlier label.
                    _labelByPortName[portName] = pretty;
                    // When the port has no entry yet, TryGetValue leaves k at the enum's default
                    // value, and that value then goes through the same ACP test as any recorded
                    // kind.
                    DeviceKind k;
                    _kindByPortName.TryGetValue(portName, out k);
                    // A recorded kind of ACP1 or ACP2 is kept. Any other kind is replaced by one
                    // inferred from the label, so the identity text cannot turn a port already
                    // known as an ACP into something else.
                    if (k != DeviceKind.ACP1 && k != DeviceKind.ACP2)
                        _kindByPortName[portName] = InferKindFromIdentityText(label);
                    Log.Information("[" + portName + "] Identified device: " + pretty);
                    // The log box is a WinForms control, so the append is marshalled onto its
                    // owning thread with Invoke, which waits until the UI thread has run it. When
                    // the control is null, only the Serilog entry above is written.
                    if (polelogow != null)
                        polelogow.Invoke((Action)(() =>
                        {
                            // The local timestamp and port are prefixed, and a line break goes
                            // before the text, so each detection starts on a new line of the log
                            // box.
                            polelogow.AppendText(Environment.NewLine + DateTime.Now + " [" + portName + "] Detected " + pretty);
                        }));
                    // After identification the device gets back the simulator state that matches
                    // its kind. Both ILCP kinds share one resend method and differ only in the
                    // state object passed, _ilcp1 or _ilcp2. Any other kind gets nothing re-sent.
                    DeviceKind dk;
                    if (_kindByPortName.TryGetValue(portName, out dk))
                    {
                        if (dk == DeviceKind.ACP1) ResendAcp1State();
                        else if (dk == DeviceKind.ACP2) ResendAcp2State();
                        else if (dk == DeviceKind.ILCP)
                            ResendIlcpState(_ilcp1);
                        else if (dk == DeviceKind.ILCP2)
                            ResendIlcpState(_ilcp2);
                    }

                    // Returning here keeps the banner out of the raw data log, the ILCP handler,
                    // the switch chain and HandleAcpData.
                    return;
                }

                // A banner without a firmware version neither relabels the port nor infers its
                // kind. It only re-sends state, and only when the port is already recorded as ACP1
                // or ACP2, so ILCP and unrecorded ports get nothing.
                if (data.StartsWith("Sim Gauges", StringComparison.OrdinalIgnoreCase) &&
                    data.IndexOf("is ready to work", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    DeviceKind dk;
                    if (_kindByPortName.TryGetValue(portName, out dk))
                    {
                        if (dk == DeviceKind.ACP1) ResendAcp1State();
                        else if (dk == DeviceKind.ACP2) ResendAcp2State();
                    }

                    // Like the full banner, this one ends processing here and never reaches
                    // HandleAcpData.
                    return;
                }

                // Every non-banner line is logged before dispatch, including every potentiometer
                // sample, so a panel that streams pot readings adds one log entry per reading.
                Log.Information("data: " + data);
                // ILCP messages are matched with an ordinal, case-sensitive prefix and handled
                // entirely by HandleIlcpData. Returning skips both the switch chain and
                // HandleAcpData for them.
                if (data.StartsWith("a320ilcp", StringComparison.Ordinal))
                {
                    HandleIlcpData(data);
                    return;
                }

                //Przedzial Arduino
                if (chosenProfile == 1)
                {
                    // The whole chain runs only for profile 1 and a non-empty line; with any other
                    // profile these messages go straight to HandleAcpData at the end. Branches are
                    // tested top to bottom and the first match wins, so one message triggers at
                    // most one action here.
                    if (!data.Equals(""))
                    {
                        //Here will be all commands from Arduino
                        //OVH



                        if (data == "a320ovh_multi1_9 PRESSED" || data == "a320ovh_multi1_8 RELEASED")
                        {
                            // The beacon reports on two inputs. Closing multi1_9 or opening
                            // multi1_8 both send the on command, and the opposite pair sends the
                            // off command, so either contact alone is enough to set the state.
                            SendCmd(Commands.BeaconOnTolis);
                        }
                        else if (data == "a320ovh_multi1_9 RELEASED" || data == "a320ovh_multi1_8 PRESSED")
                        {
                            SendCmd(Commands.BeaconOffTolis);
                        }


                        //IRS1
                        else if (data == "a320ovh_multi5_8 PRESSED")
                        {
                            // The IRS entries are inverted relative to the contact: a press writes
                            // 0 and a release writes 1. This holds for all three units, each on
                            // its own array index 0, 1 or 2.
                            SetDr("AirbusFBW/IRSwitchArray[0]", 0);
                        }
                        else if (data == "a320ovh_multi5_8 RELEASED")
                        {
                            SetDr("AirbusFBW/IRSwitchArray[0]", 1);
                        }

                        //IRS2
                        else if (data == "a320ovh_multi5_10 RELEASED")
                        {
                            SetDr("AirbusFBW/IRSwitchArray[1]", 1);
                        }
                        else if (data == "a320ovh_multi5_10 PRESSED")
                        {
                            SetDr("AirbusFBW/IRSwitchArray[1]", 0);
                        }

                        //IRS3
                        else if (data == "a320ovh_multi5_9 PRESSED")
                        {
                            SetDr("AirbusFBW/IRSwitchArray[2]", 0);
                        }
                        else if (data == "a320ovh_multi5_9 RELEASED")
                        {
                            SetDr("AirbusFBW/IRSwitchArray[2]", 1);
                        }


                        //ADR1-1
                        else if (data == "a320ovh_multi4_15 PRESSED")
                        {
                            // The ADIRU selectors give each position of each unit its own input.
                            // Only presses are handled, writing 0, 1 or 2 to that unit's array
                            // entry, and releases match no branch, so the last pressed position
                            // stays set. Example: multi5_4 pressed writes 2 to index 1.
                            SetDr("AirbusFBW/ADIRUSwitchArray[0]", 0);
                        }

                        //ADR2-1
                        else if (data == "a320ovh_multi5_2 PRESSED")
                        {
                            SetDr("AirbusFBW/ADIRUSwitchArray[1]", 0);
                        }

                        //ADR3-1
                        else if (data == "a320ovh_multi4_12 PRESSED")
                        {
                            SetDr("AirbusFBW/ADIRUSwitchArray[2]", 0);
                        }

                        //ADR1-2
                        else if (data == "a320ovh_multi5_0 PRESSED")
                        {
                            SetDr("AirbusFBW/ADIRUSwitchArray[0]", 1);
                        }

                        //ADR2-2
                        else if (data == "a320ovh_multi5_3 PRESSED")
                        {
                            SetDr("AirbusFBW/ADIRUSwitchArray[1]", 1);
                        }

                        //ADR3-2
                        else if (data == "a320ovh_multi4_13 PRESSED")
                        {
                            SetDr("AirbusFBW/ADIRUSwitchArray[2]", 1);
                        }


                        //ADR1-3
                        else if (data == "a320ovh_multi5_1 PRESSED")
                        {
                            SetDr("AirbusFBW/ADIRUSwitchArray[0]", 2);
                        }

                        //ADR2-3
                        else if (data == "a320ovh_multi5_4 PRESSED")
                        {
                            SetDr("AirbusFBW/ADIRUSwitchArray[1]", 2);
                        }

                        //ADR3-3
                        else if (data == "a320ovh_multi4_14 PRESSED")
                        {
                            SetDr("AirbusFBW/ADIRUSwitchArray[2]", 2);
                        }




                        // FUEL OHP 7
                        else if (data == "a320ovh_multi3_2 PRESSED")
                        {
                            // Fuel panel entry 7 follows the contact directly, press 1 and release
                            // 0, unlike pump entries 2 and 3 below.
                            SetDr("AirbusFBW/FuelOHPArray[7]", 1);
                        }
                        else if (data == "a320ovh_multi3_2 RELEASED")
                        {
                            SetDr("AirbusFBW/FuelOHPArray[7]", 0);
                        }

                        //ENG 1 FIRE
                        else if (data == "a320ovh_multi4_4 PRESSED")
                        {
                            // Each fire test button sends one command on press and a paired
                            // command on release, not a single toggle, so both edges must arrive
                            // for the pair to be complete.
                            SendCmd(Commands.FireTestEng1Tolisbegin);
                        }
                        else if (data == "a320ovh_multi4_4 RELEASED")
                        {
                            SendCmd(Commands.FireTestEng1Tolisend);
                        }

                        //ENG 2 FIRE
                        else if (data == "a320ovh_multi4_6 PRESSED")
                        {
                            SendCmd(Commands.FireTestEng2Tolisbegin);
                        }
                        else if (data == "a320ovh_multi4_6 RELEASED")
                        {
                            SendCmd(Commands.FireTestEng2Tolisend);
                        }

                        //APU FIRE
                        else if (data == "a320ovh_multi4_5 PRESSED")
                        {
                            SendCmd(Commands.FireTestApuTolisbegin);
                        }
                        else if (data == "a320ovh_multi4_5 RELEASED")
                        {
                            SendCmd(Commands.FireTestApuTolisend);
                        }

                        //FOB L Lower pump
                        else if (data == "a320ovh_multi3_5 RELEASED")
                        {
                            // Both left-wing pump entries are inverted: releasing writes 1 and
                            // pressing writes 0.
                            SetDr("AirbusFBW/FuelOHPArray[2]", 1);
                        }
                        else if (data == "a320ovh_multi3_5 PRESSED")
                        {
                            SetDr("AirbusFBW/FuelOHPArray[2]", 0);
                        }
                        //FOB L upper pump
                        else if (data == "a320ovh_multi3_6 RELEASED")
                        {
                            SetDr("AirbusFBW/FuelOHPArray[3]", 1);
                        }
                        else if (data == "a320ovh_multi3_6 PRESSED")
                        {
                            SetDr("AirbusFBW/FuelOHPArray[3]", 0);
                        }




                        //TERR ON
                        else if (data == "a320ovh_multi2_9 RELEASED")
                        {
                            // From here on, many two-state switches send separate on and off
                            // commands instead of writing a dataref. In this whole group, through
                            // the engine start and MESA switches, the release sends the on command
                            // and the press sends the off command.
                            SendCmd(Commands.TerrainOnTolis);
                        }
                        else if (data == "a320ovh_multi2_9 PRESSED")
                        {
                            SendCmd(Commands.TerrainOffTolis);
                        }

                        //Sys 1 / Sys 2
                        else if (data == "a320ovh_multi2_8 RELEASED")
                        {
                            SendCmd(Commands.SystemOnTolis);
                        }
                        else if (data == "a320ovh_multi2_8 PRESSED")
                        {
                            SendCmd(Commands.SystemOffTolis);
                        }

                        //GS Mode
                        else if (data == "a320ovh_multi3_0 RELEASED")
                        {
                            SendCmd(Commands.GSmodeOnTolis);
                        }
                        else if (data == "a320ovh_multi3_0 PRESSED")
                        {
                            SendCmd(Commands.GSmodeOffTolis);
                        }

                        //Pump FOL 1
                        else if (data == "a320ovh_multi3_3 RELEASED")
                        {
                            SendCmd(Commands.FuelPumpLWing1OnTolis);
                        }
                        else if (data == "a320ovh_multi3_3 PRESSED")
                        {
                            SendCmd(Commands.FuelPumpLWing1OffTolis);
                        }

                        //Pump FOL 2
                        else if (data == "a320ovh_multi3_4 RELEASED")
                        {
                            SendCmd(Commands.FuelPumpLWing2OnTolis);
                        }
                        else if (data == "a320ovh_multi3_4 PRESSED")
                        {
                            SendCmd(Commands.FuelPumpLWing2OffTolis);
                        }

                        //Pump FOR 1
                        else if (data == "a320ovh_multi3_8 RELEASED")
                        {
                            SendCmd(Commands.FuelPumpRWing1OnTolis);
                        }
                        else if (data == "a320ovh_multi3_8 PRESSED")
                        {
                            SendCmd(Commands.FuelPumpRWing1OffTolis);
                        }

                        //Pump FOR 2
                        else if (data == "a320ovh_multi3_9 RELEASED")
                        {
                            SendCmd(Commands.FuelPumpRWing2OnTolis);
                        }
                        else if (data == "a320ovh_multi3_9 PRESSED")
                        {
                            SendCmd(Commands.FuelPumpRWing2OffTolis);
                        }

                        //Pos sw3
                        else if (data == "a320ovh_multi3_1 RELEASED")
                        {
                            SendCmd(Commands.Flap3OnTolis);
                        }
                        else if (data == "a320ovh_multi3_1 PRESSED")
                        {
                            SendCmd(Commands.Flap3offTolis);
                        }

                        //Battery 1
                        else if (data == "a320ovh_multi3_10 RELEASED")
                        {
                            SendCmd(Commands.Bat1OnTolis);
                        }
                        else if (data == "a320ovh_multi3_10 PRESSED")
                        {
                            SendCmd(Commands.Bat1OffTolis);
                        }

                        //Battery 2
                        else if (data == "a320ovh_multi3_11 RELEASED")
                        {
                            SendCmd(Commands.Bat2OnTolis);
                        }
                        else if (data == "a320ovh_multi3_11 PRESSED")
                        {
                            SendCmd(Commands.Bat2OffTolis);
                        }
                        //Power

                        else if (data == "a320ovh_multi4_9 PRESSED")
                        {
                            // External power has only a press branch, which sends a toggle
                            // command, so each press flips the state and releases match nothing.
                            SendCmd(Commands.ExtPowToggleTolis);
                        }

                        //WingAntiIce
                        else if (data == "a320ovh_multi3_13 PRESSED")
                        {
                            SendCmd(Commands.WingOffTolis);
                        }
                        else if (data == "a320ovh_multi3_13 RELEASED")
                        {
                            SendCmd(Commands.WingOnTolis);
                        }

                        //Eng1 Start
                        else if (data == "a320ovh_multi3_14 RELEASED")
                        {
                            SendCmd(Commands.Eng1OnTolis);
                        }
                        else if (data == "a320ovh_multi3_14 PRESSED")
                        {
                            SendCmd(Commands.Eng1OffTolis);
                        }

                        //Eng2 Start
                        else if (data == "a320ovh_multi3_15 RELEASED")
                        {
                            SendCmd(Commands.Eng2OnTolis);
                        }
                        else if (data == "a320ovh_multi3_15 PRESSED")
                        {
                            SendCmd(Commands.Eng2OffTolis);
                        }

                        //Crew oxy
                        else if (data == "a320ovh_multi4_0 RELEASED")
                        {
                            // Crew oxygen, both packs and APU bleed are dataref writes with the
                            // same inverted sense as the command switches above: release writes 1
                            // and press writes 0.
                            SetDr("AirbusFBW/CrewOxySwitch", 1);
                        }
                        else if (data == "a320ovh_multi4_0 PRESSED")
                        {
                            SetDr("AirbusFBW/CrewOxySwitch", 0);
                        }

                        //Call
                        else if (data == "a320ovh_multi4_10 PRESSED")
                        {
                            // Only the press is handled; the release falls through every branch
                            // without effect.
                            SendCmd(Commands.CallsFWD);
                        }

                        //Pkg 1
                        else if (data == "a320ovh_multi4_1 PRESSED")
                        {
                            SetDr("AirbusFBW/Pack1Switch", 0);
                        }
                        else if (data == "a320ovh_multi4_1 RELEASED")
                        {
                            SetDr("AirbusFBW/Pack1Switch", 1);
                        }

                        //Pkg 2
                        else if (data == "a320ovh_multi4_3 PRESSED")
                        {
                            SetDr("AirbusFBW/Pack2Switch", 0);
                        }
                        else if (data == "a320ovh_multi4_3 RELEASED")
                        {
                            SetDr("AirbusFBW/Pack2Switch", 1);
                        }

                        //Bleed
                        else if (data == "a320ovh_multi4_2 PRESSED")
                        {
                            SetDr("AirbusFBW/APUBleedSwitch", 0);
                        }
                        else if (data == "a320ovh_multi4_2 RELEASED")
                        {
                            SetDr("AirbusFBW/APUBleedSwitch", 1);
                        }

                        //Wiper
                        else if (data == "a320ovh_multi5_5 PRESSED")
                        {
                            // The wiper selector has one input per position and writes the same
                            // value, 0, 1 or 2, to both the left and right wiper datarefs on each
                            // press.
                            SetDr("AirbusFBW/LeftWiperSwitch", 0);
                            SetDr("AirbusFBW/RightWiperSwitch", 0);
                        }
                        else if (data == "a320ovh_multi5_6 PRESSED")
                        {
                            SetDr("AirbusFBW/LeftWiperSwitch", 1);
                            SetDr("AirbusFBW/RightWiperSwitch", 1);
                        }
                        else if (data == "a320ovh_multi5_7 PRESSED")
                        {
                            SetDr("AirbusFBW/LeftWiperSwitch", 2);
                            SetDr("AirbusFBW/RightWiperSwitch", 2);
                        }
                        // FLR LT
                        else if (data == "a320ovh_multi1_5 PRESSED")
                        {
                            // Three-position switch on two contacts: multi1_5 pressed writes 2,
                            // multi1_4 pressed writes 0, and releasing either writes the middle
                            // value 1. A switch with neither contact closed is therefore taken to
                            // be in its middle position.
                            SetDr("AirbusFBW/OHPLightSwitches[7]", 2);
                        }
                        else if (data == "a320ovh_multi1_4 PRESSED")
                        {
                            SetDr("AirbusFBW/OHPLightSwitches[7]", 0);
                        }
                        else if (data == "a320ovh_multi1_5 RELEASED" || data == "a320ovh_multi1_4 RELEASED")
                        {
                            SetDr("AirbusFBW/OHPLightSwitches[7]", 1);
                        }
                        //OpenWing
                        else if (data == "a320ovh_multi1_11 PRESSED")
                        {
                            // The wing switch sends a command only when one of its two inputs is
                            // pressed; releases match nothing.
                            SendCmd(Commands.WingOnSwitchTolis);
                        }
                        else if (data == "a320ovh_multi1_10 PRESSED")
                        {
                            SendCmd(Commands.WingOffSwitchTolis);
                        }
                        //OvhLight2
                        else if (data == "a320ovh_multi1_6 PRESSED")
                        {
                            // OHPLightSwitches index 2 uses the same three-position pattern:
                            // multi1_6 pressed gives 0, multi1_7 pressed gives 2, and the release
                            // of either gives 1.
                            SetDr("AirbusFBW/OHPLightSwitches[2]", 0);
                        }
                        else if (data == "a320ovh_multi1_6 RELEASED" || data == "a320ovh_multi1_7 RELEASED")
                        {
                            SetDr("AirbusFBW/OHPLightSwitches[2]", 1);
                        }
                        else if (data == "a320ovh_multi1_7 PRESSED")
                        {
                            SetDr("AirbusFBW/OHPLightSwitches[2]", 2);
                        }

                        //Stby Mode
                        else if (data == "a320ovh_multi1_14 PRESSED")
                        {
                            // Standby mode has two press-only inputs writing 0 or 1, so the value
                            // from the last press stays in place.
                            SetDr("AirbusFBW/OHPLightSwitches[6]", 0);
                        }
                        else if (data == "a320ovh_multi1_15 PRESSED")
                        {
                            SetDr("AirbusFBW/OHPLightSwitches[6]", 1);
                        }

                        //Wing FAKE RELAESED 0 1
                        else if (data == "a320ovh_multi1_0 RELEASED" || data == "a320ovh_multi1_1 RELEASED")
                        {
                            // The release branch for entry 4 comes before its press branches but
                            // matches different strings, so the order changes nothing. The mapping
                            // is the usual one: 0 for multi1_0, 2 for multi1_1, and 1 when either
                            // opens.
                            SetDr("AirbusFBW/OHPLightSwitches[4]", 1);
                        }
                        //wing
                        else if (data == "a320ovh_multi1_1 PRESSED")
                        {
                            SetDr("AirbusFBW/OHPLightSwitches[4]", 2);
                        }
                        else if (data == "a320ovh_multi1_0 PRESSED")
                        {
                            SetDr("AirbusFBW/OHPLightSwitches[4]", 0);
                        }

                        //Eng FAKE RELEASED
                        else if (data == "a320ovh_multi1_2 RELEASED" || data == "a320ovh_multi1_3 RELEASED")
                        {
                            // Entry 5 follows the same three-position mapping with multi1_2 giving
                            // 0 and multi1_3 giving 2.
                            SetDr("AirbusFBW/OHPLightSwitches[5]", 1);
                        }
                        //ENG
                        else if (data == "a320ovh_multi1_3 PRESSED")
                        {
                            SetDr("AirbusFBW/OHPLightSwitches[5]", 2);
                        }
                        else if (data == "a320ovh_multi1_2 PRESSED")
                        {
                            SetDr("AirbusFBW/OHPLightSwitches[5]", 0);
                        }

                        //NOSE FAKE RERESED
                        else if (data == "a320ovh_multi2_0 PRESSED")
                        {
                            // Nose entry 3 also maps multi2_0 pressed to 0, multi2_1 pressed to 2,
                            // and the release of either to 1.
                            SetDr("AirbusFBW/OHPLightSwitches[3]", 0);
                        }

                        //NOSE
                        else if (data == "a320ovh_multi2_1 PRESSED")
                        {
                            SetDr("AirbusFBW/OHPLightSwitches[3]", 2);
                        }
                        else if (data == "a320ovh_multi2_0 RELEASED" || data == "a320ovh_multi2_1 RELEASED")
                        {
                            SetDr("AirbusFBW/OHPLightSwitches[3]", 1);
                        }

                        //MESA
                        else if (data == "a320ovh_multi3_12 RELEASED")
                        {
                            SendCmd(Commands.MSOnTolis);
                        }
                        else if (data == "a320ovh_multi3_12 PRESSED")
                        {
                            SendCmd(Commands.MSOffTolis);
                        }
                        //Eng Start mode
                        else if (data == "a320ovh_multi4_11 PRESSED")
                        {
                            // Engine start mode has only a press branch, which sends one command
                            // per press.
                            SendCmd(Commands.StartToggleolis);
                        }
                        //Emer gen
                        else if (data == "a320ovh_multi2_7 PRESSED")
                        {
                            // Emergency generator entry 9 has press branches only, 1 for multi2_7
                            // and 0 for multi2_6, so the last pressed input decides the value.
                            SetDr("AirbusFBW/OHPLightSwitches[9]", 1);
                        }
                        else if (data == "a320ovh_multi2_6 PRESSED")
                        {
                            SetDr("AirbusFBW/OHPLightSwitches[9]", 0);
                        }
                        //IR MONITOR
                        else if (data == "a320ovh_multi2_14 PRESSED")
                        {
                            // Entry 8 uses the three-position pattern: multi2_14 pressed gives 2,
                            // multi2_15 pressed gives 0, and either release gives 1.
                            SetDr("AirbusFBW/OHPLightSwitches[8]", 2);
                        }
                        else if (data == "a320ovh_multi2_15 RELEASED" || data == "a320ovh_multi2_14 RELEASED")
                        {
                            SetDr("AirbusFBW/OHPLightSwitches[8]", 1);
                        }
                        else if (data == "a320ovh_multi2_15 PRESSED")
                        {
                            SetDr("AirbusFBW/OHPLightSwitches[8]", 0);
                        }


                        //Lowered annun
                        else if (data == "a320ovh_multi2_13 RELEASED" || data == "a320ovh_multi2_12 RELEASED")
                        {
                            // AnnunMode uses the same pattern on its own dataref: multi2_13
                            // pressed gives 0, multi2_12 pressed gives 2, and either release gives
                            // 1.
                            SetDr("AirbusFBW/AnnunMode", 1);
                        }
                        else if (data == "a320ovh_multi2_13 PRESSED")
                        {
                            SetDr("AirbusFBW/AnnunMode", 0);
                        }
                        else if (data == "a320ovh_multi2_12 PRESSED")
                        {
                            SetDr("AirbusFBW/AnnunMode", 2);
                        }

                        //Smoke
                        else if (data == "a320ovh_multi2_2 PRESSED")
                        {
                            // Entry 11 is press-only with two inputs, 0 for multi2_2 and 1 for
                            // multi2_3.
                            SetDr("AirbusFBW/OHPLightSwitches[11]", 0);
                        }
                        else if (data == "a320ovh_multi2_3 PRESSED")
                        {
                            SetDr("AirbusFBW/OHPLightSwitches[11]", 1);
                        }
                        //Nose 2
                        else if (data == "a320ovh_multi2_4 PRESSED")
                        {
                            // Entry 12 is three-position: multi2_4 pressed gives 0, multi2_5
                            // pressed gives 2, and either release gives 1.
                            SetDr("AirbusFBW/OHPLightSwitches[12]", 0);
                        }
                        else if (data == "a320ovh_multi2_5 RELEASED" || data == "a320ovh_multi2_4 RELEASED")
                        {
                            SetDr("AirbusFBW/OHPLightSwitches[12]", 1);
                        }
                        else if (data == "a320ovh_multi2_5 PRESSED")
                        {
                            SetDr("AirbusFBW/OHPLightSwitches[12]", 2);
                        }

                        //Eng emer
                        else if (data == "a320ovh_multi2_10 PRESSED")
                        {
                            // Entry 10 is three-position: multi2_10 pressed gives 2, multi2_11
                            // pressed gives 0, and either release gives 1.
                            SetDr("AirbusFBW/OHPLightSwitches[10]", 2);
                        }
                        else if (data == "a320ovh_multi2_11 PRESSED")
                        {
                            SetDr("AirbusFBW/OHPLightSwitches[10]", 0);
                        }
                        else if (data == "a320ovh_multi2_10 RELEASED" || data == "a320ovh_multi2_11 RELEASED")
                        {
                            SetDr("AirbusFBW/OHPLightSwitches[10]", 1);
                        }



                        //Kolorowe przełączniki

                        else if (data == "a320ovh_multi4_7 PRESSED")
                        {
                            // The two colored buttons have no fixed function. The exact string in
                            // leftBlackKorry, or in rightBlackKorry for the other button, picks
                            // the action for each press. A value that matches none of the four
                            // names makes the press do nothing.
                            if (leftBlackKorry == "Yellow Elec Pump")
                            {
                                // The yellow pump action writes the opposite of
                                // tmpTolisA320OVH_yellowelecpump: a 0 there writes 1, and any
                                // other value writes 0. A second press therefore writes something
                                // different only if that field has changed in the meantime.
                                if (tmpTolisA320OVH_yellowelecpump == 0)
                                {
                                    SetDr("AirbusFBW/HydOHPArray[3]", 1);
                                }
                                else { SetDr("AirbusFBW/HydOHPArray[3]", 0); }
                            }
                            else if (leftBlackKorry == "Chrono")
                            {
                                SendCmd(Commands.ChronoTolis);
                            }
                            else if (leftBlackKorry == "Master Caution")
                            {
                                SendCmd(Commands.MCCaptTolis);
                            }
                            else if (leftBlackKorry == "Master Warning")
                            {
                                SendCmd(Commands.MWCaptTolis);
                            }
                        }
                        else if (data == "a320ovh_multi4_7 RELEASED")
                        {
                            //teoretycznie nie powinno jesli używane są tylko przyciski
                        }

                        else if (data == "a320ovh_multi4_8 PRESSED")
                        {
                            // This button works the same way as the left one but is driven by
                            // rightBlackKorry, so both buttons can be set to the same action.
                            if (rightBlackKorry == "Yellow Elec Pump")
                            {
                                if (tmpTolisA320OVH_yellowelecpump == 0)
                                {
                                    SetDr("AirbusFBW/HydOHPArray[3]", 1);
                                }
                                else { SetDr("AirbusFBW/HydOHPArray[3]", 0); }
                            }
                            else if (rightBlackKorry == "Chrono")
                            {
                                SendCmd(Commands.ChronoTolis);
                            }
                            else if (rightBlackKorry == "Master Caution")
                            {
                                SendCmd(Commands.MCCaptTolis);
                            }
                            else if (rightBlackKorry == "Master Warning")
                            {
                                SendCmd(Commands.MWCaptTolis);
                            }
                        }
                        else if (data == "a320ovh_multi4_8 RELEASED")
                        {
                            //teoretycznie nie powinno jesli używane są tylko przyciski
                        }


                        else if (data.StartsWith("a320ovh_potvalue"))
                        {
                            // With DC flagged off, the backlight is forced dark once: led0 is sent
                            // only if the last level was not already 0, so later samples don't
                            // resend it. The return exits the whole method, so this message never
                            // reaches HandleAcpData, and X-Plane gets no brightness write.
                            if (!_tolisDcAlive)
                            {
                                if (_lastOvhLevel != 0)
                                {
                                    sendSimWarArduino("a320ovh_led0");
                                    _lastOvhLevel = 0;
                                }
                                return; // ignoruj pot_value gdy DC OFF
                            }
                            // Format: a320ovh_potvalue_1234
                            string valueStr = data.Substring("a320ovh_potvalue".Length).TrimStart('_', ' ');
                            // The prefix is cut off and leading underscores or spaces are removed,
                            // so "a320ovh_potvalue_1234" and "a320ovh_potvalue 1234" both give
                            // 1234. A value that does not parse is dropped with no LED or dataref
                            // change.
                            if (int.TryParse(valueStr, out int rawValue))
                            {
                                // Clamp surowej wartości ADC
                                if (rawValue < 0) rawValue = 0;
                                // Readings are clamped to 0..4095, the range of a 12-bit reading,
                                // before any threshold is applied.
                                if (rawValue > 4095) rawValue = 4095;

                                // Histereza ADC + progi wyzerowania
                                const int DEADZONE_ADC = 140;
                                // These constants form a hysteresis band. A dark backlight turns
                                // on only at 140 or more, but a lit one turns off only at 80 or
                                // less, so a knob resting between 81 and 139 does not flicker
                                // between states. Readings of 4000 and above count as full scale.
                                const int TURN_OFF_ADC = 80;
                                const int ADC_MAX_ADC = 4000;

                                // Which rule applies depends on _lastOvhLevel, the level last sent
                                // to the panel, not on the current reading.
                                int targetLevel;
                                // Off state: the reading must clear the deadzone to light up. A
                                // reading under 140 keeps level 0 and leaves the filter untouched.
                                if (_lastOvhLevel <= 0)
                                {
                                    if (rawValue < DEADZONE_ADC)
                                    {
                                        targetLevel = 0;
                                    }
                                    else if (rawValue >= ADC_MAX_ADC)
                                    {
                                        targetLevel = 255;
                                    }
                                    else
                                    {
                                        // In this branch the reading lies in 140..3999, so
                                        // normalized already falls within 0..1 and needs no clamp.
                                        // Example with an unseeded filter: raw 2070 gives
                                        // (2070-140)/3860 = 0.5, the average takes 0.5 as is, and
                                        // 0.5*255 = 127.5 rounds away from zero to 128.
                                        float normalized = (rawValue - DEADZONE_ADC) / (float)(ADC_MAX_ADC - DEADZONE_ADC);
                                        // Anti-glitch: mocniejszy EMA także przy starcie (z 0)
                                        const float ALPHA_ON = 0.35f;
                                        // A negative _ovhEma marks the filter as not yet seeded,
                                        // so the first sample is taken as is. After that, each
                                        // sample moves the average 35 % of the way towards the new
                                        // value. Going dark unseeds it, so a later turn-on starts
                                        // from the knob, not from the last lit value.
                                        if (_ovhEma < 0) _ovhEma = normalized; else _ovhEma = _ovhEma + ALPHA_ON * (normalized - _ovhEma);
                                        targetLevel = (int)Math.Round(_ovhEma * 255.0, MidpointRounding.AwayFromZero);
                                        // The level is kept within 0..255, the range the led
                                        // message is built from.
                                        if (targetLevel < 0) targetLevel = 0; if (targetLevel > 255) targetLevel = 255;
                                    }
                                }
                                else
                                {
                                    // On state: only a reading at or below 80 turns the light off,
                                    // and doing so also unseeds the filter.
                                    if (rawValue <= TURN_OFF_ADC)
                                    {
                                        targetLevel = 0;
                                        _ovhEma = -1.0;
                                    }
                                    else if (rawValue >= ADC_MAX_ADC)
                                    {
                                        // Full-scale readings jump straight to 255 without passing
                                        // through the filter, so they leave the average unchanged.
                                        targetLevel = 255;
                                    }
                                    else
                                    {
                                        // Filtr EMA na surowej wartości ADC (Anti-pickup)
                                        float normalized = (rawValue - DEADZONE_ADC) / (float)(ADC_MAX_ADC - DEADZONE_ADC);
                                        // A reading between 81 and 139 gives a negative normalized
                                        // value here, which the clamp turns into 0. The average
                                        // then decays toward dark without the on-state rules
                                        // switching the light off.
                                        if (normalized < 0f) normalized = 0f; if (normalized > 1f) normalized = 1f;

                                        const float ALPHA = 0.45f; // 0..1 — większy = mniej filtracji, mniejszy lag
                                        if (_ovhEma < 0) _ovhEma = normalized; else _ovhEma = _ovhEma + ALPHA * (normalized - _ovhEma);

                                        // Example: last level 128, average 0.5, raw 2148.
                                        // Normalized is 2008/3860 ≈ 0.5202, the average moves to
                                        // 0.5 + 0.45*0.0202 ≈ 0.5091, and 0.5091*255 ≈ 129.8
                                        // rounds to 130. That is 2 away from 128, under the
                                        // snapping limit of 3, so the level stays 128 and nothing
                                        // is sent. The average keeps its update, so small steady
                                        // moves build up until they cross the limit.
                                        targetLevel = (int)Math.Round(_ovhEma * 255.0, MidpointRounding.AwayFromZero);
                                        if (targetLevel < 0) targetLevel = 0;
                                        if (targetLevel > 255) targetLevel = 255;

                                        // Snapping, by eliminować drobne rozbieżności ±1-2 poziomy (Anti-jitter)
                                        if (Math.Abs(targetLevel - _lastOvhLevel) < 3)
                                            targetLevel = _lastOvhLevel;
                                    }
                                }

                                // Wyślij do urządzenia TYLKO JEŚLI WARTOŚĆ SIĘ ZMIENIŁA
                                if (targetLevel != _lastOvhLevel)
                                {
                                    // The panel hears only about level changes. Storing the sent
                                    // value in _lastOvhLevel also decides whether the off or the
                                    // on rules apply to the next sample.
                                    sendSimWarArduino($"a320ovh_led{targetLevel}");
                                    _lastOvhLevel = targetLevel;
                                }

                                // Wyślij do XPlane jasności podświetlania OVH
                                float val;
                                // The simulator brightness is worked out from the raw reading
                                // alone, without the filter, snapping or hysteresis state.
                                // Readings of 81..139 give a negative fraction that the clamp
                                // turns into 0, so X-Plane sees 0 there even while the panel LEDs
                                // may still be lit. Example: raw 2070 gives exactly 0.5.
                                if (rawValue <= TURN_OFF_ADC) val = 0f;
                                else if (rawValue >= ADC_MAX_ADC) val = 1f;
                                else val = (rawValue - DEADZONE_ADC) / (float)(ADC_MAX_ADC - DEADZONE_ADC);

                                if (val < 0) val = 0f; if (val > 1f) val = 1f;
                                // Unlike the LED message, this write happens on every parsed
                                // sample, whether or not the value changed.
                                SetDr(DataRefs.TolisA320OVH_integltset, val);
                            }
                        }

                        //ECAM pots
                        else if (data.StartsWith("a320ecam_pot1"))
                        {
                            // ECAM pot parsing mirrors the overhead pot: the prefix is removed,
                            // leading underscores and spaces are trimmed, and values that don't
                            // parse are ignored.
                            string valueStr = data.Substring("a320ecam_pot1".Length).TrimStart('_', ' ');
                            if (int.TryParse(valueStr, out int rawValue))
                            {
                                // Readings under 101 snap to 0 and readings over 3995 snap to full
                                // scale, which gives solid end stops. Between them the value
                                // passes through unchanged, and dividing by 4095 maps it into
                                // 0..1. Example: 2048 gives about 0.5001, and 4000 becomes 4095,
                                // which is 1.0.
                                if (rawValue < 101)
                                {
                                    rawValue = 0;
                                }
                                else if (rawValue > 3995)
                                {
                                    rawValue = 4095;
                                }
                                float value = (float)rawValue / 4095.0f;
                                SetDr(DataRefs.TolisA320_ecam_upper, value);
                            }
                        }
                        else if (data.StartsWith("a320ecam_pot2"))
                        {
                            // Same as the upper ECAM pot except for the dataref it writes.
                            string valueStr = data.Substring("a320ecam_pot2".Length).TrimStart('_', ' ');
                            if (int.TryParse(valueStr, out int rawValue))
                            {
                                if (rawValue < 101)
                                {
                                    rawValue = 0;
                                }
                                else if (rawValue > 3995)
                                {
                                    rawValue = 4095;
                                }
                                float value = (float)rawValue / 4095.0f;
                                SetDr(DataRefs.TolisA320_ecam_lower, value);
                            }
                        }
                        else if (data == "a320rmp_multi1_0 PRESSED")
                        {
                            // RMP 1 keys act on presses only. multi1_6 and multi1_12 both send the
                            // NAV command, multi1_9 is matched with no action, and multi1_10
                            // matches no branch at all.
                            SendCmd(Commands.TolisA320_RMP_VHF1);
                        }
                        else if (data == "a320rmp_multi1_1 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_RMP_VHF2);
                        }
                        else if (data == "a320rmp_multi1_2 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_RMP_VHF3);
                        }
                        else if (data == "a320rmp_multi1_3 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_RMP_HF1);
                        }
                        else if (data == "a320rmp_multi1_4 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_RMP_HF2);
                        }
                        else if (data == "a320rmp_multi1_5 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_RMP_AM);
                        }
                        else if (data == "a320rmp_multi1_6 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_RMP_NAV);
                        }
                        else if (data == "a320rmp_multi1_7 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_RMP_VOR);
                        }
                        else if (data == "a320rmp_multi1_8 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_RMP_ILS);
                        }
                        else if (data == "a320rmp_multi1_9 PRESSED")
                        {
                            //backup
                        }
                        else if (data == "a320rmp_multi1_11 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_RMP_ADF);
                        }
                        else if (data == "a320rmp_multi1_12 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_RMP_NAV);
                        }
                        else if (data == "a320rmp_multi1_13 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_RMP_SWAP);
                        }
                        else if (data == "a320rmp_multi1_15 PRESSED")
                        {
                            // The RMP power switch uses two inputs: multi1_15 pressed writes 1 and
                            // multi1_14 pressed writes 0. Releases are ignored.
                            SetDr("AirbusFBW/RMP1Switch", 1);
                        }
                        else if (data == "a320rmp_multi1_14 PRESSED")
                        {
                            SetDr("AirbusFBW/RMP1Switch", 0);
                        }
                        else if (data == "a320rmp_enc1_inc")
                        {
                            // Encoder messages carry no PRESSED or RELEASED suffix: each inc or
                            // dec line sends exactly one large or small frequency step command.
                            SendCmd(Commands.TolisA320_RMP_FREQ_LARGE_UP);
                        }
                        else if (data == "a320rmp_enc1_dec")
                        {
                            SendCmd(Commands.TolisA320_RMP_FREQ_LARGE_DOWN);
                        }
                        else if (data == "a320rmp_enc2_inc")
                        {
                            SendCmd(Commands.TolisA320_RMP_FREQ_SMALL_UP);
                        }
                        else if (data == "a320rmp_enc2_dec")
                        {
                            SendCmd(Commands.TolisA320_RMP_FREQ_SMALL_DOWN);
                        }


                        //RMP 2
                        else if (data == "a320rmp2_multi1_0 PRESSED")
                        {
                            // RMP 2 repeats the RMP 1 layout under the a320rmp2 prefix, with its
                            // own commands and the RMP2Switch dataref. Because matching is exact,
                            // the two prefixes never catch each other's messages.
                            SendCmd(Commands.TolisA320_RMP2_VHF1);
                        }
                        else if (data == "a320rmp2_multi1_1 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_RMP2_VHF2);
                        }
                        else if (data == "a320rmp2_multi1_2 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_RMP2_VHF3);
                        }
                        else if (data == "a320rmp2_multi1_3 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_RMP2_HF1);
                        }
                        else if (data == "a320rmp2_multi1_4 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_RMP2_HF2);
                        }
                        else if (data == "a320rmp2_multi1_5 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_RMP2_AM);
                        }
                        else if (data == "a320rmp2_multi1_6 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_RMP2_NAV);
                        }
                        else if (data == "a320rmp2_multi1_7 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_RMP2_VOR);
                        }
                        else if (data == "a320rmp2_multi1_8 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_RMP2_ILS);
                        }
                        else if (data == "a320rmp2_multi1_9 PRESSED")
                        {
                            //backup
                        }
                        else if (data == "a320rmp2_multi1_11 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_RMP2_ADF);
                        }
                        else if (data == "a320rmp2_multi1_12 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_RMP2_NAV);
                        }
                        else if (data == "a320rmp2_multi1_13 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_RMP2_SWAP);
                        }
                        else if (data == "a320rmp2_multi1_15 PRESSED")
                        {
                            SetDr("AirbusFBW/RMP2Switch", 1);
                        }
                        else if (data == "a320rmp2_multi1_14 PRESSED")
                        {
                            SetDr("AirbusFBW/RMP2Switch", 0);
                        }
                        else if (data == "a320rmp2_enc1_inc")
                        {
                            SendCmd(Commands.TolisA320_RMP2_FREQ_LARGE_UP);
                        }
                        else if (data == "a320rmp2_enc1_dec")
                        {
                            SendCmd(Commands.TolisA320_RMP2_FREQ_LARGE_DOWN);
                        }
                        else if (data == "a320rmp2_enc2_inc")
                        {
                            SendCmd(Commands.TolisA320_RMP2_FREQ_SMALL_UP);
                        }
                        else if (data == "a320rmp2_enc2_dec")
                        {
                            SendCmd(Commands.TolisA320_RMP2_FREQ_SMALL_DOWN);
                        }
                        else if (_aircraft != AircraftType.Default && HandleWidebodyTcasSwitch(data))
                        {
                            // A350/330 TCAS handled in HandleWidebodyTcasSwitch
                        }
                        //TCAS

                        else if (data == "a320tcas_multi1_1 PRESSED")
                        {
                            // The widebody TCAS test just above runs before all of the A320 TCAS
                            // branches. For any aircraft other than Default,
                            // HandleWidebodyTcasSwitch gets the message first, and the message
                            // continues to the keys below only when it returns false. For Default,
                            // the && stops early and that handler is never called. In the keys
                            // below, multi1_8 is the 0 key.
                            SendCmd(Commands.TolisA320_TCAS_KEY1);
                        }
                        else if (data == "a320tcas_multi1_2 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_TCAS_KEY2);
                        }
                        else if (data == "a320tcas_multi1_3 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_TCAS_KEY3);
                        }
                        else if (data == "a320tcas_multi1_4 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_TCAS_KEY4);
                        }
                        else if (data == "a320tcas_multi1_5 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_TCAS_KEY5);
                        }
                        else if (data == "a320tcas_multi1_6 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_TCAS_KEY6);
                        }
                        else if (data == "a320tcas_multi1_7 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_TCAS_KEY7);
                        }
                        else if (data == "a320tcas_multi1_8 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_TCAS_KEY0);
                        }
                        else if (data == "a320tcas_multi1_9 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_TCAS_KEYCLR);
                        }
                        else if (data == "a320tcas_multi1_10 PRESSED")
                        {
                            // XPDRSystem takes 1 or 2 from two inputs; multi1_12 is matched but
                            // does nothing.
                            SetDr("AirbusFBW/XPDRSystem", 1);
                        }
                        else if (data == "a320tcas_multi1_11 PRESSED")
                        {
                            SetDr("AirbusFBW/XPDRSystem", 2);
                        }
                        else if (data == "a320tcas_multi1_12 PRESSED")
                        {
                        }
                        else if (data == "a320tcas_multi1_0 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_TCAS_KEYident);
                        }
                        else if (data == "a320tcas_multi1_13 PRESSED")
                        {
                            SetDr("AirbusFBW/XPDRTCASMode", 0);
                        }
                        else if (data == "a320tcas_multi1_14 PRESSED")
                        {
                            // This press writes two datarefs, TCAS mode 1 and XPDR power 2.
                            // multi1_13 only writes TCAS mode 0 and leaves power as it was.
                            SetDr("AirbusFBW/XPDRTCASMode", 1);
                            SetDr("AirbusFBW/XPDRPower", 2);
                        }
                        else if (data == "a320tcas_multi1_15 PRESSED")
                        {
                            // XPDRPower gets 0 to 4 from inputs spread over both multi groups: 2_1
                            // gives 0, 1_15 gives 1, 1_14 gives 2, 2_2 gives 3 and 2_3 gives 4.
                            // 2_0 and 2_4 are matched with no action.
                            SetDr("AirbusFBW/XPDRPower", 1);
                        }

                        else if (data == "a320tcas_multi2_0 PRESSED")
                        {
                            //TA
                        }
                        else if (data == "a320tcas_multi2_1 PRESSED")
                        {
                            SetDr("AirbusFBW/XPDRPower", 0);
                        }
                        else if (data == "a320tcas_multi2_2 PRESSED")
                        {
                            SetDr("AirbusFBW/XPDRPower", 3);
                        }
                        else if (data == "a320tcas_multi2_3 PRESSED")
                        {
                            SetDr("AirbusFBW/XPDRPower", 4);
                        }
                        else if (data == "a320tcas_multi2_4 PRESSED")
                        {
                            //FREE
                        }
                        else if (data == "a320tcas_multi2_5 PRESSED")
                        {
                            // Altitude select takes three values from three inputs: multi2_6 gives
                            // 0, multi2_5 gives 1 and multi2_7 gives 2.
                            SetDr("AirbusFBW/XPDRTCASAltSelect", 1);
                        }
                        else if (data == "a320tcas_multi2_6 PRESSED")
                        {
                            SetDr("AirbusFBW/XPDRTCASAltSelect", 0);
                        }
                        else if (data == "a320tcas_multi2_7 PRESSED")
                        {
                            SetDr("AirbusFBW/XPDRTCASAltSelect", 2);
                        }

                        //ECAM
                        else if (data == "a320ecam_multi1_0 PRESSED")
                        {
                            // ECAM page keys send one command per press. Their releases, except
                            // the TO CONFIG one below, match no branch and fall through.
                            SendCmd(Commands.TolisA320_ECAM_toconfig);
                        }
                        else if (data == "a320ecam_multi1_1 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_ECAM_engine);
                        }
                        else if (data == "a320ecam_multi1_2 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_ECAM_press);
                        }
                        else if (data == "a320ecam_multi1_3 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_ECAM_hyd);
                        }
                        else if (data == "a320ecam_multi1_4 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_ECAM_apu);
                        }
                        else if (data == "a320ecam_multi1_5 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_ECAM_emer);
                        }
                        else if (data == "a320ecam_multi1_6 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_ECAM_bleed);
                        }
                        else if (data == "a320ecam_multi1_7 PRESSED")
                        {
                            // ELEC is the only page key that depends on the aircraft type: Default
                            // sends the A320 command, and any other type calls
                            // PressWidebodyEcamElec.
                            if (_aircraft == AircraftType.Default)
                                SendCmd(Commands.TolisA320_ECAM_elec);
                            else
                                PressWidebodyEcamElec();
                        }
                        else if (data == "a320ecam_multi1_8 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_ECAM_fuel);
                        }
                        else if (data == "a320ecam_multi1_9 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_ECAM_cond);
                        }
                        else if (data == "a320ecam_multi1_10 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_ECAM_door);
                        }
                        else if (data == "a320ecam_multi1_11 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_ECAM_wheel);
                        }
                        else if (data == "a320ecam_multi1_12 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_ECAM_fctl);
                        }
                        else if (data == "a320ecam_multi1_13 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_ECAM_all);
                        }
                        else if (data == "a320ecam_multi1_14 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_ECAM_clr_l);
                        }
                        else if (data == "a320ecam_multi1_15 PRESSED")
                        {
                            SendCmd(Commands.TolisA320_ECAM_sts);
                        }
                        else if (data == "a320ecam_clr_PRESSED")
                        {
                            // CLR and RCL arrive in an underscore form such as
                            // "a320ecam_clr_PRESSED", not the space form used by the multi inputs,
                            // so they need their own exact strings. This CLR sends the right-hand
                            // command, while multi1_14 sends the left-hand one.
                            SendCmd(Commands.TolisA320_ECAM_clr_r);
                        }
                        else if (data == "a320ecam_rcl_PRESSED")
                        {
                            SendCmd(Commands.TolisA320_ECAM_rcl);
                        }

                        else if (data == "a320ecam_multi1_0 RELEASED")
                        {
                            // Releasing TO CONFIG sends nothing: the press sent the command, and
                            // EMER CANC has a key of its own (multi1_5).
                        }

                        //ECAM MISC

                        else if (data == "a320ecam_multi2_0 PRESSED")
                        {
                            // The four switching selectors each write -1, 0 or 1, with one input
                            // per position and presses only. For example, multi2_4 writes 0 to
                            // AirDataSwitching.
                            SetDr("AirbusFBW/AttitudeSwitching", -1);
                        }
                        else if (data == "a320ecam_multi2_1 PRESSED")
                        {
                            SetDr("AirbusFBW/AttitudeSwitching", 0);
                        }
                        else if (data == "a320ecam_multi2_2 PRESSED")
                        {
                            SetDr("AirbusFBW/AttitudeSwitching", 1);
                        }

                        else if (data == "a320ecam_multi2_3 PRESSED")
                        {
                            SetDr("AirbusFBW/AirDataSwitching", -1);
                        }
                        else if (data == "a320ecam_multi2_4 PRESSED")
                        {
                            SetDr("AirbusFBW/AirDataSwitching", 0);
                        }
                        else if (data == "a320ecam_multi2_5 PRESSED")
                        {
                            SetDr("AirbusFBW/AirDataSwitching", 1);
                        }


                        else if (data == "a320ecam_multi2_6 PRESSED")
                        {
                            SetDr("AirbusFBW/DMCSwitching", -1);
                        }
                        else if (data == "a320ecam_multi2_7 PRESSED")
                        {
                            SetDr("AirbusFBW/DMCSwitching", 0);
                        }
                        else if (data == "a320ecam_multi2_8 PRESSED")
                        {
                            SetDr("AirbusFBW/DMCSwitching", 1);
                        }


                        else if (data == "a320ecam_multi2_9 PRESSED")
                        {
                            SetDr("AirbusFBW/ECAMNDSwitching", -1);
                        }
                        else if (data == "a320ecam_multi2_10 PRESSED")
                        {
                            SetDr("AirbusFBW/ECAMNDSwitching", 0);
                        }
                        else if (data == "a320ecam_multi2_11 PRESSED")
                        {
                            SetDr("AirbusFBW/ECAMNDSwitching", 1);
                        }

                        //GwL
                        else if (data == "a320gwl_AUTOLAND_PRESSED" || data == "a320gwl_AUTOLAND_RELEASED") { }
                        else if (data == "a320gwl_MASTERWARN_PRESSED")
                        {
                            // Glareshield lines also use the underscore form. The gwl master
                            // warning, caution and chrono keys send the Capt-named commands, and
                            // the gwr keys further down send the Fo-named ones. Releases, autoland
                            // and sidestick lines are matched with empty bodies, so they end the
                            // chain with no action.
                            SendCmd(Commands.MWCaptTolis);
                        }
                        else if (data == "a320gwl_MASTERWARN_RELEASED") { }
                        else if (data == "a320gwl_MASTERCAUT_PRESSED")
                        {
                            SendCmd(Commands.MCCaptTolis);
                        }
                        else if (data == "a320gwl_CHRONO_PRESSED")
                        {
                            SendCmd(Commands.ChronoTolis);
                        }
                        else if (data == "a320gwl_CHRONO_RELEASED" || data == "a320gwl_SIDESTICK_PRESSED" || data == "a320gwl_SIDESTICK_RELEASED" || data == "a320gwr_AUTOLAND_PRESSED" || data == "a320gwr_AUTOLAND_RELEASED") { }
                        else if (data == "a320gwr_MASTERWARN_PRESSED")
                        {
                            SendCmd(Commands.MWFoTolis);
                        }
                        else if (data == "a320gwr_MASTERWARN_RELEASED") { }
                        else if (data == "a320gwr_MASTERCAUT_PRESSED")
                        {
                            SendCmd(Commands.MCFoTolis);
                        }
                        else if (data == "a320gwr_MASTERCAUT_RELEASED") { }
                        else if (data == "a320gwr_CHRONO_PRESSED")
                        {
                            SendCmd(Commands.ChronoFoTolis);
                        }
                        else if (data == "a320gwr_CHRONO_RELEASED" ||
                            data == "a320gwr_SIDESTICK_PRESSED" ||
                            data == "a320gwr_SIDESTICK_RELEASED") { }

                        //INTENSITY + / -
                        else if (data.StartsWith("a320inr_pot1_"))
                        {
                            // Intensity pots carry the number right after the trailing underscore
                            // of the prefix. There is no trimming, deadband or clamping: the
                            // reading divided by 4095 is written as is, so 4095 gives 1.0 and 2048
                            // about 0.5.
                            string valueStr = data.Substring("a320inr_pot1_".Length);
                            if (int.TryParse(valueStr, out int rawValue))
                            {
                                float value = (float)rawValue / 4095.0f;
                                SetDr("AirbusFBW/PedestalFloodBrightnessLevel", value);
                            }
                        }
                        else if (data == "a320inr_btn1_press" || data == "a320inr_btn2_press") { }

                        else if (data.StartsWith("a320inl_pot1_"))
                        {
                            string valueStr = data.Substring("a320inl_pot1_".Length);
                            if (int.TryParse(valueStr, out int rawValue))
                            {
                                float value = (float)rawValue / 4095.0f;
                                SetDr("AirbusFBW/PanelFloodBrightnessLevel", value);
                            }
                        }
                        else if (data.StartsWith("a320inl_pot2_"))
                        {
                            string valueStr = data.Substring("a320inl_pot2_".Length);
                            if (int.TryParse(valueStr, out int rawValue))
                            {
                                float value = (float)rawValue / 4095.0f;
                                // Of the intensity pots, only this one also logs its scaled value.
                                Log.Information("inl pot 2: " + value.ToString());
                                SetDr("AirbusFBW/PanelBrightnessLevel", value);
                            }
                        }

                        //WXR1
                        else if (data == "a320wxr_multi1_0 PRESSED")
                        {
                            // The radar mode selector writes 0 to 3 from four inputs. Multiscan
                            // writes 1 for multi1_5 and 0 for multi1_4.
                            SetDr("AirbusFBW/WXSwitchMode", 0);
                        }
                        else if (data == "a320wxr_multi1_1 PRESSED")
                        {
                            SetDr("AirbusFBW/WXSwitchMode", 1);
                        }
                        else if (data == "a320wxr_multi1_2 PRESSED")
                        {
                            SetDr("AirbusFBW/WXSwitchMode", 2);
                        }
                        else if (data == "a320wxr_multi1_3 PRESSED")
                        {
                            SetDr("AirbusFBW/WXSwitchMode", 3);
                        }

                        else if (data == "a320wxr_multi1_5 PRESSED")
                        {
                            SetDr("AirbusFBW/WXSwitchMultiscan", 1);
                        }
                        else if (data == "a320wxr_multi1_4 PRESSED")
                        {
                            SetDr("AirbusFBW/WXSwitchMultiscan", 0);
                        }


                        else if (data == "a320wxr_multi1_6 PRESSED")
                        {
                            // The GCS input sends a begin command on press and an end command on
                            // release.
                            SendCmd(Commands.A320WxrGcsOffBegin);
                        }
                        else if (data == "a320wxr_multi1_6 RELEASED")
                        {
                            SendCmd(Commands.A320WxrGcsOffEnd);
                        }


                        //PWS
                        else if (data == "a320wxr_multi1_9 PRESSED")
                        {
                            // PWS on writes 2 for the Default aircraft and 1 for any other type;
                            // off writes 0 for all types.
                            SetDr("AirbusFBW/WXSwitchPWS", (float)(_aircraft == AircraftType.Default ? 2 : 1));
                        }
                        else if (data == "a320wxr_multi1_8 PRESSED")
                        {
                            SetDr("AirbusFBW/WXSwitchPWS", 0);
                        }


                        //Tw Radar Off/On
                        else if (data == "a320wxr_multi1_11 PRESSED")
                        {
                            // Radar power follows the three-position pattern: multi1_11 pressed
                            // gives 2, multi1_10 pressed gives 0, and the release of either gives
                            // 1. The branches are interleaved but match different strings, so
                            // their order does not matter.
                            SetDr("AirbusFBW/WXPowerSwitch", 2);
                        }
                        else if (data == "a320wxr_multi1_10 RELEASED")
                        {
                            SetDr("AirbusFBW/WXPowerSwitch", 1);
                        }
                        else if (data == "a320wxr_multi1_10 PRESSED")
                        {
                            SetDr("AirbusFBW/WXPowerSwitch", 0);
                        }
                        else if (data == "a320wxr_multi1_11 RELEASED")
                        {
                            SetDr("AirbusFBW/WXPowerSwitch", 1);
                        }

                        //potencjometry radar
                        else if (data.StartsWith("a320wxr_pot1_"))
                        {
                            string valueStr = data.Substring("a320wxr_pot1_".Length);
                            if (int.TryParse(valueStr, out int rawValue))
                            {
                                // Gain and tilt go through MapPotToRange, with limits and a last
                                // argument that depend on the aircraft. For Default, gain uses
                                // -150..120 with 10 and tilt uses -120..120 with 5. For other
                                // types, gain uses -15..16 with 1 and tilt uses -15..15 with 0.5.
                                float radarGain = _aircraft == AircraftType.Default
                                    ? MapPotToRange(rawValue, -150f, 120f, 10f)
                                    : MapPotToRange(rawValue, -15f, 16f, 1f);
                                SetDr("AirbusFBW/WXRadarGain", radarGain);
                            }
                        }
                        else if (data.StartsWith("a320wxr_pot2_"))
                        {
                            string valueStr = data.Substring("a320wxr_pot2_".Length);
                            if (int.TryParse(valueStr, out int rawValue))
                            {
                                float radarTilt = _aircraft == AircraftType.Default
                                    ? MapPotToRange(rawValue, -120f, 120f, 5f)
                                    : MapPotToRange(rawValue, -15f, 15f, 0.5f);
                                SetDr("AirbusFBW/WXRadarTilt", radarTilt);
                            }
                        }
                    }
                }

                // Every line that did not return earlier reaches this call, including lines the
                // chain has already acted on and all lines when profile 1 is not active. Only
                // banners, ILCP lines and overhead pot samples taken while DC is off skip it, so a
                // single line can drive both a chain action and the ACP handler.
                HandleAcpData(portName, data);
            }
    }
}
