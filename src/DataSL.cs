/*
 * Holds the value types that carry a sample's test run, its dry-chemistry and microscopy results,
 * diagnosis, patient data, lookup entries and quality-control records, with no logic beyond
 * initialising constructors. Structs that offer a constructor taking an int fill strings with "",
 * lists with new empty lists and dates with DateTime.Now. Creating them with default or new T()
 * instead leaves those fields null or DateTime.MinValue. Because these are structs, assignment
 * copies every field. A copied list field still refers to the same List, so adding to one copy's
 * list shows in the other.
 */
using System;
using System.Collections.Generic;

namespace xdmgr
{
    /// <summary>
    /// Nests every record type, so outside code names them as DataSL.PatientInfo,
    /// DataSL.commService.QcProductType and so on; it has no state of its own.
    /// </summary>
    public class DataSL
    {
        /// <summary>
        /// Product types of the QC register, and the fields of the six-field "|" strings that
        /// dbSL.ToBvStrings and ToTangibleStrings build: [0] positive mark, [1] symbol unit (the
        /// count for tangible), [2] English description, [3] Chinese description (the
        /// suggestion), [4] conventional unit (mmol/L), [5] the reference list.
        /// </summary>
        public static class commService
        {
            /// <summary>
            /// The values are fixed at 0, 1 and 2, so an int read from storage converts with a
            /// cast. A cast from any other int still succeeds but matches no named member, so a
            /// switch over it needs a default branch.
            /// </summary>
            public enum QcProductType { SQL_4 = 0, SQL_8 = 1, SQL_10 = 2 }
            /// <summary>
            /// Cast a member to int to index the array made by splitting a dry-chemistry string on
            /// '|': parts[(int)BvDetectInfoIndex.refer] reads parts[5], the sixth field. The split
            /// must yield at least six parts, or that index throws IndexOutOfRangeException. Slots
            /// 0 to 2 have no member here.
            /// </summary>
            public enum BvDetectInfoIndex { suggest = 3, mmol_L = 4, refer = 5 }
            /// <summary>
            /// Used the same way for tangible strings: (int)count is 1 and reads the second field,
            /// where the dry-chemistry layout keeps its symbol unit. suggest and refer share slots
            /// 3 and 5 with BvDetectInfoIndex, and slot 4 has no member here.
            /// </summary>
            public enum TangibleDetectInfoIndex { count = 1, suggest = 3, refer = 5 }
        }

        /// <summary>
        /// 通过规则检查做什么
        /// </summary>
        public struct TestRuleInfo
        {
            //序号
            public int iDBKeyID { get; set; }
            //删除/合并重测规则
            public int iDeleteRule { get; set; }
            //设备编号
            public string strDevUuid { get; set; }
            //样本编号, 若为快捷测试，序号从1000000000开始
            public string strSampleUuid { get; set; }
            //样本号，4位数字，按设备顺序排序
            public string strSampleID { get; set; }
            //重测标志, 0.正常检测;1.重测,即样本编号没有改变,3.废弃样本
            public int iReDetectionFlag { get; set; }
            //检测模式 0：完整检查 1：快捷检查 2:质控
            public int iDdetectionMode { get; set; }
            //样杯条码
            public string strBarCode { get; set; }
            //试管架编号
            public int iRack { get; set; }
            //试剂试管编号
            public int iTube { get; set; }
            //光学载片编号
            public int iGlassSlide { get; set; }
            //BV卡编号
            public int iBvCard { get; set; }
            //染色液A编号
            public int iStainingFluidA { get; set; }
            //染色液B编号
            public int iStainingFluidB { get; set; }
            //清洗液编号
            public int iCleanoutFluid { get; set; }
            //配置瓶
            public int iDiluent { get; set; }
            //杉木油
            public int iCedarOil { get; set; }
            //检测时间
            public DateTime dtDetectionDate { get; set; }
            //检测批号
            public string strLot { get; set; }
            // 质控样本级别
            public int iQcLevelType { get; set; }

