/*
 * Declares the data carriers passed around the program: SampleInfo for a test sample and its
 * workflow state, PatientInfo, ItemInfo for a test item row, ReferenceInfo for a reference range
 * tied to an item and an animal type, and AnimalTypeInfo. The outer DataComm class has no fields
 * and an empty constructor, and serves as the enclosing scope for these structs. dbComm copies
 * database rows into ItemInfo, ReferenceInfo and AnimalTypeInfo field by field, and copies
 * ItemInfo back when saving. A column added on either side therefore needs matching edits in each
 * of those copies.
 */
using System;

using Publicdbtabs;
namespace xdmgr
{
    public class DataComm
    {
        /// <summary>
        /// Empty; the nested structs can be used without ever creating a DataComm instance.
        /// </summary>
        public DataComm()
        {

        }
        /// <summary>
        /// 样本信息
        /// </summary>
        public struct SampleInfo
        {
            public int iSampleDBKey;
            /// <summary>
            /// 测试类型 0:血常规；1:超敏C；2:血常规+超敏C（全血）； 3:干化学 
            /// </summary>
            public int iTestType;
            public string strStripType;
            public string strDevUuid;
            /// <summary>
            /// 样本UUID
            /// </summary>
            public string strSampleUuid;
            /// <summary>
            /// 样本号
            /// </summary>
            public string strSampleId;
            /// <summary>
            /// 管位号
            /// </summary>
            public int iTubeNum;
            /// <summary>
            /// 试管架号
            /// </summary>
            public int iTubeRackNum;
            /// <summary>
            /// 试管条码
            /// </summary>
            public string strBarcode;
            /// <summary>
            /// 临床诊断
            /// </summary>
            public string strClinicaldiagnosis;
            /// <summary>
            /// 申请医生
            /// </summary>
            public string strApplyDoctor;
            /// <summary>
            /// 申请日期
            /// </summary>
            public DateTime dtApplyDate;
            /// <summary>
            /// 采样医生
            /// </summary>
            public string strCollectDoctor;
            /// <summary>
            /// 采样日期
            /// </summary>
            public DateTime dtCollectDate;
            /// <summary>
            /// 检验医生
            /// </summary>
            public string strDetectionDoctor;
            /// <summary>
            /// 检验日期
            /// </summary>
            public DateTime dtDetectionDate;
            /// <summary>
            /// 审核医生
            /// </summary>
            public string strAuditdoc;
            /// <summary>
            /// 已审核
            /// </summary>
            public bool bAudit;
            /// <summary>
            /// 已打印
            /// </summary>
            public bool bPrint;
            /// <summary>
            /// 已传输
            /// </summary>
            public bool bTrans;
            /// <summary>
            /// 0：未测试；1：进行中；2：完成；3：已删除；4：异常
            /// </summary>
            public Int16 iState;
            /// <summary>
            /// 错误代码
            /// </summary>
            public int iErrCode;
            /// <summary>
            /// 错误描述
            /// </summary>
            public string strErrDesc;
            /// <summary>
            /// These three strings, like strDiagnosisdbkeyids, start as empty strings rather than
            /// null when the struct is built through SampleInfo(int).
            /// </summary>
            public string strBVdbkeyids;
            public string strTangibledbkeyids;
            public string strRuledbkeyids;

            public int iReTestState;

            public string strDiagnosisdbkeyids;
            public int iPatientDBKey;

            public string strLot;
            public int iQcLevelType;
            /// <summary>
            /// The int argument is never read; it only gives the struct a constructor with a
            /// parameter so this initialization can run. It sets every string to "" and every date
            /// to DateTime.Now, whereas new SampleInfo() leaves strings null and dates at
            /// DateTime.MinValue.
            /// </summary>
            public SampleInfo(int i)
            {
                iSampleDBKey = 0;
                iTestType = 0;
                strStripType = "";
                strDevUuid = "";
                strSampleUuid = "";
                strSampleId = "";
                iTubeNum = 0;
                iTubeRackNum = 0;
                strBarcode = "";
                strClinicaldiagnosis = "";
                strApplyDoctor = "";
                // Each of the three dates reads DateTime.Now separately, so a fresh record holds
                // its construction time instead of DateTime.MinValue.
                dtApplyDate = DateTime.Now;
                strCollectDoctor = "";
                dtCollectDate = DateTime.Now;
                strDetectionDoctor = "";
                dtDetectionDate = DateTime.Now;
                strAuditdoc = "";
                bAudit = false;
                bPrint = false;
                bTrans = false;
                // Code 0 in the table on iState, so a freshly built sample starts as not tested.
                iState = 0;
                iErrCode = 0;
                strErrDesc = "";
                strBVdbkeyids = "";
                strTangibledbkeyids = "";
                strRuledbkeyids = "";
                iReTestState = 0;
                strDiagnosisdbkeyids = "";
                iPatientDBKey = 0;
                strLot = "";
                iQcLevelType = 0;
            }
        }
        /// <summary>
        /// 病人信息
        /// </summary>
        public struct PatientInfo
        {
            /// <summary>
            /// PatientInfo has no initializing constructor, so new PatientInfo() leaves strName,
            /// strRemark, strBarcode, strBlood and strCategory null and dtModifydate at
            /// DateTime.MinValue; iBedNum and iClinicalnum are Int16 and hold only -32768 to 32767.
            /// </summary>
            public int iPatientDBKey;
            public string strName;
            public int iSex;
            public int iAge;
            public Int16 iBedNum;
            public Int16 iClinicalnum;
            public string strRemark;

