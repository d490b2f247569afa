/*
 * Declares plain data carriers for sample records, with no logic. Two field-based structs describe
 * one sample: its identifiers, tube and rack position, doctors, dates, status flags, error details
 * and key-id strings. Three auto-property structs hold per-item result strings and an image path,
 * or the four values used for matching. Only the two sample structs have a constructor that fills
 * every field; the others start from the language defaults.
 */
using System;

namespace xdmgr
{    
    /// <summary>
    /// Holds no state of its own and only nests the structs, so callers name them as
    /// DataUD.CombinedSampleInfo and so on without creating a DataUD.
    /// </summary>
    public class DataUD
    {
        /// <summary>
        /// Empty; an instance is never needed to reach the nested types.
        /// </summary>
        public DataUD()
        {
        }

        /// <summary>
        /// Carries every field of OriginalSampleInfo, with iTubeRackNum in place of iRackNum, plus
        /// iMatchType, iPlusId and iUdId at the end. As a struct, each assignment or argument pass
        /// copies all fields, so changing a copy leaves the source value unchanged.
        /// </summary>
        public struct CombinedSampleInfo
        {
            public int iSampleDBKey;
            public int iTestType;
            public string strStripType;
            public string strDevUuid;
            public string strSampleUuid;
            public string strSampleId;
            public int iTubeNum;
            public int iTubeRackNum;
            public string strBarcode;
            public string strClinicaldiagnosis;
            public string strApplyDoctor;
            public DateTime dtApplyDate;
            public string strCollectDoctor;
            public DateTime dtCollectDate;
            public string strDetectionDoctor;
            public DateTime dtDetectionDate;
            public string strAuditdoc;
            public bool bAudit;
            public bool bPrint;
            public bool bTrans;
            public bool bState;
            public int iErrCode;
            public string strErrDesc;
            /// <summary>
            /// The four key-id fields are single strings rather than collections; they start as
            /// empty strings only when built through the int constructor.
            /// </summary>
            public string strBVdbkeyids;
            public string strTangibledbkeyids;
            public string strRuledbkeyids;
            public string strDiagnosisdbkeyids;
            public int iPatientDBKey;
            public string strLot;
            public string strSerialNum;
            public int iMatchType;
            public int iPlusId;
            public int iUdId;

            /// <summary>
            /// The argument is ignored, so any value gives the same result. Calling new
            /// CombinedSampleInfo() or using default instead leaves every string null and every
            /// DateTime at DateTime.MinValue, so code that compares against "" needs this overload,
            /// for example new CombinedSampleInfo(0).
            /// </summary>
            public CombinedSampleInfo(int i)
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
                // Each date is set from a separate DateTime.Now read in local time, so the three
                // dates can differ by a few ticks within one construction.
                dtApplyDate = DateTime.Now;
                strCollectDoctor = "";
                dtCollectDate = DateTime.Now;
                strDetectionDoctor = "";
                dtDetectionDate = DateTime.Now;
                strAuditdoc = "";
                // The four flags start false and iErrCode starts at 0, so a fresh value carries no
                // audit, print, transfer, state or error mark until a caller sets one.
                bAudit = false;
                bPrint = false;
                bTrans = false;
                bState = false;
                iErrCode = 0;
                strErrDesc = "";
                strBVdbkeyids = "";
                strTangibledbkeyids = "";
                strRuledbkeyids = "";
                strDiagnosisdbkeyids = "";
                iPatientDBKey = 0;
                strLot = "";
                strSerialNum = "";
                iMatchType = 0;
                iPlusId = 0;
                iUdId = 0;
            }
        }

        /// <summary>
        /// Has the same layout as CombinedSampleInfo without the three trailing ints, and names the
        /// rack field iRackNum. The two structs are distinct types, so moving data between them
        /// takes field-by-field assignment; iRackNum has to be matched to iTubeRackNum by hand.
        /// </summary>
        public struct OriginalSampleInfo
        {
            public int iSampleDBKey;
            public int iTestType;
            public string strStripType;
            public string strDevUuid;
            public string strSampleUuid;
            public string strSampleId;
            public int iTubeNum;
            public int iRackNum;
            public string strBarcode;
            public string strClinicaldiagnosis;
            public string strApplyDoctor;
            public DateTime dtApplyDate;
            public string strCollectDoctor;
            public DateTime dtCollectDate;
            public string strDetectionDoctor;
            public DateTime dtDetectionDate;
            public string strAuditdoc;
            public bool bAudit;
            public bool bPrint;
            public bool bTrans;
            public bool bState;
            public int iErrCode;
            public string strErrDesc;
            public string strBVdbkeyids;
            public string strTangibledbkeyids;
            public string strRuledbkeyids;
            public string strDiagnosisdbkeyids;
            public int iPatientDBKey;
            public string strLot;
            public string strSerialNum;

