/*
 * Exercises dbComm's storage of items, strip types, animal types and reference ranges against the
 * test databases that TestDb.Open prepares. The tests construct matchcommon with "" or "sqlite" to
 * choose which store the dbComm calls after it work on, and switch back to "" in a finally block.
 * The connection test reads and resets matchcommon's private static mInited by reflection. It also
 * edits the shared config file and restores it. Missing keys are expected to come back as -1 or as
 * empty lists, not as errors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace xdmgr.Tests
{
    public class DbCommTests
    {
        [Fact]
        public void ItemsInMySql_UrineItemsReferencesAndAnimalTypesInSqlite()
        {
            TestDb.Open();
            // A random strip type per run keeps rows left by earlier runs from matching: "J9" plus
            // eight hex digits of a new GUID.
            string strip = "J9" + Guid.NewGuid().ToString("N").Substring(0, 8);
            new matchcommon("");
            // Item a has level 1 and sort number 2. Item b has level 2 and sort number 1.
            dbComm.SaveItemInfo(strip, new List<DataComm.ItemInfo>
            {
                new DataComm.ItemInfo(0) { strStriptype = strip, iItemtype = 1, iLevel = 1, iDefaultnum = 1, iSortnum = 2, strItemname = "a" },
                new DataComm.ItemInfo(0) { strStriptype = strip, iItemtype = 2, iLevel = 2, iSortnum = 1, strItemname = "b" },
            });
            Func<List<DataComm.ItemInfo>, string> names = l => string.Join(",", l.Select(i => i.strItemname));
            // Without a level list, only the level-1 item a is expected. With "1,2", both come
            // back ordered by sort number: b (1) before a (2).
            Assert.Equal("a", names(dbComm.GetItemInfos(strip)));
            Assert.Equal("b,a", names(dbComm.GetItemInfos(strip, "1,2")));
            Assert.Equal("b", names(dbComm.GetItemInfos(strip, "2")));
            DataComm.ItemInfo a = dbComm.GetItemInfo(strip, 1, "1");
            a.strItemname = "a2";
            // Saving the read item with a changed name is expected to show that name when the item
            // is read back by type 1.
            dbComm.SaveItemInfo(strip, new List<DataComm.ItemInfo> { a });
            Assert.Equal("a2", dbComm.GetItemInfo(strip, 1).strItemname);
            Assert.Single(dbComm.GetStripTypeList(), s => s == strip);
            dbComm.DeleteItemInfo(a.iKeyId);
            // After the delete, a lookup that finds nothing is expected to give an item whose key
            // is -1, not null.
            Assert.Equal(-1, dbComm.GetItemInfo(strip, 1, "1").iKeyId);

            // From here dbComm works on SQLite. The finally block switches back, so a failed
            // assert does not leave later tests on SQLite.
            new matchcommon("sqlite");
            try
            {
                // The SQLite item table is a read-only copy for the program, so the test fills it.
                int glu = new Sqlitepublicdbtabs.IteminfoOP().Insert(new Sqlitepublicdbtabs.Iteminfo { striptype = "Urine_Chemical", itemname = "Glu", level = 1, sortnum = 9999 });
                Assert.Contains(dbComm.GetUrineItems(), i => i.iKeyId == glu);
                // GetUrineItemsDic is expected to file the item named Glu under the GLU dry
                // chemical type.
                Assert.Equal(glu, dbComm.GetUrineItemsDic()[xconfig.urinevet.Urine_DryChemicalType.GLU].iKeyId);
                int level2 = new Sqlitepublicdbtabs.IteminfoOP().Insert(new Sqlitepublicdbtabs.Iteminfo { striptype = "Urine_Chemical", itemname = "Glu2", level = 2, sortnum = 9999 });
                Assert.Contains(dbComm.GetItemInfos("Urine_Chemical", "1"), i => i.iKeyId == glu);
                Assert.DoesNotContain(dbComm.GetItemInfos("Urine_Chemical", "1"), i => i.iKeyId == level2);
                // Unlike the MySQL case above, no level list is expected to give no items here,
                // even though Glu has level 1.
                Assert.Empty(dbComm.GetItemInfos("Urine_Chemical"));
                Assert.Contains("Urine_Chemical", dbComm.GetStripTypeList());
                // The strip type made above in MySQL is not expected in the SQLite list.
                Assert.DoesNotContain(strip, dbComm.GetStripTypeList());

                string animal = "cat" + strip;
                int at = dbComm.InsterAnimalType(animal);
                // Update and delete calls are expected to return 0 on success. The last test
                // expects -1 for a key that does not exist.
                Assert.Equal(0, dbComm.UpdateAnimalType(at, animal + "2"));
                Assert.Contains(dbComm.GetAnimalTypeList(), x => x.iKeyId == at && x.strAnimalType == animal + "2");
                int refKey = dbComm.InsterReferenceInfo(new DataComm.ReferenceInfo { iAnimalTypeId = at, iItemInfoId = glu, strReferenceRange = null });
                // A null reference range is expected to read back as an empty string.
                Assert.Equal("", dbComm.GetReferenceInfos(at, new List<int> { glu }).Single().strReferenceRange);
                Assert.Equal(0, dbComm.UpdateReferenceInfo(refKey, "1-2"));
                Assert.Equal("1-2", dbComm.GetReferenceInfos(at).Single().strReferenceRange);
                // DeleteReference takes the animal type key, and afterwards no reference of that
                // type is expected.
                Assert.Equal(0, dbComm.DeleteReference(at));
                Assert.Empty(dbComm.GetReferenceInfos(at));
                Assert.Equal(0, dbComm.DeleteAnimalype(at));
                Assert.DoesNotContain(dbComm.GetAnimalTypeList(), x => x.iKeyId == at);
            }
            finally
            {
                new matchcommon("");
            }
        }

        [Fact]
        public void FailedConnect_IsTriedAgainByTheNextConstruction()
        {
            TestDb.Open();
            // mInited is private and static, so it is read and reset by reflection. Setting it to
            // false lets the next construction try to connect again.
            FieldInfo inited = typeof(matchcommon).GetField("mInited", BindingFlags.NonPublic | BindingFlags.Static);
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "xdmgr.config.json");
            string settings = File.ReadAllText(file);
            inited.SetValue(null, false);
            try
            {
                // Port 1 makes the connection fail. The swap only works if the file holds the text
                // Port=3306, and the finally block writes the real settings back.
                File.WriteAllText(file, settings.Replace("Port=3306", "Port=1"));
                new matchcommon("");
                Assert.False((bool)inited.GetValue(null));
            }
            finally
            {
                File.WriteAllText(file, settings);
            }
            // With the settings restored, the next construction is expected to connect and set
            // mInited.
            new matchcommon("");
            Assert.True((bool)inited.GetValue(null));
        }

        [Fact]
        public void MissingKeys_GiveMinusOne_ForReferencesAnimalTypesAndItems()
        {
            TestDb.Open();
            // A key near the top of the int range, 2147483640, is used as one that no row is
            // expected to have.
            const int none = int.MaxValue - 7;

            Assert.Equal(-1, dbComm.UpdateReferenceInfo(none, "1-2"));
            Assert.Equal(-1, dbComm.DeleteAnimalype(none));
            // A missing animal type with an empty key list is expected to give an empty list.
            Assert.Empty(dbComm.GetReferenceInfos(none, new List<int>()));
            Assert.Equal(-1, dbComm.GetItemInfo("none", 1, "1").iKeyId);
        }
    }
}
