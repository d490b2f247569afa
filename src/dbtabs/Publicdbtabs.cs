/*
 * Maps rows of the public item and patient tables to plain field classes and wraps their lookups.
 * Both OP classes derive from UDB.UDBTable with the key "ipu_public". Each lookup builds a WHERE
 * fragment with numbered @p placeholders plus the matching values, then hands them to Select for a
 * list or SelectOne for one record. When a level list arrives as a string, the fixed values go
 * into args first, matching @p0 and @p1, before InList sees the list.
 */
using System;
using System.Collections.Generic;

namespace Publicdbtabs
{
    public class MyFactory
    {
        /// <summary>
        /// Each call returns a new UDB.UDBHelper.
        /// </summary>
        public static UDB.UDBHelper CreateDB()
        {
            return new UDB.UDBHelper();
        }
    }

    /// <summary>
    /// One item row; the field names match the columns the queries below filter and sort on:
    /// striptype, itemtype, level, defaultnum and sortnum.
    /// </summary>
    public class ItemInfo
    {
        public int id;
        public string chinesename = "";
        public int defaultnum;
        public string englishname = "";
        public int isshow;
        public string itemname = "";
        public int itemtype;
        public int level;
        public int parentitemtype;
        public string simplename_cn = "";
        public string simplename_en = "";
        public int sortnum;
        public string striptype = "";
    }

    public class ItemInfoOP : UDB.UDBTable<ItemInfo>
    {
        public ItemInfoOP() : base("ipu_public") { }

        public ItemInfo QueryByStripType(string s, int t, string l)
        {
            var args = new List<object> { s, t };
            return SelectOne("striptype = @p0 AND itemtype = @p1 AND level IN (" + InList(l, args) + ")", args.ToArray());
        }

        /// <summary>
        /// Same strip and level filter without the item type, returning every match sorted by
        /// sortnum, with id breaking ties.
        /// </summary>
        public List<ItemInfo> QueryByStripType(string s, string l)
        {
            var args = new List<object> { s };
            return Select("striptype = @p0 AND level IN (" + InList(l, args) + ") ORDER BY sortnum, id", args.ToArray());
        }

        public List<ItemInfo> QueryDefaultByStripType(string s)
        {
            // The <> 0 test lets any non-zero defaultnum through, negative values included.
            return Select("striptype = @p0 AND defaultnum <> 0 ORDER BY sortnum, id", s);
        }

        public ItemInfo QueryLevel1ByStripTypeItemType(string s, int t)
        {
            // The level is fixed at 1 here instead of coming from a list.
            return SelectOne("striptype = @p0 AND itemtype = @p1 AND level = 1", s, t);
        }
    }

    public class PatientInfo
    {
        public int id;
        public byte age;
        public string barcode = "";
        public short bednum;
        public string blood = "";
        public string category = "";
        public short clinicalnum;
        public DateTime modifydate;
        public string name = "";
        public string remark = "";
        public byte sex;
        public string source = "";
    }

    public class PatientInfoOP : UDB.UDBTable<PatientInfo>
    {
        public PatientInfoOP() : base("ipu_public") { }

        /// <summary>An empty barcode names no patient.</summary>
        public PatientInfo ByBarCode(string b)
        {
            // If several rows share the barcode, ORDER BY id DESC ranks the highest id first for
            // SelectOne.
            return SelectOne("barcode = @p0 AND barcode <> '' ORDER BY id DESC", b);
        }
    }
}
