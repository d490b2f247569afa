// Stand-in for the XIdentify part of the xclrlibs library: UDP identification of the devices.
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace xclrlibs
{
    public class stXidentifyClr
    {
        public string ip;
        public string id;
        public string name;
    }

    public delegate void CLRXIdentifyRecvCb(uint dwIp, stXidentifyClr identify);

    /// <summary>
    /// "WHO" asks a peer to identify itself; the peer answers the sender with
    /// "IAM class\tname\tversion\tid\tport2", which goes to the receive callback.
    /// </summary>
    public class XIdentify
    {
        ushort mPort = 0;
        string mClass = "";
        string mName = "";
        string mVersion = "";
        string mPort2 = "";
        CLRXIdentifyRecvCb mRecv = null;
        UdpClient mUdp = null;

        public XIdentify()
        {
        }

        public XIdentify(ushort udpPort)
        {
            mPort = udpPort;
        }

        public void SetClass(string s)
        {
            mClass = s;
        }

        public void SetName(string s)
        {
            mName = s;
        }

        public void SetVersion(string s)
        {
            mVersion = s;
        }

        public void SetPort2(string s)
        {
            mPort2 = s;
        }

        public void SetRecvCb(CLRXIdentifyRecvCb cb)
        {
            mRecv = cb;
        }

        /// <summary>Binds UDP on all interfaces at the port (ReuseAddress) and receives in the background.</summary>
        public bool Start()
        {
            if (mPort == 0) return false;
            try
            {
                var udp = new UdpClient(AddressFamily.InterNetwork);
                udp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                udp.Client.Bind(new IPEndPoint(IPAddress.Any, mPort));
                mUdp = udp;
            }
            catch (Exception e)
            {
                Console.WriteLine("XIdentify: cannot bind UDP port " + mPort + ": " + e.Message);
                return false;
            }
            var thread = new Thread(ReceiveLoop);
            thread.IsBackground = true;
            thread.Start();
            return true;
        }

        /// <summary>The MAC address of the first network card, or else the machine name.</summary>
        public string GetID()
        {
            try
            {
                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (nic.NetworkInterfaceType == NetworkInterfaceType.Loopback) continue;
                    string mac = nic.GetPhysicalAddress().ToString();
                    if (mac.Length > 0 && mac.Trim('0').Length > 0) return mac;
                }
            }
            catch (Exception)
            {
            }
            return Environment.MachineName;
        }

        public void Who(uint ip)
        {
            Send("WHO", new IPEndPoint(new IPAddress((long)ip), mPort));
        }

        void Send(string text, IPEndPoint to)
        {
            if (mUdp == null) return;
            byte[] data = Encoding.UTF8.GetBytes(text);
            try
            {
                mUdp.Send(data, data.Length, to);
            }
            catch (Exception e)
            {
                Console.WriteLine("XIdentify: send to " + to + " failed: " + e.Message);
            }
        }

        void ReceiveLoop()
        {
            while (true)
            {
                var from = new IPEndPoint(IPAddress.Any, 0);
                string text;
                try
                {
                    text = Encoding.UTF8.GetString(mUdp.Receive(ref from));
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (SocketException)
                {
                    continue;
                }
                try
                {
                    Handle(text, from);
                }
                catch (Exception e)
                {
                    Console.WriteLine("XIdentify: handler failed: " + e);
                }
            }
        }

        void Handle(string text, IPEndPoint from)
        {
            if (text.Trim() == "WHO")
            {
                Send("IAM " + mClass + "\t" + mName + "\t" + mVersion + "\t" + GetID() + "\t" + mPort2, from);
                return;
            }
            if (!text.StartsWith("IAM ")) return;
            string[] parts = text.Substring(4).Split('\t');
            if (parts.Length < 4 || mRecv == null) return;
            var identify = new stXidentifyClr();
            identify.ip = from.Address.ToString();
            identify.id = parts[3];
            identify.name = parts[1];
            mRecv(trsfile2.IdOf(from.Address), identify);
        }
    }
}
