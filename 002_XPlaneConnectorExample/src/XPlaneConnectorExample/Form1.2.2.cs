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
    }
}
