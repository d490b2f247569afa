/*
 * Defines the DataUrine result structs and ProcessData, which turns serial bytes into parsed
 * results. matchsl50 appends received bytes through UnPackageUrine to msgDataLst under
 * queueMsgDataLock. The GetData thread wakes every 500 ms, cuts out the first STX-to-ETX frame,
 * decodes it as UTF-8, parses it with AnalyzeData.UnPackage and calls the registered AnalysisCB on
 * its own thread. AnalyticalData polls qLst every 300 ms and passes parsed results to the callback
 * with BeginInvoke. Both threads start in the constructor, so the callback should be set right
 * after construction, as matchsl50 does.
 */
using System.Threading;

using xclrlibs;

using System;
using System.Collections.Generic;
using System.Collections.Concurrent;

using xlog;
using System.Text;

namespace xdmgr
{
    public class DataUrine
    {
        /// <summary>
        /// 尿检数据综合
        /// </summary>
        public struct SampleResult
        {
            public string ID { get; set; }//设备ID
            public string No { get; set; }//样本号
            public string Date { get; set; }//日期
            public string Time { get; set; }//时间
            public string AnimalType { get; set; }//动物类型
            /// <summary>
            /// Null when the frame had no item lines or was rejected by UnPackage.
            /// </summary>
            public List<ItemResult> itemResults { get; set; }//数据信息类型
        }
        /// <summary>
        /// 尿检数据类型
        /// </summary>
        public struct ItemResult
        {
            public int index { get; set; }  //顺序号
            /// <summary>
            /// 1 when the item name carried '*', otherwise 0.
            /// </summary>
            public int isPositive { get; set;}//是否阳性
            public string name { get; set; }//数据单项名称
            public string results { get; set; }//数据结果值
        }
        #region 显示数据用
        /// <summary>
        /// 样本信息
        /// </summary>
        public struct SampleInfo
        {
            public int iSampleDbKey { get; set; }//样本数据库序号
            public string strSampleId { get; set; }//样本号
            public string strBarcode { get; set; }//条码
            public string strDetectTime { get; set; }//检测时间           
            public string strName { get; set; }//姓名
            public int iGender { get; set; }//性别：1-男，2-女
            public double dAge { get; set; }//年龄 
            public int iAgeUnitType { get; set; }//年龄单位类型：1-月，2-年
            public string strAnimalType { get; set; }//动物类型
            public int iAnimalTypeId { get; set; }//动物类型ID
            public string strDetectDoctor { get; set; }//检测医生
            public string strAuditDoctor { get; set; }//审核医生 
            public string strDepartment { get; set; }//科室 
            public string strCategory { get; set; }//类型
            public int iAuditState { get; set; }//审核状态（0-未审核,1-已审核)
            public string strClinicalDiagnosis { get; set; }//临床诊断
            public int iUrineDataId { get; set; }//尿检数据ID
            /// <summary>
            /// The argument is ignored; it only selects this constructor so strings start as ""
            /// instead of null.
            /// </summary>
            public SampleInfo(int i)
            {
                iSampleDbKey = 0;
                strSampleId = "";
                strBarcode = "";
                strDetectTime = "";
                strName = "";
                iGender = 0;
                dAge = 0;
                iAgeUnitType = 0;
                strAnimalType = "";
                iAnimalTypeId = 0;
                strDetectDoctor = "";
                strAuditDoctor = "";
                strDepartment = "";
                strCategory = "";
                iAuditState = 0;
                strClinicalDiagnosis = "";
                iUrineDataId = 0;
            }
        }
        /// <summary>
        /// 尿检数据
        /// </summary>
        public struct UrineData
        {
            public int iId { get; set; }//UrineDataID 数据库关键字
            public string strWbc { get; set; }//值
            public string strKet { get; set; }//值
            public string strNit { get; set; }//值
            public string strUro { get; set; }//值
            public string strBil { get; set; }//值
            public string strPro { get; set; }//值
            public string strGlu { get; set; }//值
            public string strSg { get; set; }//值
            public string strBld { get; set; }//值
            public string strPh { get; set; }//值
            public string strVc { get; set; }//值
            public string strCr { get; set; }//值
            public string strCa { get; set; }//值
            public string strMa { get; set; }//值
            public string strPcr { get; set; }//值
            public string strAcr { get; set; }//值
            public string strColor { get; set; }//值
            public string strTurbidity { get; set; }//值
            public string strPositiveItem { get; set; }//阳性物

            /// <summary>
            /// Same pattern as SampleInfo(int): the argument is ignored and every string starts as
            /// "".
            /// </summary>
            public UrineData(int i)
            {
                iId = 0;
                strWbc = "";
                strKet = "";
                strNit = "";
                strUro = "";
                strBil = "";
                strPro = "";
                strGlu = "";
                strSg = "";
                strBld = "";
                strPh = "";
                strVc = "";
                strCr = "";
                strCa = "";
                strMa = "";
                strPcr = "";
                strAcr = "";
                strColor = "";
                strTurbidity = "";
                strPositiveItem = "";
            }
        }
        #endregion
    }
    public class ProcessData
    {
        /// <summary>
        /// Both threads start before the constructor returns and are background threads, so they do
        /// not keep the process alive; mThRunning must be false first or GetData's loop would never
        /// run.
        /// </summary>
        public ProcessData()
        {
            mThRunning = false;
            AnalysisResetEvent = new ManualResetEvent(false);
            threadGetData = new Thread(GetData);
            threadGetData.IsBackground = true;
            threadGetData.Start();
            threadAnalyticalData = new Thread(AnalyticalData);
            threadAnalyticalData.IsBackground = true;
            threadAnalyticalData.Start();
        }
        #region DataProcess
        public const Byte STX = 0x02;
        public const Byte ETX = 0x03;
        private Queue<byte[]> queueMsgData = new Queue<byte[]>();


