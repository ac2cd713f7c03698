/*
 * Sets up, once per armed state, every X-Plane dataref subscription that drives the a320 cockpit
 * panels, then sends each panel its start-up commands. EnsureAircraftSubscriptions first opens the
 * COM ports and ACP devices. It then registers one callback per dataref on the shared connector.
 * Each callback turns the float delivered by the sim into a short text command and passes it to
 * sendSimWarArduino. Most callbacks keep a nullable last-value field on the form, so a command
 * goes out only when the value changes; the brightness handlers keep a last-sent byte instead. The
 * XPDR handlers share _xpdrCode and _xpdrDigits under _xpdrLock, the RMP power handlers replay the
 * byte last stored by the RMP_INTEG handler, and _aircraftSubsArmed and _xpReady are set only
 * after everything else has been issued.
 */
using System;
using System.IO.Ports;
using System.Management;
using System.Windows.Forms;
using XPlaneConnector;
using DataRefs = XPlaneConnector.DataRefs;

namespace XPlaneConnectorExample
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Once a complete run has finished, later calls return at the guard. Each dataref
        /// therefore gets a single callback on connector, and the start-up burst at the end is sent
        /// once per arming.
        /// </summary>
        private void EnsureAircraftSubscriptions()
        {
            // This line is logged before the guard, so every call writes it to the log, including
            // calls that return straight away because the subscriptions are already armed.
            Serilog.Log.Information("EnsureAircraftSubscriptions: ");
            // _aircraftSubsArmed is set only on the method's last lines. An exception thrown
            // partway through leaves it false, and the next call runs everything again from the
            // top, including the ports and the subscriptions that were already added.
            if (_aircraftSubsArmed) return;

            // Port and device setup comes before any Subscribe call below, so no panel callback
            // registered in this method can be added before these calls have run.
            OpenComPorts();
            ConnectAcpDevicesAsync();
            // AddAcpSubscriptions registers its callbacks ahead of the overhead, radio, ECAM and
            // GW callbacks below.
            AddAcpSubscriptions();

            // subskrypcje napięć szyn DC (DCBusVoltages[])
            for (var i = 0; i < 7; i++)
            {
                // idx copies i because a C# for-loop variable is one variable shared by all
                // iterations. If the lambdas captured i directly, they would all read 7 after the
                // loop ends and index _dcBusV out of range.
                var idx = i;
                // There is one element per bus index, 0 to 6. For example, idx 3 subscribes
                // "AirbusFBW/DCBusVoltages[3]". The element's own Frequency is 5, while the
                // Subscribe call below is given 25.
                var dcRef = new DataRefElement
                {
                    DataRef = $"AirbusFBW/DCBusVoltages[{idx}]",
                    Units = "Float",
                    Description = "ToLiss DC bus voltage",
                    Frequency = 5,
                };
                // Each bus sample is written to its own _dcBusV slot. RecalcDcAlive then runs
                // after every sample, whether or not it changed, because this handler keeps no
                // last-value cache.
                connector.Subscribe(dcRef, 25, (el, value) =>
                {
                    double v;
                    // If the value cannot be converted, the sample is dropped before _dcBusV is
                    // touched, so the slot keeps its previous reading and RecalcDcAlive is not
                    // called.
                    try { v = Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture); }
                    catch { return; }
                    // Readings whose magnitude is at or below DC_OFF_THRESHOLD are stored as
                    // exactly 0.0, in either sign. A small residue such as -0.01 on an unpowered
                    // bus therefore reaches RecalcDcAlive as zero.
                    if (System.Math.Abs(v) <= DC_OFF_THRESHOLD) v = 0.0;
                    _dcBusV[idx] = v;
                    RecalcDcAlive();
                });
            }

            // Battery 1 voltage drives the first overhead voltage display. The handler rounds
            // before it compares, so only a change in the displayed tenth reaches the panel.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVHBatVolts1, 25, (element, value) =>
            {
                // Rounding to one decimal happens before the change test, so 27.96 and 28.04 both
                // become 28.0. The second of those deliveries is then dropped by the check below.
                value = (float)Math.Round(value, 1);

                // While tmpTolisA320OVHBatVolts1 has no value, the first delivery always passes.
                // After that, only a different rounded value gets through.
                if (!tmpTolisA320OVHBatVolts1.HasValue || tmpTolisA320OVHBatVolts1.Value != value)
                {
                    tmpTolisA320OVHBatVolts1 = value;

                    // lastBatVolts1 is a second cache of the same rounded value, and the command
                    // is sent only when the value differs from this one as well. Both fields must
                    // lack the value for an unchanged reading to be resent.
                    if (!lastBatVolts1.HasValue || lastBatVolts1.Value != value)
                    {
                        lastBatVolts1 = value;

                        Serilog.Log.Information("batvol : " + value.ToString());
                        // The display places the dot itself: 28.0 is sent as "280" on any culture.
                        string formatted = value.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture).Replace(".", "");
                        // A rounded 25.4 becomes "a320ovh_disp1dot_254" and 9.5 becomes
                        // "a320ovh_disp1dot_95". The digit count follows the value and is not
                        // padded.
                        string commandString = "a320ovh_disp1dot_" + formatted;
                        sendSimWarArduino(commandString);


                    }
                }
            });
            // Battery 2 follows the battery 1 rules, with its own tmp and last caches and the
            // disp2dot display, so neither battery's change state affects the other.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVHBatVolts2, 25, (element, value) =>
            {
                // The value is rounded before the caches see it, so both tmpTolisA320OVHBatVolts2
                // and lastBatVolts2 only ever hold one-decimal values.
                value = (float)Math.Round(value, 1);

                if (!tmpTolisA320OVHBatVolts2.HasValue || tmpTolisA320OVHBatVolts2.Value != value)
                {
                    tmpTolisA320OVHBatVolts2 = value;

                    if (!lastBatVolts2.HasValue || lastBatVolts2.Value != value)
                    {
                        lastBatVolts2 = value;
                        
                        Serilog.Log.Information("bat2vol : " + value.ToString());
                        // InvariantCulture makes "." the separator, which Replace then removes.
                        // With the current culture, a comma-decimal system would produce "28,0",
                        // and the command would carry "28,0" instead of "280".
                        string formatted = value.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture).Replace(".", "");
                        string commandString = "a320ovh_disp2dot_" + formatted;
                        sendSimWarArduino(commandString);


                    }
                }
            });

            // This rule is shared by every overhead lamp handler below. An exact 0.6f sends the
            // lamp's on command plus oebright240, exactly 1 sends the on command plus oebright100,
            // exactly 0 sends the off command, and each case returns after its commands.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_IR1_dolny, 25, (element, value) =>
            {
                // 0.6, 1, 0
                
                if (!tmpTolisA320OVH_IR1_dolny.HasValue || tmpTolisA320OVH_IR1_dolny.Value != value)
                {
                    // The dataref path is read from the element definition only for the log line
                    // below; the commands do not use it.
                    var d = DataRefs.DataRefs.TolisA320OVH_IR1_dolny.DataRef;
                    tmpTolisA320OVH_IR1_dolny = value;
                    
                    Serilog.Log.Information($"{d}: ");
                    Serilog.Log.Information($"{value}");

                    // The test is exact float equality, so the sim must deliver exactly the float
                    // written as 0.6f. A neighbouring float such as 0.6000001 falls through all
                    // three branches.
                    if (value == 0.6f)
                    {
                        // Every overhead lamp handler sends the same "a320ovh_oebright" command.
                        // Whichever lamp changed last into 0.6 or 1 therefore decides which
                        // oebright value the panel received most recently.
                        sendSimWarArduino("a320ovh_led23on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    // The int literal 1 is promoted to float for the comparison, so this test is
                    // identical to the 1f used in the gorny handlers.
                    if (value == 1)
                    {
                        sendSimWarArduino("a320ovh_led23on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    // For 0, only the off command is sent, with no oebright command. The oebright
                    // value sent by the previous lamp change stays the last one sent.
                    if (value == 0)
                    {
                        sendSimWarArduino("a320ovh_led23off");
                        return;
                    }
                }
            });
            // This is the upper lamp of the IR1 pair and drives led0. Its own
            // tmpTolisA320OVH_IR1_gorny cache keeps its change detection separate from
            // IR1_dolny's.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_IR1_gorny, 25, (element, value) =>
            {
                // The cache is updated before the branch test. A repeated delivery of the same
                // value is therefore ignored even when that value matched no branch the first
                // time.
                if (!tmpTolisA320OVH_IR1_gorny.HasValue ||
                    tmpTolisA320OVH_IR1_gorny.Value != value)
                {
                    tmpTolisA320OVH_IR1_gorny = value;

                    Serilog.Log.Information($"TolisA320OVH_IR1_gorny: {value}");

                    if (value == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led0on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (value == 1f)
                    {
                        sendSimWarArduino("a320ovh_led0on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (value == 0f)
                    {
                        sendSimWarArduino("a320ovh_led0off");
                        return;
                    }
                }
            });
            // IR3_dolny drives led31 with the shared three-value rule.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_IR3_dolny, 25, (element, value) =>
            {
                if (!tmpTolisA320OVH_IR3_dolny.HasValue ||
                    tmpTolisA320OVH_IR3_dolny.Value != value)
                {
                    tmpTolisA320OVH_IR3_dolny = value;

                    // The log line is written for every change, including values that send no
                    // command, so the log shows each value the lamp actually passed through.
                    Serilog.Log.Information($"TolisA320OVH_IR3_dolny: {value}");

                    if (value == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led31on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (value == 1)
                    {
                        sendSimWarArduino("a320ovh_led31on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (value == 0)
                    {
                        sendSimWarArduino("a320ovh_led31off");
                        return;
                    }
                }
            });
            // IR3_gorny drives led1. In the overhead handlers the lamp number is fixed per handler
            // and does not follow dataref order, so check the command string itself when remapping
            // a lamp.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_IR3_gorny, 25, (element, value) =>
            {
                if (!tmpTolisA320OVH_IR3_gorny.HasValue ||
                    tmpTolisA320OVH_IR3_gorny.Value != value)
                {
                    tmpTolisA320OVH_IR3_gorny = value;

                    Serilog.Log.Information($"TolisA320OVH_IR3_gorny: {value}");
                    if (value == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led1on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (value == 1f)
                    {
                        sendSimWarArduino("a320ovh_led1on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (value == 0f)
                    {
                        sendSimWarArduino("a320ovh_led1off");
                        return;
                    }
                }
            });
            // IR2_dolny drives led30. Across all the overhead handlers below, no two handlers send
            // the same lamp number.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_IR2_dolny, 25, (element, value) =>
            {
                if (!tmpTolisA320OVH_IR2_dolny.HasValue ||
                    tmpTolisA320OVH_IR2_dolny.Value != value)
                {
                    tmpTolisA320OVH_IR2_dolny = value;

                    Serilog.Log.Information($"TolisA320OVH_IR2_dolny: {value}");
                    if (value == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led30on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (value == 1)
                    {
                        sendSimWarArduino("a320ovh_led30on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (value == 0)
                    {
                        sendSimWarArduino("a320ovh_led30off");
                        return;
                    }
                }
            });
            // IR2_gorny drives led2 and follows the same exact-match rule, including the early
            // returns that keep the 0.6 and 1 branches from sending anything further.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_IR2_gorny, 25, (element, value) =>
            {
                if (!tmpTolisA320OVH_IR2_gorny.HasValue ||
                    tmpTolisA320OVH_IR2_gorny.Value != value)
                {
                    tmpTolisA320OVH_IR2_gorny = value;

                    Serilog.Log.Information($"TolisA320OVH_IR2_gorny: {value}");
                    if (value == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led2on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (value == 1f)
                    {
                        sendSimWarArduino("a320ovh_led2on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (value == 0f)
                    {
                        sendSimWarArduino("a320ovh_led2off");
                        return;
                    }
                }
            });
            // ADIRS_ON_BAT has no dolny/gorny pair and drives led3 on its own. Its log label is
            // "Led3" rather than the dataref name.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_ADIRS_ON_BAT, 25, (element, value) =>
            {
                if (!tmpTolisA320OVH_ADIRS_ON_BAT.HasValue ||
                    tmpTolisA320OVH_ADIRS_ON_BAT.Value != value)
                {
                    tmpTolisA320OVH_ADIRS_ON_BAT = value;

                    Serilog.Log.Information($"Led3: {value}");
                    
                    if (value == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led3on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (value == 1)
                    {
                        sendSimWarArduino("a320ovh_led3on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (value == 0)
                    {
                        sendSimWarArduino("a320ovh_led3off");
                        return;
                    }
                }
            });
            // LTK1_dolny drives led29. This handler and the following ones name the parameter v
            // instead of value; the rule is unchanged.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_LTK1_dolny, 25, (element, v) =>
            {
                if (!tmpTolisA320OVH_LTK1_dolny.HasValue || tmpTolisA320OVH_LTK1_dolny.Value != v)
                {
                    tmpTolisA320OVH_LTK1_dolny = v;

                    Serilog.Log.Information($"TolisA320OVH_LTK1_dolny: {v}");
                    
                    // For v, the three accepted values are 0.6f, 1 and 0. A delivery of 0.60 from
                    // the sim matches only if it converts to the same float as 0.6f.
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led29on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led29on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led29off");
                        return;
                    }
                }
            });
            // LTK1_gorny drives led4.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_LTK1_gorny, 25, (element, v) =>
            {
                if (!tmpTolisA320OVH_LTK1_gorny.HasValue || tmpTolisA320OVH_LTK1_gorny.Value != v)
                {
                    tmpTolisA320OVH_LTK1_gorny = v;
                    Serilog.Log.Information($"TolisA320OVH_LTK1_gorny: {v}");
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led4on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led4on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led4off");
                        return;
                    }
                }
            });
            // LTK2_dolny drives led28 with its own cache.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_LTK2_dolny, 25, (element, v) =>
            {
                if (!tmpTolisA320OVH_LTK2_dolny.HasValue || tmpTolisA320OVH_LTK2_dolny.Value != v)
                {
                    tmpTolisA320OVH_LTK2_dolny = v;
                    Serilog.Log.Information($"TolisA320OVH_LTK2_dolny: {v}");
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led28on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led28on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led28off");
                        return;
                    }
                }
            });
            // LTK2_gorny drives led5.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_LTK2_gorny, 25, (element, v) =>
            {
                if (!tmpTolisA320OVH_LTK2_gorny.HasValue || tmpTolisA320OVH_LTK2_gorny.Value != v)
                {
                    tmpTolisA320OVH_LTK2_gorny = v;
                    Serilog.Log.Information($"TolisA320OVH_LTK2_gorny: {v}");
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led5on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led5on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led5off");
                        return;
                    }
                }
            });
            // CTR_L_dolny drives led27.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_CTR_L_dolny, 25, (element, v) =>
            {
                if (!tmpTolisA320OVH_CTR_L_dolny.HasValue || tmpTolisA320OVH_CTR_L_dolny.Value != v)
                {
                    tmpTolisA320OVH_CTR_L_dolny = v;
                    Serilog.Log.Information($"TolisA320OVH_CTR_L_dolny: {v}");
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led27on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led27on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led27off");
                        return;
                    }
                }
            });
            // CTR_L_gorny drives led6.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_CTR_L_gorny, 25, (element, v) =>
            {
                if (!tmpTolisA320OVH_CTR_L_gorny.HasValue || tmpTolisA320OVH_CTR_L_gorny.Value != v)
                {
                    tmpTolisA320OVH_CTR_L_gorny = v;
                    Serilog.Log.Information($"TolisA320OVH_CTR_L_gorny: {v}");
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led6on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led6on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led6off");
                        return;
                    }
                }
            });
            // CTR_R_dolny drives led25.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_CTR_R_dolny, 25, (element, v) =>
            {
                if (!tmpTolisA320OVH_CTR_R_dolny.HasValue || tmpTolisA320OVH_CTR_R_dolny.Value != v)
                {
                    tmpTolisA320OVH_CTR_R_dolny = v;
                    Serilog.Log.Information($"TolisA320OVH_CTR_R_dolny: {v}");
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led25on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led25on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led25off");
                        return;
                    }
                }
            });
            // CTR_R_gorny drives led7. Between 0.6 and 1 only the oebright command differs; the
            // lamp-on command is the same.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_CTR_R_gorny, 25, (element, v) =>
            {
                if (!tmpTolisA320OVH_CTR_R_gorny.HasValue || tmpTolisA320OVH_CTR_R_gorny.Value != v)
                {
                    tmpTolisA320OVH_CTR_R_gorny = v;
                    Serilog.Log.Information($"TolisA320OVH_CTR_R_gorny: {v}");
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led7on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led7on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led7off");
                        return;
                    }
                }
            });
            // RTK1_dolny drives led24.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_RTK1_dolny, 25, (element, v) =>
            {
                if (!tmpTolisA320OVH_RTK1_dolny.HasValue || tmpTolisA320OVH_RTK1_dolny.Value != v)
                {
                    tmpTolisA320OVH_RTK1_dolny = v;
                    Serilog.Log.Information($"TolisA320OVH_RTK1_dolny: {v}");
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led24on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led24on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led24off");
                        return;
                    }
                }
            });
            // RTK1_gorny drives led9.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_RTK1_gorny, 25, (element, v) =>
            {
                if (!tmpTolisA320OVH_RTK1_gorny.HasValue || tmpTolisA320OVH_RTK1_gorny.Value != v)
                {
                    tmpTolisA320OVH_RTK1_gorny = v;
                    Serilog.Log.Information($"TolisA320OVH_RTK1_gorny: {v}");
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led9on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led9on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led9off");
                        return;
                    }
                }
            });
            // RTK2_dolny drives led22.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_RTK2_dolny, 25, (element, v) =>
            {
                if (!tmpTolisA320OVH_RTK2_dolny.HasValue || tmpTolisA320OVH_RTK2_dolny.Value != v)
                {
                    tmpTolisA320OVH_RTK2_dolny = v;
                    Serilog.Log.Information($"TolisA320OVH_RTK2_dolny: {v}");
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led22on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led22on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led22off");
                        return;
                    }
                }
            });
            // RTK2_gorny drives led8.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_RTK2_gorny, 25, (element, v) =>
            {
                if (!tmpTolisA320OVH_RTK2_gorny.HasValue || tmpTolisA320OVH_RTK2_gorny.Value != v)
                {
                    tmpTolisA320OVH_RTK2_gorny = v;
                    Serilog.Log.Information($"TolisA320OVH_RTK2_gorny: {v}");
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led8on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led8on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led8off");
                        return;
                    }
                }
            });
            // TERR_dolny drives led47. The lamp numbers in this group jump past 39 and are not
            // contiguous with the fuel-pump lamps above.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_TERR_dolny, 25, (element, value) =>
            {
                if (!tmpTolisA320OVH_TERR_dolny.HasValue || tmpTolisA320OVH_TERR_dolny.Value != value)
                {
                    tmpTolisA320OVH_TERR_dolny = value;
                    Serilog.Log.Information($"TolisA320OVH_TERR_dolny: {value}");
                    if (value == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led47on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (value == 1)
                    {
                        sendSimWarArduino("a320ovh_led47on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (value == 0)
                    {
                        sendSimWarArduino("a320ovh_led47off");
                        return;
                    }
                }
            });
            // TERR_gorny drives led10.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_TERR_gorny, 25, (element, value) =>
            {
                if (!tmpTolisA320OVH_TERR_gorny.HasValue || tmpTolisA320OVH_TERR_gorny.Value != value)
                {
                    tmpTolisA320OVH_TERR_gorny = value;
                    Serilog.Log.Information($"TolisA320OVH_TERR_gorny: {value}");
                    if (value == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led10on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (value == 1)
                    {
                        sendSimWarArduino("a320ovh_led10on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (value == 0)
                    {
                        sendSimWarArduino("a320ovh_led10off");
                        return;
                    }
                }
            });
            // SYS_dolny drives led38.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_SYS_dolny, 25, (element, value) =>
            {
                if (!tmpTolisA320OVH_SYS_dolny.HasValue || tmpTolisA320OVH_SYS_dolny.Value != value)
                {
                    tmpTolisA320OVH_SYS_dolny = value;
                    Serilog.Log.Information($"TolisA320OVH_SYS_dolny: {value}");
                    if (value == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led38on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (value == 1)
                    {
                        sendSimWarArduino("a320ovh_led38on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (value == 0)
                    {
                        sendSimWarArduino("a320ovh_led38off");
                        return;
                    }
                }
            });
            // SYS_gorny drives led11.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_SYS_gorny, 25, (element, value) =>
            {
                if (!tmpTolisA320OVH_SYS_gorny.HasValue || tmpTolisA320OVH_SYS_gorny.Value != value)
                {
                    tmpTolisA320OVH_SYS_gorny = value;
                    Serilog.Log.Information($"TolisA320OVH_SYS_gorny: {value}");
                    if (value == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led11on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (value == 1)
                    {
                        sendSimWarArduino("a320ovh_led11on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (value == 0)
                    {
                        sendSimWarArduino("a320ovh_led11off");
                        return;
                    }
                }
            });
            // GS_dolny drives led36. This dataref has only a dolny handler in this method.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_GS_dolny, 25, (element, value) =>
            {
                if (!tmpTolisA320OVH_GS_dolny.HasValue || tmpTolisA320OVH_GS_dolny.Value != value)
                {
                    tmpTolisA320OVH_GS_dolny = value;
                    Serilog.Log.Information($"TolisA320OVH_GS_dolny: {value}");
                    if (value == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led36on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (value == 1)
                    {
                        sendSimWarArduino("a320ovh_led36on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (value == 0)
                    {
                        sendSimWarArduino("a320ovh_led36off");
                        return;
                    }
                }
            });
            // FLAP_dolny drives led37 and, like GS_dolny, has only the dolny handler here.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_FLAP_dolny, 25, (element, value) =>
            {
                if (!tmpTolisA320OVH_FLAP_dolny.HasValue || tmpTolisA320OVH_FLAP_dolny.Value != value)
                {
                    tmpTolisA320OVH_FLAP_dolny = value;
                    Serilog.Log.Information($"TolisA320OVH_FLAP_dolny: {value}");
                    if (value == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led37on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (value == 1)
                    {
                        sendSimWarArduino("a320ovh_led37on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (value == 0)
                    {
                        sendSimWarArduino("a320ovh_led37off");
                        return;
                    }
                }
            });
            // BAT1_dolny drives led33. These battery lamps are separate from the BatVolts display
            // handlers at the top and share no cache with them.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_BAT1_dolny, 25, (element, v) =>
            {
                if (!tmpTolisA320OVH_BAT1_dolny.HasValue || tmpTolisA320OVH_BAT1_dolny.Value != v)
                {
                    tmpTolisA320OVH_BAT1_dolny = v;
                    Serilog.Log.Information($"TolisA320OVH_BAT1_dolny: {v}");
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led33on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led33on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led33off");
                        return;
                    }
                }
            });
            // BAT1_gorny drives led12.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_BAT1_gorny, 25, (element, v) =>
            {
                if (!tmpTolisA320OVH_BAT1_gorny.HasValue || tmpTolisA320OVH_BAT1_gorny.Value != v)
                {
                    tmpTolisA320OVH_BAT1_gorny = v;
                    Serilog.Log.Information($"TolisA320OVH_BAT1_gorny: {v}");
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led12on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led12on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led12off");
                        return;
                    }
                }
            });
            // BAT2_dolny drives led34.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_BAT2_dolny, 25, (element, v) =>
            {
                if (!tmpTolisA320OVH_BAT2_dolny.HasValue || tmpTolisA320OVH_BAT2_dolny.Value != v)
                {
                    tmpTolisA320OVH_BAT2_dolny = v;
                    Serilog.Log.Information($"TolisA320OVH_BAT2_dolny: {v}");
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led34on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led34on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led34off");
                        return;
                    }
                }
            });
            // BAT2_gorny drives led13.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_BAT2_gorny, 25, (element, v) =>
            {
                if (!tmpTolisA320OVH_BAT2_gorny.HasValue || tmpTolisA320OVH_BAT2_gorny.Value != v)
                {
                    tmpTolisA320OVH_BAT2_gorny = v;
                    Serilog.Log.Information($"TolisA320OVH_BAT2_gorny: {v}");
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led13on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led13on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led13off");
                        return;
                    }
                }
            });
            // ENG1_dolny drives led50.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_ENG1_dolny, 25, (element, v) =>
            {
                if (!tmpTolisA320OVH_ENG1_dolny.HasValue || tmpTolisA320OVH_ENG1_dolny.Value != v)
                {
                    tmpTolisA320OVH_ENG1_dolny = v;
                    Serilog.Log.Information($"TolisA320OVH_ENG1_dolny: {v}");
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led50on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led50on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led50off");
                        return;
                    }
                }
            });
            // ENG1_gorny drives led15.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_ENG1_gorny, 25, (element, v) =>
            {
                if (!tmpTolisA320OVH_ENG1_gorny.HasValue || tmpTolisA320OVH_ENG1_gorny.Value != v)
                {
                    tmpTolisA320OVH_ENG1_gorny = v;
                    Serilog.Log.Information($"TolisA320OVH_ENG1_gorny: {v}");
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led15on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led15on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led15off");
                        return;
                    }
                }
            });
            // ENG2_dolny drives led51.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_ENG2_dolny, 25, (element, v) =>
            {
                if (!tmpTolisA320OVH_ENG2_dolny.HasValue || tmpTolisA320OVH_ENG2_dolny.Value != v)
                {
                    tmpTolisA320OVH_ENG2_dolny = v;
                    Serilog.Log.Information($"TolisA320OVH_ENG2_dolny: {v}");
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led51on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led51on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led51off");
                        return;
                    }
                }
            });
            // ENG2_gorny drives led16.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_ENG2_gorny, 25, (element, v) =>
            {
                if (!tmpTolisA320OVH_ENG2_gorny.HasValue || tmpTolisA320OVH_ENG2_gorny.Value != v)
                {
                    tmpTolisA320OVH_ENG2_gorny = v;
                    Serilog.Log.Information($"TolisA320OVH_ENG2_gorny: {v}");
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led16on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led16on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led16off");
                        return;
                    }
                }
            });
            // PACK1_dolny drives led35.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_PACK1_dolny, 25, (element, v) =>
            {
                if (!tmpTolisA320OVH_PACK1_dolny.HasValue || tmpTolisA320OVH_PACK1_dolny.Value != v)
                {
                    tmpTolisA320OVH_PACK1_dolny = v;
                    Serilog.Log.Information($"TolisA320OVH_PACK1_dolny: {v}");
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led35on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led35on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led35off");
                        return;
                    }
                }
            });
            // PACK1_gorny drives led17.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_PACK1_gorny, 25, (element, v) =>
            {
                if (!tmpTolisA320OVH_PACK1_gorny.HasValue || tmpTolisA320OVH_PACK1_gorny.Value != v)
                {
                    tmpTolisA320OVH_PACK1_gorny = v;
                    Serilog.Log.Information($"TolisA320OVH_PACK1_gorny: {v}");
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led17on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led17on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led17off");
                        return;
                    }
                }
            });
            // PACK2_dolny drives led39.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_PACK2_dolny, 25, (element, v) =>
            {
                if (!tmpTolisA320OVH_PACK2_dolny.HasValue || tmpTolisA320OVH_PACK2_dolny.Value != v)
                {
                    tmpTolisA320OVH_PACK2_dolny = v;
                    Serilog.Log.Information($"TolisA320OVH_PACK2_dolny: {v}");
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led39on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led39on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led39off");
                        return;
                    }
                }
            });
            // PACK2_gorny drives led19.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_PACK2_gorny, 25, (element, v) =>
            {
                if (!tmpTolisA320OVH_PACK2_gorny.HasValue || tmpTolisA320OVH_PACK2_gorny.Value != v)
                {
                    tmpTolisA320OVH_PACK2_gorny = v;
                    Serilog.Log.Information($"TolisA320OVH_PACK2_gorny: {v}");
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led19on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led19on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led19off");
                        return;
                    }
                }
            });
            // APU_BLEED_dolny drives led52.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_APU_BLEED_dolny, 25, (element, v) =>
            {
                if (!tmpTolisA320OVH_APU_BLEED_dolny.HasValue || tmpTolisA320OVH_APU_BLEED_dolny.Value != v)
                {
                    tmpTolisA320OVH_APU_BLEED_dolny = v;
                    Serilog.Log.Information($"TolisA320OVH_APU_BLEED_dolny: {v}");
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led52on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led52on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led52off");
                        return;
                    }
                }
            });
            // APU_BLEED_gorny drives led18.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_APU_BLEED_gorny, 25, (element, v) =>
            {
                if (!tmpTolisA320OVH_APU_BLEED_gorny.HasValue || tmpTolisA320OVH_APU_BLEED_gorny.Value != v)
                {
                    tmpTolisA320OVH_APU_BLEED_gorny = v;
                    Serilog.Log.Information($"TolisA320OVH_APU_BLEED_gorny: {v}");
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led18on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led18on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led18off");
                        return;
                    }
                }
            });
            // MASTER_SW_dolny drives led53.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_MASTER_SW_dolny, 25, (element, v) =>
            {
                if (!tmpTolisA320OVH_MASTER_SW_dolny.HasValue || tmpTolisA320OVH_MASTER_SW_dolny.Value != v)
                {
                    tmpTolisA320OVH_MASTER_SW_dolny = v;
                    Serilog.Log.Information($"TolisA320OVH_MASTER_SW_dolny: {v}");
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led53on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led53on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led53off");
                        return;
                    }
                }
            });
            // MASTER_SW_gorny drives led20.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_MASTER_SW_gorny, 25, (element, v) =>
            {
                if (!tmpTolisA320OVH_MASTER_SW_gorny.HasValue || tmpTolisA320OVH_MASTER_SW_gorny.Value != v)
                {
                    tmpTolisA320OVH_MASTER_SW_gorny = v;
                    Serilog.Log.Information($"TolisA320OVH_MASTER_SW_gorny: {v}");
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led20on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led20on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led20off");
                        return;
                    }
                }
            });
            // emerexit is a single lamp, led21, with no dolny/gorny pair, and uses the same
            // three-value rule.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_emerexit, 25, (element, value) =>
            {
                if (!tmpTolisA320OVH_emerexit.HasValue || tmpTolisA320OVH_emerexit.Value != value)
                {
                    tmpTolisA320OVH_emerexit = value;
                    Serilog.Log.Information($"TolisA320OVH_emerexit,: {value}");
                    if (value == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led21on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (value == 1)
                    {
                        sendSimWarArduino("a320ovh_led21on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (value == 0)
                    {
                        sendSimWarArduino("a320ovh_led21off");
                        return;
                    }
                }
            });
            // XFEED_gorny drives led62. In this pair the gorny handler is registered before the
            // dolny one, which is the reverse of the other pairs; each has its own cache, so the
            // order has no effect.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_XFEED_gorny, 25, (element, v) =>
            {
                if (!tmpTolisA320OVH_XFEED_gorny.HasValue || tmpTolisA320OVH_XFEED_gorny.Value != v)
                {
                    tmpTolisA320OVH_XFEED_gorny = v;
                    Serilog.Log.Information($"TolisA320OVH_XFEED_gorny: {v}");
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led62on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led62on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led62off");
                        return;
                    }
                }
            });
            // XFEED_dolny drives led26.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_XFEED_dolny, 25, (element, v) =>
            {
                if (!tmpTolisA320OVH_XFEED_dolny.HasValue || tmpTolisA320OVH_XFEED_dolny.Value != v)
                {
                    tmpTolisA320OVH_XFEED_dolny = v;
                    Serilog.Log.Information($"TolisA320OVH_XFEED_dolny: {v}");
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led26on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led26on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led26off");
                        return;
                    }
                }
            });
            // EXTPWR_dolny drives led48.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_EXTPWR_dolny, 25, (element, v) =>
            {
                if (!tmpTolisA320OVH_EXTPWR_dolny.HasValue || tmpTolisA320OVH_EXTPWR_dolny.Value != v)
                {
                    tmpTolisA320OVH_EXTPWR_dolny = v;
                    Serilog.Log.Information($"TolisA320OVH_EXTPWR_dolny: {v}");
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led48on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led48on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led48off");
                        return;
                    }
                }
            });
            // EXTPWR_gorny drives led61.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_EXTPWR_gorny, 25, (element, v) =>
            {
                if (!tmpTolisA320OVH_EXTPWR_gorny.HasValue || tmpTolisA320OVH_EXTPWR_gorny.Value != v)
                {
                    tmpTolisA320OVH_EXTPWR_gorny = v;
                    Serilog.Log.Information($"TolisA320OVH_EXTPWR_gorny: {v}");
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led61on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led61on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led61off");
                        return;
                    }
                }
            });
            // START_dolny drives led54.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_START_dolny, 25, (element, v) =>
            {
                if (!tmpTolisA320OVH_START_dolny.HasValue || tmpTolisA320OVH_START_dolny.Value != v)
                {
                    tmpTolisA320OVH_START_dolny = v;
                    Serilog.Log.Information($"TolisA320OVH_START_dolny: {v}");
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led54on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led54on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led54off");
                        return;
                    }
                }
            });
            // START_gorny drives led63, the highest overhead lamp number used in this method.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_START_gorny, 25, (element, v) =>
            {
                if (!tmpTolisA320OVH_START_gorny.HasValue || tmpTolisA320OVH_START_gorny.Value != v)
                {
                    tmpTolisA320OVH_START_gorny = v;
                    Serilog.Log.Information($"TolisA320OVH_START_gorny: {v}");
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led63on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led63on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led63off");
                        return;
                    }
                }
            });
            // WING_dolny drives led49.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_WING_dolny, 25, (element, v) =>
            {
                if (!tmpTolisA320OVH_WING_dolny.HasValue || tmpTolisA320OVH_WING_dolny.Value != v)
                {
                    tmpTolisA320OVH_WING_dolny = v;
                    Serilog.Log.Information($"TolisA320OVH_WING_dolny: {v}");
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led49on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led49on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led49off");
                        return;
                    }
                }
            });
            // WING_gorny drives led14.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_WING_gorny, 25, (element, v) =>
            {
                if (!tmpTolisA320OVH_WING_gorny.HasValue || tmpTolisA320OVH_WING_gorny.Value != v)
                {
                    tmpTolisA320OVH_WING_gorny = v;
                    Serilog.Log.Information($"TolisA320OVH_WING_gorny: {v}");
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led14on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led14on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led14off");
                        return;
                    }
                }
            });
            // The fire-test handlers use caches named without the underscore, such as
            // tmpTolisA320OVH_firetestapu for TolisA320OVH_firetest_apu. When renaming, keep each
            // cache paired with its dataref. This one drives led59.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_firetest_apu, 25, (element, v) =>
            {
                if (!tmpTolisA320OVH_firetestapu.HasValue || tmpTolisA320OVH_firetestapu.Value != v)
                {
                    tmpTolisA320OVH_firetestapu = v;
                    Serilog.Log.Information($"TolisA320OVH_firetest_apu: {v}");
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led59on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led59on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led59off");
                        return;
                    }
                }
            });
            // firetest_eng1 drives led60 through tmpTolisA320OVH_firetesteng1.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_firetest_eng1, 25, (element, v) =>
            {
                if (!tmpTolisA320OVH_firetesteng1.HasValue || tmpTolisA320OVH_firetesteng1.Value != v)
                {
                    tmpTolisA320OVH_firetesteng1 = v;
                    Serilog.Log.Information($"TolisA320OVH_firetest_eng1: {v}");
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led60on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led60on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led60off");
                        return;
                    }
                }
            });
            // firetest_eng2 drives led58 through tmpTolisA320OVH_firetesteng2. The engine lamp
            // numbers are not in engine order.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_firetest_eng2, 25, (element, v) =>
            {
                if (!tmpTolisA320OVH_firetesteng2.HasValue || tmpTolisA320OVH_firetesteng2.Value != v)
                {
                    tmpTolisA320OVH_firetesteng2 = v;
                    Serilog.Log.Information($"TolisA320OVH_firetest_eng2: {v}");
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led58on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led58on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led58off");
                        return;
                    }
                }
            });
            // CREW_dolny drives led32 and is the last overhead lamp that uses the three-value
            // rule.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_CREW_dolny, 25, (element, v) =>
            {
                if (!tmpTolisA320OVH_CREW_dolny.HasValue || tmpTolisA320OVH_CREW_dolny.Value != v)
                {
                    tmpTolisA320OVH_CREW_dolny = v;
                    Serilog.Log.Information($"TolisA320OVH_CREW_dolny: {v}");
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led32on");
                        sendSimWarArduino("a320ovh_oebright240");
                        return;
                    }
                    if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led32on");
                        sendSimWarArduino("a320ovh_oebright100");
                        return;
                    }
                    if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led32off");
                        return;
                    }
                }
            });
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_integltset, 25, (element, value) =>
            {
                return;
            });
            // Changes to this dataref are cached and logged, and no command is built from it. The
            // cache stops identical values from writing repeated log lines.
            connector.Subscribe(DataRefs.DataRefs.TolisA320OVH_yellowelecpump, 25, (element, value) =>
            {
                
                if (!tmpTolisA320OVH_yellowelecpump.HasValue || tmpTolisA320OVH_yellowelecpump.Value != value)
                {
                    tmpTolisA320OVH_yellowelecpump = value;
                    Serilog.Log.Information($"TolisA320OVH_yellowelecpump,: {value}");
                }
            });

            // The radio panel lamps use a two-state rule. Exactly 0 sends off, and any other
            // value, including 0.6 or a negative number, sends on. There is no oebright command
            // here.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_RMP_VHF1, 25, (element, v) =>
            {
                // Like the overhead handlers, a delivery equal to the cached value is ignored.
                // Each lamp command therefore goes out once per change, not at the subscription
                // rate.
                if (!tmpTolisA320RMP_VHF1.HasValue || tmpTolisA320RMP_VHF1.Value != v)
                {
                    tmpTolisA320RMP_VHF1 = v;

                    // VHF1 maps to led1. A value of 0.5 turns this lamp on, whereas on the
                    // overhead it would match nothing.
                    if (v == 0)
                        sendSimWarArduino("a320rmp_led1off");
                    else
                        sendSimWarArduino("a320rmp_led1on");
                }
            });

            // VHF2 maps to led2.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_RMP_VHF2, 25, (element, v) =>
            {
                if (!tmpTolisA320RMP_VHF2.HasValue || tmpTolisA320RMP_VHF2.Value != v)
                {
                    tmpTolisA320RMP_VHF2 = v;

                    if (v == 0)
                        sendSimWarArduino("a320rmp_led2off");
                    else
                        sendSimWarArduino("a320rmp_led2on");
                }
            });

            // VHF3 maps to led3.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_RMP_VHF3, 25, (element, v) =>
            {
                if (!tmpTolisA320RMP_VHF3.HasValue || tmpTolisA320RMP_VHF3.Value != v)
                {
                    tmpTolisA320RMP_VHF3 = v;

                    if (v == 0)
                        sendSimWarArduino("a320rmp_led3off");
                    else
                        sendSimWarArduino("a320rmp_led3on");
                }
            });

            // HF1 maps to led4.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_RMP_HF1, 25, (element, v) =>
            {
                if (!tmpTolisA320RMP_HF1.HasValue || tmpTolisA320RMP_HF1.Value != v)
                {
                    tmpTolisA320RMP_HF1 = v;

                    if (v == 0)
                        sendSimWarArduino("a320rmp_led4off");
                    else
                        sendSimWarArduino("a320rmp_led4on");
                }
            });

            // HF2 maps to led5.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_RMP_HF2, 25, (element, v) =>
            {
                if (!tmpTolisA320RMP_HF2.HasValue || tmpTolisA320RMP_HF2.Value != v)
                {
                    tmpTolisA320RMP_HF2 = v;

                    if (v == 0)
                        sendSimWarArduino("a320rmp_led5off");
                    else
                        sendSimWarArduino("a320rmp_led5on");
                }
            });

            // SEL maps to led0, which shares its index with the brightness command "a320rmp_led0".
            // It is told apart only by the on/off suffix.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_RMP_SEL, 25, (element, value) =>
            {
                if (!tmpTolisA320RMP_sel.HasValue || tmpTolisA320RMP_sel.Value != value)
                {
                    tmpTolisA320RMP_sel = value;

                    if (value == 0)
                        sendSimWarArduino("a320rmp_led0off");
                    else
                        sendSimWarArduino("a320rmp_led0on");
                }
            });

            // AM maps to led6.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_RMP_AM, 25, (element, value) =>
            {
                if (!tmpTolisA320RMP_am.HasValue || tmpTolisA320RMP_am.Value != value)
                {
                    tmpTolisA320RMP_am = value;

                    if (value == 0)
                        sendSimWarArduino("a320rmp_led6off");
                    else
                        sendSimWarArduino("a320rmp_led6on");
                }
            });

            // NAV maps to led7.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_RMP_NAV, 25, (element, value) =>
            {
                if (!tmpTolisA320RMP_nav.HasValue || tmpTolisA320RMP_nav.Value != value)
                {
                    tmpTolisA320RMP_nav = value;

                    if (value == 0)
                        sendSimWarArduino("a320rmp_led7off");
                    else
                        sendSimWarArduino("a320rmp_led7on");
                }
            });

            // VOR maps to led8.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_RMP_VOR, 25, (element, value) =>
            {
                if (!tmpTolisA320RMP_vor.HasValue || tmpTolisA320RMP_vor.Value != value)
                {
                    tmpTolisA320RMP_vor = value;

                    if (value == 0)
                        sendSimWarArduino("a320rmp_led8off");
                    else
                        sendSimWarArduino("a320rmp_led8on");
                }
            });

            // ILS maps to led9.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_RMP_ILS, 25, (element, value) =>
            {
                if (!tmpTolisA320RMP_ils.HasValue || tmpTolisA320RMP_ils.Value != value)
                {
                    tmpTolisA320RMP_ils = value;

                    if (value == 0)
                        sendSimWarArduino("a320rmp_led9off");
                    else
                        sendSimWarArduino("a320rmp_led9on");
                }
            });

            // ADF maps to led11.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_RMP_ADF, 25, (element, value) =>
            {
                if (!tmpTolisA320RMP_adf.HasValue || tmpTolisA320RMP_adf.Value != value)
                {
                    tmpTolisA320RMP_adf = value;

                    if (value == 0)
                        sendSimWarArduino("a320rmp_led11off");
                    else
                        sendSimWarArduino("a320rmp_led11on");
                }
            });

            // BFO maps to led12, the last RMP1 lamp.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_RMP_BFO, 25, (element, value) =>
            {
                if (!tmpTolisA320RMP_bfo.HasValue || tmpTolisA320RMP_bfo.Value != value)
                {
                    tmpTolisA320RMP_bfo = value;

                    if (value == 0)
                        sendSimWarArduino("a320rmp_led12off");
                    else
                        sendSimWarArduino("a320rmp_led12on");
                }
            });
            // There is no change test here, so every delivery resends its command, repeated value
            // or not. This keeps the panel brightness restored whenever power is reported as 1.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_RMP_power1, 25, (element, Value) =>
            {
                // The raw value is stored without rounding. Only exact 1 and exact 0 match below;
                // a value such as 0.5 is stored and logged but sends nothing.
                tmpTolisA320_RMP_power1 = Value;
                Serilog.Log.Information("TolisA320_RMP_power1" + tmpTolisA320_RMP_power1);
                // Power on replays the last brightness byte from the RMP_INTEG handler. If that
                // byte is 128, the command is "a320rmp_led128". Before the first INTEG delivery,
                // the byte holds whatever value the field already had.
                if (tmpTolisA320_RMP_power1 == 1)
                {
                    // wlacz podswietlenie ostatnim znanym jasnoscia
                    sendSimWarArduino("a320rmp_led" + _lastRmpIntegByte);
                    return;
                }
                // Power off sends brightness 0 in the same numeric form as the INTEG handler.
                // _lastRmpIntegByte is left unchanged, so the next power-on restores the earlier
                // level.
                if (tmpTolisA320_RMP_power1 == 0)
                {
                    // wylacz podswietlenie
                    sendSimWarArduino("a320rmp_led0");
                    return;
                }
            });
            // The standby display handler sorts each value into one of five cases, in order:
            // unparsable, the -999 marker, a negative course, zero, and a positive frequency. It
            // keeps no cache, so every delivery sends a command.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_RMP_STANDBY, 25, (element, Value) =>
            {
                // Convert.ToString formats the float with the current culture, so a comma-decimal
                // system turns 118.7 into "118,7". The Replace below turns that back into "118.7"
                // for the invariant parse.
                string s = Convert.ToString(Value) ?? string.Empty;

                double dbl;

                bool ok = double.TryParse(
                    s.Replace(',', '.').Trim(),
                    System.Globalization.NumberStyles.Float,
                    System.Globalization.CultureInfo.InvariantCulture,
                    out dbl);


                // If the parse fails, the display receives the bare prefix with nothing after the
                // underscore. This is the same command the zero case sends.
                if (!ok)
                {
                    sendSimWarArduino("a320rmp_disp2_");
                    return;
                }

                // -999 is tested before the negative branch because it is negative as well. In the
                // opposite order it would reach the course branch and show as course 359.
                if (Math.Abs(dbl - (-999.0)) < 1e-6)
                {
                    sendSimWarArduino("a320rmp_data_disp2");  // null
                    return;
                }

                // Negative values carry a course. For -45.7 the magnitude floors to 45 and the
                // command is "a320rmp_course_disp2_045". A value of -0.0004 lies above the -0.0005
                // cutoff and is not treated as a course.
                if (dbl < -0.0005)
                {
                    // The added 1e-9 lifts a magnitude lying a hair under a whole number, such as
                    // 44.9999999999, to 45 before Floor. Without it, Floor would drop that value
                    // to 44.
                    int degs = (int)Math.Floor(Math.Abs(dbl) + 1e-9);

                    if (degs < 0) degs = 0;
                    // A delivery of -400 gives 400, which is clamped to 359, so the "000" format
                    // never needs more than three digits.
                    if (degs > 359) degs = 359;

                    sendSimWarArduino("a320rmp_course_disp2_" + degs.ToString("000", System.Globalization.CultureInfo.InvariantCulture));
                    return;
                }

                // Values within 1e-6 of zero blank the display with the bare prefix, the same
                // command as a failed parse.
                if (Math.Abs(dbl) < 1e-6)
                {
                    sendSimWarArduino("a320rmp_disp2_");
                    return;
                }

                // Positive values are shown to three decimals with a comma. For example, 118.7
                // becomes "118.700" and then "118,700", and 0.4 becomes "0,400".
                string to_send = dbl.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture).Replace('.', ',');
                sendSimWarArduino("a320rmp_disp2_" + to_send);
            });
            // The active display uses exactly the same decoding as standby but with disp1
            // commands. The rules exist as separate copies here and in the RMP2 pair, so a change
            // to one must be repeated in all four.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_RMP_ACTIVE, 25, (element, Value) =>
            {
                string s = Convert.ToString(Value) ?? string.Empty;

                double dbl;

                bool ok = double.TryParse(
                    s.Replace(',', '.').Trim(),
                    System.Globalization.NumberStyles.Float,
                    System.Globalization.CultureInfo.InvariantCulture,
                    out dbl);


                if (!ok)
                {
                    sendSimWarArduino("a320rmp_disp1_");
                    return;
                }

                // The -999 marker sends "a320rmp_data_disp1" with no value attached, and it is
                // checked before the course branch for the same reason as on standby.
                if (Math.Abs(dbl - (-999.0)) < 1e-6)
                {
                    sendSimWarArduino("a320rmp_data_disp1");  // null
                    return;
                }

                // -123.4 becomes course 123, so the command is "a320rmp_course_disp1_123".
                if (dbl < -0.0005)
                {
                    int degs = (int)Math.Floor(Math.Abs(dbl) + 1e-9);

                    if (degs < 0) degs = 0;
                    if (degs > 359) degs = 359;

                    sendSimWarArduino("a320rmp_course_disp1_" + degs.ToString("000", System.Globalization.CultureInfo.InvariantCulture));
                    return;
                }

                if (Math.Abs(dbl) < 1e-6)
                {
                    sendSimWarArduino("a320rmp_disp1_");
                    return;
                }

                // The comma is produced explicitly with Replace, after invariant formatting, so
                // the output does not depend on the machine's culture.
                string to_send = dbl.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture).Replace('.', ',');
                sendSimWarArduino("a320rmp_disp1_" + to_send);
            });
            // Both XPDR handlers store one part of the transponder state and then ask
            // UpdateXpdrDisplay to redraw. Neither keeps a change test, so every delivery triggers
            // a redraw.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_TCAS_XPDR, 25, (element, Value) =>
            {
                // Math.Round rounds half to even, so 1234.5 becomes 1234 and 1235.5 becomes 1236.
                // A whole value such as 7000 passes through unchanged.
                int code = (int)Math.Round(Value);
                Serilog.Log.Information("TolisA320_TCAS_XPDR: {Code}", code);

                // Only the field write is done inside _xpdrLock. UpdateXpdrDisplay is called after
                // the lock is released.
                lock (_xpdrLock) { _xpdrCode = code; }
                UpdateXpdrDisplay();
            });
            connector.Subscribe(DataRefs.DataRefs.TolisA320_TCAS_XPDR_digits, 25, (element, Value) =>
            {
                // The digits value is rounded the same way as the code. This handler and the code
                // handler each refresh the display, so whichever arrives second completes the pair
                // of values the display is built from.
                int digits = (int)Math.Round(Value);
                Serilog.Log.Information("TolisA320_TCAS_XPDR_digits: {Digits}", digits);

                // _xpdrDigits is written under the same lock as _xpdrCode, so any other code that
                // takes _xpdrLock sees each field either before or after a write, never partway
                // through it.
                lock (_xpdrLock) { _xpdrDigits = digits; }
                UpdateXpdrDisplay();
            });

            // RMP2
            connector.Subscribe(DataRefs.DataRefs.TolisA320_RMP2_VHF1, 25, (element, v) =>
            {
                // RMP2 repeats RMP1's two-state lamp rule with the a320rmp2 prefix and its own
                // tmpTolisA320RMP2 caches, so the two panels never share change state.
                if (!tmpTolisA320RMP2_VHF1.HasValue || tmpTolisA320RMP2_VHF1.Value != v)
                {
                    tmpTolisA320RMP2_VHF1 = v;
                    // VHF1 maps to led1 on RMP2, the same index as on RMP1.
                    if (v == 0) sendSimWarArduino("a320rmp2_led1off");
                    else sendSimWarArduino("a320rmp2_led1on");
                }
            });

            // VHF2 maps to led2.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_RMP2_VHF2, 25, (element, v) =>
            {
                if (!tmpTolisA320RMP2_VHF2.HasValue || tmpTolisA320RMP2_VHF2.Value != v)
                {
                    tmpTolisA320RMP2_VHF2 = v;
                    if (v == 0) sendSimWarArduino("a320rmp2_led2off");
                    else sendSimWarArduino("a320rmp2_led2on");
                }
            });

            // VHF3 maps to led3.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_RMP2_VHF3, 25, (element, v) =>
            {
                if (!tmpTolisA320RMP2_VHF3.HasValue || tmpTolisA320RMP2_VHF3.Value != v)
                {
                    tmpTolisA320RMP2_VHF3 = v;
                    if (v == 0) sendSimWarArduino("a320rmp2_led3off");
                    else sendSimWarArduino("a320rmp2_led3on");
                }
            });

            // HF1 maps to led4.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_RMP2_HF1, 25, (element, v) =>
            {
                if (!tmpTolisA320RMP2_HF1.HasValue || tmpTolisA320RMP2_HF1.Value != v)
                {
                    tmpTolisA320RMP2_HF1 = v;
                    if (v == 0) sendSimWarArduino("a320rmp2_led4off");
                    else sendSimWarArduino("a320rmp2_led4on");
                }
            });

            // HF2 maps to led5.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_RMP2_HF2, 25, (element, v) =>
            {
                if (!tmpTolisA320RMP2_HF2.HasValue || tmpTolisA320RMP2_HF2.Value != v)
                {
                    tmpTolisA320RMP2_HF2 = v;
                    if (v == 0) sendSimWarArduino("a320rmp2_led5off");
                    else sendSimWarArduino("a320rmp2_led5on");
                }
            });

            // SEL maps to led0 on RMP2.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_RMP2_SEL, 25, (element, value) =>
            {
                if (!tmpTolisA320RMP2_sel.HasValue || tmpTolisA320RMP2_sel.Value != value)
                {
                    tmpTolisA320RMP2_sel = value;
                    if (value == 0) sendSimWarArduino("a320rmp2_led0off");
                    else sendSimWarArduino("a320rmp2_led0on");
                }
            });

            // AM maps to led6.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_RMP2_AM, 25, (element, value) =>
            {
                if (!tmpTolisA320RMP2_am.HasValue || tmpTolisA320RMP2_am.Value != value)
                {
                    tmpTolisA320RMP2_am = value;
                    if (value == 0) sendSimWarArduino("a320rmp2_led6off");
                    else sendSimWarArduino("a320rmp2_led6on");
                }
            });

            // NAV maps to led7.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_RMP2_NAV, 25, (element, value) =>
            {
                if (!tmpTolisA320RMP2_nav.HasValue || tmpTolisA320RMP2_nav.Value != value)
                {
                    tmpTolisA320RMP2_nav = value;
                    if (value == 0) sendSimWarArduino("a320rmp2_led7off");
                    else sendSimWarArduino("a320rmp2_led7on");
                }
            });

            // VOR maps to led8.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_RMP2_VOR, 25, (element, value) =>
            {
                if (!tmpTolisA320RMP2_vor.HasValue || tmpTolisA320RMP2_vor.Value != value)
                {
                    tmpTolisA320RMP2_vor = value;
                    if (value == 0) sendSimWarArduino("a320rmp2_led8off");
                    else sendSimWarArduino("a320rmp2_led8on");
                }
            });

            // ILS maps to led9.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_RMP2_ILS, 25, (element, value) =>
            {
                if (!tmpTolisA320RMP2_ils.HasValue || tmpTolisA320RMP2_ils.Value != value)
                {
                    tmpTolisA320RMP2_ils = value;
                    if (value == 0) sendSimWarArduino("a320rmp2_led9off");
                    else sendSimWarArduino("a320rmp2_led9on");
                }
            });

            // ADF maps to led11.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_RMP2_ADF, 25, (element, value) =>
            {
                if (!tmpTolisA320RMP2_adf.HasValue || tmpTolisA320RMP2_adf.Value != value)
                {
                    tmpTolisA320RMP2_adf = value;
                    if (value == 0) sendSimWarArduino("a320rmp2_led11off");
                    else sendSimWarArduino("a320rmp2_led11on");
                }
            });

            // BFO maps to led12.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_RMP2_BFO, 25, (element, value) =>
            {
                if (!tmpTolisA320RMP2_bfo.HasValue || tmpTolisA320RMP2_bfo.Value != value)
                {
                    tmpTolisA320RMP2_bfo = value;
                    if (value == 0) sendSimWarArduino("a320rmp2_led12off");
                    else sendSimWarArduino("a320rmp2_led12on");
                }
            });

            // This follows RMP1's power rule: there is no change test, 1 replays the shared
            // _lastRmpIntegByte, 0 sends brightness 0, and any other value sends nothing. Both
            // RMPs read the same byte, so they come back at the same level.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_RMP2_power1, 25, (element, Value) =>
            {
                tmpTolisA320_RMP2_power1 = Value;
                Serilog.Log.Information("TolisA320_RMP2_power1" + tmpTolisA320_RMP2_power1);
                // The shared byte comes from the INTEG handler, which also sends it to RMP2
                // directly whenever it changes.
                if (tmpTolisA320_RMP2_power1 == 1) { sendSimWarArduino("a320rmp2_led" + _lastRmpIntegByte); return; }
                if (tmpTolisA320_RMP2_power1 == 0) sendSimWarArduino("a320rmp2_led0");
            });

            // RMP2 standby uses the same five-way decoding as RMP1, written compactly. Only the
            // "a320rmp2_" prefix differs.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_RMP2_STANDBY, 25, (element, Value) =>
            {
                string s = Convert.ToString(Value) ?? string.Empty;
                double dbl;
                bool ok = double.TryParse(s.Replace(',', '.').Trim(), System.Globalization.NumberStyles.Float,
                                          System.Globalization.CultureInfo.InvariantCulture, out dbl);
                if (!ok) { sendSimWarArduino("a320rmp2_disp2_"); return; }

                // For example, -999.0000004 is still within 1e-6 of -999 and counts as the marker.
                if (Math.Abs(dbl - (-999.0)) < 1e-6) { sendSimWarArduino("a320rmp2_data_disp2"); return; }
                if (dbl < -0.0005)
                {
                    // For -7.2 the magnitude floors to 7, giving "a320rmp2_course_disp2_007" with
                    // zero padding.
                    int degs = (int)Math.Floor(Math.Abs(dbl) + 1e-9);
                    if (degs < 0) degs = 0;
                    if (degs > 359) degs = 359;
                    sendSimWarArduino("a320rmp2_course_disp2_" + degs.ToString("000", System.Globalization.CultureInfo.InvariantCulture));
                    return;
                }
                if (Math.Abs(dbl) < 1e-6) { sendSimWarArduino("a320rmp2_disp2_"); return; }
                // For 121.5 the command is "a320rmp2_disp2_121,500".
                sendSimWarArduino("a320rmp2_disp2_" + dbl.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture).Replace('.', ','));
            });

            // RMP2 active mirrors RMP2 standby with disp1 commands.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_RMP2_ACTIVE, 25, (element, Value) =>
            {
                string s = Convert.ToString(Value) ?? string.Empty;
                double dbl;
                bool ok = double.TryParse(s.Replace(',', '.').Trim(), System.Globalization.NumberStyles.Float,
                                          System.Globalization.CultureInfo.InvariantCulture, out dbl);
                if (!ok) { sendSimWarArduino("a320rmp2_disp1_"); return; }

                // The marker is checked before the negative test, so -999 cannot be shown as a
                // clamped course.
                if (Math.Abs(dbl - (-999.0)) < 1e-6) { sendSimWarArduino("a320rmp2_data_disp1"); return; }
                if (dbl < -0.0005)
                {
                    int degs = (int)Math.Floor(Math.Abs(dbl) + 1e-9);
                    if (degs < 0) degs = 0;
                    if (degs > 359) degs = 359;
                    // -359.9 floors to 359 and stays within the clamp.
                    sendSimWarArduino("a320rmp2_course_disp1_" + degs.ToString("000", System.Globalization.CultureInfo.InvariantCulture));
                    return;
                }
                if (Math.Abs(dbl) < 1e-6) { sendSimWarArduino("a320rmp2_disp1_"); return; }
                // Positive frequencies take the same three-decimal, comma-separated form as on the
                // other three displays.
                sendSimWarArduino("a320rmp2_disp1_" + dbl.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture).Replace('.', ','));
            });

            // --- ŚCIEMNIANIE PANELI: sledz DataRef podswietlenia X-Plane (RMP_INTEG: 0..1)
            //     i rozsylaj do paneli komende _led<n> 0..255.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_RMP_INTEG, 25, (element, Value) =>
            {
                // A single brightness value from the sim is turned into one byte, 0 to 255, that
                // is shared by eight panels.
                double v;
                try { v = Convert.ToDouble(Value, System.Globalization.CultureInfo.InvariantCulture); }
                catch { return; }
                // Clamping to 0..1 first keeps v * 255 within 0..255. For example, 1.2 becomes 1
                // and -0.1 becomes 0.
                if (v < 0) v = 0; if (v > 1) v = 1;
                // Values near the ends are snapped, so 0.001 becomes 0 and 0.999 becomes 1. A knob
                // resting just off an end still reaches fully off or fully on.
                if (v <= 0.001000001) v = 0;
                if (v >= 0.998999999) v = 1;
                // 0.5 gives 127.5, which Math.Round's half-to-even rule takes to 128. 0.25 gives
                // 63.75 and so 64.
                int b = (int)Math.Round(v * 255.0);
                // Only a new byte is broadcast. A knob move that stays within one step, such as
                // 0.500 to 0.501 (127.755, still 128), sends nothing.
                if (b != _lastRmpIntegByte)
                {
                    // All eight panels receive the same byte in a fixed order, each through its
                    // own sendSimWarArduino call.
                    sendSimWarArduino("a320rmp_led" + b);
                    sendSimWarArduino("a320rmp2_led" + b);
                    sendSimWarArduino("a320rmp3_led" + b);
                    sendSimWarArduino("a320ecam_led" + b);
                    sendSimWarArduino("a320tcas_led" + b);
                    sendSimWarArduino("a320wxr_led" + b);
                    sendSimWarArduino("a320inl_led" + b);
                    sendSimWarArduino("a320inr_led" + b);
                    // The byte is recorded after the sends. It is also the value the RMP power
                    // handlers replay when power returns.
                    _lastRmpIntegByte = b;
                }
            });



            // --- GW (panele masterwarning/mastercaution) ---
            connector.Subscribe(DataRefs.DataRefs.TolisA320_GW_bl, 25, (element, Value) =>
            {
                // A value that cannot be converted is dropped, so neither the log nor the gwl/gwr
                // panels change.
                double v;
                try { v = Convert.ToDouble(Value, System.Globalization.CultureInfo.InvariantCulture); }
                catch { return; }

                // This is logged on every delivery, before clamping, so the log shows the raw
                // value even when no command follows.
                Serilog.Log.Information("TolisA320_GW_integ: " + v.ToString());

                if (v < 0) v = 0;
                if (v > 1) v = 1;
                // blackout sink: bus dead => panel off, not minimum brightness
                if (v <= DC_OFF_THRESHOLD) v = 0.0;
                // Anything at 0.9 or above counts as full, so 0.92 gives 255 rather than 235. This
                // top snap is much wider than the INTEG handler's 0.999.
                if (v >= 0.9) v = 1;
                // 0.5 gives 128, the same as in the INTEG handler. Values between DC_OFF_THRESHOLD
                // and 0.9 scale linearly.
                int b = (int)Math.Round(v * 255.0);
                // _lastGWIntegByte is separate from _lastRmpIntegByte, so the gwl/gwr brightness
                // and the eight INTEG panels change independently.
                if (b != _lastGWIntegByte)
                {
                    sendSimWarArduino("a320gwl_led" + b);
                    sendSimWarArduino("a320gwr_led" + b);
                    _lastGWIntegByte = b;
                }
            });

            // ECAM key lamps use the two-state rule: exactly 0 is off and any other value is on.
            // While the cache has no value, the first delivery always sends a command.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_ECAM_engine, 25, (element, Value) =>
            {
                
                if (!tmpTolisA320ECAM_eng.HasValue || tmpTolisA320ECAM_eng.Value != Value)
                {
                    tmpTolisA320ECAM_eng = Value;
                    // engine maps to ECAM led0.
                    if (Value == 0) sendSimWarArduino("a320ecam_led0off");
                    else sendSimWarArduino("a320ecam_led0on");
                }
            });
            // bleed maps to led3.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_ECAM_bleed, 25, (element, Value) =>
            {
                if (!tmpTolisA320ECAM_bleed.HasValue || tmpTolisA320ECAM_bleed.Value != Value)
                {
                    tmpTolisA320ECAM_bleed = Value;
                    if (Value == 0) sendSimWarArduino("a320ecam_led3off");
                    else sendSimWarArduino("a320ecam_led3on");
                }
            });
            // press maps to led5.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_ECAM_press, 25, (element, Value) =>
            {
                if (!tmpTolisA320ECAM_press.HasValue || tmpTolisA320ECAM_press.Value != Value)
                {
                    tmpTolisA320ECAM_press = Value;
                    if (Value == 0) sendSimWarArduino("a320ecam_led5off");
                    else sendSimWarArduino("a320ecam_led5on");
                }
            });
            // hyd maps to led11.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_ECAM_hyd, 25, (element, Value) =>
            {
                if (!tmpTolisA320ECAM_hyd.HasValue || tmpTolisA320ECAM_hyd.Value != Value)
                {
                    tmpTolisA320ECAM_hyd = Value;
                    if (Value == 0) sendSimWarArduino("a320ecam_led11off");
                    else sendSimWarArduino("a320ecam_led11on");
                }
            });
            // apu maps to led1.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_ECAM_apu, 25, (element, Value) =>
            {
                if (!tmpTolisA320ECAM_apu.HasValue || tmpTolisA320ECAM_apu.Value != Value)
                {
                    tmpTolisA320ECAM_apu = Value;
                    if (Value == 0) sendSimWarArduino("a320ecam_led1off");
                    else sendSimWarArduino("a320ecam_led1on");
                }
            });
            // elec maps to led13, the highest ECAM lamp here.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_ECAM_elec, 25, (element, Value) =>
            {
                if (!tmpTolisA320ECAM_elec.HasValue || tmpTolisA320ECAM_elec.Value != Value)
                {
                    tmpTolisA320ECAM_elec = Value;
                    if (Value == 0) sendSimWarArduino("a320ecam_led13off");
                    else sendSimWarArduino("a320ecam_led13on");
                }
            });
            // fuel maps to led9.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_ECAM_fuel, 25, (element, Value) =>
            {
                if (!tmpTolisA320ECAM_fuel.HasValue || tmpTolisA320ECAM_fuel.Value != Value)
                {
                    tmpTolisA320ECAM_fuel = Value;
                    if (Value == 0) sendSimWarArduino("a320ecam_led9off");
                    else sendSimWarArduino("a320ecam_led9on");
                }
            });
            // cond maps to led4.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_ECAM_cond, 25, (element, Value) =>
            {
                if (!tmpTolisA320ECAM_cond.HasValue || tmpTolisA320ECAM_cond.Value != Value)
                {
                    tmpTolisA320ECAM_cond = Value;
                    if (Value == 0) sendSimWarArduino("a320ecam_led4off");
                    else sendSimWarArduino("a320ecam_led4on");
                }
            });
            // door maps to led6.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_ECAM_door, 25, (element, Value) =>
            {
                if (!tmpTolisA320ECAM_door.HasValue || tmpTolisA320ECAM_door.Value != Value)
                {
                    tmpTolisA320ECAM_door = Value;
                    if (Value == 0) sendSimWarArduino("a320ecam_led6off");
                    else sendSimWarArduino("a320ecam_led6on");
                }
            });
            // wheel maps to led12.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_ECAM_wheel, 25, (element, Value) =>
            {
                if (!tmpTolisA320ECAM_wheel.HasValue || tmpTolisA320ECAM_wheel.Value != Value)
                {
                    tmpTolisA320ECAM_wheel = Value;
                    if (Value == 0) sendSimWarArduino("a320ecam_led12off");
                    else sendSimWarArduino("a320ecam_led12on");
                }
            });
            // fctl maps to led10.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_ECAM_fctl, 25, (element, Value) =>
            {
                if (!tmpTolisA320ECAM_fctl.HasValue || tmpTolisA320ECAM_fctl.Value != Value)
                {
                    tmpTolisA320ECAM_fctl = Value;
                    if (Value == 0) sendSimWarArduino("a320ecam_led10off");
                    else sendSimWarArduino("a320ecam_led10on");
                }
            });
            // clrl maps to led2. It has its own cache, separate from clrr, even though both are
            // clear keys.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_ECAM_clrl, 25, (element, Value) =>
            {
                if (!tmpTolisA320ECAM_clrl.HasValue || tmpTolisA320ECAM_clrl.Value != Value)
                {
                    tmpTolisA320ECAM_clrl = Value;
                    if (Value == 0) sendSimWarArduino("a320ecam_led2off");
                    else sendSimWarArduino("a320ecam_led2on");
                }
            });
            // clrr maps to led8.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_ECAM_clrr, 25, (element, Value) =>
            {
                if (!tmpTolisA320ECAM_clrr.HasValue || tmpTolisA320ECAM_clrr.Value != Value)
                {
                    tmpTolisA320ECAM_clrr = Value;
                    if (Value == 0) sendSimWarArduino("a320ecam_led8off");
                    else sendSimWarArduino("a320ecam_led8on");
                }
            });
            // sts maps to led7.
            connector.Subscribe(DataRefs.DataRefs.TolisA320_ECAM_sts, 25, (element, Value) =>
            {
                if (!tmpTolisA320ECAM_sts.HasValue || tmpTolisA320ECAM_sts.Value != Value)
                {
                    tmpTolisA320ECAM_sts = Value;
                    if (Value == 0) sendSimWarArduino("a320ecam_led7off");
                    else sendSimWarArduino("a320ecam_led7on");
                }
            });

            // --- GW: master warning
            connector.Subscribe(DataRefs.DataRefs.TolisA320_GW_mw, 25, (element, Value) =>
            {
                // Each change drives four lamps, led0 and led1 on both the left and right panels,
                // which are switched on or off together.
                if (!tmpTolisA320_GW_MW.HasValue || tmpTolisA320_GW_MW.Value != Value)
                {
                    tmpTolisA320_GW_MW = Value;
                    // Any nonzero value, not only 1, sends the four on commands.
                    if (Value == 0) { sendSimWarArduino("a320gwl_led0off"); sendSimWarArduino("a320gwl_led1off"); sendSimWarArduino("a320gwr_led0off"); sendSimWarArduino("a320gwr_led1off"); }
                    else { sendSimWarArduino("a320gwl_led0on"); sendSimWarArduino("a320gwl_led1on"); sendSimWarArduino("a320gwr_led0on"); sendSimWarArduino("a320gwr_led1on"); }
                }
            });

            // --- GW: master caution
            connector.Subscribe(DataRefs.DataRefs.TolisA320_GW_mc, 25, (element, Value) =>
            {
                // Master caution drives led4 and led5 on both sides, following the same
                // all-together rule as master warning.
                if (!tmpTolisA320_GW_MC.HasValue || tmpTolisA320_GW_MC.Value != Value)
                {
                    tmpTolisA320_GW_MC = Value;
                    if (Value == 0) { sendSimWarArduino("a320gwl_led4off"); sendSimWarArduino("a320gwl_led5off"); sendSimWarArduino("a320gwr_led4off"); sendSimWarArduino("a320gwr_led5off"); }
                    else { sendSimWarArduino("a320gwl_led4on"); sendSimWarArduino("a320gwl_led5on"); sendSimWarArduino("a320gwr_led4on"); sendSimWarArduino("a320gwr_led5on"); }
                }
            });

            // --- GW: SS1
            connector.Subscribe(DataRefs.DataRefs.TolisA320_GW_SS1, 25, (element, Value) =>
            {
                // SS1 uses the cache tmpTolisA320_GW_SS, without a 1, and drives led2 on both
                // panels.
                if (!tmpTolisA320_GW_SS.HasValue || tmpTolisA320_GW_SS.Value != Value)
                {
                    tmpTolisA320_GW_SS = Value;
                    if (Value == 0) { sendSimWarArduino("a320gwl_led2off"); sendSimWarArduino("a320gwr_led2off"); }
                    else { sendSimWarArduino("a320gwl_led2on"); sendSimWarArduino("a320gwr_led2on"); }
                }
            });
            connector.Subscribe(DataRefs.DataRefs.TolisA320_GW_SS2, 25, (element, Value) =>
            {
                // SS2 drives led3 on both panels with its own cache.
                if (!tmpTolisA320_GW_SS2.HasValue || tmpTolisA320_GW_SS2.Value != Value)
                {
                    tmpTolisA320_GW_SS2 = Value;
                    // The off branch sends left then right, while the on branch sends right then
                    // left. Each panel still receives exactly one command per change.
                    if (Value == 0) {
                        sendSimWarArduino("a320gwl_led3off"); sendSimWarArduino("a320gwr_led3off");
                    }
                    else { sendSimWarArduino("a320gwr_led3on"); sendSimWarArduino("a320gwl_led3on"); }
                }
            });
            // This start-up burst is sent once per arming, after every callback has been
            // registered. led255 uses the same numeric form as the brightness handlers. Because
            // those handlers send only when their byte changes, a byte they recorded before this
            // burst is not resent afterwards.
            sendSimWarArduino("a320ovh_led255");
            // Like the lamp handlers' 1 case, the overhead is given oebright100 here.
            sendSimWarArduino("a320ovh_oebright100");
            sendSimWarArduino("a320ovh_maxbright10");
            // Each panel's firmver command follows its brightness commands.
            sendSimWarArduino("a320ovh_firmver");
            // The radio panel receives led255, oebright100, max_wake and maxbright10 before
            // firmver. Only rmp and rmp2 receive max_wake.
            sendSimWarArduino("a320rmp_led255");
            sendSimWarArduino("a320rmp_oebright100");
            sendSimWarArduino("a320rmp_max_wake");
            sendSimWarArduino("a320rmp_maxbright10");
            sendSimWarArduino("a320rmp_firmver");
            // tcas receives the same set as the overhead, without max_wake.
            sendSimWarArduino("a320tcas_led255");
            sendSimWarArduino("a320tcas_oebright100");
            sendSimWarArduino("a320tcas_maxbright10");
            sendSimWarArduino("a320tcas_firmver");
            // ecam receives led255, oebright100 and firmver, with no maxbright10.
            sendSimWarArduino("a320ecam_led255");
            sendSimWarArduino("a320ecam_oebright100");
            sendSimWarArduino("a320ecam_firmver");
            // Both GW panels receive led255, an oebright command and firmver. Their brightness
            // later comes from _lastGWIntegByte changes.
            sendSimWarArduino("a320gwl_led255");
            sendSimWarArduino("a320gwL_oebright100");
            sendSimWarArduino("a320gwl_firmver");
            sendSimWarArduino("a320gwr_led255");
            sendSimWarArduino("a320gwr_oebright100");
            sendSimWarArduino("a320gwr_firmver");
            // inl, inr and wxr receive only led255 and firmver here. After this, the INTEG
            // handler's broadcast is the only command in this method that changes their
            // brightness.
            sendSimWarArduino("a320inl_led255");
            sendSimWarArduino("a320inl_firmver");
            sendSimWarArduino("a320inr_led255");
            sendSimWarArduino("a320inr_firmver");
            sendSimWarArduino("a320wxr_led255");
            sendSimWarArduino("a320wxr_firmver");
            // rmp2 receives the same five commands as rmp, with maxbright10 and max_wake in the
            // opposite order.
            sendSimWarArduino("a320rmp2_led255");
            sendSimWarArduino("a320rmp2_oebright100");
            sendSimWarArduino("a320rmp2_maxbright10");
            sendSimWarArduino("a320rmp2_max_wake");
            sendSimWarArduino("a320rmp2_firmver");
            // rmp3 receives brightness and firmver commands but no lamps. Apart from this burst,
            // only the INTEG handler addresses it.
            sendSimWarArduino("a320rmp3_led255");
            sendSimWarArduino("a320rmp3_oebright100");
            sendSimWarArduino("a320rmp3_maxbright10");
            sendSimWarArduino("a320rmp3_firmver");
            // The guard flag is set only after every subscription and start-up command has been
            // issued, so a later call returns at the top.
            _aircraftSubsArmed = true;
            // _xpReady is set on the same step as _aircraftSubsArmed, so both become true together
            // at the end of a complete run.
            _xpReady = true;
            Serilog.Log.Information("Aircraft subscriptions armed.");
        }
    }
}