            /// <summary>
            /// Returns a fully initialised record: keys, flags, modes and consumable numbers are 0,
            /// the five strings are "", and the detection time is the local clock when the
            /// constructor runs, not when detection happens, until a caller overwrites it. Because
            /// this is a struct, list[i].strLot = x does not compile; read the value out, change it
            /// and write it back.
            /// </summary>
            public TestRuleInfo(int i)
            {
                // Starts at zero, whereas BvDetectInfo, TangibleDetectInfo and DicDryGInfo start
                // their keys at -1, so a test for an unset key must use the value each type starts
                // with.
                iDBKeyID = 0;
                iDeleteRule = 0;
                strDevUuid = "";
                strSampleUuid = "";
                strSampleID = "";
                iReDetectionFlag = 0;
                iDdetectionMode = 0;
                strBarCode = "";
                iRack = 0;
                iTube = 0;
                iGlassSlide = 0;
                iBvCard = 0;
                iStainingFluidA = 0;
                iStainingFluidB = 0;
                iCleanoutFluid = 0;
                iDiluent = 0;
                iCedarOil = 0;
                // DateTime.Now gives local time with Kind set to Local, taken at construction.
                dtDetectionDate = DateTime.Now;
                strLot = "";
                // Any member added to the struct needs a line here as well, or this constructor
                // leaves it at its default, which is null for a string.
                iQcLevelType = 0;
            }
        }

        /// <summary>
        /// 干化检测数据项结果
        /// </summary>
        public struct BvDetectInfo
        {
            //序号
            public int iKeyID;
            //状态 0：不确定 1：标本可继续评估confirmed 2：样本不满足检测条件不可判读，非有效样本 3：测试失败 4：疑似需复检检查
            public int iState;
            //pH档位
            public short iPH_grade;
            //亮氨酸(LE)
            public short iLE_grade;
            //过氧化氢(H2O2)
            public short iH2O2_grade;
            //唾液酸苷酶/神经氨酸酶(SNA)
            public short iSNA_grade;
            //N-乙酰基-β-D-葡萄糖苷酶(NAG)
            public short iNAG_grade;
            //磷酸哌啶(PIP)
            public short iPIP_grade;
            //乳酸(LA)
            public short iLA_grade;
            //氧化酶(OX)
            public short iOX_grade;
            //β-葡萄糖醛酸苷酶(GUS)
            public short iGUS_grade;
            //α-葡萄糖苷酶(GADP)
            public short iGADP_grade;
            //pH档位数据
            public List<string> lstPHs;
            //亮氨酸(LE)数据
            public List<string> lstLEs;
            //过氧化氢(H2O2)数据
            public List<string> lstH2O2s;
            //唾液酸苷酶/神经氨酸酶(SNA)数据
            public List<string> lstSNAs;
            //N-乙酰基-β-D-葡萄糖苷酶(NAG)数据
            public List<string> lstNAGs;
            //磷酸哌啶(PIP)数据
            public List<string> lstPIPs;
            //乳酸(LA)数据
            public List<string> lstLAs;
            //氧化酶(OX)数据
            public List<string> lstOXs;
            //β-葡萄糖醛酸苷酶(GUS)数据
            public List<string> lstGUSs;
            //α-葡萄糖苷酶(GADP)数据
            public List<string> lstGADPs;
            //pH档位-选择反射率
            public string strPH_reflect;
            //亮氨酸(LE)-选择反射率
            public string strLE_reflect;
            //过氧化氢(H2O2)-选择反射率
            public string strH2O2_reflect;
            //唾液酸苷酶/神经氨酸酶(SNA)-选择反射率
            public string strSNA_reflect;
            //N-乙酰基-β-D-葡萄糖苷酶(NAG)-选择反射率
            public string strNAG_reflect;
            //磷酸哌啶(PIP)-选择反射率
            public string strPIP_reflect;
            //乳酸(LA)-选择反射率
            public string strLA_reflect;
            //氧化酶(OX)-选择反射率
            public string strOX_reflect;
            //β-葡萄糖醛酸苷酶(GUS)-选择反射率
            public string strGUS_reflect;
            //α-葡萄糖苷酶(GADP)-选择反射率
            public string strGADP_reflect;
            //BV检测照片路径
            public string strBvimgpath;

