/*
 * Connects the dry chemistry device to a shared matchbase object; the constructor registers
 * callbacks for unpacking JSON, saving and receiving a stream. Saves go through dbUD with device
 * type 0, and a received stream turns matching on for every later save.
 */
using System.Collections.Generic;
using xjson.sl1000;
using xjson.ud;
using xlog;

namespace xdmgr
{
    public class match1600plus
    {
        public static matchbase mbObj;

        public match1600plus(matchbase mb)
        {
            mbObj = mb;
            Init();
        }

        private void Init()
        {
            if (mbObj != null)
            {
                mbObj.SetUnpackJsonCB_plus(UnpackJson);
                mbObj.SetDataSaveCB_plus(DataSave);
                mbObj.SetReceiveStreamCB_plus(ReceiveStream);
            }
        }

        private object UnpackJson(string strContent, ref DetectionType testType)
        {
            testType = DetectionType.EM_NONE;
            var lstResults = xjson.JsonManager.UnPackage<System.Collections.Generic.List<Result>>(strContent);
            if (lstResults != null && lstResults.Count > 0)
            {
                testType = lstResults[0].sampleResult.testType;
            }

            return lstResults;
        }

        //返回存储的uint值
        private uint DataSave(object obj, string unzipPath)
        {
            // Only the first result in the list is saved. The matching flag is pushed to dbUD
            // before each save, and 0 is returned when there is nothing to save.
            uint iret = 0;

            var lstResults = (System.Collections.Generic.List<Result>)obj;
            if (lstResults != null && lstResults.Count > 0)
            {
                dbUD.SetMatchState(mNeedMatch);
                iret = (uint) dbUD.DataSave(lstResults[0], unzipPath, 0);
            }
            else
            {
                log4.LogError("没有数据，保存失败");
            }

            return iret;
        }

        public static bool mNeedMatch = false;

        private void ReceiveStream(uint dwTcpID, string pD)
        {
            // Any non-empty stream clears pending matches and switches matching on. The static
            // flag stays on, as no code here turns it off.
            if (pD != null && pD != "")
            {
                var lis = xjson.JsonManager.UnPackage<List<MatchStreamInfo>>(pD);
                dbUD.ClearMatchDic();
                mNeedMatch = true;
                log4.LogInfo("成功收到来自 " + dwTcpID + " 的流！");
            }
        }
    }
}
