using System;
using System.Collections.Concurrent;
using System.Diagnostics;

namespace xdmgr.Tests
{
    /// <summary>
    /// Starts the back end once per test run through the example's start, on fresh databases,
    /// with the GUI callbacks registered as the example does; each callback adds a line to Events.
    /// </summary>
    static class Backend
    {
        static bool mStarted = false;
        public static readonly BlockingCollection<string> Events = new BlockingCollection<string>();

        public static void Start()
        {
            if (mStarted) return;
            mStarted = true;
            TestDb.Open();
            example.Program.Start("");
            Init.mBase.SetConnectPort2(ip => Events.Add("connect " + ip));
            Init.mBase.SetDisconnectPort2(ip => Events.Add("disconnect " + ip));
            Init.mBase.SetGuiPort_sl(id => Events.Add("sl " + id));
            Init.mBase.SetGuiPort_qc(id => Events.Add("qc " + id));
            Init.mBase.SetGuiPort_ud(id => Events.Add("ud " + id));
            Init.mBase.SetGuiPort_plus(id => Events.Add("plus " + id));
            Identify.SetConnectInfo((devName, infos) => Events.Add(devName + " [" + string.Join(";", infos) + "]"));
        }

        /// <summary>The first event that starts with prefix and holds part, within ten seconds; else null.</summary>
        public static string WaitFor(string prefix, string part = "")
        {
            var watch = Stopwatch.StartNew();
            string e;
            while (Events.TryTake(out e, TimeSpan.FromSeconds(10) - watch.Elapsed))
            {
                if (e.StartsWith(prefix) && e.Contains(part)) return e;
            }
            return null;
        }
    }
}