        /// <summary>
        /// Static, so every ProcessData instance shares this one lock for its own msgDataLst.
        /// </summary>
        private static object queueMsgDataLock = new object();
        //将传过来的消息放过去，分开stx和etx
        public void UnPackageUrine(byte[] srcData)
        {
            // Null is ignored and an empty array adds nothing; bytes are only appended here, and
            // framing happens later in GetData.
            if (srcData != null)
            {
                lock (queueMsgDataLock)
                {
                    msgDataLst.AddRange(srcData);
                }
            }
            mThRunning = false;
        }

        public Thread threadGetData;
        public Thread threadAnalyticalData;
        private bool mThRunning;
        private ManualResetEvent AnalysisResetEvent;

        /// <summary>
        /// 数据分析后的代理响应
        /// </summary>
        /// <param name="results"></param>
        public delegate void AnalysisCB(DataUrine.SampleResult results);
        //分析成功后的回调函数
        private AnalysisCB analysisCB = null;
        //设置 分析响应函数
        public void setOnAnylysisdelegate(AnalysisCB AnalysicEvent)
        {
            analysisCB = AnalysicEvent;
        }

        /// <summary>
        /// Ends GetData's loop at its next check; AnalyticalData's loop does not look at
        /// mThRunning.
        /// </summary>
        public void StopAnalysisThread()
        {
            mThRunning = true;
        }
        private static object queueMsgDataLock1 = new object();
        /// <summary>
        /// 分析数据
        /// </summary>
        private void AnalyticalData()
        {
            string frameText = "";
            while (true)
            {
                // Runs forever; at most one entry is taken from qLst every 300 ms.
                System.Threading.Thread.Sleep(300);
                if (!qLst.IsEmpty)
                {
                    AnalyzeData analyzer = new AnalyzeData();
                    qLst.TryDequeue(out frameText);
                    var results = analyzer.UnPackage<DataUrine.SampleResult>(frameText);
                    if (analysisCB != null)
                    {
                        // BeginInvoke runs the callback on a thread-pool thread without waiting;
                        // EndInvoke is never called, so its result and exceptions are not observed
                        // here.
                        analysisCB.BeginInvoke(results, null, null);
                    }
                }
            }
        }
        /// <summary>
        /// 存储接收的数据
        /// </summary>
        List<byte> msgDataLst = new List<byte>();
        ConcurrentQueue<byte[]> qDataLst = new ConcurrentQueue<byte[]>();
        List<string> readDataLst = new List<string>();
        ConcurrentQueue<string> qLst = new ConcurrentQueue<string>();
        /// <summary>
        /// 抽取数据
        /// </summary>
        private void GetData()
        {
            byte[] dtStr = null;

            string frameText = "";

            // Checked once per pass; at most one frame is taken every 500 ms, so frames that
            // arrive together are handled on later passes.
            while (!mThRunning)
            {
                System.Threading.Thread.Sleep(500);
                try
                {
                    if (!qDataLst.IsEmpty)
                    {
                        qDataLst.TryDequeue(out dtStr);
                    }

                    // The serial thread adds to msgDataLst under the same lock.
                    lock (queueMsgDataLock)
                    {
                        // continue inside the lock releases it and goes back to the sleep.
                        if (msgDataLst.Count <= 0)
                        {
                            continue;
                        }
                        int iStx = -1;
                        int iCount = 0;//记录数据长度
                        int iEtx = -1;
                        // iStx ends up at the last STX before the first ETX. iCount counts every byte
                        // from that STX up to, but not including, the ETX. For example, [x,STX,a,b,ETX]
                        // gives iStx 1 and iCount 3, so the range covers 4 bytes, ETX included.
                        for (int i = 0; i < msgDataLst.Count; i++)
                        {
                            //判断起始值位置;存在多包数据在一块的情况；只读取第一包数据；
                            if (msgDataLst[i] == STX)
                            {
                                iStx = i;
                                iCount = 0;
                            }
                            else if (msgDataLst[i] == ETX)
                            {
                                iEtx = i;
                                break;
                            }
                            iCount++;
                        }
                        // With no STX before the first ETX, nothing is removed and the bytes wait
                        // for a later pass.
                        if (iStx == -1)
                        {
                            continue;
                        }
                        //读取数据并转换为字符
                        byte[] frameBytes = msgDataLst.GetRange(iStx, iCount + 1).ToArray();
                        // Everything up to and including the first ETX is removed, so bytes before
                        // the chosen STX, including an earlier STX that had no ETX, are discarded
                        // while later frames stay.
                        msgDataLst.RemoveRange(0, iEtx + 1);
                        // The text keeps the STX and ETX bytes, which UnPackage needs at the start
                        // of its first line and the end of its last.
                        frameText = System.Text.Encoding.UTF8.GetString(frameBytes);
                    }

                    //解析字符
                    AnalyzeData analyzer = new AnalyzeData();
                    var result = analyzer.UnPackage<DataUrine.SampleResult>(frameText);
                    // Called synchronously on this thread even when UnPackage rejected the frame
                    // and returned an all-null result; with no callback set this throws
                    // NullReferenceException, which the catch below logs.
                    analysisCB.Invoke(result);
                }
                catch (Exception e)
                {
                    // Any exception, including one rethrown from the save callback, is logged by
                    // message only, and the loop continues with the next pass.
                    log4.LogError(e.Message);
                }
            }
        }
        #endregion
    }
}
