/*
 * Connects the tangible device to a shared matchbase object, initialising the database before its
 * unpack and save callbacks are registered. Saves go through dbUD with device type 1.
 */
using xjson.sl1000;
using xlog;

namespace xdmgr
{
    public class matchud
    {
        public static matchbase mbObj;

        public matchud(matchbase mb)
        {
            mbObj = mb;
            Init();
        }

        private void Init()
        {
            dbUD.InitDB();

            if (mbObj != null)
            {
                mbObj.SetUnpackJsonCB_ud(UnpackJson);
                mbObj.SetDataSaveCB_ud(DataSave);
            }
        }


        /// <summary>
        /// testType comes from the first result, or EM_NONE when parsing gives null or an empty
        /// list. The list is returned as parsed.
        /// </summary>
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
            uint iret = 0;

            var lstResults = (System.Collections.Generic.List<Result>)obj;
            if (lstResults != null && lstResults.Count > 0)
            {
                // Device type 1 sends the first result down the path that pairs with pending dry
                // samples.
                iret = (uint) dbUD.DataSave(lstResults[0], unzipPath, 1);
            }
            else
            {
                log4.LogError("没有数据，保存失败");
            }

            return iret;
        }
    }
}
