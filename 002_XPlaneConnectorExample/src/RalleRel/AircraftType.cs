using System.Windows.Forms;
using XPlaneConnector;

namespace RalleRel
{
    /// <summary>Aircraft type the panels are driven for.</summary>
    internal enum AircraftType { Default, A330, A340 }
}
