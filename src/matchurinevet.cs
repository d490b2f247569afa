using System;
using System.Text;
using xclrlibs;
using static xdmgr.DataUrine;

namespace xdmgr
{
    public class matchurinevet
    {
        public delegate int DataSaveCB(SampleResult res);
        public delegate void GuiDataShow(int id);

        /// <summary>
        /// Static, so one callback serves every instance and can be set before or after
        /// construction.
        /// </summary>
        private static GuiDataShow mGuiShow_Urine = null;

        /// <summary>
        /// True from an STX until the matching ETX; it persists between calls, so a frame can span
        /// several chunks.
        /// </summary>
        private bool receiveFlag;
        private CbReceived cbReceivedUrineData = null;
        public string receiveData = "";



        public XHID hidVet = null;
        public ProcessData processVetData = null;
        private DataSaveCB mSaveCB_urine = null;

        public matchurinevet()
        {
            hidVet = new XHID();
            processVetData = new ProcessData();
            processVetData.setOnAnylysisdelegate(new ProcessData.AnalysisCB(ToDoProcess));

            this.Init();

            hidVet.SetReceived(cbReceivedUrineData);
            // Vendor and product ids are read from configuration as hexadecimal text, e.g. "FF"
            // becomes 255.
            hidVet.Open(Convert.ToUInt16(xconfig.urinevet.GetVID(), 16), Convert.ToUInt16(xconfig.urinevet.GetPID(), 16));
            hidVet.Read();
           receiveFlag= false;
        }

        public static void SetGuiPort_urine(GuiDataShow cb)
        {
            mGuiShow_Urine = cb;
        }

        private void Init()
        {
            //连接数据库
            dburinevet.InitDB();

            //数据保存函数 
            mSaveCB_urine = new DataSaveCB(dburinevet.DataSave);

            //数据接收函数
            cbReceivedUrineData = new CbReceived(UrineDataReceived);
        }

        //读取尿常规数据
        private string UrineDataReceived(string data)
        {
            
            // Builds a frame from STX to ETX, both included, and it may span several
            // chunks. A frame is sent to the parser at its ETX, and the scan goes on with the rest
            // of the chunk.
            for (int i = 0; i < data.Length; i++)
            {
                if (data[i] == ProcessData.STX)
                {
                    receiveFlag = true;
                }
                if (receiveFlag)
                {
                    receiveData += data[i];
                }
                if (data[i] == ProcessData.ETX)
                {
                    receiveFlag = false;
                    processVetData.UnPackageUrine(Encoding.UTF8.GetBytes(receiveData));
                    receiveData = "";
                }
            }
            
            if(!receiveFlag)
            {
                // UTF-8, the encoding the parser decodes the bytes with.
                processVetData.UnPackageUrine(Encoding.UTF8.GetBytes(receiveData));
                receiveData = "";
            }
            
            // The chunk is returned unchanged.
            return data;
        }

        private void ToDoProcess(SampleResult results)
        {
            try
            {
                // Stays 0 when no save callback is set, and 0 is then what the GUI receives.
                int dbId = 0;

                if (mSaveCB_urine != null)
                {
                    dbId = mSaveCB_urine(results); //datasave
                }

                if (mGuiShow_Urine != null)
                {
                    mGuiShow_Urine(dbId);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
