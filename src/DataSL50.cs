/*
 * Plain value structs that dbSL50 fills from the SL50 database: a sample record, and a record of
 * strip readings that the sample points to through iBvDetectionInfoId. The constructors that take
 * an int ignore it. They exist so every string starts as "" instead of null; the parameterless
 * struct constructor leaves strings null.
 */
namespace xdmgr
{
    public class DataSL50
    {
        /// <summary>
        /// 样本信息
        /// </summary>
        public struct SampleInfo
        {
            /// <summary>
            /// dbSL50.GetSample leaves this at 0 when no row matches, which is how a miss is told
            /// apart from a hit.
            /// </summary>
            public int iSampleDbKey { get; set; }//样本数据库序号
            public string strSampleId { get; set; }//样本号
            public string strBarcode { get; set; }//条码
            public string strDetectTime { get; set; }//检测时间           
            public string strName { get; set; }//姓名
            public int iGender { get; set; }//性别：1-男，2-女
            public double dAge { get; set; }//年龄 
            public int iAgeUnitType { get; set; }//年龄单位类型：1-月，2-年
            public string strDetectDoctor { get; set; }//检测医生
            public string strAuditDoctor { get; set; }//审核医生 
            public string strDepartment { get; set; }//科室 
            public string strCategory { get; set; }//类型
            public int iAuditState { get; set; }//审核状态（0-未审核,1-已审核)
            public string strClinicalDiagnosis { get; set; }//临床诊断
            /// <summary>
            /// Key of the BvDetectionInfo row; DataSave writes 0 here when a frame carried no item
            /// lines, so then no readings row exists.
            /// </summary>
            public int iBvDetectionInfoId { get; set; }//被检测信息ID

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
                strDetectDoctor = "";
                strAuditDoctor = "";
                strDepartment = "";
                strCategory = "";
                iAuditState = 0;
                strClinicalDiagnosis = "";
                iBvDetectionInfoId = 0;
            }
        }
        /// <summary>
        /// 回传尿检数据
        /// </summary>
        public struct BvDetectionInfo
        {
            public int iId { get; set; }//BvDetectionInfoID数据库关键字
            public string strPh { get; set; }//值
            public string strLe { get; set; }//值
            public string strH2o2 { get; set; }//值
            public string strLa { get; set; }//值
            public string strNag { get; set; }//值
            public string strOx { get; set; }//值
            public string strSna { get; set; }//值
            public string strGus { get; set; }//值
            public string strGadp { get; set; }//值
            public string strPip { get; set; }//值
            /// <summary>
            /// Comma-separated names of the items flagged positive with '*' in the frame, as joined
            /// by dbSL50.DataSave.
            /// </summary>
            public string strPositiveItem { get; set; }//阳性物

            public BvDetectionInfo(int i)
            {
                iId = 0;
                strPh = "";
                strLe = "";
                strH2o2 = "";
                strLa = "";
                strNag = "";
                strOx = "";
                strSna = "";
                strGus = "";
                strGadp = "";
                strPip = "";
                strPositiveItem = "";
            }
        }
    }
}
