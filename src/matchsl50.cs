using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using LibCSharpSerialPort;

namespace xdmgr
{
    /// <summary>
    /// Wires the serial port to frame assembly, parsing, the database save and the GUI
    /// notification.
    /// </summary>
    public class matchsl50
    {
        public matchsl50()
        {
            //处理原始数据，校验，转成SL50结构;处理SL50命令，打包数据，做相应的动作reply；
            processSL50Data = new ProcessData();
            // The parse callback is attached before the serial port is hooked up, so no frame can
            // be parsed without a handler.
            processSL50Data.setOnAnylysisdelegate(ToDoProcess);
            receiveFlag = false;

            SerialPort = new SerialPortBaseLib();
            // Init must run before SetOnReceiveEvent, because it creates CallbackDelegate; in the
            // other order a null delegate would be registered.
            this.Init();
            SerialPort.SetOnReceiveEvent(CallbackDelegate);
        }
        #region SL50
        SerialPortBaseLib.ReceiveCallbackDelegate CallbackDelegate = null;
        public static SerialPortBaseLib SerialPort = null;
        /// <summary>
        /// SL50 接收数据
        /// </summary>
        /// <param name="receiveData"></param>
        /// <param name="dwLen"></param>
        public void SL50DataReceived([MarshalAs(UnmanagedType.LPArray, SizeConst = 1024)] byte[] receiveData, int dwLen)
        {
            // The scan runs over the first dwLen bytes, the ones this read received.
            for (int i = 0; i < dwLen; i++)
            {
                // Bytes before an STX are dropped. The flag survives across calls, so a frame
                // split over several reads keeps accumulating.
                if (receiveData[i] == ProcessData.STX)
                {
                    receiveFlag = true;
                }
                if (receiveFlag)
                {
                    readData.Add(receiveData[i]);
                }
                if (receiveData[i] == ProcessData.ETX)
                {
                    receiveFlag = false;
                    // The frame is passed on at its ETX and the scan goes on, so a following frame
                    // in the same buffer is kept.
                    processSL50Data.UnPackageUrine(readData.ToArray());
                    readData.Clear();
                }
            }
            // Also true when the buffer ended after an ETX or held no STX, in which case an empty
            // buffer is passed on.
            if (receiveFlag == false)
            {
                processSL50Data.UnPackageUrine(readData.ToArray());
                readData.Clear();
            }
        }
        private bool receiveFlag = false;
        public static List<byte> readData = new List<byte>();
        public ProcessData processSL50Data = null;
        /// <summary>
        /// 数据库存储对象的代理
        /// </summary>
        /// <param name="res"></param>
        /// <returns></returns>
        public delegate int DataSaveCB(DataUrine.SampleResult res);
        /// <summary>
        /// GUI对象的代理
        /// </summary>
        /// <param name="id"></param>
        public delegate void GuiDataShow(int id);
        private DataSaveCB mSaveCB_SL50 = null;//保存数据库回调函数
        /// <summary>
        /// Static, so the GUI callback is shared by every instance.
        /// </summary>
        private static GuiDataShow mGuiShow_SL50 = null;//gui回调函数

        /// <summary>
        /// 初始化数据库和回调函数
        /// </summary>
        private void Init()
        {
            dbSL50.InitDB();
            mSaveCB_SL50 = new DataSaveCB(dbSL50.DataSave);
            CallbackDelegate = new SerialPortBaseLib.ReceiveCallbackDelegate(SL50DataReceived);
        }

        public static void SetGuiPort_SL50(GuiDataShow cb)
        {
            mGuiShow_SL50 = cb;
        }
        /// <summary>
        /// 得到的数据进行的相关操作
        /// </summary>
        /// <returns></returns>
        private void ToDoProcess(DataUrine.SampleResult results)
        {
            try
            {
                int id = 0;
                if (mSaveCB_SL50 != null)
                {
                    // The id stays 0 when no save callback is set.
                    id = mSaveCB_SL50(results);
                }
                if (mGuiShow_SL50 != null)
                {
                    mGuiShow_SL50(id);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }       
        #endregion
    }
}
