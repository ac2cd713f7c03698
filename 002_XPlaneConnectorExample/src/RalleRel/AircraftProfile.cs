using System;
using System.Collections.Generic;

namespace RalleRel
{
    /// <summary>
    /// One action the plugin may take on the simulator side: either a command-once
    /// or a dataref set (with the value to write). Exactly one of Command/DataRef is non-null.
    /// </summary>
    internal sealed class SimAction
    {
        public readonly string Command;
        public readonly string DataRef;
        public readonly float Value;

        private SimAction(string command, string dataref, float value)
        {
            Command = command;
            DataRef = dataref;
            Value = value;
        }

        public static SimAction Cmd(string command) => new SimAction(command, null, 0F);
        public static SimAction Set(string dataref, float value) => new SimAction(null, dataref, value);
    }

    /// <summary>
    /// Per-aircraft dataref / command resolution. The default aircraft needs no translation,
    /// while the widebodies expose the same labels through different indexed datarefs.
    /// Entries shared by all widebodies live in WidebodyDataRefs; A340-specific rows live
    /// in A340DataRefs and are matched first.
    /// </summary>
    internal static class AircraftProfile
    {
        public const string IcaoDataRef = "sim/aircraft/view/acf_ICAO";

        /// <summary>Dataref aliases valid for every widebody, matched after the A340 table.</summary>
        private static readonly Dictionary<string, string> WidebodyDataRefs =
            new Dictionary<string, string>(StringComparer.Ordinal)
            {
                { "AirbusFBW/OHPLightsATA34_Raw[17]", "AirbusFBW/OHPLightsATA34_Raw[16]" },
                { "AirbusFBW/GPWSSwitchArray[3]",     "AirbusFBW/GPWSSwitchArray[2]" },

                { "AirbusFBW/OHPBrightnessLevel",     "AirbusFBW/PanelBrightnessLevel" },

                { "ckpt/lights/consoleSwitchLeft/anim",  "AirbusFBW/OHPLightSwitches[17]" },  // MIP DOME
                { "ckpt/lights/consoleSwitchRight/anim", "AirbusFBW/OHPLightSwitches[18]" },  // OVERHEAD INTEG LT
                { "AirbusFBW/OHPLightsATA31_Raw[52]", "AirbusFBW/OHPLightsATA31_Raw[55]" },  // DOORS CABIN PRESS SEATB
                { "AirbusFBW/OHPLightsATA31_Raw[53]", "AirbusFBW/OHPLightsATA31_Raw[56]" },  // DOORS CABIN PRESS NO SMOKING

                { "AirbusFBW/OHPLightsATA31_Raw[41]", "AirbusFBW/OHPLightsATA31_Raw[42]" },  // SEC 1 FAULT
                { "AirbusFBW/OHPLightsATA31_Raw[42]", "AirbusFBW/OHPLightsATA31_Raw[41]" },  // SEC 2 FAULT

                { "AirbusFBW/ACP1RotaryPositions[7]",  "AirbusFBW/ACP1RotaryPositions[15]" },
                { "AirbusFBW/ACP1RotaryPositions[8]",  "AirbusFBW/ACP1RotaryPositions[7]" },
                { "AirbusFBW/ACP1RotaryPositions[9]",  "AirbusFBW/ACP1RotaryPositions[8]" },
                { "AirbusFBW/ACP1RotaryPositions[10]", "AirbusFBW/ACP1RotaryPositions[9]" },
                { "AirbusFBW/ACP1RotaryPositions[11]", "AirbusFBW/ACP1RotaryPositions[10]" },
                { "AirbusFBW/ACP1RotaryPositions[12]", "AirbusFBW/ACP1RotaryPositions[11]" },
                { "AirbusFBW/ACP1RotaryPositions[13]", "AirbusFBW/ACP1RotaryPositions[12]" },
                { "AirbusFBW/ACP1RotaryPositions[14]", "AirbusFBW/ACP1RotaryPositions[13]" },

                { "AirbusFBW/ACP2RotaryPositions[7]",  "AirbusFBW/ACP2RotaryPositions[15]" },
                { "AirbusFBW/ACP2RotaryPositions[8]",  "AirbusFBW/ACP2RotaryPositions[7]" },
                { "AirbusFBW/ACP2RotaryPositions[9]",  "AirbusFBW/ACP2RotaryPositions[8]" },
                { "AirbusFBW/ACP2RotaryPositions[10]", "AirbusFBW/ACP2RotaryPositions[9]" },
                { "AirbusFBW/ACP2RotaryPositions[11]", "AirbusFBW/ACP2RotaryPositions[10]" },
                { "AirbusFBW/ACP2RotaryPositions[12]", "AirbusFBW/ACP2RotaryPositions[11]" },
                { "AirbusFBW/ACP2RotaryPositions[13]", "AirbusFBW/ACP2RotaryPositions[12]" },
                { "AirbusFBW/ACP2RotaryPositions[14]", "AirbusFBW/ACP2RotaryPositions[13]" }
            };