            /// <summary>
            /// Gives each of the ten items a grade of 0, an empty reflectance string and its own
            /// new empty List, so Add works on any list right away. A BvDetectInfo made with
            /// default or new BvDetectInfo() has null lists and throws NullReferenceException on
            /// the first Add. Copying the struct copies the list references, not the lists.
            /// </summary>
            public BvDetectInfo(int i)
            {
                // The key starts at -1 here, not 0 as in TestRuleInfo, DiagnosisInfo and
                // DicTangibleGInfo.
                iKeyID = -1;
                iState = 0;
                iPH_grade = 0;
                lstPHs = new List<string>();
                strPH_reflect = "";
                iSNA_grade = 0;
                lstSNAs = new List<string>();
                strSNA_reflect = "";
                iLE_grade = 0;
                lstLEs = new List<string>();
                strLE_reflect = "";
                iH2O2_grade = 0;
                lstH2O2s = new List<string>();
                strH2O2_reflect = "";
                iNAG_grade = 0;
                lstNAGs = new List<string>();
                strNAG_reflect = "";
                iPIP_grade = 0;
                lstPIPs = new List<string>();
                strPIP_reflect = "";
                iLA_grade = 0;
                strLA_reflect = "";
                lstLAs = new List<string>();
                iOX_grade = 0;
                lstOXs = new List<string>();
                strOX_reflect = "";
                iGUS_grade = 0;
                lstGUSs = new List<string>();
                strGUS_reflect = "";
                iGADP_grade = 0;
                lstGADPs = new List<string>();
                strGADP_reflect = "";
                strBvimgpath = "";
            }
        }

        /// <summary>
        /// 有形成分检测数据项结果
        /// </summary>
        public struct TangibleDetectInfo
        {
            /// <summary>
            /// Record key; the constructor starts it at -1.
            /// </summary>
            public int iDBKey;
            //状态 0：不确定 1：标本可继续评估confirmed 2：样本不满足检测条件不可判读，非有效样本 3：测试失败 4：疑似需复检检查
            public byte iState;
            //红细胞
            public List<string> lstErythrocyte;
            //白细胞
            public List<string> lstLeukocyte;
            //上皮细胞
            public List<string> lstEpithelial;
            //线索细胞
            public List<string> lstCluecell;
            //滴虫
            public List<string> lstTrichomonas;
            //酵母孢子
            public List<string> lstSpore;
            //孢子(黄色)
            public List<string> lstSpores;
            //菌丝
            public List<string> lstHyphae;
            //乳杆菌
            public List<string> lstLactobacillus;
            //短乳杆菌
            public List<string> lstBrevibacterium;
            //纤毛菌
            public List<string> lstCiliates;
            //杆球菌
            public List<string> lstCoccus;
            //葡萄球菌
            public List<string> lstStaphylococcus;
            //病原短杆菌
            public List<string> lstShortbacillus;
            //加德里菌
            public List<string> lstGardnerella;
            //链球菌
            public List<string> lstStreptococcus;
            //双球菌
            public List<string> lstDiplococcus;
            //不确定成分
            public List<string> lstUnconfirm;
            //杂质
            public List<string> lstImpurity;
            //动弯菌
            public List<string> lstMobiluncus;
            //精子
            public List<string> lstSperm;
            //中性粒细胞(毒性白细胞)
            public List<string> lstToxicLeukocyte;
            //脓细胞
            public List<string> lstPyocyte;
            //红细胞-平均值
            public string strErythrocyte_average;
            //白细胞-平均值
            public string strLeukocyte_average;
            //上皮细胞-平均值
            public string strEpithelial_average;
            //线索细胞-平均值
            public string strCluecell_average;
            //滴虫-平均值
            public string strTrichomonas_average;
            //酵母孢子-平均值
            public string strSpore_average;
            //孢子(黄色)-平均值
            public string strSpores_average;
            //菌丝-平均值
            public string strHyphae_average;
            //乳杆菌-平均值
            public string strLactobacillus_average;
            //短乳杆菌-平均值
            public string strBrevibacterium_average;
            //纤毛菌-平均值
            public string strCiliates_average;
            //杆球菌-平均值
            public string strCoccus_average;
            //葡萄球菌-平均值
            public string strStaphylococcus_average;
            //病原短杆菌-平均值
            public string strShortbacillus_average;
            //加德里菌-平均值
            public string strGardnerella_average;
            //链球菌-平均值
            public string strStreptococcus_average;
            //双球菌-平均值
            public string strDiplococcus_average;
            //不确定成分-平均值
            public string strUnconfirm_average;
            //杂质-平均值
            public string strImpurity_average;
            //动弯菌-平均值
            public string strMobiluncus_average;
            //精子-平均值
            public string strSperm_average;
            //中性粒细胞(毒性白细胞)-平均值
            public string strToxicLeukocyte_average;
            //脓细胞-平均值
            public string strPyocyte_average;
            //红细胞-总数
            public int iErythrocyte_total;
            //白细胞-总数
            public int iLeukocyte_total;
            //上皮细胞-总数
            public int iEpithelial_total;
            //线索细胞-总数
            public int iCluecell_total;
            //滴虫-总数
            public int iTrichomonas_total;
            //酵母孢子-总数
            public int iSpore_total;
            //孢子(黄色)-总数
            public int iSpores_total;
            //菌丝-总数
            public int iHyphae_total;
            //乳杆菌-总数
            public int iLactobacillus_total;
            //短乳杆菌-总数
            public int iBrevibacterium_total;
            //纤毛菌-总数
            public int iCiliates_total;
            //杆球菌-总数
            public int iCoccus_total;
            //葡萄球菌-总数
            public int iStaphylococcus_total;
            //病原短杆菌-总数
            public int iShortbacillus_total;
            //加德里菌-总数
            public int iGardnerella_total;
            //链球菌-总数
            public int iStreptococcus_total;
            //双球菌-总数
            public int iDiplococcus_total;
            //不确定成分-总数
            public int iUnconfirm_total;
            //杂质-总数
            public int iImpurity_total;
            //动弯菌-总数
            public int iMobiluncus_total;
            //精子-总数
            public int iSperm_total;
            //中性粒细胞(毒性白细胞)-总数
            public int iToxicLeukocyte_total;
            //脓细胞-总数
            public int iPyocyte_total;
            //红细胞档位
            public ushort iErythrocyte_grade;
            //白细胞-档位
            public ushort iLeukocyte_grade;
            //上皮细胞-档位
            public ushort iEpithelial_grade;
            //线索细胞-档位
            public ushort iCluecell_grade;
            //滴虫-档位
            public ushort iTrichomonas_grade;
            //酵母孢子-档位
            public ushort iSpore_grade;
            //孢子(黄色)-档位
            public ushort iSpores_grade;
            //菌丝-档位
            public ushort iHyphae_grade;
            //乳杆菌-档位
            public ushort iLactobacillus_grade;
            //短乳杆菌-档位
            public ushort iBrevibacterium_grade;
            //纤毛菌-档位
            public ushort iCiliates_grade;
            //杆球菌-档位
            public ushort iCoccus_grade;
            //葡萄球菌-档位
            public ushort iStaphylococcus_grade;
            //病原短杆菌-档位
            public ushort iShortbacillus_grade;
            //加德里菌-档位
            public ushort iGardnerella_grade;
            //链球菌-档位
            public ushort iStreptococcus_grade;
            //双球菌-档位
            public ushort iDiplococcus_grade;
            //不确定成分-档位
            public ushort iUnconfirm_grade;
            //杂质-档位
            public ushort iImpurity_grade;
            //动弯菌-档位
            public ushort iMobiluncus_grade;
            //精子-档位
            public ushort iSperm_grade;
            //中性粒细胞(毒性白细胞)-档位
            public ushort iToxicLeukocyte_grade;
            //脓细胞-档位
            public ushort iPyocyte_grade;
            //修改细胞备注
            public string strCellModifyRemark;
            //删除细胞备注
            public string strCellDeleteRemark;
            //增加细胞
            public string strCellAddRemark;
            //有形成分显微镜照片路径
            public string strTangibleimgpath;

