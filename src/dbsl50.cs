/*
 * Stores and reads SL50 results through the Sl50dbtabs table classes and turns rows into DataSL50
 * structs. InitDB opens the SQLite database, and matchsl50.Init calls it before registering
 * DataSave as the save callback. DataSave writes one readings row first and then one sample row
 * holding the readings key, so a sample links to its readings through bvdetectioninfoid. The Get
 * methods map rows back into DataSL50.SampleInfo and DataSL50.BvDetectionInfo, and the Delete
 * methods pass key lists straight to the table classes.
 */
using System.Collections.Generic;
using Sl50dbtabs;
using xconfig;
using UDB;
using System;

using xlog;

namespace xdmgr
{
    public class dbSL50
    {
        #region SL50
        /// <summary>
        /// 初始化数据库
        /// </summary>
        public static void InitDB()
        {
            string connectInfo = sl50.GetDBConnect();
            string dbName = "ipu_sl50";
            UDBSqliteHelper db = Sl50dbtabs.MyFactory.CreateDB();
            // A null helper from the factory is only logged; Init is not called and callers are
            // not told.
            if(db == null)
            {
                log4.LogError("初始化数据库失败. 连接信息：" + connectInfo + "数据库名：" + dbName);
                return;
            }
            try
            {
                db.Init(connectInfo, dbName);
                log4.LogInfo("数据库连接成功. 连接信息：" + connectInfo + "数据库名：" + dbName);
            }
            catch (Exception e)
            {
                // Init failures are logged with the connection details and not rethrown.
                log4.LogError("数据库连接失败:" + e.ToString() + "连接信息：" + connectInfo + "数据库名：" + dbName, e);
            }
        }
        /// <summary>
        /// 插入数据库
        /// </summary>
        /// <param name="results">尿检数据</param>
        /// <returns></returns>
        public static int DataSave(DataUrine.SampleResult results)
        {
            //插入尿检结果表
            int ret = 0;
            // DataSave returns the result of the sample insert; the readings insert result is used
            // only as the link key.
            Bvdetectioninfo BvdetectioninfoData = new Bvdetectioninfo();
            BvdetectioninfoOP BvdetectioninfoOpData = new BvdetectioninfoOP();
            int BvdetectioninfoKey = 0;
            // The readings row is inserted only when the frame had items; otherwise
            // BvdetectioninfoKey stays 0 and the sample row is saved with bvdetectioninfoid 0.
            if (results.itemResults != null && results.itemResults.Count > 0)
            {
                foreach (var item in results.itemResults)
                {
                    // The names of the positive items are stored comma-separated, e.g. "LE,SNA".
                    if (item.isPositive == 1)
                    {
                        BvdetectioninfoData.positiveitem += (BvdetectioninfoData.positiveitem == "" ? "" : ",") + item.name;
                    }
                    // Names are compared case-insensitively against the ten known items; a later
                    // item with the same name overwrites an earlier one, and unknown names only
                    // count toward positiveitem.
                    if (item.name.ToLower() == "ph")
                    {
                        BvdetectioninfoData.ph = item.results;
                    }
                    else if (item.name.ToLower() == "le")
                    {
                        BvdetectioninfoData.le = item.results;
                    }
                    else if (item.name.ToLower() == "h2o2")
                    {
                        BvdetectioninfoData.h2o2 = item.results;
                    }
                    else if (item.name.ToLower() == "la")
                    {
                        BvdetectioninfoData.la = item.results;
                    }
                    else if (item.name.ToLower() == "nag")
                    {
                        BvdetectioninfoData.nag = item.results;
                    }
                    else if (item.name.ToLower() == "ox")
                    {
                        BvdetectioninfoData.ox = item.results;
                    }
                    else if (item.name.ToLower() == "sna")
                    {
                        BvdetectioninfoData.sna = item.results;
                    }
                    else if (item.name.ToLower() == "gus")
                    {
                        BvdetectioninfoData.gus = item.results;
                    }
                    else if (item.name.ToLower() == "gadp")
                    {
                        BvdetectioninfoData.gadp = item.results;
                    }
                    else if (item.name.ToLower() == "pip")
                    {
                        BvdetectioninfoData.pip = item.results;
                    }
                }
                // Insert's return value is taken as the new row's key and stored in the sample row
                // below.
                BvdetectioninfoKey = BvdetectioninfoOpData.Insert(BvdetectioninfoData);
            }
            //样本数据保存
            string strDetectTime = Convert.ToDateTime(results.Date + " " + results.Time).ToString("yyyy-MM-dd HH:mm:ss");
            Sampleinfo sampleData = new Sampleinfo();
            SampleinfoOP sampleOpData = new SampleinfoOP();

            sampleData.detecttime = strDetectTime;
            // Only detection time, sample number and readings key are set; the other sample
            // columns keep Sampleinfo's defaults.
            sampleData.sampleid = results.No;
            sampleData.bvdetectioninfoid = BvdetectioninfoKey;              
            ret = sampleOpData.Insert(sampleData);
            return ret;
        }
        /// <summary>
        /// 获取某个索引的样本信息
        /// </summary>
        /// <param name="sampleDbKey"></param>
        /// <returns></returns>
        public static DataSL50.SampleInfo GetSample(int sampleDbKey)
        {
            // On a miss the caller gets iSampleDbKey 0 with the empty strings set by the
            // SampleInfo(0) constructor.
            DataSL50.SampleInfo sample = new DataSL50.SampleInfo(0);
            sample.iSampleDbKey = 0;
            Sampleinfo data = new Sampleinfo();
            SampleinfoOP OpData = new SampleinfoOP();
            data = OpData.ByIdentification(sampleDbKey);
            if (data != null)
            {
                sample = ToDataStruct(data);
            }
            return sample;
        }

