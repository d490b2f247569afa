// Stand-in for the trsfile2 part of the xclrlibs library: a TCP server that carries files and
// text streams between the back end and the devices.
using System;

namespace xclrlibs
{
    public delegate void CbReceived2(uint dwTcpID, uint dwFileID, string strFilePath);
    public delegate void CbConnect2(uint ip);
    public delegate void CbDisConnect2(uint ip);
    public delegate void CbNotice2(uint dwTcpID, string strInfo);
    public delegate void CbReceiveStream2(uint dwTcpID, uint dwFileID, ref string pD, uint dwLen);

    public class trsfile2
    {
        public trsfile2(ushort tcpPort) { throw new NotImplementedException(); }
        public void SetReceivePath(string dir) { throw new NotImplementedException(); }
        public void SetHeartBeat(bool on) { throw new NotImplementedException(); }
        public void SetReceivedCb(CbReceived2 cb) { throw new NotImplementedException(); }
        public void SetDisConnectCb(CbDisConnect2 cb) { throw new NotImplementedException(); }
        public void SetConnectCb(CbConnect2 cb) { throw new NotImplementedException(); }
        public void SetNoticeCb(CbNotice2 cb) { throw new NotImplementedException(); }
        public void SetReceiveStreamCb(CbReceiveStream2 cb) { throw new NotImplementedException(); }
        public void SetDebug(bool on) { throw new NotImplementedException(); }
        public bool Connect() { throw new NotImplementedException(); }
        public uint TransStream(uint tcpId, ref string data, uint len) { throw new NotImplementedException(); }
        public uint TransFile(uint tcpId, string path) { throw new NotImplementedException(); }
    }
}