            public string strBarcode;
            public string strBlood;
            /// <summary>
            /// The only auto-property in PatientInfo; every other member is a plain field.
            /// </summary>
            public string strCategory { get; set; }
            public DateTime dtModifydate;
        }
        /// <summary>
        /// 项目信息
        /// </summary>
        public struct ItemInfo
        {
            /// <summary>
            /// Is -1 after ItemInfo(int) and 0 after new ItemInfo(); dbComm.SaveItemInfo updates
            /// only when this is above 0 and inserts otherwise, so both defaults lead to an insert.
            /// </summary>
            public int iKeyId;
            /// <summary>
            /// 试纸类型
            /// </summary>
            public string strStriptype;
            /// <summary>
            /// 排序
            /// </summary>
            public int iSortnum;
            /// <summary>
            /// 默认项目
            /// </summary>
            public int iDefaultnum;
            /// <summary>
            /// 项目类型
            /// </summary>
            public int iItemtype;
            /// <summary>
            /// 大类项目类型
            /// </summary>
            public int iParentitemtype;
            /// <summary>
            /// 1:主项目 2:次项目
            /// </summary>
            public int iLevel;
            /// <summary>
            /// 项目名称
            /// </summary>
            public string strItemname;
            /// <summary>
            /// 中文名称
            /// </summary>
            public string strChinesename;
            /// <summary>
            /// 英文名称
            /// </summary>
            public string strEnglishname;
            /// <summary>
            /// 中文简名
            /// </summary>
            public string strSimplename_cn;
            /// <summary>
            /// 英文简名
            /// </summary>
            public string strSimplename_en;

            public int iIsshow;

            /// <summary>
            /// The argument is never read. Besides the -1 key, the defaults are item type 1, level
            /// 1 and empty strings; dbComm.GetItemInfo(strStripType, iItemType) uses new ItemInfo()
            /// instead, so a miss there gives key 0, type 0, level 0 and null strings.
            /// </summary>
            public ItemInfo(int i)
            {
                iKeyId = -1;
                strStriptype = "";
                iSortnum = 0;
                iDefaultnum = 0;
                iItemtype = 1;
                iParentitemtype = 0;
                iLevel = 1;
                strItemname = "";
                strChinesename = "";
                strEnglishname = "";
                strSimplename_cn = "";
                strSimplename_en = "";
                iIsshow = 0;
            }
        }
        /// <summary>
        /// 干化学参考值
        /// </summary>
        public struct ReferenceInfo
        {
            /// <summary>
            /// Filled from the row id by dbComm.GetReferenceInfos; InsterReferenceInfo does not
            /// copy it and leaves the id to the insert.
            /// </summary>
            public int iKeyId { get; set; }
            /// <summary>
            /// 项目主键
            /// </summary>
            public int iItemInfoId { get; set; }
            /// <summary>
            /// 动物类型主键
            /// </summary>
            public int iAnimalTypeId { get; set; }
            /// <summary>
            /// 参考范围
            /// </summary>
            public string strReferenceRange { get; set; }
        }
        /// <summary>
        /// 动物类型
        /// </summary>
        public struct AnimalTypeInfo
        {
            /// <summary>
            /// Filled from the row id in dbComm.GetAnimalTypeList, which fills the four name
            /// properties from the animaltype, animaltype_cn, animaltype_en and animaltype_ru
            /// columns.
            /// </summary>
            public int iKeyId { get; set; }
            /// <summary>
            /// 动物类型
            /// </summary>
            public string strAnimalType { get; set; }
            /// <summary>
            /// 中文名称
            /// </summary>
            public string strAnimalType_cn { get; set; }
            /// <summary>
            /// 英文名称
            /// </summary>
            public string strAnimalType_en { get; set; }

            /// <summary>
            /// Only GetAnimalTypeList sets this; InsterAnimalType writes the animaltype column
            /// alone.
            /// </summary>
            public string strAnimalType_ru { get; set; }
        }
    }
}