            /// <summary>
            /// Gives the same starting values as the CombinedSampleInfo constructor, and likewise
            /// ignores its argument; the parameterless form leaves strings null and dates at
            /// DateTime.MinValue.
            /// </summary>
            public OriginalSampleInfo(int i)
            {
                iSampleDBKey= 0;
                iTestType= 0;
                strStripType = "";
                strDevUuid = "";
                strSampleUuid = "";
                strSampleId = "";
                iTubeNum = 0;
                iRackNum = 0;
                strBarcode = "";
                strClinicaldiagnosis = "";
                strApplyDoctor = "";
                dtApplyDate = DateTime.Now;
                strCollectDoctor = "";
                dtCollectDate = DateTime.Now;
                strDetectionDoctor = "";
                dtDetectionDate = DateTime.Now;
                strAuditdoc = "";
                bAudit = false;
                bPrint = false;
                bTrans = false;
                bState = false;
                iErrCode = 0;
                strErrDesc = "";
                strBVdbkeyids = "";
                strTangibledbkeyids = "";
                strRuledbkeyids = "";
                strDiagnosisdbkeyids = "";
                iPatientDBKey = 0;
                strLot = "";
                strSerialNum = "";
            }
        }

        /// <summary>
        /// Has no constructor, so new DryChemistryInfo() leaves every string property null and
        /// iDryChemistryId at 0. Because it is a struct with properties, setting a property on an
        /// element read from a List indexer does not compile; the element must be copied out,
        /// changed and stored back.
        /// </summary>
        public struct DryChemistryInfo
        {
            public int iDryChemistryId
            {
                get;
                set;
            }
            public string strWbc
            {
                get;
                set;
            }
            public string strKet
            {
                get;
                set;
            }
            public string strNit
            {
                get;
                set;
            }
            public string strUro
            {
                get;
                set;
            }
            public string strBil
            {
                get;
                set;
            }
            public string strPro
            {
                get;
                set;
            }

            public string strGlu
            {
                get;
                set;
            }
            public string strSg
            {
                get;
                set;
            }
            public string strBld
            {
                get;
                set;
            }
            public string strPh
            {
                get;
                set;
            }
            public string strVc
            {
                get;
                set;
            }
            public string strCr
            {
                get;
                set;
            }
            public string strCa
            {
                get;
                set;
            }
            public string strMa
            {
                get;
                set;
            }
            public string strAcr
            {
                get;
                set;
            }
            public string strPcr
            {
                get;
                set;
            }
            /// <summary>
            /// Only holds a path string; nothing here checks that the file exists or that the
            /// string is non-empty.
            /// </summary>
            public string strDryImgPath
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Groups the four values barcode, sample id, tube number and rack number; by default the
        /// strings are null and both numbers are 0, so a default value can look like a real match
        /// on tube 0 and rack 0.
        /// </summary>
        public struct MatchFieldInfo
        {
            public string strBarcode
            {
                get;
                set;
            }
            public string strSampleId
            {
                get;
                set;
            }
            public int iTubeNum
            {
                get;
                set;
            }
            public int iRackNum
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Follows the same pattern as DryChemistryInfo, with one int id and string results that
        /// default to null. The id property is spelled iTanibleId and must be referred to by that
        /// exact name.
        /// </summary>
        public struct TangibleInfo
        {
            public int iTanibleId
            {
                get;
                set;
            }
            public string strBact
            {
                get;
                set;
            }
            public string strCast
            {
                get;
                set;
            }
            public string strCond
            {
                get;
                set;
            }
            public string strDebris
            {
                get;
                set;
            }
            public string strEc
            {
                get;
                set;
            }
            public string strHyCast
            {
                get;
                set;
            }
            public string strLysedRbc
            {
                get;
                set;
            }
            public string strMucus
            {
                get;
                set;
            }
            public string strNlRbc
            {
                get;
                set;
            }
            public string strNonSec
            {
                get;
                set;
            }
            public string strOp
            {
                get;
                set;
            }
            public string strOsmo
            {
                get;
                set;
            }
            public string strPathCast
            {
                get;
                set;
            }
            public string strRbc
            {
                get;
                set;
            }
            public string strRtec
            {
                get;
                set;
            }
            public string strSperm
            {
                get;
                set;
            }
            public string strSquaEc
            {
                get;
                set;
            }
            public string strTemp
            {
                get;
                set;
            }
            public string strTranEc
            {
                get;
                set;
            }
            /// <summary>
            /// This strWbc is a separate property from DryChemistryInfo.strWbc; the two structs
            /// share no storage, so a value set on one is not seen on the other.
            /// </summary>
            public string strWbc
            {
                get;
                set;
            }
            public string strWbcClumps
            {
                get;
                set;
            }
            public string strXtal
            {
                get;
                set;
            }
            public string strYlc
            {
                get;
                set;
            }
            /// <summary>
            /// Like strDryImgPath, this holds only a path string, with no existence or emptiness
            /// check in this type.
            /// </summary>
            public string strTangibleImgPath
            {
                get;
                set;
            }
        }
    }
}
