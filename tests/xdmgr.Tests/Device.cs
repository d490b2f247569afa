/*
 * Plays one analyser from its own loopback address so the back end can tell devices apart by
 * source IP. The constructor binds a UDP socket on port 5008 and starts a background thread that
 * answers every "WHO" datagram with a tab-separated IAM line. It then opens a TCP connection from
 * the same address to the back end's port. Send, SendZip and Receive share that one connection:
 * each frame is a header line ended by a newline, then a body whose length is the third
 * space-separated header field. Dispose closes both sockets, which also ends the answering thread.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace xdmgr.Tests
{
    /// <summary>
    /// Plays an analyser from its own loopback address: it answers WHO on the identification port
    /// and talks to the back end's TCP port in the trsfile2 framing.
    /// </summary>
    sealed class Device : IDisposable
    {
        public readonly uint Id;
        readonly UdpClient mUdp;
        readonly TcpClient mTcp;

        public Device(string ip, string name, string uuid)
        {
            IPAddress address = IPAddress.Parse(ip);
            Id = BitConverter.ToUInt32(address.GetAddressBytes(), 0);
            mUdp = new UdpClient();
            // Address reuse has to be set before Bind. Every simulated device binds port 5008,
            // each on its own address.
            mUdp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            mUdp.Client.Bind(new IPEndPoint(address, 5008));
            // The thread is a background thread, so a test that never disposes the device does not
            // keep the process alive.
            new Thread(() => Answer("IAM dev\t" + name + "\tv1\t" + uuid + "\t0")) { IsBackground = true }.Start();
            // Binding the local end to the device address with port 0 picks any free port, so the
            // back end sees the connection coming from this device's IP.
            mTcp = new TcpClient(new IPEndPoint(address, 0));
            mTcp.Connect(IPAddress.Loopback, xconfig.sl.SLport);
            // With the ten-second receive timeout, a Receive that gets no frame fails instead of
            // hanging the test.
            mTcp.ReceiveTimeout = 10000;
        }

        void Answer(string iam)
        {
            try
            {
                // The loop runs until Receive throws, as it does once Dispose closes the socket;
                // the empty catch then lets the thread end quietly.
                while (true)
                {
                    var from = new IPEndPoint(IPAddress.Any, 0);
                    if (Encoding.UTF8.GetString(mUdp.Receive(ref from)) == "WHO")
                    {
                        byte[] answer = Encoding.UTF8.GetBytes(iam);
                        mUdp.Send(answer, answer.Length, from);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public void Send(string header, byte[] body)
        {
            byte[] head = Encoding.UTF8.GetBytes(header + "\n");
            mTcp.GetStream().Write(head, 0, head.Length);
            mTcp.GetStream().Write(body, 0, body.Length);
        }

        /// <summary>Sends a zip of the given files (name, content) as a FILE frame.</summary>
        public void SendZip(string zipName, params Tuple<string, byte[]>[] files)
        {
            var ms = new MemoryStream();
            // leaveOpen keeps the memory stream usable after the archive is disposed. Disposing
            // the archive writes its directory, so ToArray must come after this block.
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            {
                foreach (var f in files)
                {
                    using (Stream s = zip.CreateEntry(f.Item1).Open()) s.Write(f.Item2, 0, f.Item2.Length);
                }
            }
            byte[] body = ms.ToArray();
            // The header reads FILE, 1, the body length and the zip name. A 300-byte r.zip is sent
            // as "FILE 1 300 r.zip".
            Send("FILE 1 " + body.Length + " " + zipName, body);
        }

        /// <summary>The next frame from the back end: its header line and its bytes.</summary>
        public Tuple<string, byte[]> Receive()
        {
            var line = new StringBuilder();
            // Header bytes are cast straight to char, which is exact for ASCII header text.
            int b;
            while ((b = mTcp.GetStream().ReadByte()) != '\n') line.Append((char)b);
            string[] parts = line.ToString().Split(' ');
            // The third field of the header gives the body length.
            byte[] body = new byte[int.Parse(parts[2])];
            // Read may return fewer bytes than asked, so the loop keeps reading until the whole
            // body is in.
            for (int read = 0; read < body.Length;) read += mTcp.GetStream().Read(body, read, body.Length - read);
            return Tuple.Create(line.ToString(), body);
        }

        public void Dispose()
        {
            mTcp.Close();
            mUdp.Close();
        }
    }
}
