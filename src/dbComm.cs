/*
 * Converts between database row classes and the DataComm structs for test items, reference ranges
 * and animal types. Every method is static and creates a fresh table helper per call: ItemInfoOP
 * in the mysql branches, IteminfoOP in the sqlite ones, plus ReferenceinfoOP and AnimaltypeinfoOP.
 * Only GetItemInfos and GetStripTypeList branch on matchcommon.mDbType, so matchcommon must be
 * constructed first, as Init.InitCommon does. The other methods use one fixed helper whatever that
 * type is. Read methods report no data with either an empty collection or null, which differs per
 * method.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using xlog;
using xjson;
using xipucomm;
using xconfig;

using Publicdbtabs;
using Sqlitepublicdbtabs;

using xdmgr;

namespace xdmgr
{
    public class dbComm
    {
        /// <summary>
        /// 获取项目列表信息
        /// </summary>
        /// <param name="strStripType"></param>
        /// <returns></returns>
        static public List<DataComm.ItemInfo> GetItemInfos(string strStripType)
        {
            List<DataComm.ItemInfo> itemInfos = new List<DataComm.ItemInfo>();
            // Only the mysql store is read here; with mDbType "sqlite" or any other value the
            // method returns the empty list created above, never null.
            if (matchcommon.mDbType == "mysql")
            {
                ItemInfoOP op = new ItemInfoOP();
                List<ItemInfo> db_itemInfos = op.QueryDefaultByStripType(strStripType);
                // A null result from the helper is treated the same as no rows.
                if (db_itemInfos != null)
                {
                    for (int i = 0; i < db_itemInfos.Count; i++)
                    {
                        // Built through ItemInfo(0) and then overwritten by the initializer, which
                        // sets all thirteen fields from the row, so none of the constructor
                        // defaults survive.
                        DataComm.ItemInfo itemInfo = new DataComm.ItemInfo(0)
                        {
                            iKeyId = db_itemInfos[i].id,
                            strStriptype = db_itemInfos[i].striptype,
                            iSortnum = db_itemInfos[i].sortnum,
                            iDefaultnum = db_itemInfos[i].defaultnum,
                            iItemtype = db_itemInfos[i].itemtype,
                            iParentitemtype = db_itemInfos[i].parentitemtype,
                            iLevel = db_itemInfos[i].level,
                            strItemname = db_itemInfos[i].itemname,
                            strChinesename = db_itemInfos[i].chinesename,
                            strEnglishname = db_itemInfos[i].englishname,
                            strSimplename_cn = db_itemInfos[i].simplename_cn,
                            strSimplename_en = db_itemInfos[i].simplename_en,
                            iIsshow = db_itemInfos[i].isshow
                        };
                        itemInfos.Add(itemInfo);
                    }
                }
            }

            return itemInfos;
        }

        /// <summary>
        /// 获取项目列表信息
        /// </summary>
        /// <param name="strStripType"></param>
        /// <param name="strLevel"></param>
        /// <returns></returns>
        static public List<DataComm.ItemInfo> GetItemInfos(string strStripType, string strLevel)
        {
            // Same mapping as the one-argument overload but with a sqlite branch as well; any
            // other mDbType yields an empty list.
            List<DataComm.ItemInfo> itemInfos = new List<DataComm.ItemInfo>();

            if (matchcommon.mDbType == "mysql")
            {
                ItemInfoOP op = new ItemInfoOP();
                // strLevel is passed through as text; how it is matched against the level column
                // is left to QueryByStripType.
                List<ItemInfo> db_itemInfos = op.QueryByStripType(strStripType, strLevel);
                if (db_itemInfos != null)
                {
                    for (int i = 0; i < db_itemInfos.Count; i++)
                    {
                        DataComm.ItemInfo itemInfo = new DataComm.ItemInfo(0)
                        {
                            iKeyId = db_itemInfos[i].id,
                            strStriptype = db_itemInfos[i].striptype,
                            iSortnum = db_itemInfos[i].sortnum,
                            iDefaultnum = db_itemInfos[i].defaultnum,
                            iItemtype = db_itemInfos[i].itemtype,
                            iParentitemtype = db_itemInfos[i].parentitemtype,
                            iLevel = db_itemInfos[i].level,
                            strItemname = db_itemInfos[i].itemname,
                            strChinesename = db_itemInfos[i].chinesename,
                            strEnglishname = db_itemInfos[i].englishname,
                            strSimplename_cn = db_itemInfos[i].simplename_cn,
                            strSimplename_en = db_itemInfos[i].simplename_en,
                            iIsshow = db_itemInfos[i].isshow
                        };
                        itemInfos.Add(itemInfo);
                    }
                }
            }
            else if (matchcommon.mDbType == "sqlite")
            {
                // The sqlite helper and row classes differ from the mysql ones only in letter case
                // (IteminfoOP and Iteminfo against ItemInfoOP and ItemInfo), so the two branches
                // are easy to mix up when editing.
                IteminfoOP op = new IteminfoOP();
                List<Iteminfo> db_itemInfos = op.QueryByStripType(strStripType, strLevel);
                if (db_itemInfos != null)
                {
                    for (int i = 0; i < db_itemInfos.Count; i++)
                    {
                        DataComm.ItemInfo itemInfo = new DataComm.ItemInfo(0)
                        {
                            iKeyId = db_itemInfos[i].id,
                            strStriptype = db_itemInfos[i].striptype,
                            iSortnum = db_itemInfos[i].sortnum,
                            iDefaultnum = db_itemInfos[i].defaultnum,
                            iItemtype = db_itemInfos[i].itemtype,
                            iParentitemtype = db_itemInfos[i].parentitemtype,
                            iLevel = db_itemInfos[i].level,
                            strItemname = db_itemInfos[i].itemname,
                            strChinesename = db_itemInfos[i].chinesename,
                            strEnglishname = db_itemInfos[i].englishname,
                            strSimplename_cn = db_itemInfos[i].simplename_cn,
                            strSimplename_en = db_itemInfos[i].simplename_en,
                            iIsshow = db_itemInfos[i].isshow
                        };
                        itemInfos.Add(itemInfo);
                    }
                }
            }

            return itemInfos;
        }

        /// <summary>
        /// 根据试纸类型，项目类型和级别获取数据
        /// </summary>
        /// <param name="strStripType"></param>
        /// <param name="itemType"></param>
        /// <param name="strLevel"></param>
        /// <returns></returns>
        static public DataComm.ItemInfo GetItemInfo(string strStripType, int itemType, string strLevel
        )
        {
            // Starts from ItemInfo(0), so when no row matches the caller gets iKeyId -1 and empty
            // strings, which SaveItemInfo would treat as a new item.
            DataComm.ItemInfo info = new DataComm.ItemInfo(0);
            // Uses the mysql-branch helper regardless of matchcommon.mDbType.
            ItemInfoOP op = new ItemInfoOP();
            // Returns a single row rather than a list; which row is chosen when several match is
            // decided inside QueryByStripType.
            ItemInfo db_info = op.QueryByStripType(strStripType, itemType, strLevel);
            if (db_info != null)
            {
                info.iKeyId = db_info.id;
                info.strStriptype = db_info.striptype;
                info.iSortnum = db_info.sortnum;
                info.iDefaultnum = db_info.defaultnum;
                info.iItemtype = db_info.itemtype;
                info.iParentitemtype = db_info.parentitemtype;
                info.iLevel = db_info.level;
                info.strItemname = db_info.itemname;
                info.strChinesename = db_info.chinesename;
                info.strEnglishname = db_info.englishname;
                info.strSimplename_cn = db_info.simplename_cn;
                info.strSimplename_en = db_info.simplename_en;
                info.iIsshow = db_info.isshow;
            }

            return info;
        }

        /// <summary>
        /// 保存项目
        /// </summary>
        /// <param name="strStripType"></param>
        /// <param name="items"></param>
        /// <returns></returns>
        static public bool SaveItemInfo(string strStripType, List<DataComm.ItemInfo> items)
        {
            // Any exception from the helper is caught below and reported as false; nothing in this
            // method undoes writes already made for earlier items in the list.
            try
            {
                ItemInfoOP op = new ItemInfoOP();
                op.ByIdentification(0);
                // A null items list throws here, and the catch below turns that into a logged
                // false.
                for (int i = 0; i < items.Count; i++)
                {
                    //因为上层已经处理过，所以此处必须包含所以字段
                    ItemInfo info = new ItemInfo
                    {
                        id = items[i].iKeyId,
                        striptype = items[i].strStriptype,
                        sortnum = items[i].iSortnum,
                        defaultnum = items[i].iDefaultnum,
                        itemtype = items[i].iItemtype,
                        parentitemtype = items[i].iParentitemtype,
                        level=items[i].iLevel,
                        itemname = items[i].strItemname,
                        chinesename = items[i].strChinesename,
                        englishname = items[i].strEnglishname,
                        simplename_cn = items[i].strSimplename_cn,
                        simplename_en = items[i].strSimplename_en,
                        isshow = items[i].iIsshow
                    };
                    // Keys above 0 update the existing row, while 0 and the -1 from ItemInfo(0)
                    // both insert. Example: items with keys 7 and -1 give one Update(7, ...) and
                    // one Insert.
                    if (items[i].iKeyId > 0)
                    {
                        op.Update(items[i].iKeyId, info);
                    }
                    else
                    {
                        op.Insert(info);
                    }
                }
                // Reached once every item has gone through Update or Insert without an exception.
                return true;
            }
            catch (Exception ex)
            {
                // Only the exception message goes into the text, and null is passed as the
                // exception argument.
                log4.LogError("保存项目失败。" + ex.Message, null);
                return false;
            }
        }

        /// <summary>
        /// 删除项目
        /// </summary>
        /// <param name="keyID"></param>
        /// <returns></returns>
        static public bool DeleteItemInfo(int keyID)
        {
            // Returns true unconditionally; unlike SaveItemInfo, any exception from the helper
            // propagates to the caller.
            ItemInfoOP op = new ItemInfoOP();
            op.ByIdentification(0);
            op.Delete(keyID);
            return true;
        }

        /// <summary>
        /// 根据试纸类型和数据类型获取数据
        /// </summary>
        /// <param name="strStripType"></param>
        /// <param name="iItemType"></param>
        /// <returns></returns>
        static public DataComm.ItemInfo GetItemInfo(string strStripType, int iItemType
        )
        {
            // Built with new ItemInfo() rather than ItemInfo(0), so a miss shows here as iKeyId 0,
            // level 0 and null strings, not -1 and empty strings as in the three-argument
            // overload.
            DataComm.ItemInfo info = new DataComm.ItemInfo();
            ItemInfoOP op = new ItemInfoOP();
            // Uses the mysql-branch helper whatever mDbType is.
            ItemInfo db_info = op.QueryLevel1ByStripTypeItemType(strStripType, iItemType);
            if (db_info != null)
            {
                info.iKeyId = db_info.id;
                info.strStriptype = db_info.striptype;
                info.iSortnum = db_info.sortnum;
                info.iDefaultnum = db_info.defaultnum;
                info.iItemtype = db_info.itemtype;
                info.iParentitemtype = db_info.parentitemtype;
                info.iLevel = db_info.level;
                info.strItemname = db_info.itemname;
                info.strChinesename = db_info.chinesename;
                info.strEnglishname = db_info.englishname;
                info.strSimplename_cn = db_info.simplename_cn;
                info.strSimplename_en = db_info.simplename_en;
                info.iIsshow = db_info.isshow;
            }

            return info;
        }

        /// <summary>
        /// 获取所有试纸类型
        /// </summary>
        /// <returns></returns>
        static public List<String> GetStripTypeList()
        {
            // Stays null when mDbType is neither mysql nor sqlite or when GetAll returns null, so
            // callers must null-check it; an empty table gives an empty list.
            List<String> stripTypes = null;
            if (matchcommon.mDbType == "mysql")
            {
                ItemInfoOP itemInfoOp = new ItemInfoOP();
                // All rows are fetched and reduced in memory. The Where below keeps a row only if
                // it is the first with its striptype, which preserves first-seen order. Example:
                // striptypes A, B, A, C at indexes 0 to 3; FindIndex returns 0 for the second A,
                // not 2, so the result is A, B, C. Each row rescans the list, so the cost grows
                // with the square of the row count.
                List<ItemInfo> db_itemInfos = itemInfoOp.GetAll();
                if (db_itemInfos != null)
                {
                    //去掉重复键
                    db_itemInfos = db_itemInfos.Where((item, index) => db_itemInfos.FindIndex(it => it.striptype == item.striptype) == index).ToList();
                    stripTypes = new List<string>();
                    foreach (ItemInfo info in db_itemInfos)
                    {
                        stripTypes.Add(info.striptype);
                    }
                }
            }
            else if (matchcommon.mDbType == "sqlite")
            {
                IteminfoOP itemInfoOp = new IteminfoOP();
                // Same first-occurrence dedupe as the mysql branch, applied to the sqlite rows.
                List<Iteminfo> db_iteminfos = itemInfoOp.GetAll();
                if (db_iteminfos != null)
                {
                    //去掉重复键
                    db_iteminfos = db_iteminfos.Where((item, index) => db_iteminfos.FindIndex(it => it.striptype == item.striptype) == index).ToList();
                    stripTypes = new List<string>();
                    foreach (Iteminfo info in db_iteminfos)
                    {
                        stripTypes.Add(info.striptype);
                    }
                }
            }

            return stripTypes;
        }

        /// <summary>
        /// 获取尿液干化学仪器项目
        /// </summary>
        /// <returns></returns>
        static public List<DataComm.ItemInfo> GetUrineItems()
        {
            // Returns null when the query returns null and an empty list when no rows match,
            // unlike GetItemInfos, which never returns null.
            List<DataComm.ItemInfo> itemInfos = null;
            IteminfoOP op = new IteminfoOP();
            // Always reads through the sqlite helper with the fixed strip type "Urine_Chemical",
            // independent of mDbType.
            List<Iteminfo> db_listInfo = op.QueryByStripType("Urine_Chemical");

            if (db_listInfo != null)
            {
                itemInfos = new List<DataComm.ItemInfo>();
                for (int i = 0; i < db_listInfo.Count; i++)
                {
                    DataComm.ItemInfo itemInfo = new DataComm.ItemInfo(0)
                    {
                        iKeyId = db_listInfo[i].id,
                        strStriptype = db_listInfo[i].striptype,
                        iSortnum = db_listInfo[i].sortnum,
                        iDefaultnum = db_listInfo[i].defaultnum,
                        iItemtype = db_listInfo[i].itemtype,
                        iParentitemtype = db_listInfo[i].parentitemtype,
                        iLevel = db_listInfo[i].level,
                        strItemname = db_listInfo[i].itemname,
                        strChinesename = db_listInfo[i].chinesename,
                        strEnglishname = db_listInfo[i].englishname,
                        strSimplename_cn = db_listInfo[i].simplename_cn,
                        strSimplename_en = db_listInfo[i].simplename_en,
                        iIsshow = db_listInfo[i].isshow
                    };
                    itemInfos.Add(itemInfo);
                }
            }

            return itemInfos;
        }

        /// <summary>
        /// 获取尿液干化学仪器项目- 字典类型
        /// </summary>
        /// <returns></returns>
        static public Dictionary<xconfig.urinevet.Urine_DryChemicalType, DataComm.ItemInfo> GetUrineItemsDic()
        {
            // Same query as GetUrineItems, but each row is keyed by the Urine_DryChemicalType
            // whose configured name matches the row's itemname; rows with no matching name are
            // dropped.
            Dictionary<xconfig.urinevet.Urine_DryChemicalType, DataComm.ItemInfo> itemInfos = null;
            IteminfoOP op = new IteminfoOP();
            List<Iteminfo> db_listInfo = op.QueryByStripType("Urine_Chemical");

            if (db_listInfo != null)
            {
                itemInfos = new Dictionary<xconfig.urinevet.Urine_DryChemicalType, DataComm.ItemInfo>();
                for (int i = 0; i < db_listInfo.Count; i++)
                {
                    DataComm.ItemInfo itemInfo = new DataComm.ItemInfo(0)
                    {
                        iKeyId = db_listInfo[i].id,
                        strStriptype = db_listInfo[i].striptype,
                        iSortnum = db_listInfo[i].sortnum,
                        iDefaultnum = db_listInfo[i].defaultnum,
                        iItemtype = db_listInfo[i].itemtype,
                        iParentitemtype = db_listInfo[i].parentitemtype,
                        iLevel = db_listInfo[i].level,
                        strItemname = db_listInfo[i].itemname,
                        strChinesename = db_listInfo[i].chinesename,
                        strEnglishname = db_listInfo[i].englishname,
                        strSimplename_cn = db_listInfo[i].simplename_cn,
                        strSimplename_en = db_listInfo[i].simplename_en,
                        iIsshow = db_listInfo[i].isshow
                    };
                    // The flag is needed because FirstOrDefault over key-value pairs returns a
                    // default pair when nothing matches, and that pair's key is the enum's zero
                    // value, which looks like a real entry. The predicate sets the flag only on
                    // the match it returns.
                    bool isFound = false;
                    var nameEntry = xconfig.urinevet.Urine_DryChemicalItemName.FirstOrDefault(entry =>
                         {
                             // Both sides are lowercased, so "PRO" and "pro" match; a null
                             // itemname or configured name throws here.
                             if (entry.Value.ToLower() == db_listInfo[i].itemname.ToLower())
                                 return isFound = true;
                             else
                                 return false;
                         });
                    // The indexer assigns instead of calling Add, so when two rows map to the same
                    // type the later row wins without an exception.
                    if (isFound)
                        itemInfos[nameEntry.Key] = itemInfo;
                }
            }

            return itemInfos;
        }

        /// <summary>
        /// 根据动物项目和类型主键查找干化学参考值
        /// </summary>
        /// <param name="animalTypeId"></param>
        /// <param name="itemInfoIds"></param>
        /// <returns></returns>
        static public List<DataComm.ReferenceInfo> GetReferenceInfos(int animalTypeId,List<int> itemInfoIds)
        {
            // Null when the helper returns null; otherwise one ReferenceInfo per row, in the order
            // the helper returns them.
            List<DataComm.ReferenceInfo> infos = null;
            ReferenceinfoOP op = new ReferenceinfoOP();
            List<Referenceinfo> db_infos = op.ByAnimalIdAndItemIds(animalTypeId, itemInfoIds);
            if (db_infos != null)
            {
                infos = new List<DataComm.ReferenceInfo>();
                foreach (Sqlitepublicdbtabs.Referenceinfo item in db_infos)
                {
                    //尽量保持和数据库相同，子项目的列名与子项目相同，同一个使用相同的字段方便比较
                    infos.Add(new DataComm.ReferenceInfo
                    {
                        iKeyId = item.id,
                        iItemInfoId = item.iteminfoid,
                        iAnimalTypeId = item.animaltypeid,
                        strReferenceRange=item.referencerange
                    });
                }
            }

            return infos;
        }

        /// <summary>
        /// 根据动物类型主键查找干化学参考值
        /// </summary>
        /// <param name="animalTypeId"></param>
        /// <returns></returns>
        static public List<DataComm.ReferenceInfo> GetReferenceInfos(int animalTypeId)
        {
            // Same mapping as the overload above, over every reference row of one animal type.
            List<DataComm.ReferenceInfo> infos = null;
            ReferenceinfoOP op = new ReferenceinfoOP();
            List<Referenceinfo> db_infos = op.ByAnimalTypeId(animalTypeId);
            if (db_infos != null)
            {
                infos = new List<DataComm.ReferenceInfo>();
                foreach (Sqlitepublicdbtabs.Referenceinfo item in db_infos)
                {
                    //尽量保持和数据库相同，子项目的列名与子项目相同，同一个使用相同的字段方便比较
                    infos.Add(new DataComm.ReferenceInfo
                    {
                        iKeyId = item.id,
                        iItemInfoId = item.iteminfoid,
                        iAnimalTypeId = item.animaltypeid,
                        strReferenceRange = item.referencerange
                    });
                }
            }

            return infos;
        }

        /// <summary>
        /// 添加干化学参考值
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        static public int InsterReferenceInfo(DataComm.ReferenceInfo info)
        {
            // The id is left unset for the store to assign; the result is whatever Insert returns.
            int result = 0;
            ReferenceinfoOP op = new ReferenceinfoOP();
            Referenceinfo db_info = new Referenceinfo();
            db_info.iteminfoid = info.iItemInfoId;
            db_info.animaltypeid = info.iAnimalTypeId;
            // A null range is stored as an empty string.
            db_info.referencerange = info.strReferenceRange == null ? "" : info.strReferenceRange;
            result = op.Insert(db_info);
            return result;
        }

        /// <summary>
        /// 更新干化学参考值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="reference"></param>
        /// <returns></returns>
        static public int UpdateReferenceInfo(int key, string reference)
        {
            // -1 means no row exists for key. The existing row is fetched first, so its item and
            // animal ids are written back unchanged and only the range is replaced.
            int result = -1;
            ReferenceinfoOP op = new ReferenceinfoOP();
            Referenceinfo db_info = op.ByIdentification(key);
            if (db_info != null)
            {
                db_info.referencerange = reference == null ? "" : reference;
                result = op.Update(key, db_info);
            }
            return result;
        }

        /// <summary>
        /// 根据动物类型主键删除参考值
        /// </summary>
        /// <param name="animalTypeKey"></param>
        /// <returns></returns>
        static public int DeleteReference(int animalTypeKey)
        {
            // -1 only when the lookup returns null; an empty list still goes on to
            // DeleteByAnimalTypeId, whose result is returned.
            int result = -1;
            ReferenceinfoOP op = new ReferenceinfoOP();
            List<Referenceinfo> db_infos = op.ByAnimalTypeId(animalTypeKey);
            if (db_infos!=null)
            {
                result = op.DeleteByAnimalTypeId(animalTypeKey);
            }
            return result;
        }

        /// <summary>
        /// 添加动物类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        static public int InsterAnimalType(string type)
        {
            // Only the animaltype column is set; animaltype_cn, _en and _ru keep the row class
            // defaults.
            int result = 0;
            AnimaltypeinfoOP op = new AnimaltypeinfoOP();
            Animaltypeinfo db_info = new Animaltypeinfo
            {
                animaltype = type
            };
            result = op.Insert(db_info);
            return result;
        }
        
        /// <summary>
        /// 更新动物类型
        /// </summary>
        /// <param name="key"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        static public int UpdateAnimalType(int key,string type)
        {
            // Fetches the row, replaces animaltype and writes it back under its own id, so the
            // localized name columns keep their stored values; if ByIdentification returns null,
            // the assignment below throws NullReferenceException.
            AnimaltypeinfoOP animaltypeinfoOP = new AnimaltypeinfoOP();
            Animaltypeinfo info = animaltypeinfoOP.ByIdentification(key);
            info.animaltype = type;
            return animaltypeinfoOP.Update(info.id,info);
        }

        /// <summary>
        /// 删除动物类型
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        static public int DeleteAnimalype(int key)
        {
            // -1 when no row has this key; reference rows for the animal type are not removed
            // here, since DeleteReference handles those.
            int result = -1;
            AnimaltypeinfoOP op = new AnimaltypeinfoOP();
            Animaltypeinfo info = op.ByIdentification(key);
            if (info!=null)
            {
               result = op.Delete(key);
            }
            return result;
        }

        /// <summary>
        /// 获取所有类型
        /// </summary>
        /// <returns></returns>
        static public List<DataComm.AnimalTypeInfo> GetAnimalTypeList()
        {
            // Null when GetAll returns null; otherwise one entry per animal type row, including
            // the three localized names.
            List<DataComm.AnimalTypeInfo> infos = null;
            AnimaltypeinfoOP op =new AnimaltypeinfoOP();
            List<Animaltypeinfo> db_infos = op.GetAll();
            if (db_infos!=null)
            {
                infos = new List<DataComm.AnimalTypeInfo>();
                foreach (var item in db_infos)
                {
                    infos.Add(new DataComm.AnimalTypeInfo
                    {
                        iKeyId = item.id,
                        strAnimalType = item.animaltype,
                        strAnimalType_cn=item.animaltype_cn,
                        strAnimalType_en=item.animaltype_en,
                        strAnimalType_ru=item.animaltype_ru
                    });
                }
            }
            return infos;
        }
    }
}
