// Stand-in for the XIdentify part of the xclrlibs library: UDP identification of the devices.
using System;

namespace xclrlibs
{
    public class stXidentifyClr
    {
        public string ip;
        public string id;
        public string name;
    }

    public delegate void CLRXIdentifyRecvCb(uint dwIp, stXidentifyClr identify);

    public class XIdentify
    {
        public XIdentify() { }
        public XIdentify(ushort udpPort) { throw new NotImplementedException(); }
        public void SetClass(string s) { throw new NotImplementedException(); }
        public void SetName(string s) { throw new NotImplementedException(); }
        public void SetVersion(string s) { throw new NotImplementedException(); }
        public void SetPort2(string s) { throw new NotImplementedException(); }
        public void SetRecvCb(CLRXIdentifyRecvCb cb) { throw new NotImplementedException(); }
        public bool Start() { throw new NotImplementedException(); }
        public string GetID() { throw new NotImplementedException(); }
        public void Who(uint ip) { throw new NotImplementedException(); }
    }
}