            /// <summary>
            /// Applies the same pattern to all 23 components: each gets a new empty list, an empty
            /// average string, a total of 0 and a grade of 0, so any list can be added to at once.
            /// default(TangibleDetectInfo) leaves all 23 lists null. Nothing here derives a total
            /// or average from its list; the three fields are set separately.
            /// </summary>
            public TangibleDetectInfo(int i)
            {
                // Starts at -1, as in BvDetectInfo.
                iDBKey = -1;
                // The state is a byte here but an int in BvDetectInfo, so moving a value from
                // there to here needs a cast, and values above 255 do not fit.
                iState = 0;
                lstErythrocyte = new List<string>();
                lstLeukocyte = new List<string>();
                lstEpithelial = new List<string>();
                lstCluecell = new List<string>();
                lstTrichomonas = new List<string>();
                lstSpore = new List<string>();
                lstSpores = new List<string>();
                lstHyphae = new List<string>();
                lstLactobacillus = new List<string>();
                lstBrevibacterium = new List<string>();
                lstCiliates = new List<string>();
                lstCoccus = new List<string>();
                lstStaphylococcus = new List<string>();
                lstShortbacillus = new List<string>();
                lstGardnerella = new List<string>();
                lstStreptococcus = new List<string>();
                lstDiplococcus = new List<string>();
                lstUnconfirm = new List<string>();
                lstImpurity = new List<string>();
                lstMobiluncus = new List<string>();
                lstSperm = new List<string>();
                lstToxicLeukocyte = new List<string>();
                lstPyocyte = new List<string>();
                // Grade, average and total are assigned in a varying order per component. The
                // order has no effect, because each assignment touches only its own field.
                iErythrocyte_grade = 0;
                strErythrocyte_average = "";
                iErythrocyte_total = 0;
                iToxicLeukocyte_grade = 0;
                strToxicLeukocyte_average = "";
                iToxicLeukocyte_total = 0;
                iLeukocyte_grade = 0;
                strLeukocyte_average = "";
                iLeukocyte_total = 0;
                strEpithelial_average = "";
                iEpithelial_total = 0;
                iEpithelial_grade = 0;
                strCluecell_average = "";
                iCluecell_total = 0;
                iCluecell_grade = 0;
                iTrichomonas_grade = 0;
                strTrichomonas_average = "";
                iTrichomonas_total = 0;
                iSpores_grade = 0;
                strSpores_average = "";
                iSpores_total = 0;
                iSpore_grade = 0;
                strSpore_average = "";
                iSpore_total = 0;
                iHyphae_grade = 0;
                strHyphae_average = "";
                iHyphae_total = 0;
                iLactobacillus_grade = 0;
                strLactobacillus_average = "";
                iLactobacillus_total = 0;
                iBrevibacterium_grade = 0;
                strBrevibacterium_average = "";
                iBrevibacterium_total = 0;
                iCiliates_grade = 0;
                strCiliates_average = "";
                iCiliates_total = 0;
                iCoccus_grade = 0;
                strCoccus_average = "";
                iCoccus_total = 0;
                iStaphylococcus_grade = 0;
                strStaphylococcus_average = "";
                iStaphylococcus_total = 0;
                strShortbacillus_average = "";
                iShortbacillus_total = 0;
                iShortbacillus_grade = 0;
                iGardnerella_grade = 0;
                strGardnerella_average = "";
                iGardnerella_total = 0;
                iStreptococcus_grade = 0;
                strStreptococcus_average = "";
                iStreptococcus_total = 0;
                iDiplococcus_grade = 0;
                strDiplococcus_average = "";
                iDiplococcus_total = 0;
                iUnconfirm_grade = 0;
                strUnconfirm_average = "";
                iUnconfirm_total = 0;
                iMobiluncus_grade = 0;
                strMobiluncus_average = "";
                iMobiluncus_total = 0;
                iSperm_grade = 0;
                strSperm_average = "";
                iSperm_total = 0;
                iPyocyte_grade = 0;
                strPyocyte_average = "";
                iPyocyte_total = 0;
                iImpurity_grade = 0;
                strImpurity_average = "";
                iImpurity_total = 0;
                strTangibleimgpath = "";
                strCellAddRemark = "";
                strCellDeleteRemark ="";
                strCellModifyRemark ="";
            }
        }

