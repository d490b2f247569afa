/*
 * Holds the shared SQLite lookup tables for items, animal types and reference ranges that pair an
 * animal type with an item, all bound to the key "ipu_sqlitepublic". Iteminfo inherits every field
 * of Publicdbtabs.ItemInfo, so the item queries here return rows of the same shape. Reference
 * ranges are read and deleted by animal type, and can be narrowed to a list of item ids through
 * InList.
 */
using System;
using System.Collections.Generic;

namespace Sqlitepublicdbtabs
{
    /// <summary>The SQLite copy of the item table, with the columns of Publicdbtabs.ItemInfo.</summary>
    public class Iteminfo : Publicdbtabs.ItemInfo
    {
    }

    public class IteminfoOP : UDB.UDBTable<Iteminfo>
    {
        public IteminfoOP() : base("ipu_sqlitepublic") { }

        public List<Iteminfo> QueryByStripType(string s)
        {
            // All items of a strip type with no level filter, ordered by sortnum, then id.
            return Select("striptype = @p0 ORDER BY sortnum, id", s);
        }

        public List<Iteminfo> QueryByStripType(string s, string l)
        {
            // s fills @p0 before InList appends the level values.
            var args = new List<object> { s };
            return Select("striptype = @p0 AND level IN (" + InList(l, args) + ") ORDER BY sortnum, id", args.ToArray());
        }
    }

    public class Referenceinfo
    {
        public int id;
        public int animaltypeid;
        public int iteminfoid;
        public string referencerange = "";
    }

    public class ReferenceinfoOP : UDB.UDBTable<Referenceinfo>
    {
        public ReferenceinfoOP() : base("ipu_sqlitepublic") { }

        public List<Referenceinfo> ByAnimalIdAndItemIds(int a, List<int> ids)
        {
            var args = new List<object> { a };
            // a fills @p0 before InList appends the item ids, so the id list binds after the
            // animal type.
            return Select("animaltypeid = @p0 AND iteminfoid IN (" + InList(ids, args) + ")", args.ToArray());
        }

        public List<Referenceinfo> ByAnimalTypeId(int a)
        {
            return Select("animaltypeid = @p0", a);
        }

        public int DeleteByAnimalTypeId(int a)
        {
            // Clears every reference row of one animal type. A negative Execute result gives -1;
            // anything else gives 0, even when no row matched.
            return Execute("DELETE FROM referenceinfo WHERE animaltypeid = @p0", a) < 0 ? -1 : 0;
        }
    }

    public class Animaltypeinfo
    {
        public int id;
        public string animaltype = "";
        public string animaltype_cn = "";
        public string animaltype_en = "";
        public string animaltype_ru = "";
    }

    public class AnimaltypeinfoOP : UDB.UDBTable<Animaltypeinfo>
    {
        public AnimaltypeinfoOP() : base("ipu_sqlitepublic") { }

        public Animaltypeinfo ByAnimalType(string s)
        {
            // Exact match on the animaltype text; the _cn, _en and _ru columns are not searched.
            return SelectOne("animaltype = @p0", s);
        }
    }
}
