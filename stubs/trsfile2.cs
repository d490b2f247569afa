// Stand-in for the trsfile2 part of the xclrlibs library: a TCP server that carries files and
// text streams between the back end and the devices.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace xclrlibs
{
    public delegate void CbReceived2(uint dwTcpID, uint dwFileID, string strFilePath);
    public delegate void CbConnect2(uint ip);
    public delegate void CbDisConnect2(uint ip);
    public delegate void CbNotice2(uint dwTcpID, string strInfo);
    public delegate void CbReceiveStream2(uint dwTcpID, uint dwFileID, ref string pD, uint dwLen);

    /// <summary>
    /// Frames in both directions: a header line "FILE id length name" or "STREAM id length"
    /// ending in \n, then exactly length bytes. A connection's id is the peer's IPv4 address;
    /// a new connection from the same address replaces the old one.
    /// </summary>
    public class trsfile2
    {
        ushort mPort;
        string mPath = ".";
        bool mHeartBeat = false;
        bool mDebug = false;
        CbReceived2 mReceived = null;
        CbDisConnect2 mDisConnect = null;
        CbConnect2 mConnect = null;
        CbNotice2 mNotice = null;
        CbReceiveStream2 mStream = null;
        TcpListener mListener = null;
        readonly Dictionary<uint, TcpClient> mConns = new Dictionary<uint, TcpClient>();
        int mNextFileId = 0;

        public trsfile2(ushort tcpPort)
        {
            mPort = tcpPort;
        }

        public void SetReceivePath(string dir)
        {
            mPath = dir.Replace('\\', Path.DirectorySeparatorChar);
        }

        public void SetHeartBeat(bool on)
        {
            mHeartBeat = on;
        }

        public void SetReceivedCb(CbReceived2 cb)
        {
            mReceived = cb;
        }

        public void SetDisConnectCb(CbDisConnect2 cb)
        {
            mDisConnect = cb;
        }

        public void SetConnectCb(CbConnect2 cb)
        {
            mConnect = cb;
        }

        public void SetNoticeCb(CbNotice2 cb)
        {
            mNotice = cb;
        }

        public void SetReceiveStreamCb(CbReceiveStream2 cb)
        {
            mStream = cb;
        }

        public void SetDebug(bool on)
        {
            mDebug = on;
        }

        /// <summary>Starts listening on all interfaces in the background; false if binding fails.</summary>
        public bool Connect()
        {
            try
            {
                mListener = new TcpListener(IPAddress.Any, mPort);
                mListener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                mListener.Start();
            }
            catch (Exception e)
            {
                Console.WriteLine("trsfile2: cannot listen on port " + mPort + ": " + e.Message);
                return false;
            }
            StartThread(AcceptLoop);
            return true;
        }

        /// <summary>Sends data as a STREAM frame; the number of bytes sent, or 0.</summary>
        public uint TransStream(uint tcpId, ref string data, uint len)
        {
            byte[] body = Encoding.UTF8.GetBytes(data ?? "");
            int fileId = Interlocked.Increment(ref mNextFileId);
            return Send(tcpId, "STREAM " + fileId + " " + body.Length, body);
        }

        /// <summary>Sends the file as a FILE frame; the number of bytes sent, or 0.</summary>
        public uint TransFile(uint tcpId, string path)
        {
            byte[] body;
            try
            {
                path = path.Replace('\\', Path.DirectorySeparatorChar);
                body = File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                Console.WriteLine("trsfile2: cannot read " + path + ": " + e.Message);
                return 0;
            }
            int fileId = Interlocked.Increment(ref mNextFileId);
            return Send(tcpId, "FILE " + fileId + " " + body.Length + " " + Path.GetFileName(path), body);
        }

        static void StartThread(ThreadStart run)
        {
            var thread = new Thread(run);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>Runs a callback; its exception is logged so the connection thread goes on.</summary>
        static void Safe(Action run)
        {
            try
            {
                run();
            }
            catch (Exception e)
            {
                Console.WriteLine("trsfile2: handler failed: " + e);
            }
        }

        /// <summary>The connection id of an address: its IPv4 bytes read little-endian.</summary>
        internal static uint IdOf(IPAddress address)
        {
            if (address.IsIPv4MappedToIPv6) address = address.MapToIPv4();
            return BitConverter.ToUInt32(address.GetAddressBytes(), 0);
        }

        void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = mListener.AcceptTcpClient();
                }
                catch (Exception e) when (!(e is ThreadAbortException))
                {
                    Console.WriteLine("trsfile2: accept stopped: " + e.Message);
                    return;
                }
                StartThread(() => ReadLoop(client));
            }
        }

        void ReadLoop(TcpClient client)
        {
            uint id;
            try
            {
                id = IdOf(((IPEndPoint)client.Client.RemoteEndPoint).Address);
            }
            catch (Exception)
            {
                client.Close();
                return;
            }
            string ip = xipucomm.xip.IntIp2StrIP(id);
            TcpClient old;
            lock (mConns)
            {
                mConns.TryGetValue(id, out old);
                mConns[id] = client;
            }
            if (old != null) old.Close();
            Safe(() => { if (mNotice != null) mNotice(id, "connect " + ip); });
            Safe(() => { if (mConnect != null) mConnect(id); });
            try
            {
                if (mHeartBeat) client.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);
                NetworkStream stream = client.GetStream();
                string header;
                while ((header = ReadLine(stream)) != null)
                {
                    if (mDebug) Console.WriteLine("trsfile2: " + ip + " -> " + header);
                    string[] parts = header.Split(new[] { ' ' }, 4);
                    if (parts.Length < 3) throw new IOException("bad header: " + header);
                    uint fileId = uint.Parse(parts[1]);
                    byte[] body = ReadBytes(stream, int.Parse(parts[2]));
                    Safe(() => Dispatch(id, parts, fileId, body));
                }
            }
            catch (Exception e)
            {
                if (mDebug) Console.WriteLine("trsfile2: " + ip + " read ended: " + e.Message);
            }
            client.Close();
            bool current;
            lock (mConns)
            {
                TcpClient now;
                current = mConns.TryGetValue(id, out now) && now == client;
                if (current) mConns.Remove(id);
            }
            if (!current) return;
            Safe(() => { if (mNotice != null) mNotice(id, "disconnect " + ip); });
            Safe(() => { if (mDisConnect != null) mDisConnect(id); });
        }

        void Dispatch(uint id, string[] parts, uint fileId, byte[] body)
        {
            if (parts[0] == "STREAM")
            {
                string text = Encoding.UTF8.GetString(body);
                if (mStream != null) mStream(id, fileId, ref text, (uint)text.Length);
            }
            else if (parts[0] == "FILE" && parts.Length == 4)
            {
                string name = Path.GetFileName(parts[3].Replace('\\', Path.DirectorySeparatorChar));
                Directory.CreateDirectory(mPath);
                string path = Path.GetFullPath(Path.Combine(mPath, name));
                File.WriteAllBytes(path, body);
                if (mReceived != null) mReceived(id, fileId, path);
            }
            else
            {
                Console.WriteLine("trsfile2: unknown frame dropped: " + string.Join(" ", parts));
            }
        }

        uint Send(uint tcpId, string header, byte[] body)
        {
            TcpClient client;
            lock (mConns)
            {
                if (!mConns.TryGetValue(tcpId, out client)) return 0;
            }
            byte[] head = Encoding.UTF8.GetBytes(header + "\n");
            try
            {
                lock (client)
                {
                    NetworkStream stream = client.GetStream();
                    stream.Write(head, 0, head.Length);
                    stream.Write(body, 0, body.Length);
                    stream.Flush();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("trsfile2: send to " + xipucomm.xip.IntIp2StrIP(tcpId) + " failed: " + e.Message);
                return 0;
            }
            if (mDebug) Console.WriteLine("trsfile2: " + xipucomm.xip.IntIp2StrIP(tcpId) + " <- " + header);
            return (uint)(head.Length + body.Length);
        }

        /// <summary>The header line without its line end; null at the end of the stream.</summary>
        static string ReadLine(NetworkStream stream)
        {
            var bytes = new List<byte>();
            while (true)
            {
                int b = stream.ReadByte();
                if (b < 0)
                {
                    if (bytes.Count == 0) return null;
                    throw new EndOfStreamException();
                }
                if (b == '\n') return Encoding.UTF8.GetString(bytes.ToArray()).TrimEnd('\r');
                bytes.Add((byte)b);
            }
        }

        static byte[] ReadBytes(NetworkStream stream, int length)
        {
            byte[] body = new byte[length];
            int done = 0;
            while (done < length)
            {
                int n = stream.Read(body, done, length - done);
                if (n <= 0) throw new EndOfStreamException();
                done += n;
            }
            return body;
        }
    }
}