        #region 质控相关

        /// <summary>
        /// Holds one quality-control dry-chemistry reading: for each of the ten items also found in
        /// BvDetectInfo, a result value held as a string and a state held as an int. There is no
        /// initialising constructor, so new QcBVInfo() leaves all ten strings null and all states
        /// 0. The limits in QcTargetValueInfo are ints, so checking a reading against them means
        /// parsing the string first, and int.Parse throws on null or "".
        /// </summary>
        public struct QcBVInfo
        {
            //质控BV id
            public int iQcBVId { get; set; }
            //H2O2结果影像值
            public string strH2o2 { get; set; }
            //H2O2状态
            public int iH2o2State { get; set; }
            //SNA结果影像值
            public string strSna { get; set; }
            //SNA状态
            public int iSnaState { get; set; }
            //LE结果影像值
            public string strLe { get; set; }
            //LE状态
            public int iLeState { get; set; }
            //GUS结果影像值
            public string strGus { get; set; }
            //GUS状态
            public int iGusState { get; set; }
            //NAG结果影像值
            public string strNag { get; set; }
            //NAG状态
            public int iNagState { get; set; }
            //PIP结果影像值
            public string strPip { get; set; }
            //PIP状态
            public int iPipState { get; set; }
            //GADP结果影像值
            public string strGadp { get; set; }
            //GADP状态
            public int iGadpState { get; set; }
            //PH结果影像值
            public string strPh { get; set; }
            //PH状态
            public int iPhState { get; set; }
            //OX结果影像值
            public string strOx { get; set; }
            //OX状态
            public int iOxState { get; set; }
            //LA结果影像值
            public string strLa { get; set; }
            //LA状态
            public int iLaState { get; set; }
        }

