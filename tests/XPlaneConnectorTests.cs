/*
 * Exercises the connector's UDP traffic against a local socket that acts as the sim: each test
 * triggers a connector call, reads the datagram it sends, checks the byte layout, and for
 * subscriptions sends replies back to the connector's own endpoint. The sim socket, the receive
 * timeout and a started connector are set up per test in the constructor and torn down in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;
using XPlaneConnector;

namespace Tests
{
    /// <summary>The connector against a UDP socket on 127.0.0.1 that plays X-Plane.</summary>
    public class XPlaneConnectorTests : IDisposable
    {
        /// <summary>
        /// Port 0 lets the OS pick a free loopback port, which the constructor then hands to the
        /// connector, so parallel runs do not collide.
        /// </summary>
        private readonly UdpClient _sim = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        private readonly global::XPlaneConnector.XPlaneConnector _connector;

        public XPlaneConnectorTests()
        {
            // With this timeout, Next throws a SocketException after 3 s instead of hanging when
            // the connector sends nothing.
            _sim.Client.ReceiveTimeout = 3000;
            _connector = new global::XPlaneConnector.XPlaneConnector("127.0.0.1", ((IPEndPoint)_sim.Client.LocalEndPoint).Port);
            _connector.Start();
        }

        public void Dispose()
        {
            _connector.Stop(1000);
            _sim.Close();
        }

        /// <summary>
        /// The endpoint returned is the connector's own socket, which is where Answer must send
        /// replies.
        /// </summary>
        private byte[] Next(out IPEndPoint from)
        {
            from = new IPEndPoint(IPAddress.Any, 0);
            return _sim.Receive(ref from);
        }

        /// <summary>
        /// Name fields are zero-padded to a fixed width, so trailing NULs are trimmed before
        /// comparing.
        /// </summary>
        private static string Text(byte[] data, int offset, int count) => Encoding.ASCII.GetString(data, offset, count).TrimEnd('\0');

        /// <summary>
        /// Reply layout: bytes 0-4 hold "RREF,", 5-8 the subscription index and 9-12 the float
        /// value, each in machine byte order via BitConverter.
        /// </summary>
        private void Answer(IPEndPoint to, int index, float value)
        {
            var packet = new byte[13];
            Encoding.ASCII.GetBytes("RREF,").CopyTo(packet, 0);
            BitConverter.GetBytes(index).CopyTo(packet, 5);
            BitConverter.GetBytes(value).CopyTo(packet, 9);
            _sim.Send(packet, packet.Length, to);
        }

        [Fact]
        public void SubscriptionReceivesValuesAndCallsBackOnlyOnChange()
        {
            var element = new DataRefElement { DataRef = "AirbusFBW/OHPLightsATA31_Raw[0]" };
            var seen = new List<float>();
            var got = new SemaphoreSlim(0);
            _connector.Subscribe(element, 25, (e, v) => { lock (seen) seen.Add(v); got.Release(); });

            // Request layout: "RREF" header, the frequency at offset 5 (25 here), the index the
            // connector picked at 9, and a 400-byte name field from 13.
            var request = Next(out var client);
            Assert.Equal("RREF", Text(request, 0, 4));
            Assert.Equal(25, BitConverter.ToInt32(request, 5));
            int index = BitConverter.ToInt32(request, 9);
            Assert.Equal("AirbusFBW/OHPLightsATA31_Raw[0]", Text(request, 13, 400));

            // The value 1 is sent twice, so only the first reply and the change to 0.5 should
            // reach the callback.
            Answer(client, index, 1f);
            Answer(client, index, 1f);
            Answer(client, index, 0.5f);
            Assert.True(got.Wait(3000));
            Assert.True(got.Wait(3000));
            // A third wait that times out shows the repeated 1 produced no callback.
            Assert.False(got.Wait(300));
            Assert.Equal(new[] { 1f, 0.5f }, seen);
            Assert.Equal(0.5f, element.Value);
        }

        [Fact]
        public void CommandAndWriteArriveAsCmndAndDref()
        {
            _connector.SendCommand(new XPlaneCommand("toliss_airbus/dev/bat1_toggle", "Battery 1"));
            var cmnd = Next(out _);
            Assert.Equal("CMND", Text(cmnd, 0, 4));
            Assert.Equal("toliss_airbus/dev/bat1_toggle", Text(cmnd, 5, cmnd.Length - 5));

            _connector.SetDataRefValue("AirbusFBW/FuelOHPArray[0]", 1f);
            var dref = Next(out _);
            // 509 bytes is the 5-byte header plus a 4-byte float plus a 500-byte name field.
            Assert.Equal(509, dref.Length);
            Assert.Equal("DREF", Text(dref, 0, 4));
            Assert.Equal(1f, BitConverter.ToSingle(dref, 5));
            Assert.Equal("AirbusFBW/FuelOHPArray[0]", Text(dref, 9, 500));
        }

        [Fact]
        public void UnsubscribeStopsUpdates()
        {
            var element = new DataRefElement { DataRef = "sim/cockpit/radios/transponder_code" };
            int calls = 0;
            _connector.Subscribe(element, 5, (e, v) => Interlocked.Increment(ref calls));
            var request = Next(out var client);
            int index = BitConverter.ToInt32(request, 9);

            // Unsubscribing resends the request with frequency 0 at the same index, which the next
            // asserts check.
            _connector.Unsubscribe("sim/cockpit/radios/transponder_code");
            var stop = Next(out _);
            Assert.Equal(0, BitConverter.ToInt32(stop, 5));
            Assert.Equal(index, BitConverter.ToInt32(stop, 9));

            // A reply that arrives after unsubscribing must not call back; the 300 ms sleep gives
            // it time to be dispatched.
            Answer(client, index, 7000f);
            Thread.Sleep(300);
            Assert.Equal(0, calls);
        }
    }
}
