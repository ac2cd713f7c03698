/*
 * Declares small shared types: a result record pairing an attempt outcome with two strings, the
 * three outcome kinds, and the short and four-part app version constants.
 */
using System;
using System.IO.Ports;
using System.Threading;
using Serilog;

namespace XPlaneConnectorExample
{
    /// <summary>Outcome of one ACP arm-and-read attempt.</summary>
    public struct AcpAttempt
    {
        public AcpAttemptResult Result;
        public string Line;
        public string RawSeen;
    }

    public enum AcpAttemptResult { Timeout, Valid, Unexpected }

    /// <summary>App version constants.</summary>
    public static class AppInfo
    {
        public const string Version = "2.8";
        public const string FullVersion = "2.8.0.0";
    }
}