        /// <summary>
        /// 从数据库中取样本列表
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public static List<DataSL50.SampleInfo> GetSamples(DateTime start, DateTime end)
        {
            // Stays null, not an empty list, when the query returns null, so callers must check
            // for null.
            List<DataSL50.SampleInfo> samples = null; 
            SampleinfoOP OpData = new SampleinfoOP();
            var sampleData = OpData.ByMultipleConditions(start, end);
            if (sampleData != null)
            {
                samples = new List<DataSL50.SampleInfo>();
                foreach (var item in sampleData)
                {
                    samples.Add(ToDataStruct(item));
                }
            }           
            return samples;
        }
        /// <summary>
        /// 转换为数据结构
        /// </summary>
        /// <param name="sam">样本信息</param>
        /// <returns></returns>
        private static DataSL50.SampleInfo ToDataStruct(Sampleinfo sam)
        {
            // Copies each Sampleinfo column to the matching SampleInfo field; a field added to the
            // struct needs its own line here to be filled.
            DataSL50.SampleInfo sample = new DataSL50.SampleInfo(0);
            sample.iSampleDbKey = sam.id;
            sample.strSampleId = sam.sampleid;//样本号
            sample.strBarcode = sam.barcode;//条码
            sample.strDetectTime = sam.detecttime;//检测时间         
            sample.strName = sam.name;//姓名
            sample.iGender = sam.gender;//性别：1-男，2-女
            sample.dAge = sam.age;//年龄 
            sample.iAgeUnitType = sam.ageunittype;//年龄单位类型：1-月，2-年
            sample.strDetectDoctor = sam.detectdoctor;//检测医生
            sample.strAuditDoctor = sam.auditdoctor;//审核医生 
            sample.strDepartment = sam.department;//科室 
            sample.strCategory = sam.category;//类型
            sample.iAuditState = sam.auditstate;//审核状态（0-未审核,1-已审核)
            sample.strClinicalDiagnosis = sam.clinicaldiagnosis;//临床诊断
            sample.iBvDetectionInfoId = sam.bvdetectioninfoid;//被检测信息ID
            return sample;
        }
        /// <summary>
        /// 删除样本
        /// </summary>
        /// <param name="ids">样本数据库主键列表</param>
        /// <returns></returns>
        public static int DeleteSample(List<int> ids)
        {
            // Returns whatever SampleinfoOP.Delete reports for the given primary keys.
            SampleinfoOP OpData = new SampleinfoOP();
            OpData.ByIdentification(0);
            return OpData.Delete(ids);
        }
        /// <summary>
        /// 按ID获取尿检数据
        /// </summary>
        /// <returns></returns>
        public static DataSL50.BvDetectionInfo GetBvData(int dbkey)
        {
            // On a miss iId is 0 and every value is "" from the BvDetectionInfo(0) constructor.
            DataSL50.BvDetectionInfo info = new DataSL50.BvDetectionInfo(0);
            Bvdetectioninfo data = new Bvdetectioninfo();
            BvdetectioninfoOP OpData = new BvdetectioninfoOP();
            data = OpData.ByIdentification(dbkey);
            if (data != null)
            {
                info.iId = data.id;
                info.strPh = data.ph;
                info.strLe = data.le;
                info.strH2o2 = data.h2o2;
                info.strLa = data.la;
                info.strNag = data.nag;
                info.strOx = data.ox;
                info.strSna = data.sna;
                info.strGus = data.gus;
                info.strGadp = data.gadp;
                info.strPip = data.pip;
                info.strPositiveItem = data.positiveitem;
            }
            return info;
        }
        /// <summary>
        /// 按样本号获取尿检数据
        /// </summary>
        /// <returns></returns>
        public static List<DataSL50.BvDetectionInfo> GetBvDataList(List<int> ids)
        {
            // Null when ByIdList returns null; otherwise one entry per returned row, in the order
            // ByIdList gives them, with all twelve fields assigned from the row.
            List<DataSL50.BvDetectionInfo> bvLst = null;
            BvdetectioninfoOP OpData = new BvdetectioninfoOP();
            List<Bvdetectioninfo> data = OpData.ByIdList(ids);
            if (data != null)
            {
                bvLst = new List<DataSL50.BvDetectionInfo>();
                foreach (Bvdetectioninfo item in data)
                {
                    DataSL50.BvDetectionInfo info = new DataSL50.BvDetectionInfo();
                    info.iId = item.id;
                    info.strPh = item.ph;
                    info.strLe = item.le;
                    info.strH2o2 = item.h2o2;
                    info.strLa = item.la;
                    info.strNag = item.nag;
                    info.strOx = item.ox;
                    info.strSna = item.sna;
                    info.strGus = item.gus;
                    info.strGadp = item.gadp;
                    info.strPip = item.pip;
                    info.strPositiveItem = item.positiveitem;
                    bvLst.Add(info);
                }
            }
            return bvLst;
        }

        /// <summary>
        /// 按样本号删除尿检数据
        /// </summary>
        /// <returns></returns>
        public static int DeleteBv(List<int> ids)
        {
            // Returns whatever BvdetectioninfoOP.Delete reports for the given keys.
            BvdetectioninfoOP OpData = new BvdetectioninfoOP();
            OpData.ByIdentification(0);
            return OpData.Delete(ids);
        }
        #endregion
    }
}