        /// <summary>Additional dataref aliases that apply only to the A340. A null target means the row is not mapped.</summary>
        private static readonly Dictionary<string, string> A340DataRefs =
            new Dictionary<string, string>(StringComparer.Ordinal)
            {
                // Distinct FAC/NAV overhead row numbering on A340.
                { "AirbusFBW/OHPLightsATA28_Raw[2]",  "AirbusFBW/OHPLightsATA28_Raw[16]" },  // FAC1 FAULT
                { "AirbusFBW/OHPLightsATA28_Raw[3]",  "AirbusFBW/OHPLightsATA28_Raw[17]" },  // FAC2 FAULT
                { "AirbusFBW/OHPLightsATA28_Raw[8]",  "AirbusFBW/OHPLightsATA28_Raw[20]" },
                { "AirbusFBW/OHPLightsATA28_Raw[9]",  "AirbusFBW/OHPLightsATA28_Raw[21]" },
                { "AirbusFBW/OHPLightsATA28_Raw[10]", "AirbusFBW/OHPLightsATA28_Raw[8]" },   // NAV ADIRS1 ON BAT
                { "AirbusFBW/OHPLightsATA28_Raw[11]", "AirbusFBW/OHPLightsATA28_Raw[9]" },   // NAV ADIRS2 ON BAT

                { "AirbusFBW/OHPLightsATA30_Raw[4]",  "AirbusFBW/OHPLightsATA30_Raw[6]" },
                { "AirbusFBW/OHPLightsATA30_Raw[5]",  "AirbusFBW/OHPLightsATA30_Raw[7]" },
                { "AirbusFBW/BUSSSwitchPos[0]",       null },
                { "AirbusFBW/BUSSSwitchPos[1]",       null },

                { "AirbusFBW/OHPLightsATA31_Raw[52]", null },  // DOORS CABIN PRESS SEATB
                { "AirbusFBW/OHPLightsATA31_Raw[53]", null }   // DOORS CABIN PRESS NO SMOKING
            };

        /// <summary>Write-only aliases (one argument writes several related datarefs).</summary>
        private static readonly Dictionary<string, string[]> A340DataRefWrites =
            new Dictionary<string, string[]>(StringComparer.Ordinal)
            {
                { "AirbusFBW/FuelOHPArray[7]",        new[] { "AirbusFBW/FuelOHPArray[7]", "AirbusFBW/FuelOHPArray[12]", "AirbusFBW/FuelOHPArray[13]", "AirbusFBW/FuelOHPArray[14]" }
                }
            };