        /// <summary>
        /// The morphology counterpart to QcBVInfo, carrying only leukocytes. Its string pairs with
        /// the double leukocyte min, target and max in QcTargetValueInfo, so it needs a double
        /// parse, not an int one. With no constructor, strLeukocyte is null by default.
        /// </summary>
        public struct QcTangibleInfo
        {
            //序号
            public int iDBKey { get; set; }
            //白细胞结果影像值
            public string strLeukocyte { get; set; }
            //白细胞状态
            public int iLeukocyteState { get; set; }
        }
        #endregion

        /// <summary>
        /// 诊断结果
        /// </summary>
        public struct DiagnosisInfo
        {
            //序号
            public int iKeyID;
            //颜色
            public string strColor;
            //性状
            public string strCharacter;
            //清洁度
            public string strCleaness;
            //bv
            public string strBV;
            //av
            public string strAV;
            // 密度
            public string strDensity;
            //优势菌
            public string strAdvantage;
            //感染类型
            public string strInfecttype;
            //诊断
            public string strDiagnose;
            //诊断时间
            public DateTime dtDiagnoseTime;

            /// <summary>
            /// Sets every text field to "" and dtDiagnoseTime to the local time at construction, so
            /// a record built here carries a time even before any diagnosis is stored in it.
            /// </summary>
            public DiagnosisInfo(int i)
            {
                iKeyID = 0;
                strColor = "";
                strCharacter = "";
                strCleaness = "";
                strBV = "";
                strAV = "";
                strDensity = "";
                strAdvantage = "";
                strInfecttype = "";
                strDiagnose = "";
                dtDiagnoseTime = DateTime.Now;
            }
        }

        /// <summary>
        /// 有形成分静态结构
        /// </summary>
        public struct DicTangibleGInfo
        {
            //序号
            public int iKeyID;
            //类型
            public int iItemType;
            //成分对应的档位
            public int iGrade;
            //检测项对应的阴性范围字典类型
            public string strHP;
            //检测项对应的阳性范围肯德字典类型
            public string strKen;
            //显示成分是否阳性
            public bool bIsPositive;
            //成分是否可以报错
            public bool bIsErr;
            //是否显示成分
            public bool bIsRefer;
            //单位特殊符号
            public string strSymbolUnit;
            //描述--中文
            public string strDescribe_cn;
            //描述--英文
            public string strDescribe_en;
            //检测名称
            public string strItemName;

            /// <summary>
            /// All twelve fields start empty or zero, with the three flags false; unlike
            /// DicDryGInfo, the key starts at 0. iGrade is an int while TangibleDetectInfo grades
            /// are ushort. A ushort compares against it through an implicit, lossless widening, but
            /// assigning an int grade back to a ushort field needs an explicit cast.
            /// </summary>
            public DicTangibleGInfo(int i)
            {
                iKeyID = 0;
                iItemType = 0;
                strHP = "";
                strKen = "";
                bIsPositive = false;
                bIsErr = false;
                bIsRefer = false;
                iGrade = 0;
                strSymbolUnit = "";
                strItemName = "";
                strDescribe_cn = "";
                strDescribe_en = "";
            }
        }

        /// <summary>
        /// 干化检测项参数结构
        /// </summary>
        public struct DicDryGInfo
        {
            //序号
            public int iKeyID;
            //结果描述对应的数据类型
            public int iItemType;
            // 生化项名称
            public string strItemName;
            //档位阈值
            public int iGrade;
            //荧光值寄存器 pH LE等
            public string strReflect;
            //值是否阳性阈值
            public bool bIsPositive;
            //值是否报错阈值
            public bool bIsErr;
            //值是否参考阈值
            public bool bIsRefer;
            //单位特殊符号
            public string strSymbolUnit;
            //传统单位符号
            public string strConventionalUnit;
            //描述--中文
            public string strDescribe_cn;
            //描述--英文
            public string strDescribe_en;

