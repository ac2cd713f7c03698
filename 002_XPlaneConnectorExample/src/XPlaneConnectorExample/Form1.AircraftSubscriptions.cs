/*
 * Subscribes ToLiss A320 datarefs and turns each value update into text commands for the panel
 * hardware, sent through sendSimWarArduino. SubscribeAircraftDataRefs calls AddAcpSubscriptions
 * and AddIlcpSubscriptions, then registers one SubDr callback per dataref. Most callbacks keep the
 * last value in a nullable tmp field and send only when the value changes, so the first update
 * after subscribing always goes out. Overhead annunciators follow a three-state rule (0.6, 1, 0),
 * RMP, ECAM and GW buttons follow a zero/non-zero rule, and the two dimmer handlers scale a 0..1
 * level to a 0..255 byte. State shared between callbacks includes _dcBusV, _lastRmpIntegByte, the
 * transponder fields guarded by _xpdrLock, and the _sdElecAc/_sdElecDc pair that UpdateEcamElecLed
 * reads.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using XPlaneConnector;
using Serilog;
using RalleRel;

namespace XPlaneConnectorExample
{
    public partial class Form1 : Form
    {
        // ============================= SUBSCRIPTION + FILTERING =============================
        private void SubscribeAircraftDataRefs()
        {
            // ACP/ILCP + sestavení DC logiky
            AddAcpSubscriptions();
            // ILCP handlers are registered right after the ACP ones, and both are in place before
            // any handler in this method.
            AddIlcpSubscriptions();

            // DC logika START
            for (int chanIdx = 0; chanIdx < DC_BUS_COUNT; chanIdx++)
            {
                // Takes a per-iteration copy of the counter. A C# for-loop variable is one
                // variable shared by every iteration, so a lambda that captured chanIdx directly
                // would read its final value, DC_BUS_COUNT, when it runs. That is the wrong slot
                // for every channel.
                int idx = chanIdx; // capture
                // The element is built per channel, with the bus index inside the dataref path:
                // chanIdx 2 subscribes AirbusFBW/DCBusVoltages[2]. Its Frequency field is 5, while
                // SubDr below is given 25 as its second argument.
                var dcRef = new DataRefElement
                {
                    DataRef = $"AirbusFBW/DCBusVoltages[{idx}]",
                    Units = "Float",
                    Description = "ToLiss DC bus voltage",
                    Frequency = 5
                };
                SubDr(dcRef, 25, (element, Value) =>
                {
                    double v;
                    try { v = Convert.ToDouble(Value, CultureInfo.InvariantCulture); } catch { return; }
                    // Readings whose magnitude is within DC_OFF_THRESHOLD of zero, whether
                    // positive or negative, are stored as exactly 0.0. Later checks can then treat
                    // the bus as dead with a plain comparison.
                    if (Math.Abs(v) <= DC_OFF_THRESHOLD) v = 0.0;
                    // Only this channel's slot is written. No change check is made, so
                    // RecalcDcAlive runs on every update, after the new reading is in place.
                    _dcBusV[idx] = v;
                    RecalcDcAlive();
                });
            }
            // ToLIss BAT voltages subscriptions
            var rBat1 = XPlaneConnector.DataRefs.DataRefs.TolisA320OVHBatVolts1;
            // Rounds the battery 1 voltage to one decimal before any comparison, so small jitter
            // does not cause a resend: 28.43 and 28.41 both become 28.4. The rounded value is
            // written back into the lambda parameter and used by everything that follows.
            SubDr(rBat1, 25, (element, value) =>
            {
                value = (float)Math.Round(value, 1);
                // The rounded value must differ from tmpTolisA320OVHBatVolts1, and then from
                // lastBatVolts1, before a message is sent. A null field means nothing has been
                // seen yet, so the first reading always passes both tests. Both fields end up
                // holding the rounded value.
                if (tmpTolisA320OVHBatVolts1 == null || tmpTolisA320OVHBatVolts1 != value)
                {
                    tmpTolisA320OVHBatVolts1 = value;
                    if (lastBatVolts1== null || lastBatVolts1 != value)
                    {
                        lastBatVolts1 = value;
                        // Logs only when a new rounded value is about to be sent, not on every
                        // update.
                        Serilog.Log.Information("batvol : " + Convert.ToString(value));
                        // The display places the dot itself: 28.4 is sent as "284" on any culture.
                        string fmt = value.ToString("0.0", CultureInfo.InvariantCulture).Replace(".", "");
                        // The message is the fixed prefix followed by the digits: 28.4 gives
                        // a320ovh_disp1dot_284. A reading of 0 gives a320ovh_disp1dot_00, because
                        // the 0.0 format always keeps one decimal place.
                        string msg = "a320ovh_disp1dot_" + fmt;
                        sendSimWarArduino(msg);
                    }
                }

            });

            var rBat2 = XPlaneConnector.DataRefs.DataRefs.TolisA320OVHBatVolts2;
            // Works like the battery 1 handler, but with its own tmp and last fields, its own log
            // label and the disp2dot prefix. Because of the rounding step, 27.46 and 27.54 both
            // display as 275.
            SubDr(rBat2, 25, (element, value) =>
            {
                value = (float)Math.Round(value, 1);
                if (tmpTolisA320OVHBatVolts2 == null || tmpTolisA320OVHBatVolts2 != value)
                {
                    // Written before the inner test, so this cache always follows the latest
                    // rounded value even when lastBatVolts2 already matches it.
                    tmpTolisA320OVHBatVolts2 = value;
                    if (lastBatVolts2 == null || lastBatVolts2 != value)
                    {
                        lastBatVolts2 = value;
                        Serilog.Log.Information("bat2vol : " + Convert.ToString(value));
                        // Bare digits as for battery 1: 27.5 becomes "275".
                        string fmt = value.ToString("0.0", CultureInfo.InvariantCulture).Replace(".", "");
                        // The digits keep any sign the format produces, so a reading of -1.0 would
                        // become a320ovh_disp2dot_-10.
                        string msg = "a320ovh_disp2dot_" + fmt;
                        sendSimWarArduino(msg);
                    }
                }
            });
            var rir1_d = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_IR1_dolny;
            // First of the overhead annunciator handlers, which all share one rule. A value of 0.6
            // lights LED 23 and then sends brightness 240. A value of 1 lights it and sends
            // brightness 100. A value of 0 turns it off. Any other value is cached but sends
            // nothing. Example: 0, 0.6, 0.6, 1, 0 sends off, then on plus 240, nothing, on plus
            // 100, and off.
            SubDr(rir1_d, 25, (element, value) =>
            {
                if (tmpTolisA320OVH_IR1_dolny == null || tmpTolisA320OVH_IR1_dolny != value)
                {
                    // Looks up the dataref name from the catalogue entry only to label the log.
                    // The value is written as a second, separate log entry.
                    var r = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_IR1_dolny.DataRef;
                    // The cache is written before the branch, so an unmatched value such as 0.3
                    // still counts as seen and a repeat of it stays silent. The next value that
                    // matches a branch then sends as usual.
                    tmpTolisA320OVH_IR1_dolny = value;
                    Serilog.Log.Information(r + ": ");
                    Serilog.Log.Information(string.Format("{0}", value));

                    // This is exact float equality. It matches only the float nearest 0.6, so a
                    // reading of 0.59 or 0.61 falls through all three branches.
                    if (value == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led23on");
                        // The brightness command names no LED. It always follows the LED's on
                        // command, and every annunciator handler sends the same text for its
                        // level.
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (value == 1)
                    {
                        sendSimWarArduino("a320ovh_led23on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (value == 0)
                    {
                        // Turning off sends only the off command. No brightness command follows,
                        // so the last level sent by any annunciator is left as it was.
                        sendSimWarArduino("a320ovh_led23off");
                    }
                }
            });
            var rir1_g = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_IR1_gorny;
            // Same three-state rule for LED 0, with its own cache field. Unlike the previous
            // handler, this one logs the name and value in a single entry.
            SubDr(rir1_g, 25, (element, value) =>
            {
                // A separate cache per dataref means the paired handler for the other lamp of the
                // same switch never suppresses this one's messages, even when both receive the
                // same value.
                if (tmpTolisA320OVH_IR1_gorny == null || tmpTolisA320OVH_IR1_gorny != value)
                {
                    tmpTolisA320OVH_IR1_gorny = value;
                    Serilog.Log.Information(string.Format("TolisA320OVH_IR1_gorny: {0}", value));

                    if (value == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led0on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (value == 1)
                    {
                        sendSimWarArduino("a320ovh_led0on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (value == 0)
                    {
                        sendSimWarArduino("a320ovh_led0off");
                    }
                }
            });
            var rir3_d = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_IR3_dolny;
            // Drives LED 31 with the three-state rule. Moving from 0.6 to 1 resends the on command
            // along with the new brightness, because each value change runs the whole matching
            // branch.
            SubDr(rir3_d, 25, (element, value) =>
            {
                if (tmpTolisA320OVH_IR3_dolny == null || tmpTolisA320OVH_IR3_dolny != value)
                {
                    tmpTolisA320OVH_IR3_dolny = value;
                    Serilog.Log.Information(string.Format("TolisA320OVH_IR3_dolny: {0}", value));
                    if (value == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led31on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (value == 1)
                    {
                        sendSimWarArduino("a320ovh_led31on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (value == 0)
                    {
                        sendSimWarArduino("a320ovh_led31off");
                    }

                }
            });
            var rir3_g = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_IR3_gorny;
            // Drives LED 1. The LED numbers do not follow the order of the subscriptions: the pair
            // before this one used 31, and the next pair uses 30 and 2.
            SubDr(rir3_g, 25, (element, value) =>
            {
                if (tmpTolisA320OVH_IR3_gorny == null || tmpTolisA320OVH_IR3_gorny != value)
                {
                    tmpTolisA320OVH_IR3_gorny = value;
                    Serilog.Log.Information(string.Format("TolisA320OVH_IR3_gorny: {0}", value));


                    // A value of 1 arrives as a float and is compared against the integer literal
                    // 1, which is promoted to 1.0f, so this is the same exact test the other
                    // handlers make.
                    if (value == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led1on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (value == 1)
                    {
                        sendSimWarArduino("a320ovh_led1on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (value == 0)
                    {
                        sendSimWarArduino("a320ovh_led1off");
                    }


                }
            });
            var rir2_d = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_IR2_dolny;
            // Drives LED 30 from the IR2 lower-lamp dataref. The cache check uses != on a nullable
            // float, which is true while the field is still null, so the null test alone would be
            // enough for the first update.
            SubDr(rir2_d, 25, (element, value) =>
            {
                if (tmpTolisA320OVH_IR2_dolny == null || tmpTolisA320OVH_IR2_dolny != value)
                {
                    tmpTolisA320OVH_IR2_dolny = value;
                    Serilog.Log.Information(string.Format("TolisA320OVH_IR2_dolny: {0}", value));
                    if (value == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led30on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (value == 1)
                    {
                        sendSimWarArduino("a320ovh_led30on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (value == 0)
                    {
                        sendSimWarArduino("a320ovh_led30off");
                    }
                }
            });
            var rir2_g = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_IR2_gorny;
            // Drives LED 2 for the IR2 upper lamp. The log line uses the dataref label, unlike the
            // handler that follows.
            SubDr(rir2_g, 25, (element, value) =>
            {
                if (tmpTolisA320OVH_IR2_gorny == null || tmpTolisA320OVH_IR2_gorny != value)
                {
                    tmpTolisA320OVH_IR2_gorny = value;
                    Serilog.Log.Information(string.Format("TolisA320OVH_IR2_gorny: {0}", value));
                    if (value == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led2on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (value == 1)
                    {
                        sendSimWarArduino("a320ovh_led2on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (value == 0)
                    {
                        sendSimWarArduino("a320ovh_led2off");
                    }
                }
            });
            var rADIRS = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_ADIRS_ON_BAT;
            // Drives LED 3 from the ADIRS on-battery dataref. Its log label is Led3 instead of the
            // dataref name, so search the log for that text when tracing this lamp.
            SubDr(rADIRS, 25, (element, value) =>
            {
                if (tmpTolisA320OVH_ADIRS_ON_BAT == null || tmpTolisA320OVH_ADIRS_ON_BAT != value)
                {
                    tmpTolisA320OVH_ADIRS_ON_BAT = value;
                    Serilog.Log.Information(string.Format("Led3: {0}", value));

                    // A value of 0.6 gives the higher brightness command, 240, and a value of 1
                    // gives 100. Code that maps brightness the other way round would need to swap
                    // both command texts.
                    if (value == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led3on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (value == 1)
                    {
                        sendSimWarArduino("a320ovh_led3on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (value == 0)
                    {
                        sendSimWarArduino("a320ovh_led3off");
                    }
                }
            });
            var rLTK1_d = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_LTK1_dolny;
            // Drives LED 29. From here on, the lambda parameter is named v instead of value; the
            // logic is unchanged.
            SubDr(rLTK1_d, 25, (element, v) =>
            {
                // The very first update passes because the field is null, even when the value is
                // one that none of the branches match.
                if (tmpTolisA320OVH_LTK1_dolny == null || tmpTolisA320OVH_LTK1_dolny != v)
                {
                    tmpTolisA320OVH_LTK1_dolny = v;
                    Serilog.Log.Information(string.Format("TolisA320OVH_LTK1_dolny: {0}", v));
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led29on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led29on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led29off");
                    }
                }
            });
            var rLTK1_g = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_LTK1_gorny;
            // Drives LED 4 for the LTK1 upper lamp with the three-state rule and its own
            // tmpTolisA320OVH_LTK1_gorny cache.
            SubDr(rLTK1_g, 25, (element, v) =>
            {
                if (tmpTolisA320OVH_LTK1_gorny == null || tmpTolisA320OVH_LTK1_gorny != v)
                {
                    tmpTolisA320OVH_LTK1_gorny = v;
                    Serilog.Log.Information(string.Format("TolisA320OVH_LTK1_gorny: {0}", v));
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led4on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led4on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led4off");
                    }
                }
            });
            var rLTK2_d = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_LTK2_dolny;
            // Drives LED 28 for the LTK2 lower lamp. A value outside 0, 0.6 and 1 leaves the LED
            // in whatever state the last matching value set.
            SubDr(rLTK2_d, 25, (element, v) =>
            {
                if (tmpTolisA320OVH_LTK2_dolny == null || tmpTolisA320OVH_LTK2_dolny != v)
                {
                    tmpTolisA320OVH_LTK2_dolny = v;
                    Serilog.Log.Information(string.Format("TolisA320OVH_LTK2_dolny: {0}", v));
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led28on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led28on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led28off");
                    }
                }
            });
            var rLTK2_g = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_LTK2_gorny;
            // Drives LED 5 for the LTK2 upper lamp. Any change is logged before the branch,
            // including values that send nothing.
            SubDr(rLTK2_g, 25, (element, v) =>
            {
                if (tmpTolisA320OVH_LTK2_gorny == null || tmpTolisA320OVH_LTK2_gorny != v)
                {
                    tmpTolisA320OVH_LTK2_gorny = v;
                    Serilog.Log.Information(string.Format("TolisA320OVH_LTK2_gorny: {0}", v));
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led5on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led5on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led5off");
                    }
                }
            });
            var rCTRL_d = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_CTR_L_dolny;
            // Drives LED 27. The extra parentheses in the test do not change it: the logic is the
            // same null-or-different check as in the handlers before it.
            SubDr(rCTRL_d, 25, (element, v) =>
            {
                if ((tmpTolisA320OVH_CTR_L_dolny == null) || (tmpTolisA320OVH_CTR_L_dolny != v))
                {
                    tmpTolisA320OVH_CTR_L_dolny = v;
                    Serilog.Log.Information(string.Format("TolisA320OVH_CTR_L_dolny: {0}", v));
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led27on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led27on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led27off");
                    }
                }
            });
            var rCTRL_g = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_CTR_L_gorny;
            // Drives LED 6. It compares against 1.0f where the other handlers use the integer 1;
            // both are the same float, so the handlers behave identically.
            SubDr(rCTRL_g, 25, (element, v) =>
            {
                if (tmpTolisA320OVH_CTR_L_gorny == null || tmpTolisA320OVH_CTR_L_gorny != v)
                {
                    tmpTolisA320OVH_CTR_L_gorny = v;
                    Serilog.Log.Information(string.Format("TolisA320OVH_CTR_L_gorny: {0}", v));

                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led6on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (v == 1.0f)
                    {
                        sendSimWarArduino("a320ovh_led6on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led6off");
                    }
                }
            });
            var rCTRR_d = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_CTR_R_dolny;
            // Drives LED 25 for the CTR R lower lamp. It is compared against 1f, again the same
            // value as the integer literal 1 used elsewhere.
            SubDr(rCTRR_d, 25, (element, v) =>
            {
                if (tmpTolisA320OVH_CTR_R_dolny == null || tmpTolisA320OVH_CTR_R_dolny != v)
                {
                    tmpTolisA320OVH_CTR_R_dolny = v;
                    Serilog.Log.Information(string.Format("TolisA320OVH_CTR_R_dolny: {0}", v));
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led25on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (v == 1f)
                    {
                        sendSimWarArduino("a320ovh_led25on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led25off");
                    }
                }
            });
            var rCTRR_g = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_CTR_R_gorny;
            // Drives LED 7 for the CTR R upper lamp, using the same three branches and a cache
            // shared with no other handler.
            SubDr(rCTRR_g, 25, (element, v) =>
            {
                if ((tmpTolisA320OVH_CTR_R_gorny == null) || (tmpTolisA320OVH_CTR_R_gorny != v))
                {
                    tmpTolisA320OVH_CTR_R_gorny = v;
                    Serilog.Log.Information(string.Format("TolisA320OVH_CTR_R_gorny: {0}", v));

                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led7on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (v == 1f)
                    {
                        sendSimWarArduino("a320ovh_led7on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led7off");
                    }
                }
            });
            var rRTK1_d = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_RTK1_dolny;
            // Drives LED 24 for the RTK1 lower lamp. With two LED commands per lit state, one
            // value change can put two messages on the link back to back.
            SubDr(rRTK1_d, 25, (element, v) =>
            {
                if (tmpTolisA320OVH_RTK1_dolny == null || tmpTolisA320OVH_RTK1_dolny != v)
                {
                    tmpTolisA320OVH_RTK1_dolny = v;
                    Serilog.Log.Information(string.Format("TolisA320OVH_RTK1_dolny: {0}", v));
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led24on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led24on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led24off");
                    }
                }

            });
            var rRTK1_gor = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_RTK1_gorny;
            // Drives LED 9 for the RTK1 upper lamp. Note that RTK2's upper lamp, below, uses LED
            // 8, so the numbering is swapped relative to subscription order.
            SubDr(rRTK1_gor, 25, (element, v) =>
            {
                if (tmpTolisA320OVH_RTK1_gorny == null || tmpTolisA320OVH_RTK1_gorny != v)
                {
                    tmpTolisA320OVH_RTK1_gorny = v;
                    Serilog.Log.Information(string.Format("TolisA320OVH_RTK1_gorny: {0}", v));
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led9on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led9on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led9off");
                    }
                }
            });
            var rRTK2_d = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_RTK2_dolny;
            // Drives LED 22 for the RTK2 lower lamp with the shared three-state rule.
            SubDr(rRTK2_d, 25, (element, v) =>
            {
                if (tmpTolisA320OVH_RTK2_dolny == null || tmpTolisA320OVH_RTK2_dolny != v)
                {
                    tmpTolisA320OVH_RTK2_dolny = v;
                    Serilog.Log.Information(string.Format("TolisA320OVH_RTK2_dolny: {0}", v));
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led22on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led22on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led22off");
                    }
                }

            });
            var rRTK2_g = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_RTK2_gorny;
            // Drives LED 8 for the RTK2 upper lamp. An off command is sent only for an exact 0, so
            // a small non-zero value left after a dimmer change would keep the LED lit.
            SubDr(rRTK2_g, 25, (element, v) =>
            {
                if (tmpTolisA320OVH_RTK2_gorny == null || tmpTolisA320OVH_RTK2_gorny != v)
                {
                    tmpTolisA320OVH_RTK2_gorny = v;
                    Serilog.Log.Information(string.Format("TolisA320OVH_RTK2_gorny: {0}", v));
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led8on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led8on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led8off");
                    }
                }
            });
            var rTERR_d = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_TERR_dolny;
            // Drives LED 47 from the TERR lower-lamp dataref. Its cache and log label follow the
            // naming of the dataref entry.
            SubDr(rTERR_d, 25, (element, value) =>
            {
                if ((tmpTolisA320OVH_TERR_dolny == null) || (tmpTolisA320OVH_TERR_dolny != value))
                {
                    tmpTolisA320OVH_TERR_dolny = value;
                    Serilog.Log.Information(string.Format("TolisA320OVH_TERR_dolny: {0}", value));

                    if (value == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led47on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (value == 1)
                    {
                        sendSimWarArduino("a320ovh_led47on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (value == 0)
                    {
                        sendSimWarArduino("a320ovh_led47off");
                    }
                }
            });
            var rTERR_g = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_TERR_gorny;
            // Drives LED 10 for the TERR upper lamp.
            SubDr(rTERR_g, 25, (element, value) =>
            {
                if ((tmpTolisA320OVH_TERR_gorny == null) || (tmpTolisA320OVH_TERR_gorny != value))
                {
                    tmpTolisA320OVH_TERR_gorny = value;
                    Serilog.Log.Information(string.Format("TolisA320OVH_TERR_gorny: {0}", value));
                    if (value == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led10on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (value == 1)
                    {
                        sendSimWarArduino("a320ovh_led10on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (value == 0)
                    {
                        sendSimWarArduino("a320ovh_led10off");
                    }
                }
            });
            var rSYS_d = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_SYS_dolny;
            // Drives LED 38 for the SYS lower lamp.
            SubDr(rSYS_d, 25, (element, value) =>
            {
                if ((tmpTolisA320OVH_SYS_dolny == null) || (tmpTolisA320OVH_SYS_dolny != value))
                {
                    tmpTolisA320OVH_SYS_dolny = value;
                    Serilog.Log.Information(string.Format("TolisA320OVH_SYS_dolny: {0}", value));
                    if (value == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led38on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (value == 1)
                    {
                        sendSimWarArduino("a320ovh_led38on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (value == 0)
                    {
                        sendSimWarArduino("a320ovh_led38off");
                    }
                }
            });
            var rSYS_g = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_SYS_gorny;
            // Drives LED 11 for the SYS upper lamp with the same rule.
            SubDr(rSYS_g, 25, (element, value) =>
            {
                if ((tmpTolisA320OVH_SYS_gorny == null) || (tmpTolisA320OVH_SYS_gorny != value))
                {
                    tmpTolisA320OVH_SYS_gorny = value;
                    Serilog.Log.Information(string.Format("TolisA320OVH_SYS_gorny: {0}", value));
                    if (value == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led11on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (value == 1)
                    {
                        sendSimWarArduino("a320ovh_led11on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (value == 0)
                    {
                        sendSimWarArduino("a320ovh_led11off");
                    }


                }
            });
            var rGS_d = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_GS_dolny;
            // Drives LED 36 for the GS lower lamp. Only the lower lamp is subscribed for GS in
            // this method.
            SubDr(rGS_d, 25, (element, value) =>
            {
                if ((tmpTolisA320OVH_GS_dolny == null) || (tmpTolisA320OVH_GS_dolny != value))
                {
                    tmpTolisA320OVH_GS_dolny = value;
                    Serilog.Log.Information(string.Format("TolisA320OVH_GS_dolny: {0}", value));
                    if (value == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led36on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (value == 1)
                    {
                        sendSimWarArduino("a320ovh_led36on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (value == 0)
                    {
                        sendSimWarArduino("a320ovh_led36off");
                    }
                }
            });
            var rFLAP_d = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_FLAP_dolny;
            // Drives LED 37 for the FLAP lower lamp. As with GS, there is no upper-lamp handler
            // here.
            SubDr(rFLAP_d, 25, (element, value) =>
            {
                if ((tmpTolisA320OVH_FLAP_dolny == null) || (tmpTolisA320OVH_FLAP_dolny != value))
                {
                    tmpTolisA320OVH_FLAP_dolny = value;
                    Serilog.Log.Information(string.Format("TolisA320OVH_FLAP_dolny: {0}", value));

                    if (value == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led37on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (value == 1)
                    {
                        sendSimWarArduino("a320ovh_led37on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (value == 0)
                    {
                        sendSimWarArduino("a320ovh_led37off");
                    }
                }
            });
            var rBAT1_d = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_BAT1_dolny;
            // Drives LED 33 from the BAT1 lower-lamp dataref. This is separate from the battery
            // voltage display handlers above, which use their own fields and messages.
            SubDr(rBAT1_d, 25, (element, v) =>
            {
                if ((tmpTolisA320OVH_BAT1_dolny == null) || (tmpTolisA320OVH_BAT1_dolny != v))
                {
                    tmpTolisA320OVH_BAT1_dolny = v;
                    Serilog.Log.Information(string.Format("TolisA320OVH_BAT1_dolny: {0}", v));

                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led33on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led33on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led33off");
                    }
                }
            });
            var rBAT1_g = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_BAT1_gorny;
            // Drives LED 12 for the BAT1 upper lamp.
            SubDr(rBAT1_g, 25, (element, v) =>
            {
                if ((tmpTolisA320OVH_BAT1_gorny == null) || (tmpTolisA320OVH_BAT1_gorny != v))
                {
                    tmpTolisA320OVH_BAT1_gorny = v;
                    Serilog.Log.Information(string.Format("TolisA320OVH_BAT1_gorny: {0}", v));


                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led12on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led12on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led12off");
                    }


                }
            });
            var rBAT2_d = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_BAT2_dolny;
            // Drives LED 34 for the BAT2 lower lamp.
            SubDr(rBAT2_d, 25, (element, v) =>
            {
                if ((tmpTolisA320OVH_BAT2_dolny == null) || (tmpTolisA320OVH_BAT2_dolny != v))
                {
                    tmpTolisA320OVH_BAT2_dolny = v;
                    Serilog.Log.Information(string.Format("TolisA320OVH_BAT2_dolny: {0}", v));

                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led34on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led34on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led34off");
                    }
                }

            });
            var rBAT2_g = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_BAT2_gorny;
            // Drives LED 13 for the BAT2 upper lamp.
            SubDr(rBAT2_g, 25, (element, v) =>
            {
                if ((tmpTolisA320OVH_BAT2_gorny == null) || (tmpTolisA320OVH_BAT2_gorny != v))
                {
                    tmpTolisA320OVH_BAT2_gorny = v;
                    Serilog.Log.Information(string.Format("TolisA320OVH_BAT2_gorny: {0}", v));
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led13on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led13on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led13off");
                    }
                }
            });
            var rENG1_d = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_ENG1_dolny;
            // Drives LED 50 for the ENG1 lower lamp.
            SubDr(rENG1_d, 25, (element, v) =>
            {
                if ((tmpTolisA320OVH_ENG1_dolny == null) || (tmpTolisA320OVH_ENG1_dolny != v))
                {
                    tmpTolisA320OVH_ENG1_dolny = v;
                    Serilog.Log.Information(string.Format("TolisA320OVH_ENG1_dolny: {0}", v));
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led50on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led50on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led50off");
                    }
                }

            });
            var rENG1_g = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_ENG1_gorny;
            // Drives LED 15 for the ENG1 upper lamp. LED 14 belongs to the WING upper lamp further
            // down, not to this engine pair.
            SubDr(rENG1_g, 25, (element, v) =>
            {
                if ((tmpTolisA320OVH_ENG1_gorny == null) || (tmpTolisA320OVH_ENG1_gorny != v))
                {
                    tmpTolisA320OVH_ENG1_gorny = v;
                    Serilog.Log.Information(string.Format("TolisA320OVH_ENG1_gorny: {0}", v));
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led15on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led15on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led15off");
                    }
                }
            });
            var rENG2_d = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_ENG2_dolny;
            // Drives LED 51 for the ENG2 lower lamp.
            SubDr(rENG2_d, 25, (element, v) =>
            {
                if ((tmpTolisA320OVH_ENG2_dolny == null) || (tmpTolisA320OVH_ENG2_dolny != v))
                {
                    tmpTolisA320OVH_ENG2_dolny = v;
                    Serilog.Log.Information(string.Format("TolisA320OVH_ENG2_dolny: {0}", v));
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led51on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led51on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led51off");
                    }
                }

            });
            var rENG2_g = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_ENG2_gorny;
            // Drives LED 16 for the ENG2 upper lamp.
            SubDr(rENG2_g, 25, (element, v) =>
            {
                if ((tmpTolisA320OVH_ENG2_gorny == null) || (tmpTolisA320OVH_ENG2_gorny != v))
                {
                    tmpTolisA320OVH_ENG2_gorny = v;
                    Serilog.Log.Information(string.Format("TolisA320OVH_ENG2_gorny: {0}", v));
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led16on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led16on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led16off");
                    }
                }

            });
            var rPACK1_d = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_PACK1_dolny;
            // Drives LED 35 for the PACK1 lower lamp.
            SubDr(rPACK1_d, 25, (element, v) =>
            {
                if ((tmpTolisA320OVH_PACK1_dolny == null) || (tmpTolisA320OVH_PACK1_dolny != v))
                {
                    tmpTolisA320OVH_PACK1_dolny = v;
                    Serilog.Log.Information(string.Format("TolisA320OVH_PACK1_dolny: {0}", v));
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led35on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led35on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led35off");
                    }
                }
            });
            var rPACK1_g = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_PACK1_gorny;
            // Drives LED 17 for the PACK1 upper lamp.
            SubDr(rPACK1_g, 25, (element, v) =>
            {
                if ((tmpTolisA320OVH_PACK1_gorny == null) || (tmpTolisA320OVH_PACK1_gorny != v))
                {
                    tmpTolisA320OVH_PACK1_gorny = v;
                    Serilog.Log.Information(string.Format("TolisA320OVH_PACK1_gorny: {0}", v));
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led17on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led17on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led17off");
                    }
                }
            });
            var rPACK2_d = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_PACK2_dolny;
            // Drives LED 39 for the PACK2 lower lamp.
            SubDr(rPACK2_d, 25, (element, v) =>
            {
                if ((tmpTolisA320OVH_PACK2_dolny == null) || (tmpTolisA320OVH_PACK2_dolny != v))
                {
                    tmpTolisA320OVH_PACK2_dolny = v;
                    Serilog.Log.Information(string.Format("TolisA320OVH_PACK2_dolny: {0}", v));
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led39on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led39on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led39off");
                    }
                }

            });
            var rPACK2_g = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_PACK2_gorny;
            // Drives LED 19 for the PACK2 upper lamp. LED 18 is used by the APU BLEED upper lamp
            // that follows.
            SubDr(rPACK2_g, 25, (element, v) =>
            {
                if ((tmpTolisA320OVH_PACK2_gorny == null) || (tmpTolisA320OVH_PACK2_gorny != v))
                {
                    tmpTolisA320OVH_PACK2_gorny = v;
                    Serilog.Log.Information(string.Format("TolisA320OVH_PACK2_gorny: {0}", v));
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led19on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led19on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led19off");
                    }
                }
            });
            var rAPUBLEED_d = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_APU_BLEED_dolny;
            // Drives LED 52 for the APU BLEED lower lamp.
            SubDr(rAPUBLEED_d, 25, (element, v) =>
            {
                if ((tmpTolisA320OVH_APU_BLEED_dolny == null) || (tmpTolisA320OVH_APU_BLEED_dolny != v))
                {
                    tmpTolisA320OVH_APU_BLEED_dolny = v;
                    Serilog.Log.Information(string.Format("TolisA320OVH_APU_BLEED_dolny: {0}", v));
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led52on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led52on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led52off");
                    }
                }
            });
            var rAPUBLEED_g = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_APU_BLEED_gorny;
            // Drives LED 18 for the APU BLEED upper lamp.
            SubDr(rAPUBLEED_g, 25, (element, v) =>
            {
                if ((tmpTolisA320OVH_APU_BLEED_gorny == null) || (tmpTolisA320OVH_APU_BLEED_gorny != v))
                {
                    tmpTolisA320OVH_APU_BLEED_gorny = v;
                    Serilog.Log.Information(string.Format("TolisA320OVH_APU_BLEED_gorny: {0}", v));
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led18on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led18on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led18off");
                    }
                }

            });
            var rMSTRSW_d = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_MASTER_SW_dolny;
            // Drives LED 53 for the MASTER SW lower lamp.
            SubDr(rMSTRSW_d, 25, (element, v) =>
            {
                if ((tmpTolisA320OVH_MASTER_SW_dolny == null) || (tmpTolisA320OVH_MASTER_SW_dolny != v))
                {
                    tmpTolisA320OVH_MASTER_SW_dolny = v;
                    Serilog.Log.Information(string.Format("TolisA320OVH_MASTER_SW_dolny: {0}", v));
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led53on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led53on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led53off");
                    }
                }

            });
            var rMSTRSW_g = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_MASTER_SW_gorny;
            // Drives LED 20 for the MASTER SW upper lamp.
            SubDr(rMSTRSW_g, 25, (element, v) =>
            {
                if ((tmpTolisA320OVH_MASTER_SW_gorny == null) || (tmpTolisA320OVH_MASTER_SW_gorny != v))
                {
                    tmpTolisA320OVH_MASTER_SW_gorny = v;
                    Serilog.Log.Information(string.Format("TolisA320OVH_MASTER_SW_gorny: {0}", v));
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led20on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led20on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led20off");
                    }
                }

            });
            var rEMEREXIT = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_emerexit;
            // Drives LED 21 from a single emergency exit dataref. There is no lower/upper pair
            // here, and the log label carries a trailing comma before the colon.
            SubDr(rEMEREXIT, 25, (element, value) =>
            {
                if ((tmpTolisA320OVH_emerexit == null) || (tmpTolisA320OVH_emerexit != value))
                {
                    tmpTolisA320OVH_emerexit = value;
                    Serilog.Log.Information(string.Format("TolisA320OVH_emerexit,: {0}", value));
                    if (value == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led21on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (value == 1)
                    {
                        sendSimWarArduino("a320ovh_led21on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (value == 0)
                    {
                        sendSimWarArduino("a320ovh_led21off");
                    }

                }
            });
            var rXFEED_g = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_XFEED_gorny;
            // Drives LED 62 for the XFEED upper lamp. This pair is subscribed upper first, then
            // lower, the reverse of the other pairs; the order has no effect because each handler
            // has its own cache.
            SubDr(rXFEED_g, 25, (element, v) =>
            {
                if ((tmpTolisA320OVH_XFEED_gorny == null) || (tmpTolisA320OVH_XFEED_gorny != v))
                {
                    tmpTolisA320OVH_XFEED_gorny = v;
                    Serilog.Log.Information(string.Format("TolisA320OVH_XFEED_gorny: {0}", v));

                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led62on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led62on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led62off");
                    }
                }
            });
            var rXFEED_d = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_XFEED_dolny;
            // Drives LED 26 for the XFEED lower lamp.
            SubDr(rXFEED_d, 25, (element, v) =>
            {
                if ((tmpTolisA320OVH_XFEED_dolny == null) || (tmpTolisA320OVH_XFEED_dolny != v))
                {
                    tmpTolisA320OVH_XFEED_dolny = v;
                    Serilog.Log.Information(string.Format("TolisA320OVH_XFEED_dolny: {0}", v));
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led26on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led26on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led26off");
                    }
                }
            });
            var rEXTPWR_d = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_EXTPWR_dolny;
            // Drives LED 48 for the EXTPWR lower lamp.
            SubDr(rEXTPWR_d, 25, (element, v) =>
            {
                if ((tmpTolisA320OVH_EXTPWR_dolny == null) || (tmpTolisA320OVH_EXTPWR_dolny != v))
                {
                    tmpTolisA320OVH_EXTPWR_dolny = v;
                    Serilog.Log.Information(string.Format("TolisA320OVH_EXTPWR_dolny: {0}", v));
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led48on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led48on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led48off");
                    }
                }
            });
            var rEXTPWR_g = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_EXTPWR_gorny;
            // Drives LED 61 for the EXTPWR upper lamp.
            SubDr(rEXTPWR_g, 25, (element, v) =>
            {
                if ((tmpTolisA320OVH_EXTPWR_gorny == null) || (tmpTolisA320OVH_EXTPWR_gorny != v))
                {
                    tmpTolisA320OVH_EXTPWR_gorny = v;
                    Serilog.Log.Information(string.Format("TolisA320OVH_EXTPWR_gorny: {0}", v));
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led61on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led61on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led61off");
                    }
                }

            });
            var rSTART_d = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_START_dolny;
            // Drives LED 54 for the START lower lamp.
            SubDr(rSTART_d, 25, (element, v) =>
            {
                if ((tmpTolisA320OVH_START_dolny == null) || (tmpTolisA320OVH_START_dolny != v))
                {
                    tmpTolisA320OVH_START_dolny = v;
                    Serilog.Log.Information(string.Format("TolisA320OVH_START_dolny: {0}", v));
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led54on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led54on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led54off");
                    }
                }
            });
            var rSTART_g = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_START_gorny;
            // Drives LED 63 for the START upper lamp. Its off test is written as 0f, which is the
            // same value as the integer 0 used elsewhere.
            SubDr(rSTART_g, 25, (element, v) =>
            {
                if ((tmpTolisA320OVH_START_gorny == null) || (tmpTolisA320OVH_START_gorny != v))
                {
                    tmpTolisA320OVH_START_gorny = v;
                    Serilog.Log.Information(string.Format("TolisA320OVH_START_gorny: {0}", v));
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led63on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led63on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (v == 0f)
                    {
                        sendSimWarArduino("a320ovh_led63off");
                    }
                }
            });
            var rWING_d = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_WING_dolny;
            // Drives LED 49 for the WING lower lamp.
            SubDr(rWING_d, 25, (element, v) =>
            {
                if ((tmpTolisA320OVH_WING_dolny == null) || (tmpTolisA320OVH_WING_dolny != v))
                {
                    tmpTolisA320OVH_WING_dolny = v;
                    Serilog.Log.Information(string.Format("TolisA320OVH_WING_dolny: {0}", v));
                    // Same three-state rule as the other annunciators: one on or off per change.
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led49on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led49on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led49off");
                    }
                }
            });
            var rWING_g = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_WING_gorny;
            // Drives LED 14 for the WING upper lamp.
            SubDr(rWING_g, 25, (element, v) =>
            {
                if ((tmpTolisA320OVH_WING_gorny == null) || (tmpTolisA320OVH_WING_gorny != v))
                {
                    tmpTolisA320OVH_WING_gorny = v;
                    Serilog.Log.Information(string.Format("TolisA320OVH_WING_gorny: {0}", v));
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led14on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led14on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led14off");
                    }

                }
            });
            var rFIRETEST_APU = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_firetest_apu;
            // Drives LED 59 from the APU fire test dataref. Its cache field is named
            // tmpTolisA320OVH_firetestapu, without the underscore the dataref entry has, so search
            // for both spellings when tracing it.
            SubDr(rFIRETEST_APU, 25, (element, v) =>
            {
                if ((tmpTolisA320OVH_firetestapu == null) || (tmpTolisA320OVH_firetestapu != v))
                {
                    tmpTolisA320OVH_firetestapu = v;
                    Serilog.Log.Information(string.Format("TolisA320OVH_firetest_apu: {0}", v));
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led59on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led59on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led59off");
                    }
                }
            });
            var rFIRETEST_ENG1 = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_firetest_eng1;
            // Drives LED 60 from the engine 1 fire test dataref, using cache field
            // tmpTolisA320OVH_firetesteng1.
            SubDr(rFIRETEST_ENG1, 25, (element, v) =>
            {
                if ((tmpTolisA320OVH_firetesteng1 == null) || (tmpTolisA320OVH_firetesteng1 != v))
                {
                    tmpTolisA320OVH_firetesteng1 = v;
                    Serilog.Log.Information(string.Format("TolisA320OVH_firetest_eng1: {0}", v));
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led60on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led60on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led60off");
                    }

                }
            });
            var rFIRETEST_ENG2 = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_firetest_eng2;
            // Drives LED 58 from the engine 2 fire test dataref. Engine 2 uses a lower LED number
            // than engine 1.
            SubDr(rFIRETEST_ENG2, 25, (element, v) =>
            {
                if ((tmpTolisA320OVH_firetesteng2 == null) || (tmpTolisA320OVH_firetesteng2 != v))
                {
                    tmpTolisA320OVH_firetesteng2 = v;
                    Serilog.Log.Information(string.Format("TolisA320OVH_firetest_eng2: {0}", v));
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led58on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led58on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led58off");
                    }

                }
            });

            var rCREW_d = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_CREW_dolny;
            // Drives LED 32 for the CREW lower lamp, the last of the three-state annunciators.
            SubDr(rCREW_d, 25, (element, v) =>
            {
                if ((tmpTolisA320OVH_CREW_dolny == null) || (tmpTolisA320OVH_CREW_dolny != v))
                {
                    tmpTolisA320OVH_CREW_dolny = v;
                    Serilog.Log.Information(string.Format("TolisA320OVH_CREW_dolny: {0}", v));
                    if (v == 0.6f)
                    {
                        sendSimWarArduino("a320ovh_led32on");
                        sendSimWarArduino("a320ovh_oebright240");
                    }
                    else if (v == 1)
                    {
                        sendSimWarArduino("a320ovh_led32on");
                        sendSimWarArduino("a320ovh_oebright100");
                    }
                    else if (v == 0)
                    {
                        sendSimWarArduino("a320ovh_led32off");
                    }
                }
            });


            var rINTEGLTST = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_integltset;
            SubDr(rINTEGLTST, 25, (element, value) =>
            {

            });

            var rYELLOWELECPUMP = XPlaneConnector.DataRefs.DataRefs.TolisA320OVH_yellowelecpump;
            // Caches and logs each change of the yellow electric pump value but sends no hardware
            // command.
            SubDr(rYELLOWELECPUMP, 25, (element, value) =>
            {
                if ((tmpTolisA320OVH_yellowelecpump == null) || (tmpTolisA320OVH_yellowelecpump != value))
                {
                    tmpTolisA320OVH_yellowelecpump = value;
                    Serilog.Log.Information(string.Format("TolisA320OVH_yellowelecpump,: {0}", value));
                }
            });
            // === A320 RMP1 ===
            var rRMP1VHF1 = XPlaneConnector.DataRefs.DataRefs.TolisA320_RMP_VHF1;
            // RMP1 lamps use a plain on/off rule: 0 sends off, and any other value sends on,
            // including fractions and negatives, so 0.5 lights led1. No brightness command is sent
            // and nothing is logged. This VHF1 handler uses led1.
            SubDr(rRMP1VHF1, 25, (element, v) =>
            {
                if ((tmpTolisA320RMP_VHF1 == null) || (tmpTolisA320RMP_VHF1 != v))
                {
                    tmpTolisA320RMP_VHF1 = v;
                    if (v == 0)
                    {
                        sendSimWarArduino("a320rmp_led1off");
                    }
                    else
                    {
                        sendSimWarArduino("a320rmp_led1on");
                    }

                }
            });
            var rRMP1VHF2 = XPlaneConnector.DataRefs.DataRefs.TolisA320_RMP_VHF2;
            // VHF2 maps to RMP1 led2 with the same zero/non-zero test and its own cache.
            SubDr(rRMP1VHF2, 25, (element, v) =>
            {
                if ((tmpTolisA320RMP_VHF2 == null) || (tmpTolisA320RMP_VHF2 != v))
                {
                    tmpTolisA320RMP_VHF2 = v;
                    if (v == 0)
                    {
                        sendSimWarArduino("a320rmp_led2off");
                    }
                    else
                    {
                        sendSimWarArduino("a320rmp_led2on");
                    }


                }
            });
            var rRMP1VHF3 = XPlaneConnector.DataRefs.DataRefs.TolisA320_RMP_VHF3;
            // VHF3 maps to led3.
            SubDr(rRMP1VHF3, 25, (element, v) =>
            {
                if ((tmpTolisA320RMP_VHF3 == null) || (tmpTolisA320RMP_VHF3 != v))
                {
                    tmpTolisA320RMP_VHF3 = v;
                    if (v == 0)
                    {
                        sendSimWarArduino("a320rmp_led3off");
                    }
                    else
                    {
                        sendSimWarArduino("a320rmp_led3on");
                    }

                }
            });
            var rRMP1HF1 = XPlaneConnector.DataRefs.DataRefs.TolisA320_RMP_HF1;
            // HF1 maps to led4.
            SubDr(rRMP1HF1, 25, (element, v) =>
            {
                if ((tmpTolisA320RMP_HF1 == null) || (tmpTolisA320RMP_HF1 != v))
                {
                    tmpTolisA320RMP_HF1 = v;
                    if (v == 0)
                    {
                        sendSimWarArduino("a320rmp_led4off");
                    }
                    else
                    {
                        sendSimWarArduino("a320rmp_led4on");
                    }
                }
            });
            var rRMP1HF2 = XPlaneConnector.DataRefs.DataRefs.TolisA320_RMP_HF2;
            // HF2 maps to led5.
            SubDr(rRMP1HF2, 25, (element, v) =>
            {
                if ((tmpTolisA320RMP_HF2 == null) || (tmpTolisA320RMP_HF2 != v))
                {
                    tmpTolisA320RMP_HF2 = v;
                    if (v == 0)
                    {
                        sendSimWarArduino("a320rmp_led5off");
                    }
                    else
                    {
                        sendSimWarArduino("a320rmp_led5on");
                    }
                }
            });
            var rRMP1SEL = XPlaneConnector.DataRefs.DataRefs.TolisA320_RMP_SEL;
            // SEL maps to led0. The text a320rmp_led0off differs from the bare a320rmp_led0 that
            // the power and dimmer handlers send.
            SubDr(rRMP1SEL, 25, (element, value) =>
            {
                if ((tmpTolisA320RMP_sel == null) || (tmpTolisA320RMP_sel != value))
                {
                    tmpTolisA320RMP_sel = value;
                    if (value == 0)
                    {
                        sendSimWarArduino("a320rmp_led0off");
                    }
                    else
                    {
                        sendSimWarArduino("a320rmp_led0on");
                    }
                }
            });
            var rRMP1AM = XPlaneConnector.DataRefs.DataRefs.TolisA320_RMP_AM;
            // AM maps to led6.
            SubDr(rRMP1AM, 25, (element, value) =>
            {
                if ((tmpTolisA320RMP_am == null) || (tmpTolisA320RMP_am != value))
                {
                    tmpTolisA320RMP_am = value;
                    if (value == 0)
                    {
                        sendSimWarArduino("a320rmp_led6off");
                    }
                    else
                    {
                        sendSimWarArduino("a320rmp_led6on");
                    }
                }
            });
            var rRMP1NAV = XPlaneConnector.DataRefs.DataRefs.TolisA320_RMP_NAV;
            // NAV maps to led7.
            SubDr(rRMP1NAV, 25, (element, value) =>
            {
                if ((tmpTolisA320RMP_nav == null) || (tmpTolisA320RMP_nav != value))
                {
                    tmpTolisA320RMP_nav = value;
                    if (value == 0)
                    {
                        sendSimWarArduino("a320rmp_led7off");
                    }
                    else
                    {
                        sendSimWarArduino("a320rmp_led7on");
                    }
                }
            });
            var rRMP1VOR = XPlaneConnector.DataRefs.DataRefs.TolisA320_RMP_VOR;
            // VOR maps to led8.
            SubDr(rRMP1VOR, 25, (element, value) =>
            {
                if ((tmpTolisA320RMP_vor == null) || (tmpTolisA320RMP_vor != value))
                {
                    tmpTolisA320RMP_vor = value;
                    if (value == 0)
                    {
                        sendSimWarArduino("a320rmp_led8off");
                    }
                    else
                    {
                        sendSimWarArduino("a320rmp_led8on");

                    }
                }
            });
            // ILS maps to led9.
            var rRMP1ILS = XPlaneConnector.DataRefs.DataRefs.TolisA320_RMP_ILS;
            SubDr(rRMP1ILS, 25, (element, value) =>
            {
                if ((tmpTolisA320RMP_ils == null) || (tmpTolisA320RMP_ils != value))
                {
                    tmpTolisA320RMP_ils = value;
                    if (value == 0)
                    {
                        sendSimWarArduino("a320rmp_led9off");
                    }
                    else
                    {
                        sendSimWarArduino("a320rmp_led9on");
                    }
                }
            });
            var rRMP1ADF = XPlaneConnector.DataRefs.DataRefs.TolisA320_RMP_ADF;
            // ADF maps to led11; no handler in this method sends led10 for RMP1.
            SubDr(rRMP1ADF, 25, (element, value) =>
            {
                if ((tmpTolisA320RMP_adf == null) || (tmpTolisA320RMP_adf != value))
                {
                    tmpTolisA320RMP_adf = value;
                    if (value == 0)
                    {
                        sendSimWarArduino("a320rmp_led11off");
                    }
                    else
                    {
                        sendSimWarArduino("a320rmp_led11on");
                    }
                }
            });
            var rRMP1BFO = XPlaneConnector.DataRefs.DataRefs.TolisA320_RMP_BFO;
            // BFO maps to led12, the last RMP1 lamp handler.
            SubDr(rRMP1BFO, 25, (element, value) =>
            {
                if ((tmpTolisA320RMP_bfo == null) || (tmpTolisA320RMP_bfo != value))
                {
                    tmpTolisA320RMP_bfo = value;
                    if (value == 0)
                    {
                        sendSimWarArduino("a320rmp_led12off");
                    }
                    else
                    {
                        sendSimWarArduino("a320rmp_led12on");
                    }
                }
            });
            var rRMP1POWER = XPlaneConnector.DataRefs.DataRefs.TolisA320_RMP_power1;
            // No change check: every update stores the value, logs it and may resend. A value of 1
            // sends a320rmp_led followed by the current _lastRmpIntegByte, so the dimmer level set
            // by the RMP INTEG handler is restored when power returns. A value of 0 sends
            // a320rmp_led0, the same text as dimmer level 0. Any other value sends nothing.
            SubDr(rRMP1POWER, 25, (element, Value) =>
            {
                tmpTolisA320_RMP_power1 = Value;
                Serilog.Log.Information("TolisA320_RMP_power1" + tmpTolisA320_RMP_power1);
                if (tmpTolisA320_RMP_power1 == 1f)
                {
                    // Reads _lastRmpIntegByte, which the RMP INTEG handler writes. Until that
                    // handler has run, the field holds whatever value it was initialised with
                    // elsewhere.
                    sendSimWarArduino("a320rmp_led" + _lastRmpIntegByte);
                }
                else if (tmpTolisA320_RMP_power1 == 0f)
                {
                    sendSimWarArduino("a320rmp_led0");
                }
            });
            var rRMP1STANDBY = XPlaneConnector.DataRefs.DataRefs.TolisA320_RMP_STANDBY;
            // RMP1 standby display, with no change check, so every update is reformatted and
            // resent. The value goes through four cases in order: unparsable, the -999 marker,
            // negative course, and zero. Anything left is shown as a frequency on disp2.
            SubDr(rRMP1STANDBY, 25, (element, Value) =>
            {
                string sStand;
                // Convert.ToString formats with the current culture, which may use a comma as the
                // decimal mark. Swapping commas for dots lets the invariant-culture parse accept
                // it, so 118,7 becomes 118.7.
                if (!double.TryParse(Convert.ToString(Value).Replace(',', '.').Trim(), System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out double stbVal))
                {
                    // If parsing fails, the display is blanked by sending the prefix with an empty
                    // payload.
                    sendSimWarArduino("a320rmp_disp2_");
                    return;
                }
                else
                {
                    // Special case: -999 -> data token
                    if (Math.Abs(stbVal + 999.0) < 1e-6)
                    {
                        // Any value within a millionth of -999 counts as the marker and sends a
                        // token with no digits. This test comes before course mode because -999 is
                        // also negative.
                        sendSimWarArduino("a320rmp_data_disp2");
                        return;
                    }
                    // Course mode
                    if (stbVal < -0.0005)
                    {
                        // A negative value carries a course in its magnitude: -123.7 gives 123.7,
                        // which floors to 123. The 1e-9 added before flooring keeps a magnitude a
                        // hair under a whole number from dropping one lower.
                        int course = (int)Math.Floor(Math.Abs(stbVal) + 1e-9);
                        // Clamps the course to 0..359, so -400 is shown as 359.
                        if (course < 0) course = 0; if (course > 359) course = 359;
                        string cs = course.ToString("000", CultureInfo.InvariantCulture);
                        // The 000 format pads to three digits, so a course of 5 is sent as
                        // a320rmp_course_disp2_005.
                        sendSimWarArduino("a320rmp_course_disp2_" + cs);
                        return;
                    }
                    // Course mode has already taken every value below -0.0005, so what reaches
                    // this test is near zero or positive. A magnitude under a millionth counts as
                    // zero.
                    if (Math.Abs(stbVal) < 0.000001)
                    {
                        // Zero / cleared: send empty payload to blank
                        sendSimWarArduino("a320rmp_disp2_");
                        return;
                    }
                    // Frequency formatting (xxx.xxx)
                    sStand = stbVal.ToString("0.000", CultureInfo.InvariantCulture).Replace('.', ',');
                }
                // Frequencies use a comma as the decimal mark and always three decimals: 118.7 is
                // sent as a320rmp_disp2_118,700, and 121.5 as a320rmp_disp2_121,500.
                sendSimWarArduino("a320rmp_disp2_" + sStand);
            });
            var rRMP1ACTIVE = XPlaneConnector.DataRefs.DataRefs.TolisA320_RMP_ACTIVE;
            // RMP1 active display. It follows the same four cases as the standby handler, in the
            // same order, but targets disp1 and its data and course tokens.
            SubDr(rRMP1ACTIVE, 25, (element, Value) =>
            {
                string sActive;
                // The same culture normalisation as for standby: the current-culture text has
                // commas turned into dots before the invariant parse.
                if (!double.TryParse(Convert.ToString(Value).Replace(',', '.').Trim(), System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out double actVal))
                {
                    sendSimWarArduino("a320rmp_disp1_");
                    return;
                }
                else
                {
                    // The -999 marker test must stay ahead of the course branch below, because
                    // course mode would otherwise take the value and show it as course 359.
                    if (Math.Abs(actVal + 999.0) < 1e-6)
                    {
                        sendSimWarArduino("a320rmp_data_disp1");
                        return;
                    }
                    // Course mode
                    if (actVal < -0.0005)
                    {
                        // Example: -45 gives magnitude 45, which floors to 45 and is sent as
                        // a320rmp_course_disp1_045.
                        int course = (int)Math.Floor(Math.Abs(actVal) + 1e-9);
                        if (course < 0) course = 0; if (course > 359) course = 359;
                        string cs = course.ToString("000", CultureInfo.InvariantCulture);
                        sendSimWarArduino("a320rmp_course_disp1_" + cs);
                        return;
                    }
                    // A cleared active value blanks disp1 with an empty payload, just as the
                    // standby handler does for disp2.
                    if (Math.Abs(actVal) < 0.000001)
                    {
                        sendSimWarArduino("a320rmp_disp1_");
                        return;
                    }
                    sActive = actVal.ToString("0.000", CultureInfo.InvariantCulture).Replace('.', ',');
                }
                // Example: 122.8 is formatted as 122.800, the dot is swapped for a comma, and
                // a320rmp_disp1_122,800 is sent.
                sendSimWarArduino("a320rmp_disp1_" + sActive);
            });

            // === A320 TCAS (transpondér) ===
            {
                var rTcasXpdr = XPlaneConnector.DataRefs.DataRefs.TolisA320_TCAS_XPDR;
                // Rounds the float code to an int. Math.Round rounds halfway values to the even
                // integer by default, and a whole code such as 7000 comes through unchanged. No
                // change check is made.
                SubDr(rTcasXpdr, 25, (element, v) =>
                {
                    int code = (int)Math.Round(v);
                    Serilog.Log.Information("TolisA320_TCAS_XPDR: {Code}", code);
                    // The code and the digit count are written by separate handlers, each under
                    // _xpdrLock. Each handler then calls UpdateXpdrDisplay, so it runs after
                    // either field changes and on every update.
                    lock (_xpdrLock) { _xpdrCode = code; }
                    UpdateXpdrDisplay();
                });
                var rTcasXpdrDigits = XPlaneConnector.DataRefs.DataRefs.TolisA320_TCAS_XPDR_digits;
                // The digit-count dataref is rounded the same way as the code and stored in
                // _xpdrDigits for UpdateXpdrDisplay.
                SubDr(rTcasXpdrDigits, 25, (element, v) =>
                {
                    int dig = (int)Math.Round(v);
                    Serilog.Log.Information("TolisA320_TCAS_XPDR_digits: {Digits}", dig);
                    lock (_xpdrLock) { _xpdrDigits = dig; }
                    UpdateXpdrDisplay();
                });
            }
            // === A320 RMP2 (own RMP hardware) ===
            var rRMP2VHF1 = XPlaneConnector.DataRefs.DataRefs.TolisA320_RMP2_VHF1;
            // RMP2 has its own hardware prefix, a320rmp2. Its lamp handlers mirror RMP1 with
            // separate cache fields; VHF1 maps to led1.
            SubDr(rRMP2VHF1, 25, (element, v) =>
            {
                if ((tmpTolisA320RMP2_VHF1 == null) || (tmpTolisA320RMP2_VHF1 != v))
                {
                    tmpTolisA320RMP2_VHF1 = v;
                    if (v == 0)
                    {
                        sendSimWarArduino("a320rmp2_led1off");
                    }
                    else
                    {
                        sendSimWarArduino("a320rmp2_led1on");
                    }

                }
            });
            var rRMP2VHF2 = XPlaneConnector.DataRefs.DataRefs.TolisA320_RMP2_VHF2;
            // VHF2 maps to RMP2 led2.
            SubDr(rRMP2VHF2, 25, (element, v) =>
            {
                if ((tmpTolisA320RMP2_VHF2 == null) || (tmpTolisA320RMP2_VHF2 != v))
                {
                    tmpTolisA320RMP2_VHF2 = v;
                    if (v == 0)
                    {
                        sendSimWarArduino("a320rmp2_led2off");
                    }
                    else
                    {
                        sendSimWarArduino("a320rmp2_led2on");
                    }


                }
            });
            var rRMP2VHF3 = XPlaneConnector.DataRefs.DataRefs.TolisA320_RMP2_VHF3;
            // VHF3 maps to RMP2 led3.
            SubDr(rRMP2VHF3, 25, (element, v) =>
            {
                if ((tmpTolisA320RMP2_VHF3 == null) || (tmpTolisA320RMP2_VHF3 != v))
                {
                    tmpTolisA320RMP2_VHF3 = v;
                    if (v == 0)
                    {
                        sendSimWarArduino("a320rmp2_led3off");
                    }
                    else
                    {
                        sendSimWarArduino("a320rmp2_led3on");
                    }

                }
            });
            var rRMP2HF1 = XPlaneConnector.DataRefs.DataRefs.TolisA320_RMP2_HF1;
            // HF1 maps to RMP2 led4.
            SubDr(rRMP2HF1, 25, (element, v) =>
            {
                if ((tmpTolisA320RMP2_HF1 == null) || (tmpTolisA320RMP2_HF1 != v))
                {
                    tmpTolisA320RMP2_HF1 = v;
                    if (v == 0)
                    {
                        sendSimWarArduino("a320rmp2_led4off");
                    }
                    else
                    {
                        sendSimWarArduino("a320rmp2_led4on");
                    }
                }
            });
            var rRMP2HF2 = XPlaneConnector.DataRefs.DataRefs.TolisA320_RMP2_HF2;
            // HF2 maps to RMP2 led5.
            SubDr(rRMP2HF2, 25, (element, v) =>
            {
                if ((tmpTolisA320RMP2_HF2 == null) || (tmpTolisA320RMP2_HF2 != v))
                {
                    tmpTolisA320RMP2_HF2 = v;
                    if (v == 0)
                    {
                        sendSimWarArduino("a320rmp2_led5off");
                    }
                    else
                    {
                        sendSimWarArduino("a320rmp2_led5on");
                    }
                }
            });
            var rRMP2SEL = XPlaneConnector.DataRefs.DataRefs.TolisA320_RMP2_SEL;
            // SEL maps to RMP2 led0.
            SubDr(rRMP2SEL, 25, (element, value) =>
            {
                if ((tmpTolisA320RMP2_sel == null) || (tmpTolisA320RMP2_sel != value))
                {
                    tmpTolisA320RMP2_sel = value;
                    if (value == 0)
                    {
                        sendSimWarArduino("a320rmp2_led0off");
                    }
                    else
                    {
                        sendSimWarArduino("a320rmp2_led0on");
                    }
                }
            });
            var rRMP2AM = XPlaneConnector.DataRefs.DataRefs.TolisA320_RMP2_AM;
            // AM maps to RMP2 led6.
            SubDr(rRMP2AM, 25, (element, value) =>
            {
                if ((tmpTolisA320RMP2_am == null) || (tmpTolisA320RMP2_am != value))
                {
                    tmpTolisA320RMP2_am = value;
                    if (value == 0)
                    {
                        sendSimWarArduino("a320rmp2_led6off");
                    }
                    else
                    {
                        sendSimWarArduino("a320rmp2_led6on");
                    }
                }
            });
            var rRMP2NAV = XPlaneConnector.DataRefs.DataRefs.TolisA320_RMP2_NAV;
            // NAV maps to RMP2 led7.
            SubDr(rRMP2NAV, 25, (element, value) =>
            {
                if ((tmpTolisA320RMP2_nav == null) || (tmpTolisA320RMP2_nav != value))
                {
                    tmpTolisA320RMP2_nav = value;
                    if (value == 0)
                    {
                        sendSimWarArduino("a320rmp2_led7off");
                    }
                    else
                    {
                        sendSimWarArduino("a320rmp2_led7on");
                    }
                }
            });
            var rRMP2VOR = XPlaneConnector.DataRefs.DataRefs.TolisA320_RMP2_VOR;
            // VOR maps to RMP2 led8.
            SubDr(rRMP2VOR, 25, (element, value) =>
            {
                if ((tmpTolisA320RMP2_vor == null) || (tmpTolisA320RMP2_vor != value))
                {
                    tmpTolisA320RMP2_vor = value;
                    if (value == 0)
                    {
                        sendSimWarArduino("a320rmp2_led8off");
                    }
                    else
                    {
                        sendSimWarArduino("a320rmp2_led8on");

                    }
                }
            });
            var rRMP2ILS = XPlaneConnector.DataRefs.DataRefs.TolisA320_RMP2_ILS;
            // ILS maps to RMP2 led9.
            SubDr(rRMP2ILS, 25, (element, value) =>
            {
                if ((tmpTolisA320RMP2_ils == null) || (tmpTolisA320RMP2_ils != value))
                {
                    tmpTolisA320RMP2_ils = value;
                    if (value == 0)
                    {
                        sendSimWarArduino("a320rmp2_led9off");
                    }
                    else
                    {
                        sendSimWarArduino("a320rmp2_led9on");
                    }
                }
            });
            var rRMP2ADF = XPlaneConnector.DataRefs.DataRefs.TolisA320_RMP2_ADF;
            // ADF maps to RMP2 led11.
            SubDr(rRMP2ADF, 25, (element, value) =>
            {
                if ((tmpTolisA320RMP2_adf == null) || (tmpTolisA320RMP2_adf != value))
                {
                    tmpTolisA320RMP2_adf = value;
                    if (value == 0)
                    {
                        sendSimWarArduino("a320rmp2_led11off");
                    }
                    else
                    {
                        sendSimWarArduino("a320rmp2_led11on");
                    }
                }
            });
            var rRMP2BFO = XPlaneConnector.DataRefs.DataRefs.TolisA320_RMP2_BFO;
            // BFO maps to RMP2 led12.
            SubDr(rRMP2BFO, 25, (element, value) =>
            {
                if ((tmpTolisA320RMP2_bfo == null) || (tmpTolisA320RMP2_bfo != value))
                {
                    tmpTolisA320RMP2_bfo = value;
                    if (value == 0)
                    {
                        sendSimWarArduino("a320rmp2_led12off");
                    }
                    else
                    {
                        sendSimWarArduino("a320rmp2_led12on");
                    }
                }
            });
            var rRMP2POWER = XPlaneConnector.DataRefs.DataRefs.TolisA320_RMP2_power1;
            // Handles RMP2 power like RMP1, with no change check. It restores the level from the
            // same shared _lastRmpIntegByte, so both RMPs come back at the same dimmer level.
            SubDr(rRMP2POWER, 25, (element, Value) =>
            {
                tmpTolisA320_RMP2_power1 = Value;
                Serilog.Log.Information("TolisA320_RMP2_power1" + tmpTolisA320_RMP2_power1);
                if (tmpTolisA320_RMP2_power1 == 1f)
                {
                    // Reuses the byte last sent to every panel by the RMP INTEG handler, prefixed
                    // for RMP2.
                    sendSimWarArduino("a320rmp2_led" + _lastRmpIntegByte);
                }
                else if (tmpTolisA320_RMP2_power1 == 0f)
                {
                    sendSimWarArduino("a320rmp2_led0");
                }
            });
            var rRMP2STANDBY = XPlaneConnector.DataRefs.DataRefs.TolisA320_RMP2_STANDBY;
            // RMP2 standby display. It follows the same parse, marker, course, zero and frequency
            // steps as RMP1, with a320rmp2 tokens.
            SubDr(rRMP2STANDBY, 25, (element, Value) =>
            {
                string sStand;
                // Normalises the current-culture comma to a dot before the invariant parse, as the
                // RMP1 handlers do.
                if (!double.TryParse(Convert.ToString(Value).Replace(',', '.').Trim(), System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out double stbVal))
                {
                    sendSimWarArduino("a320rmp2_disp2_");
                    return;
                }
                else
                {
                    // Special case: -999 -> data token
                    if (Math.Abs(stbVal + 999.0) < 1e-6)
                    {
                        // The -999 marker is checked before the negative course branch so that it
                        // is not taken for a course.
                        sendSimWarArduino("a320rmp2_data_disp2");
                        return;
                    }
                    // Course mode
                    if (stbVal < -0.0005)
                    {
                        // Example: -270.4 gives magnitude 270.4, which floors to 270 and is sent
                        // as a320rmp2_course_disp2_270.
                        int course = (int)Math.Floor(Math.Abs(stbVal) + 1e-9);
                        if (course < 0) course = 0; if (course > 359) course = 359;
                        string cs = course.ToString("000", CultureInfo.InvariantCulture);
                        sendSimWarArduino("a320rmp2_course_disp2_" + cs);
                        return;
                    }
                    // What reaches this test is near zero or positive, because course mode has
                    // already taken every value below -0.0005.
                    if (Math.Abs(stbVal) < 0.000001)
                    {
                        // Zero / cleared: send empty payload to blank
                        sendSimWarArduino("a320rmp2_disp2_");
                        return;
                    }
                    // Frequency formatting (xxx.xxx)
                    sStand = stbVal.ToString("0.000", CultureInfo.InvariantCulture).Replace('.', ',');
                }
                // Example: 108.1 is sent as a320rmp2_disp2_108,100.
                sendSimWarArduino("a320rmp2_disp2_" + sStand);
            });
            var rRMP2ACTIVE = XPlaneConnector.DataRefs.DataRefs.TolisA320_RMP2_ACTIVE;
            // RMP2 active display, sending to disp1 with a320rmp2 tokens.
            SubDr(rRMP2ACTIVE, 25, (element, Value) =>
            {
                string sActive;
                // Parse failure blanks RMP2 disp1.
                if (!double.TryParse(Convert.ToString(Value).Replace(',', '.').Trim(), System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out double actVal))
                {
                    sendSimWarArduino("a320rmp2_disp1_");
                    return;
                }
                else
                {
                    // The marker sends a320rmp2_data_disp1 with no digits.
                    if (Math.Abs(actVal + 999.0) < 1e-6)
                    {
                        sendSimWarArduino("a320rmp2_data_disp1");
                        return;
                    }
                    // Course mode
                    if (actVal < -0.0005)
                    {
                        // Example: -0.9 gives magnitude 0.9, which floors to 0 and is sent as
                        // course 000.
                        int course = (int)Math.Floor(Math.Abs(actVal) + 1e-9);
                        if (course < 0) course = 0; if (course > 359) course = 359;
                        string cs = course.ToString("000", CultureInfo.InvariantCulture);
                        sendSimWarArduino("a320rmp2_course_disp1_" + cs);
                        return;
                    }
                    // A magnitude under a millionth blanks RMP2 disp1.
                    if (Math.Abs(actVal) < 0.000001)
                    {
                        sendSimWarArduino("a320rmp2_disp1_");
                        return;
                    }
                    sActive = actVal.ToString("0.000", CultureInfo.InvariantCulture).Replace('.', ',');
                }
                // Three decimals with a comma mark: 119.0 is sent as a320rmp2_disp1_119,000.
                sendSimWarArduino("a320rmp2_disp1_" + sActive);
            });

            // ToLiss RMP integ (LED Dimm)
            var rRMPINTEG = XPlaneConnector.DataRefs.DataRefs.TolisA320_RMP_INTEG;
            // One dimmer level drives the LED brightness of ten panels. It is converted to a
            // 0..255 byte and sent to every panel prefix, but only when the byte differs from
            // _lastRmpIntegByte.
            SubDr(rRMPINTEG, 25, (element, Value) =>
            {
                double v;
                try { v = Convert.ToDouble(Value, CultureInfo.InvariantCulture); } catch { return; }

                // Clamps to 0..1 first, so a value of 1.2 is treated as 1 and a negative value as
                // 0.
                if (v < 0) v = 0;
                if (v > 1) v = 1;

                // Snaps the ends so that values within about a thousandth of 0 or of 1 become
                // exactly 0 or 1: 0.0005 becomes 0 and 0.9995 becomes 1.
                if (v <= 0.001000001) v = 0.0;
                if (v >= 0.998999999) v = 1.0;

                // Scales to a byte with Math.Round, which rounds halfway values to the even
                // integer. For example, 0.5 gives 127.5, which rounds to 128, and 1 gives 255.
                int b = (int)Math.Round(v * 255.0);
                // The change check is on the byte, not on the raw value, so dimmer moves too small
                // to change the byte send nothing.
                if (b != _lastRmpIntegByte)
                {
                    // Each panel gets its own prefix followed by led and the byte. A byte of 0
                    // gives a320rmp_led0, the same text the RMP1 power-off branch sends.
                    sendSimWarArduino("a320rmp_led" + b);
                    sendSimWarArduino("a320rmp2_led" + b);
                    sendSimWarArduino("a320rmp3_led" + b);
                    sendSimWarArduino("a320ecam_led" + b);
                    sendSimWarArduino("a320tcas_led" + b);
                    sendSimWarArduino("a320wxr_led" + b);
                    sendSimWarArduino("a320inl_led" + b);
                    sendSimWarArduino("a320inr_led" + b);
                    sendSimWarArduino("a320ilcp_led" + b);
                    sendSimWarArduino("a320ilcpr_led" + b);
                    // Stored only after every send, so the RMP power handlers read the level that
                    // was last sent to all panels.
                    _lastRmpIntegByte = b;
                }
            });

            // === A320 ECAM ===
            var rGwBl = XPlaneConnector.DataRefs.DataRefs.TolisA320_GW_bl;
            // GW dimmer. It clamps to 0..1, forces low levels to 0 and high levels to full, then
            // sends the byte to the left and right GW panels when it changes.
            SubDr(rGwBl, 25, (element, Value) =>
            {
                double v;
                try { v = Convert.ToDouble(Value, CultureInfo.InvariantCulture); } catch { return; }
                // Logs every update before any change check, so this entry appears even when
                // nothing is sent.
                Serilog.Log.Information("TolisA320_GW_integ: " + v);

                // Clamps to 0..1 before the threshold checks, so a negative value ends up as 0.
                if (v < 0) v = 0;
                if (v > 1) v = 1;

                // Key rule: bus OFF => lamps OFF
                if (v <= DC_OFF_THRESHOLD) v = 0.0;

                // Snap near-full to full
                if (v >= 0.9) v = 1.0;

                // Example: 0.5 gives 128. Because of the 0.9 snap, 0.92 gives 255, while 0.89
                // gives 226.95, which rounds to 227.
                int b = (int)Math.Round(v * 255.0);
                // Compared with _lastGWIntegByte, which only this handler writes in this method.
                // It is independent of the RMP dimmer byte.
                if (b != _lastGWIntegByte)
                {
                    sendSimWarArduino("a320gwl_led" + b);
                    sendSimWarArduino("a320gwr_led" + b);
                    _lastGWIntegByte = b;
                }
            });
            var rEcEng = XPlaneConnector.DataRefs.DataRefs.TolisA320_ECAM_engine;
            // ECAM panel buttons use the zero/non-zero rule: an exact 0 sends off, and any other
            // value sends on. The engine button is led0.
            SubDr(rEcEng, 25, (element, Value) =>
            {
                if ((tmpTolisA320ECAM_eng == null) || (tmpTolisA320ECAM_eng != Value))
                {
                    tmpTolisA320ECAM_eng = Value;
                    if (Value == 0f)
                    {
                        sendSimWarArduino("a320ecam_led0off");
                    }
                    else
                    {
                        sendSimWarArduino("a320ecam_led0on");
                    }
                }
            });
            var rEcBle = XPlaneConnector.DataRefs.DataRefs.TolisA320_ECAM_bleed;
            // Bleed maps to ECAM led3.
            SubDr(rEcBle, 25, (element, Value) =>
            {
                if ((tmpTolisA320ECAM_bleed == null) || (tmpTolisA320ECAM_bleed != Value))
                {
                    tmpTolisA320ECAM_bleed = Value;
                    if (Value == 0f)
                    {
                        sendSimWarArduino("a320ecam_led3off");
                    }
                    else
                    {
                        sendSimWarArduino("a320ecam_led3on");
                    }
                }
            });
            var rEcPre = XPlaneConnector.DataRefs.DataRefs.TolisA320_ECAM_press;
            // Press maps to ECAM led5.
            SubDr(rEcPre, 25, (element, Value) =>
            {
                if ((tmpTolisA320ECAM_press == null) || (tmpTolisA320ECAM_press != Value))
                {
                    tmpTolisA320ECAM_press = Value;
                    if (Value == 0f)
                    {
                        sendSimWarArduino("a320ecam_led5off");
                    }
                    else
                    {
                        sendSimWarArduino("a320ecam_led5on");
                    }
                }
            });
            var rEcHyd = XPlaneConnector.DataRefs.DataRefs.TolisA320_ECAM_hyd;
            // Hyd maps to ECAM led11.
            SubDr(rEcHyd, 25, (element, Value) =>
            {
                if ((tmpTolisA320ECAM_hyd == null) || (tmpTolisA320ECAM_hyd != Value))
                {
                    tmpTolisA320ECAM_hyd = Value;
                    if (Value == 0f)
                    {
                        sendSimWarArduino("a320ecam_led11off");
                    }
                    else
                    {
                        sendSimWarArduino("a320ecam_led11on");
                    }
                }
            });
            var rEcApu = XPlaneConnector.DataRefs.DataRefs.TolisA320_ECAM_apu;
            // APU maps to ECAM led1.
            SubDr(rEcApu, 25, (element, Value) =>
            {
                if ((tmpTolisA320ECAM_apu == null) || (tmpTolisA320ECAM_apu != Value))
                {
                    tmpTolisA320ECAM_apu = Value;
                    if (Value == 0f)
                    {
                        sendSimWarArduino("a320ecam_led1off");
                    }
                    else
                    {
                        sendSimWarArduino("a320ecam_led1on");
                    }
                }
            });
            // Both halves of the ECAM electrical lamp start at 0 before their handlers are
            // registered. When the DC dataref below is not subscribed, nothing in this method
            // changes _sdElecDc afterwards.
            _sdElecAc = 0f; _sdElecDc = 0f;

            var rEcEle = XPlaneConnector.DataRefs.DataRefs.TolisA320_ECAM_elec;
            SubDr(rEcEle, 25, (element, Value) =>
            {
                // No change check: every AC update stores the value and calls UpdateEcamElecLed.
                _sdElecAc = Value; UpdateEcamElecLed();
            });


            // The DC input is subscribed only for a widebody profile. Otherwise
            // UpdateEcamElecLed only ever gets AC updates.
            if (_aircraft != AircraftType.Default)
            {
                // Built inline with a raw light index in the dataref path. Its value reaches
                // UpdateEcamElecLed through _sdElecDc, just as the AC value does through
                // _sdElecAc.
                var rEcElD = new DataRefElement() { DataRef = "AirbusFBW/OHPLightsATA31_Raw[52]", Units = "Float", Frequency = 25 };
                SubDr(rEcElD, 25, (element, Value) => { _sdElecDc = Value; UpdateEcamElecLed(); });
            }

            var rEcFuel = XPlaneConnector.DataRefs.DataRefs.TolisA320_ECAM_fuel;
            // Fuel maps to ECAM led9.
            SubDr(rEcFuel, 25, (element, Value) =>
            {
                if ((tmpTolisA320ECAM_fuel == null) || (tmpTolisA320ECAM_fuel != Value))
                {
                    tmpTolisA320ECAM_fuel = Value;
                    if (Value == 0f)
                    {
                        sendSimWarArduino("a320ecam_led9off");
                    }
                    else
                    {
                        sendSimWarArduino("a320ecam_led9on");
                    }
                }
            });
            var rEcCond = XPlaneConnector.DataRefs.DataRefs.TolisA320_ECAM_cond;
            // Cond maps to ECAM led4.
            SubDr(rEcCond, 25, (element, Value) =>
            {
                if ((tmpTolisA320ECAM_cond == null) || (tmpTolisA320ECAM_cond != Value))
                {
                    tmpTolisA320ECAM_cond = Value;
                    if (Value == 0f)
                    {
                        sendSimWarArduino("a320ecam_led4off");
                    }
                    else
                    {
                        sendSimWarArduino("a320ecam_led4on");
                    }
                }
            });
            var rEcDoor = XPlaneConnector.DataRefs.DataRefs.TolisA320_ECAM_door;
            // Door maps to ECAM led6.
            SubDr(rEcDoor, 25, (element, Value) =>
            {
                if ((tmpTolisA320ECAM_door == null) || (tmpTolisA320ECAM_door != Value))
                {
                    tmpTolisA320ECAM_door = Value;
                    if (Value == 0f)
                    {
                        sendSimWarArduino("a320ecam_led6off");
                    }
                    else
                    {
                        sendSimWarArduino("a320ecam_led6on");
                    }
                }
            });
            var rEcWheel = XPlaneConnector.DataRefs.DataRefs.TolisA320_ECAM_wheel;
            // Wheel maps to ECAM led12.
            SubDr(rEcWheel, 25, (element, Value) =>
            {
                if ((tmpTolisA320ECAM_wheel == null) || (tmpTolisA320ECAM_wheel != Value))
                {
                    tmpTolisA320ECAM_wheel = Value;
                    if (Value == 0f)
                    {
                        sendSimWarArduino("a320ecam_led12off");
                    }
                    else
                    {
                        sendSimWarArduino("a320ecam_led12on");
                    }
                }
            });
            var rEcFctl = XPlaneConnector.DataRefs.DataRefs.TolisA320_ECAM_fctl;
            // F/CTL maps to ECAM led10.
            SubDr(rEcFctl, 25, (element, Value) =>
            {
                if ((tmpTolisA320ECAM_fctl == null) || (tmpTolisA320ECAM_fctl != Value))
                {
                    tmpTolisA320ECAM_fctl = Value;
                    if (Value == 0f)
                    {
                        sendSimWarArduino("a320ecam_led10off");
                    }
                    else
                    {
                        sendSimWarArduino("a320ecam_led10on");
                    }
                }
            });
            var rEcClrl = XPlaneConnector.DataRefs.DataRefs.TolisA320_ECAM_clrl;
            // The left CLR button maps to ECAM led2.
            SubDr(rEcClrl, 25, (element, Value) =>
            {
                if ((tmpTolisA320ECAM_clrl == null) || (tmpTolisA320ECAM_clrl != Value))
                {
                    tmpTolisA320ECAM_clrl = Value;
                    if (Value == 0f)
                    {
                        sendSimWarArduino("a320ecam_led2off");
                    }
                    else
                    {
                        sendSimWarArduino("a320ecam_led2on");
                    }
                }
            });
            var rEcClrr = XPlaneConnector.DataRefs.DataRefs.TolisA320_ECAM_clrr;
            // The right CLR button maps to ECAM led8.
            SubDr(rEcClrr, 25, (element, Value) =>
            {
                if ((tmpTolisA320ECAM_clrr == null) || (tmpTolisA320ECAM_clrr != Value))
                {
                    tmpTolisA320ECAM_clrr = Value;
                    if (Value == 0f)
                    {
                        sendSimWarArduino("a320ecam_led8off");
                    }
                    else
                    {
                        sendSimWarArduino("a320ecam_led8on");
                    }
                }
            });
            var rEcsts = XPlaneConnector.DataRefs.DataRefs.TolisA320_ECAM_sts;
            // STS maps to ECAM led7, the last ECAM button handler.
            SubDr(rEcsts, 25, (element, Value) =>
            {
                if ((tmpTolisA320ECAM_sts == null) || (tmpTolisA320ECAM_sts != Value))
                {
                    tmpTolisA320ECAM_sts = Value;
                    if (Value == 0f)
                    {
                        sendSimWarArduino("a320ecam_led7off");
                    }
                    else
                    {
                        sendSimWarArduino("a320ecam_led7on");
                    }
                }
            });
            // === A320 ECAM GW lights ===
            SubGwLight("AirbusFBW/OHPLightsATA31_Raw[0]", new[] { "a320gwl_led0" });
            // Each raw light index maps to LED message prefixes passed to SubGwLight. Indexes 0 to
            // 7 alternate in pairs between left and right: 0 and 1 go to gwl led0 and led1, 2 and
            // 3 to gwr led0 and led1, 4 and 5 to gwl led4 and led5, and 6 and 7 to gwr led4 and
            // led5.
            SubGwLight("AirbusFBW/OHPLightsATA31_Raw[1]", new[] { "a320gwl_led1" });
            SubGwLight("AirbusFBW/OHPLightsATA31_Raw[2]", new[] { "a320gwr_led0" });
            SubGwLight("AirbusFBW/OHPLightsATA31_Raw[3]", new[] { "a320gwr_led1" });
            SubGwLight("AirbusFBW/OHPLightsATA31_Raw[4]", new[] { "a320gwl_led4" });
            SubGwLight("AirbusFBW/OHPLightsATA31_Raw[5]", new[] { "a320gwl_led5" });
            SubGwLight("AirbusFBW/OHPLightsATA31_Raw[6]", new[] { "a320gwr_led4" });
            SubGwLight("AirbusFBW/OHPLightsATA31_Raw[7]", new[] { "a320gwr_led5" });
            // Indexes 8 and 9 each pass two prefixes, so one raw value drives AL1 and AL2 together
            // on one side.
            SubGwLight("AirbusFBW/OHPLightsATA31_Raw[8]", new[] { "a320gwl_ledAL1", "a320gwl_ledAL2" });
            SubGwLight("AirbusFBW/OHPLightsATA31_Raw[9]", new[] { "a320gwr_ledAL1", "a320gwr_ledAL2" });

            var rGwss = XPlaneConnector.DataRefs.DataRefs.TolisA320_GW_SS1;
            // Left GW SS1 lamp, led2, using the zero/non-zero rule with its own cache.
            SubDr(rGwss, 25, (element, Value) =>
            {
                if ((tmpTolisA320_GW_SS == null) || (tmpTolisA320_GW_SS != Value))
                {
                    tmpTolisA320_GW_SS = Value;
                    if (Value == 0f)
                    {
                        sendSimWarArduino("a320gwl_led2off");
                    }
                    else
                    {
                        sendSimWarArduino("a320gwl_led2on");
                    }
                }
            });
            var rGwssRight = XPlaneConnector.DataRefs.DataRefs.TolisA320_GW_SS1_right;
            // Right GW SS1 lamp. It uses the same led2 number under the gwr prefix, with a
            // separate cache so that the two sides change independently.
            SubDr(rGwssRight, 25, (element, Value) =>
            {
                if ((tmpTolisA320_GW_SS_right == null) || (tmpTolisA320_GW_SS_right != Value))
                {
                    tmpTolisA320_GW_SS_right = Value;
                    if (Value == 0f)
                    {
                        sendSimWarArduino("a320gwr_led2off");
                    }
                    else
                    {
                        sendSimWarArduino("a320gwr_led2on");
                    }
                }
            });
            var rGwss2 = XPlaneConnector.DataRefs.DataRefs.TolisA320_GW_SS2;
            // Left GW SS2 lamp, led3.
            SubDr(rGwss2, 25, (element, Value) =>
            {
                if ((tmpTolisA320_GW_SS2 == null) || (tmpTolisA320_GW_SS2 != Value))
                {
                    tmpTolisA320_GW_SS2 = Value;
                    if (Value == 0f)
                    {
                        sendSimWarArduino("a320gwl_led3off");
                    }
                    else
                    {
                        sendSimWarArduino("a320gwl_led3on");
                    }
                }
            });
            var rGwss2Right = XPlaneConnector.DataRefs.DataRefs.TolisA320_GW_SS2_right;
            // Right GW SS2 lamp, gwr led3, the last subscription in the method.
            SubDr(rGwss2Right, 25, (element, Value) =>
            {
                if ((tmpTolisA320_GW_SS2_right == null) || (tmpTolisA320_GW_SS2_right != Value))
                {
                    tmpTolisA320_GW_SS2_right = Value;
                    if (Value == 0f)
                    {
                        sendSimWarArduino("a320gwr_led3off");
                    }
                    else
                    {
                        sendSimWarArduino("a320gwr_led3on");
                    }
                }
            });
        }
    }
}
