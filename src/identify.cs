/*
 * Listens for UDP discovery announcements through xclrlibs.XIdentify and keeps the announcing
 * devices in two static dictionaries keyed by IP. Each announcement, through KnownWho, and each
 * removal, through RemoveIdentify, goes to SetConnect. SetConnect rebuilds per-group display lists
 * of all known devices and passes the changed device's group to the GUI callback. InitUDP starts
 * the listener, and a callback registered with SetConnectInfo only receives changes made after it
 * is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using xclrlibs;
using xlog;
using xconfig;

namespace xdmgr
{
    public class Identify
    {/// <summary>
     /// 初始化被识别端udp
     /// </summary>
     /// <param name="port">udp 端口</param>
        public static void InitUDP(UInt16 port)
        {
            // Replaces the instance created by the field initializer; everything is configured
            // before Start is called.
            xIdentify = new XIdentify(port);
            xIdentify.SetClass("ipu");
            xIdentify.SetName("ipu");
            xIdentify.SetVersion("v1.00.1");
            // The second advertised port is the device TCP port read from configuration.
            xIdentify.SetPort2(xconfig.sl.SLport.ToString());
            // The receive delegate is held in a static field so it stays referenced for as long as
            // the listener may invoke it.
            cbIdentifyRecv = KnownWho;
            xIdentify.SetRecvCb(cbIdentifyRecv);
            // A failed Start is only logged; no exception reaches the caller.
            if (xIdentify.Start())
            {
                xlog.log4.LogInfo("LibIdentify: start UDP:" + port + " IPU cpuip = " + xIdentify.GetID());
            }
            else
            {
                xlog.log4.LogError("LibIdentify: error start UDP:" + port + ". IPU CPU ID = " + xIdentify.GetID());
            }
        }
        //获取被识别端的报文，获取ip信息
        private static void KnownWho(UInt32 dwIp, stXidentifyClr identify)
        {
            if (mDevTcpIDs == null) mDevTcpIDs = new Dictionary<UInt32, string>();
            // A repeat announcement from the same IP replaces the stored id after logging the old
            // entry.
            if (mDevTcpIDs.ContainsKey(dwIp))
            {
                log4.LogInfo("LibIdentify: remove old info: ip-id:" + dwIp + "-" + identify.id);
                mDevTcpIDs.Remove(dwIp);
            }
            mDevTcpIDs[dwIp] = identify.id;
            log4.LogInfo("LibIdentify: add new info: ip:" + identify.ip + "(" + dwIp + ");  cpuid:" + identify.id + ";   name:" + identify.name);
            //显示
            SetConnect(dwIp, identify);
        }
        /// <summary>
        /// 删除ip
        /// </summary>
        /// <param name="dwIp"></param>
        public static void RemoveIdentify(UInt32 dwIp)
        {
            if (mDevTcpIDs != null && mDevTcpIDs.ContainsKey(dwIp))
            {
                log4.LogInfo(" Disconnect remove info: ip-id:" + dwIp + "-identify.id");
                mDevTcpIDs.Remove(dwIp);
            }
            // Passing null drops the stored connection info and reports the removed device's
            // group; for an IP never seen, the key stays "" and nothing is reported.
            SetConnect(dwIp, null);
        }
        /// <summary>
        /// 设置连接ip信息
        /// </summary>
        /// <param name="dwIp"></param>
        /// <param name="identify"></param>
        private static void SetConnect(UInt32 dwIp, stXidentifyClr identify)
        {
            if (mDevConnectInfos == null) mDevConnectInfos = new Dictionary<UInt32, xclrlibs.stXidentifyClr>();
            string key = "";
            // key is the name of the device being changed, the stored name first and then the new
            // one if given, and it picks which group is reported.
            if (mDevConnectInfos.ContainsKey(dwIp))
            {
                key = mDevConnectInfos[dwIp].name;
                mDevConnectInfos.Remove(dwIp);
            }
            if (identify != null)
            {
                key = identify.name;
                mDevConnectInfos[dwIp] = identify;
            }
            string sl = "sl";
            string ud = "ud";
            string plus = "plus";

            var lstSl = new List<string>();
            var lstUD = new List<string>();
            var lstPlus = new List<string>();

            // Every known device is regrouped by a case-insensitive substring test of its name, in
            // the order sl, ud, plus, and listed as "ip(name id)". For example, "SL50" goes to sl,
            // and a name containing none of the three is stored but never listed.
            foreach (var item in mDevConnectInfos)
            {
                if (item.Value.name.ToLower().Contains(sl))
                {
                    lstSl.Add(item.Value.ip + "(" + item.Value.name + " " + item.Value.id + ")");
                }
                else if (item.Value.name.ToLower().Contains(ud))
                {
                    lstUD.Add(item.Value.ip + "(" + item.Value.name + " " + item.Value.id + ")");
                }
                else if (item.Value.name.ToLower().Contains(plus))
                {
                    lstPlus.Add(item.Value.ip + "(" + item.Value.name + " " + item.Value.id + ")");
                }
            }
            if (mConInfoCB == null) return;
            // Each group whose tag appears in key is reported with its full list, so one name can
            // trigger more than one report; with no callback set nothing is reported.
            if (key.ToLower().Contains(sl)) mConInfoCB(sl, lstSl);
            if (key.ToLower().Contains(ud)) mConInfoCB(ud, lstUD);
            if (key.ToLower().Contains(plus)) mConInfoCB(plus, lstPlus);
        }
        /// <summary>
        /// 获取ip信息字符
        /// </summary>
        /// <param name="dwIp">IP</param>
        public static string WhoWithIP(UInt32 dwIp)
        {
            // Returns null for an unknown IP.
            if (mDevConnectInfos.ContainsKey(dwIp) == false) return null;
            var info = mDevConnectInfos[dwIp];
            return info.ip + "(" + info.name + " " + info.id + ")";
        }
        /// <summary>
        /// 获取连接信息通知
        /// </summary>
        /// <param name="cb"></param>
        public static void SetConnectInfo(SetConnectInfoCB cb)
        {
            mConInfoCB = cb;
        }
        /// <summary>
        /// 获取数据连接信息的事件代理
        /// </summary>
        /// <param name="devName"></param>
        /// <param name="infos"></param>
        public delegate void SetConnectInfoCB(string devName, List<string> infos);
        private static SetConnectInfoCB mConInfoCB = null;//gui获取连接信息回调函数

        /// <summary>
        /// xidentify 对象
        /// </summary>
        public static XIdentify xIdentify = new XIdentify();
        private static CLRXIdentifyRecvCb cbIdentifyRecv = null;
        /// <summary>
        /// 存储TCP对象的信息
        /// </summary>
        public static Dictionary<UInt32, string> mDevTcpIDs = new Dictionary<UInt32, string>();
        /// <summary>
        /// 设备连接信息
        /// </summary>
        public static Dictionary<UInt32, xclrlibs.stXidentifyClr> mDevConnectInfos = new Dictionary<UInt32, xclrlibs.stXidentifyClr>();
    }
}
