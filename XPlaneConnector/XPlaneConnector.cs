using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace XPlaneConnector
{
    /// <summary>
    /// Talks to X-Plane over its UDP protocol: RREF subscriptions whose answers update the
    /// subscribed elements, CMND commands and DREF writes.
    /// </summary>
    public class XPlaneConnector
    {
        private class Subscription
        {
            public DataRefElement Element;
            public int Frequency;
            public Action<DataRefElement, float> OnChange;
            public bool Received;
        }

        private readonly IPEndPoint _xplane;
        private readonly object _lock = new object();
        private readonly Dictionary<int, Subscription> _subscriptions = new Dictionary<int, Subscription>();
        private int _nextIndex;
        private UdpClient _client;
        private Thread _receiver;

        public XPlaneConnector(string ip, int xplanePort = 49000)
        {
            _xplane = new IPEndPoint(IPAddress.Parse(ip), xplanePort);
        }

        /// <summary>Opens the socket, starts listening for values and asks for every subscription made so far.</summary>
        public void Start()
        {
            lock (_lock)
            {
                if (_client != null) return;
                _client = new UdpClient(new IPEndPoint(IPAddress.Any, 0));
                _receiver = new Thread(Receive) { IsBackground = true, Name = "XPlaneConnector" };
                _receiver.Start(_client);
                foreach (var pair in _subscriptions)
                    SendRref(pair.Key, pair.Value.Frequency, pair.Value.Element.DataRef);
            }
        }

        public void Stop() => Stop(5000);

        /// <summary>Ends every subscription (frequency 0), closes the socket and waits for the listener.</summary>
        public void Stop(int timeoutMs)
        {
            Thread receiver;
            lock (_lock)
            {
                if (_client == null) { _subscriptions.Clear(); return; }
                foreach (var pair in _subscriptions)
                    SendRref(pair.Key, 0, pair.Value.Element.DataRef);
                _subscriptions.Clear();
                _client.Close();
                _client = null;
                receiver = _receiver;
                _receiver = null;
            }
            if (receiver != Thread.CurrentThread) receiver?.Join(timeoutMs);
        }

        /// <summary>
        /// Asks X-Plane for the element at the given rate (the element's own Frequency when the
        /// rate is not positive). Each value that differs from the last one received is stored in
        /// element.Value and passed to onchange.
        /// </summary>
        public void Subscribe(DataRefElement element, int frequency = -1, Action<DataRefElement, float> onchange = null)
        {
            var sub = new Subscription { Element = element, Frequency = frequency > 0 ? frequency : element.Frequency, OnChange = onchange };
            lock (_lock)
            {
                int index = _nextIndex++;
                _subscriptions[index] = sub;
                if (_client != null) SendRref(index, sub.Frequency, element.DataRef);
            }
        }

        /// <summary>Ends every subscription to the dataref.</summary>
        public void Unsubscribe(string dataref)
        {
            lock (_lock)
            {
                foreach (var pair in _subscriptions.Where(p => p.Value.Element.DataRef == dataref).ToList())
                {
                    if (_client != null) SendRref(pair.Key, 0, dataref);
                    _subscriptions.Remove(pair.Key);
                }
            }
        }

        public void SendCommand(XPlaneCommand command)
        {
            var packet = new List<byte>(Encoding.ASCII.GetBytes("CMND\0"));
            packet.AddRange(Encoding.ASCII.GetBytes(command.Command));
            Send(packet.ToArray());
        }

        public void SetDataRefValue(string dataref, float value)
        {
            var packet = new byte[5 + 4 + 500];
            Encoding.ASCII.GetBytes("DREF\0").CopyTo(packet, 0);
            BitConverter.GetBytes(value).CopyTo(packet, 5);
            Encoding.ASCII.GetBytes(dataref).CopyTo(packet, 9);
            Send(packet);
        }

        private void SendRref(int index, int frequency, string dataref)
        {
            var packet = new byte[5 + 4 + 4 + 400];
            Encoding.ASCII.GetBytes("RREF\0").CopyTo(packet, 0);
            BitConverter.GetBytes(frequency).CopyTo(packet, 5);
            BitConverter.GetBytes(index).CopyTo(packet, 9);
            Encoding.ASCII.GetBytes(dataref).CopyTo(packet, 13);
            Send(packet);
        }

        private void Send(byte[] packet)
        {
            lock (_lock)
            {
                if (_client == null) return;
                try { _client.Send(packet, packet.Length, _xplane); }
                catch (SocketException) { /* X-Plane not listening (yet) */ }
            }
        }

        private void Receive(object state)
        {
            var client = (UdpClient)state;
            var from = new IPEndPoint(IPAddress.Any, 0);
            while (true)
            {
                byte[] data;
                try { data = client.Receive(ref from); }
                catch (SocketException) { if (client.Client == null) return; continue; }
                // Closed by Stop: Mono's UdpClient lets go of its socket before it counts as disposed, so a
                // Receive in between finds no socket.
                catch (Exception e) when (e is ObjectDisposedException || e is NullReferenceException) { return; }
                if (data.Length < 5 || Encoding.ASCII.GetString(data, 0, 4) != "RREF") continue;

                for (int offset = 5; offset + 8 <= data.Length; offset += 8)
                {
                    int index = BitConverter.ToInt32(data, offset);
                    float value = BitConverter.ToSingle(data, offset + 4);
                    Subscription sub;
                    lock (_lock)
                    {
                        if (!_subscriptions.TryGetValue(index, out sub)) continue;
                        if (sub.Received && sub.Element.Value == value) continue;
                        sub.Received = true;
                        sub.Element.Value = value;
                    }
                    sub.OnChange?.Invoke(sub.Element, value);
                }
            }
        }
    }
}