            /// <summary>
            /// Sets all twelve fields, with the key at -1 and the flags false. BvDetectInfo grades
            /// are short and widen to this int grade implicitly. Going the other way needs a cast
            /// that, unchecked, wraps values outside -32768 to 32767.
            /// </summary>
            public DicDryGInfo(int i)
            {
                iKeyID = -1;
                iItemType = 0;
                strReflect = "";
                bIsPositive = false;
                bIsErr = false;
                bIsRefer = false;
                iGrade = 0;
                strItemName = "";
                strSymbolUnit = "";
                strConventionalUnit = "";
                strDescribe_cn = "";
                strDescribe_en = "";
            }
        }


        /// <summary>
        /// 复合型诊断
        /// </summary>
        public struct DicBvDiagInfo
        {
            //序号
            public int iKeyId;
            //pH档位
            public List<string> lstPHs;
            //乳酸(LA)
            public List<string> lstLAs;
            //唾液酸苷酶/神经氨酸酶(SNA)
            public List<string> lstSNAs;
            //N-乙酰基-β-D-葡萄糖苷酶(NAG)
            public List<string> lstNAGs;
            //α-葡萄糖苷酶(GADP)
            public List<string> lstGADPs;
            //过氧化氢(H2O2)
            public List<string> lstH2O2s;
            //亮氨酸(LE)
            public List<string> lstLEs;
            //磷酸哌啶(PIP)
            public List<string> lstPIPs;
            //β-葡萄糖醛酸苷酶(GUS)
            public List<string> lstGUSs;
            //氧化酶(OX)
            public List<string> lstOXs;
            //诊断
            public string strDiagnose;

            /// <summary>
            /// Holds ten lists, one per dry-chemistry item as in BvDetectInfo but declared in a
            /// different order; all are created empty, and strDiagnose starts as "". Default
            /// construction leaves the lists null. Two copies of one DicBvDiagInfo modify the same
            /// lists.
            /// </summary>
            public DicBvDiagInfo(int i)
            {
                iKeyId = 0;
                strDiagnose = "";
                lstPHs = new List<string>();
                lstLAs = new List<string>();
                lstSNAs = new List<string>();
                lstNAGs = new List<string>();
                lstGADPs = new List<string>();
                lstH2O2s = new List<string>();
                lstLEs = new List<string>();
                lstPIPs = new List<string>();
                lstGUSs = new List<string>();
                lstOXs = new List<string>();
            }
        }

        /// <summary>
        /// 档位描述版本号结构
        /// </summary>
        public struct GradeVInfo
        {
            //序号
            public int iKeyId;
            //档位类型 1.健康门诊档位 2.临床门诊 3.BV妇科医院孕产妇 4.BV妇科医院门诊
            public string strGradeType;
            //版本号
            public string strVersions;
            //改动日期
            public DateTime modifyDate;

            /// <summary>
            /// Both text fields start as "" and modifyDate takes the local time at construction.
            /// strGradeType is a string, so comparing it with a numeric grade type needs a
            /// conversion.
            /// </summary>
            public GradeVInfo(int i)
            {
                iKeyId = 0;
                strGradeType = "";
                strVersions = "";
                modifyDate = DateTime.Now;
            }
        }

        /// <summary>
        /// 患者信息
        /// </summary>
        public struct PatientInfo
        {
            //序号
            public int id { get; set; }
            //患者姓名
            public string strName { get; set; }
            //年龄
            public byte iAge { get; set; }
            //性别
            public byte iSex { get; set; }
            //床号
            public short iBednum { get; set; }
            //病历号
            public short iClinicalnum { get; set; }
            //备注
            public string strRemark { get; set; }
            //样本ID
            public string strBarcode { get; set; }
            //血型
            public string strBlood { get; set; }
            //类别
            public string strCategory { get; set; }
            // 仪器来源explanat:从解析读取，imports：从第三方系统导入
            public string source { get; set; }
            //更新时间
            public DateTime dtModifydate { get; set; }

            /// <summary>
            /// Sets all twelve properties, with source "" and dtModifydate the local time at
            /// construction. Age and sex are bytes (0 to 255), and bed and clinical numbers are
            /// shorts. A bed or clinical number above 32767 cannot be stored, and an unchecked cast
            /// wraps a larger int, e.g. 40000 becomes -25536.
            /// </summary>
            public PatientInfo(int i)
            {
                id = 0;
                strName = "";
                iAge = 0;
                iSex = 0;
                iBednum = 0;
                iClinicalnum = 0;
                strRemark = "";
                strBarcode = "";
                strBlood = "";
                strCategory = "";
                dtModifydate = DateTime.Now;
                source = "";
            }
        }