        /// <summary>
        /// Console commands that need widebody equivalents or amendments.
        /// </summary>
        private static readonly Dictionary<string, SimAction[]> WidebodyCommands =
            new Dictionary<string, SimAction[]>(StringComparer.Ordinal)
            {
                { "toliss_airbus/gpwscommands/Flap3On",   Cmds(
                    "toliss_airbus/gpwscommands/FlapModeOn") },
                { "toliss_airbus/gpwscommands/Flap3Off",  Cmds(
                    "toliss_airbus/gpwscommands/FlapModeOff") },

                // EXT PWR is an A/B pair on widebodies.
                { "toliss_airbus/eleccommands/ExtPowToggle", Cmds(
                    "toliss_airbus/eleccommands/ExtPowAToggle",
                    "toliss_airbus/eleccommands/ExtPowBToggle") },
                { "toliss_airbus/eleccommands/ExtPowOn",  Cmds(
                    "toliss_airbus/eleccommands/ExtPowAOn",
                    "toliss_airbus/eleccommands/ExtPowBOn") },
                { "toliss_airbus/eleccommands/ExtPowOff", Cmds(
                    "toliss_airbus/eleccommands/ExtPowAOff",
                    "toliss_airbus/eleccommands/ExtPowBOff") }
            };

        /// <summary>Additional command mappings that apply only to the A340.</summary>
        private static readonly Dictionary<string, SimAction[]> A340Commands =
            new Dictionary<string, SimAction[]>(StringComparer.Ordinal)
            {
                // Fuel pumps are written directly as FuelOHPArray pairs.
                { "toliss_airbus/fuelcommands/PumpLWing1On",  FuelPumps(1F, 0, 1) },
                { "toliss_airbus/fuelcommands/PumpLWing1Off", FuelPumps(0F, 0, 1) },
                { "toliss_airbus/fuelcommands/PumpLWing2On",  FuelPumps(1F, 8, 9) },
                { "toliss_airbus/fuelcommands/PumpLWing2Off", FuelPumps(0F, 8, 9) },
                { "toliss_airbus/fuelcommands/PumpRWing1On",  FuelPumps(1F, 10, 11) },
                { "toliss_airbus/fuelcommands/PumpRWing1Off", FuelPumps(0F, 10, 11) },
                { "toliss_airbus/fuelcommands/PumpRWing2On",  FuelPumps(1F, 4, 5) },
                { "toliss_airbus/fuelcommands/PumpRWing2Off", FuelPumps(0F, 4, 5) },
                // Engine anti-ice buttons drive two engines each: ENG1 -> 1+2, ENG2 -> 3+4.
                { "toliss_airbus/antiicecommands/ENG1On",     Cmds(
                    "toliss_airbus/antiicecommands/ENG1On", "toliss_airbus/antiicecommands/ENG2On") },
                { "toliss_airbus/antiicecommands/ENG1Off",    Cmds(
                    "toliss_airbus/antiicecommands/ENG1Off", "toliss_airbus/antiicecommands/ENG2Off") },
                { "toliss_airbus/antiicecommands/ENG2On",     Cmds(
                    "toliss_airbus/antiicecommands/ENG3On", "toliss_airbus/antiicecommands/ENG4On") },
                { "toliss_airbus/antiicecommands/ENG2Off",    Cmds(
                    "toliss_airbus/antiicecommands/ENG3Off", "toliss_airbus/antiicecommands/ENG4Off") }
            };

        /// <summary>
        /// Null is treated as empty, and the ICAO is trimmed and upper-cased, so " a346 " still
        /// gives A340. Any unlisted code, including null, falls back to Default, which disables all
        /// translation.
        /// </summary>
        public static AircraftType FromIcao(string icao)
        {
            switch ((icao ?? "").Trim().ToUpperInvariant())
            {
                case "A346": return AircraftType.A340;
                case "A339": return AircraftType.A330;
                default: return AircraftType.Default;
            }
        }

        /// <summary>
        /// Builds one command-once action per name, in argument order.
        /// </summary>
        private static SimAction[] Cmds(params string[] commands)
        {
            var actions = new SimAction[commands.Length];
            for (int i = 0; i < commands.Length; i++) actions[i] = SimAction.Cmd(commands[i]);
            return actions;
        }

