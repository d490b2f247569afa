using System;
using System.Threading;
using xdmgr;

namespace example
{
    /// <summary>
    /// The start: opens the databases, starts the device link and the modules, prints one line
    /// for each GUI callback, and runs until it is stopped (Ctrl+C).
    /// </summary>
    public class Program
    {
        /// <summary>The Init steps in the order the jobs need; dbType is the common database type.</summary>
        public static void Start(string dbType)
        {
            Init.InitCommon(dbType);
            Init.InitIdentify();
            Init.InitBase();
            Init.InitSL();
            Init.InitUD();
            Init.InitSL50();
            Init.InitUrineVet();
        }

        static void Main(string[] args)
        {
            Start(args.Length > 0 ? args[0] : "");

            Init.mBase.SetConnectPort2(ip => Console.WriteLine("connect " + ip));
            Init.mBase.SetDisconnectPort2(ip => Console.WriteLine("disconnect " + ip));
            Init.mBase.SetNoticePort2(info => Console.WriteLine("notice " + info));
            Init.mBase.SetGuiPort_sl(id => Console.WriteLine("sl sample " + id));
            Init.mBase.SetGuiPort_qc(id => Console.WriteLine("qc sample " + id));
            Init.mBase.SetGuiPort_ud(id => Console.WriteLine("ud sample " + id));
            Init.mBase.SetGuiPort_plus(id => Console.WriteLine("plus sample " + id));
            Identify.SetConnectInfo((devName, infos) => Console.WriteLine(devName + " devices: " + string.Join(", ", infos)));
            matchsl50.SetGuiPort_SL50(id => Console.WriteLine("sl50 sample " + id));
            matchurinevet.SetGuiPort_urine(id => Console.WriteLine("urine sample " + id));

            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
            Console.WriteLine("running; Ctrl+C stops");
            stop.WaitOne();
            Init.Release();
        }
    }
}