        /// <summary>
        /// Has no constructor, so new QcRegisterInfo() gives a null strLot, zero ids and a
        /// dtEffectiveData of DateTime.MinValue. That date is earlier than any real date, so an
        /// expiry test against it sees the lot as expired.
        /// </summary>
        public struct QcRegisterInfo
        {
            //质控检测ID
            public int iKeyId;
            //质控批号
            public string strLot;
            //有效日期
            public DateTime dtEffectiveData;
            //BV阴性ID
            public int iNegativeFunctionalityId;
            //BV阳性ID
            public int iPositiveFunctionalityId;
            //有形成分低值ID
            public int iLowMorphologyId;
            //有形成分高值ID
            public int iHighMorphologyId;
        }

        /// <summary>
        /// Holds the limits for one control product: a min, target and max for each of the ten
        /// dry-chemistry items as ints, and for leukocytes as doubles. The struct itself does not
        /// compare or order these values, and it has no constructor, so strBarcode is null by
        /// default.
        /// </summary>
        public struct QcTargetValueInfo
        {
            //自增ID
            public int iKeyId;
            //质控产品级别 0：严格模式，1：宽松模式；
            public short iQcType;
            //产品的BatchNo（批次：用数字表示）
            public short iProductNum;
            //样品管条码
            public string strBarcode;
            //过氧化氢(H2O2)最小值
            public int iH2o2Min;
            //过氧化氢(H2O2)靶值
            public int iH2o2Target;
            //过氧化氢(H2O2)最大值
            public int iH2o2Max;
            //亮氨酸(LE)最小值
            public int iLeMin;
            //亮氨酸(LE)靶值
            public int iLeTarget;
            //亮氨酸(LE)最大值
            public int iLeMax;
            //α-葡萄糖苷酶(GADP)最小值
            public int iGadpMin;
            //α-葡萄糖苷酶(GADP)靶值
            public int iGadpTarget;
            //α-葡萄糖苷酶(GADP)最大值
            public int iGadpMax;
            //磷酸哌啶(PIP)最小值
            public int iPipMin;
            //磷酸哌啶(PIP)靶值
            public int iPipTarget;
            //磷酸哌啶(PIP)最大值
            public int iPipMax;
            //唾液酸苷酶/神经氨酸酶(SNA)最小值
            public int iSnaMin;
            //唾液酸苷酶/神经氨酸酶(SNA)靶值
            public int iSnaTarget;
            //唾液酸苷酶/神经氨酸酶(SNA)最大值
            public int iSnaMax;
            //N-乙酰基-β-D-葡萄糖苷酶(NAG)最小值
            public int iNagMin;
            //N-乙酰基-β-D-葡萄糖苷酶(NAG)靶值
            public int iNagTarget;
            //N-乙酰基-β-D-葡萄糖苷酶(NAG)最大值
            public int iNagMax;
            //β-葡萄糖醛酸苷酶(GUS)最小值
            public int iGusMin;
            //β-葡萄糖醛酸苷酶(GUS)靶值
            public int iGusTarget;
            //β-葡萄糖醛酸苷酶(GUS)最大值
            public int iGusMax;
            //pH(pH)最小值
            public int iPhMin;
            //pH(pH)靶值
            public int iPhTarget;
            //pH(pH)最大值
            public int iPhMax;
            //氧化酶(OX)最小值
            public int iOxMin;
            //氧化酶(OX)靶值
            public int iOxTarget;
            //氧化酶(OX)最大值
            public int iOxMax;
            //乳酸(LA)最小值
            public int iLaMin;
            //乳酸(LA)靶值
            public int iLaTarget;
            //乳酸(LA)最大值
            public int iLaMax;
            //有形成分最小值
            public double dLeukocyteMin;
            //有形成分靶值
            public double dLeukocyteTarget;
            //有形成分最大值
            public double dLeukocyteMax;
        }

        /// <summary>
        /// Gathers the four values that TangibleDetectInfo keeps in separate fields for each
        /// component. For example, lstLeukocyte, strLeukocyte_average, iLeukocyte_total and
        /// iLeukocyte_grade match lstData, straverage, itotal and iGrade in type. It has no
        /// constructor, so lstData is null until assigned.
        /// </summary>
        public struct TangibleDetectInfo_Sub
        {
            //数据
            public List<string> lstData;
            //平均值
            public string straverage;
            //总数
            public int itotal;
            //档位
            public ushort iGrade;
        }


    }
}