        /// <summary>Sets FuelOHPArray for each given index, with the given value.</summary>
        private static SimAction[] FuelPumps(float value, params int[] fuelOhpIndexes)
        {
            // For example, FuelPumps(1F, 8, 9) gives two sets: FuelOHPArray[8] = 1 and
            // FuelOHPArray[9] = 1.
            var actions = new SimAction[fuelOhpIndexes.Length];
            for (int i = 0; i < fuelOhpIndexes.Length; i++)
                actions[i] = SimAction.Set("AirbusFBW/FuelOHPArray[" + fuelOhpIndexes[i] + "]", value);
            return actions;
        }

        /// <summary>
        /// The A340 table is consulted only for A340, and the widebody table for any non-Default
        /// type, so A330 sees only the widebody rows. An A340 row wins over a widebody row with the
        /// same key. For example, OHPLightsATA31_Raw[52] resolves to null on A340 but to [55] on
        /// A330. A key present with a null value still counts as found, which is how unmapped rows
        /// suppress a name.
        /// </summary>
        private static bool TryLookup<T>(AircraftType type, Dictionary<string, T> a340,
                                         Dictionary<string, T> widebody, string key, out T value)
        {
            value = default(T);
            if (type == AircraftType.A340 && a340 != null && a340.TryGetValue(key, out value)) return true;
            if (type != AircraftType.Default && widebody != null && widebody.TryGetValue(key, out value)) return true;
            return false;
        }

        /// <summary>Resolves one dataref/command name for the current aircraft. The default aircraft stays unchanged.</summary>
        public static string Resolve(AircraftType type, string name)
        {
            // Default aircraft, null and empty names pass through untouched.
            if (type == AircraftType.Default || string.IsNullOrEmpty(name)) return name;
            string target;
            // An exact match comes first, so fully indexed keys such as "...Raw[17]" are matched
            // whole before any base-name split.
            if (TryLookup(type, A340DataRefs, WidebodyDataRefs, name, out target)) return target;

            // This is the fallback for a base-name key: the table key is the text before '[' and
            // the original index is kept. For example, "AirbusFBW/OHPBrightnessLevel[2]" gives
            // "AirbusFBW/PanelBrightnessLevel[2]". With idx > 0, a name that starts with '[' is
            // never split.
            int idx = name.IndexOf('[');
            if (idx > 0 && TryLookup(type, A340DataRefs, WidebodyDataRefs, name.Substring(0, idx), out target))
                return target == null ? null : target + name.Substring(idx);

            return name;
        }

        /// <summary>Resolves a write name to the list it should be written to. Empty list = do not write (unmapped on purpose).</summary>
        public static string[] ResolveWrite(AircraftType type, string name)
        {
            // The fan-out applies only to A340 and is checked before Resolve, so FuelOHPArray[7]
            // writes [7], [12], [13] and [14]. The table's own array is returned, so any change a
            // caller makes to it persists in the table.
            string[] multi;
            if (type == AircraftType.A340 && name != null
                && A340DataRefWrites.TryGetValue(name, out multi)) return multi;

            string resolved = Resolve(type, name);
            // A null from Resolve becomes an empty array, meaning nothing is written. This also
            // covers a null name on a non-Default aircraft.
            return resolved == null ? new string[0] : new[] { resolved };
        }

        /// <summary>Resolves a console command to actions, or null when the command needs no translation.</summary>
        public static SimAction[] ResolveCommand(AircraftType type, string command)
        {
            // Default never matches either table, so it always gets null. On A340, commands
            // missing from A340Commands still fall through to the widebody table, for example the
            // EXT PWR A/B pair.
            SimAction[] actions;
            if (command != null && TryLookup(type, A340Commands, WidebodyCommands, command, out actions))
                return actions;
            return null;
        }
    }
}
