using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace XPlaneConnectorExample
{
    public partial class Form1 : Form
    {
        public enum DeviceKind
        {
            Unknown,
            OVH,
            RMP1, RMP2, RMP3,
            ECAM,
            TCAS,
            GWL, GWR,
            INR, INL,
            WXR,
            ACP1, ACP2,
            ILCP, ILCP2,
        }

        /// <summary>
        /// The board kind by the prefix of the lines it takes, up to and with the first '_' (so
        /// "a320rmp_" is no prefix of "a320rmp2_"). The ILCP boards also take their Neo prefixes.
        /// </summary>
        private static readonly Dictionary<string, DeviceKind> KindByPrefix = new Dictionary<string, DeviceKind>
        {
            { "a320ovh_", DeviceKind.OVH }, { "a320rmp_", DeviceKind.RMP1 }, { "a320rmp2_", DeviceKind.RMP2 },
            { "a320rmp3_", DeviceKind.RMP3 }, { "a320ecam_", DeviceKind.ECAM }, { "a320tcas_", DeviceKind.TCAS },
            { "a320gwl_", DeviceKind.GWL }, { "a320gwr_", DeviceKind.GWR }, { "a320inr_", DeviceKind.INR },
            { "a320inl_", DeviceKind.INL }, { "a320wxr_", DeviceKind.WXR }, { "a320acp_", DeviceKind.ACP1 },
            { "a320acp2_", DeviceKind.ACP2 }, { "a320ilcp_", DeviceKind.ILCP }, { "a320ilcpn_", DeviceKind.ILCP },
            { "a320ilcpr_", DeviceKind.ILCP2 }, { "a320ilcpnr_", DeviceKind.ILCP2 },
        };

        // Banner separators: "Sim Gauges A320 OVH is ready to work. Firmware version 1.0."
        private static readonly char[] BannerSeparators = { ' ', '\t', '-', ':', ',', '.' };

        /// <summary>
        /// Names a board gives itself in its banner, with the kind each stands for: the kind names
        /// and the short forms "RMP", "ACP" (the first of each) and "ILCPR"/"ILCPNR" (the right
        /// ILCP, as its line prefixes). Longest first, so "RMP2" is never read as "RMP" nor
        /// "ACP2"/"ILCP2" as "ACP"/"ILCP".
        /// </summary>
        private static readonly (string Name, DeviceKind Kind)[] KindNames =
            Enum.GetValues(typeof(DeviceKind)).Cast<DeviceKind>().Where(k => k != DeviceKind.Unknown)
                .Select(k => (k.ToString(), k))
                .Concat(new[] { ("RMP", DeviceKind.RMP1), ("ACP", DeviceKind.ACP1), ("ILCPR", DeviceKind.ILCP2), ("ILCPNR", DeviceKind.ILCP2) })
                .OrderByDescending(n => n.Item1.Length).ToArray();

        /// <summary>
        /// The device name in a banner: the text after "Sim Gauges" up to "is ready to work" or
        /// "firmware version", whichever comes first ("A320 OVH" in the example above).
        /// </summary>
        private string ExtractDeviceLabel(string identityLine)
        {
            string text = identityLine ?? "";
            int start = text.StartsWith("Sim Gauges", StringComparison.OrdinalIgnoreCase) ? "Sim Gauges".Length : 0;
            int end = text.Length;
            foreach (string marker in new[] { "is ready to work", "firmware version" })
            {
                int i = text.IndexOf(marker, start, StringComparison.OrdinalIgnoreCase);
                if (i >= 0 && i < end) end = i;
            }
            return text.Substring(start, end - start).Trim(BannerSeparators);
        }

        /// <summary>The text after "firmware version" ("1.0" in the example above), or null without one.</summary>
        private string ExtractFirmwareVersion(string identityLine)
        {
            string text = identityLine ?? "";
            int i = text.IndexOf("firmware version", StringComparison.OrdinalIgnoreCase);
            if (i < 0) return null;
            string rest = text.Substring(i + "firmware version".Length);
            int ready = rest.IndexOf("is ready to work", StringComparison.OrdinalIgnoreCase);
            if (ready >= 0) rest = rest.Substring(0, ready);
            return rest.Trim(BannerSeparators);
        }

        /// <summary>The board kind a device label names, ignoring case and spaces; Unknown when none.</summary>
        private DeviceKind InferKindFromIdentityText(string label)
        {
            string text = new string((label ?? "").Where(c => !char.IsWhiteSpace(c)).ToArray()).ToUpperInvariant();
            foreach (var n in KindNames)
                if (text.Contains(n.Name)) return n.Kind;
            return DeviceKind.Unknown;
        }
    }
}
