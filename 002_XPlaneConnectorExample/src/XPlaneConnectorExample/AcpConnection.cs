/*
 * Checks whether a serial device is the expected A320 ACP panel by resetting the board and then
 * polling for a readiness line. ResetBoardAsync toggles DTR/RTS on an already opened SerialPort.
 * RunAttemptAsync reads only through caller-supplied delegates, so it does not depend on
 * SerialPort itself. If no matching line arrives early, it writes the command from FirmverCommand
 * once. Each buffered line is checked with IsValidAcpResponse, and the outcome is classed as
 * Valid, Timeout or Unexpected. The settings form opens the port, resets the board and then runs
 * an attempt, in that order.
 */
using System;
using System.Diagnostics;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;

namespace XPlaneConnectorExample
{
    public static class AcpConnection
    {
        /// <summary>
        /// Total polling window for RunAttemptAsync in milliseconds; with a 25 ms sleep per pass
        /// this is roughly 240 passes.
        /// </summary>
        public const int DefaultTimeoutMs = 6000;
        /// <summary>
        /// Elapsed time after which the firmver command is sent if no valid line has been seen; it
        /// only has an effect while it is below the timeout.
        /// </summary>
        public const int DefaultFirmverNudgeMs = 2500;

        /// <summary>
        /// Any index other than 2 maps to the first panel's command, so 0, 1 or 3 all yield
        /// "a320acp_firmver".
        /// </summary>
        public static string FirmverCommand(int acpIndex) =>
            acpIndex == 2 ? "a320acp2_firmver" : "a320acp_firmver";

        /// <summary>
        /// Pulses DTR/RTS low and high to reset the board, then waits briefly for it to settle.
        /// </summary>
        public static async Task ResetBoardAsync(SerialPort port, CancellationToken ct = default)
        {
            port.DtrEnable = true;
            port.RtsEnable = true;
            await Task.Delay(60, ct).ConfigureAwait(false);
            port.DtrEnable = false;
            port.RtsEnable = false;
            await Task.Delay(60, ct).ConfigureAwait(false);
            port.DtrEnable = true;
            port.RtsEnable = true;
            await Task.Delay(50, ct).ConfigureAwait(false);
        }

        /// <summary>
        /// Case-insensitive substring test; null or empty input gives false. Panel 1 requires "a320
        /// acp " with a trailing space, so a line reading "A320 ACP2 ... is ready to work" matches
        /// index 2 only and never passes as panel 1.
        /// </summary>
        public static bool IsValidAcpResponse(string response, int acpIndex)
        {
            if (string.IsNullOrEmpty(response)) return false;
            var lower = response.ToLowerInvariant();
            if (acpIndex == 2)
                return lower.Contains("a320 acp2") && lower.Contains("is ready to work");
            return lower.Contains("a320 acp ") && lower.Contains("is ready to work");
        }

        /// <summary>
        /// Waits for a valid ACP firmver response, sending the firmver command once after
        /// <paramref name="firmverNudgeMs"/>. Only a line matching this panel counts.
        /// Callers supply a data source and a write delegate.
        /// </summary>
        public static async Task<AcpAttempt> RunAttemptAsync(
            Func<int> bytesToRead, Func<string> readExisting, Action<string> write,
            string firmverCmd, int acpIndex, int timeoutMs, int firmverNudgeMs,
            CancellationToken ct = default)
        {
            // Holds every chunk read so far, so a response split across two reads still matches
            // once its second half arrives.
            var sb = new System.Text.StringBuilder(256);
            string validLine = null;
            bool nudged = false;
            bool anyData = false;
            var sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < timeoutMs)
            {
                ct.ThrowIfCancellationRequested();

                if (bytesToRead() > 0)
                {
                    sb.Append(readExisting());
                    anyData = true;

                    // The whole buffer is re-split on each pass and the first matching line wins;
                    // Trim also strips the '\r' left by "\r\n" endings.
                    foreach (var line in sb.ToString().Split('\n'))
                    {
                        var t = line.Trim();
                        if (t.Length > 0 && IsValidAcpResponse(t, acpIndex))
                        {
                            validLine = t;
                            break;
                        }
                    }

                    if (validLine != null) break;
                }

                // Sent at most once per attempt, even if data without a match has already arrived;
                // with the defaults it goes out on the first pass at or after 2500 ms, leaving
                // about 3500 ms for a reply.
                if (!nudged && sw.ElapsedMilliseconds >= firmverNudgeMs)
                {
                    write(firmverCmd + "\r\n");
                    nudged = true;
                }

                await Task.Delay(25, ct).ConfigureAwait(false);
            }

            // Timeout means no bytes arrived at all, and Unexpected means bytes arrived but no
            // line matched; RawSeen keeps everything read in either case.
            return new AcpAttempt
            {
                RawSeen = sb.ToString(),
                Line = validLine,
                Result = validLine != null ? AcpAttemptResult.Valid
                       : !anyData               ? AcpAttemptResult.Timeout
                       : AcpAttemptResult.Unexpected
            };
        }
    }
}
