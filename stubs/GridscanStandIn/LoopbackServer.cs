// Stand-in for the 5000-series monitor, for trying the Modbus RTU and DNP3 Ethernet connections here; no real device.
// Shared TCP listening for the stand-in's Modbus and DNP3 ports.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GridscanStandIn
{
    /// <summary>
    /// Listens on 127.0.0.1 only and serves each accepted client on its own background thread
    /// until it disconnects or Stop is called.
    /// </summary>
    public abstract class LoopbackServer
    {
        private readonly int port;
        private readonly List<TcpClient> clients = new List<TcpClient>();
        private TcpListener listener;

        protected LoopbackServer(int port)
        {
            this.port = port;
        }

        /// <summary>
        /// Returns once the port is listening.
        /// </summary>
        public void Start()
        {
            var l = new TcpListener(IPAddress.Loopback, port);
            l.Start();
            listener = l;
            new Thread(() => AcceptClients(l)) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Stops listening and closes every connected client.
        /// </summary>
        public void Stop()
        {
            lock (clients)
            {
                listener?.Stop();
                listener = null;
                foreach (var client in clients)
                {
                    client.Close();
                }
                clients.Clear();
            }
        }

        private void AcceptClients(TcpListener l)
        {
            try
            {
                while (true)
                {
                    TcpClient client = l.AcceptTcpClient();
                    lock (clients)
                    {
                        if (listener != l)
                        {
                            client.Close();
                            return;
                        }
                        clients.Add(client);
                    }
                    new Thread(() => ServeClient(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }             // listener stopped
            catch (ObjectDisposedException) { }
            catch (InvalidOperationException) { }
        }

        private void ServeClient(TcpClient client)
        {
            try
            {
                Serve(client.GetStream());
            }
            catch (IOException) { }                 // client gone or closed by Stop
            catch (ObjectDisposedException) { }
            catch (InvalidOperationException) { }
            catch (Exception e)
            {
                Console.Error.WriteLine($"{GetType().Name}: {e.Message}");
            }
            finally
            {
                lock (clients)
                {
                    clients.Remove(client);
                }
                client.Close();
            }
        }

        /// <summary>
        /// Answers the requests of one client; returns when the client disconnects.
        /// </summary>
        protected abstract void Serve(NetworkStream stream);

        /// <summary>
        /// Reads exactly count octets; false if the stream ends first.
        /// </summary>
        protected static bool ReadFully(Stream stream, byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                int n = stream.Read(buffer, offset, count);
                if (n <= 0)
                {
                    return false;
                }
                offset += n;
                count -= n;
            }
            return true;
        }
    }
}
