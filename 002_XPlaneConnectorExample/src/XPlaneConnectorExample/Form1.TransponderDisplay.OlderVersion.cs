using System.IO.Ports;
using System.Management;
using System.Windows.Forms;
using XPlaneConnector;
using XPlaneConnector.DataRefs;

namespace XPlaneConnectorExample
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Any failure reading or casting the value gives 0, so callers cannot tell a failed read
        /// from a real zero.
        /// </summary>
        private float ReadFloatSafe(DataRefElement e)
        {
            try { return e.Value; } catch { return 0; }
        }

        private static int ClampInt(int value, int min, int max)
        {
            if (value < min) return min;
            if (value > max) return max;
            return value;
        }
        private void UpdateXpdrDisplay()
        {
            string payload;

            lock (_xpdrLock)
            {
                // The code -9999 or a digit count of zero or less blanks the display.
                if (_xpdrCode == -9999 || _xpdrDigits <= 0)
                {
                    payload = "";
                }
                else
                {
                    // Digits are clamped to 1..8, so code 7 with 4 digits sends "0007".
                    var d = ClampInt(_xpdrDigits, 1, 8);
                    payload = _xpdrCode.ToString("D" + d); // zero-pad to D digits
                }

                // The compare, store and send happen under the lock, so an unchanged payload is
                // never resent and the panel gets the codes in the order stored.
                if (payload == _lastSentXpdrPayload) return;
                _lastSentXpdrPayload = payload;

                sendSimWarArduino($"a320tcas_disp1_{payload}");
            }
        }
    }
}
