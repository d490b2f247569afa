/*
 * Gives typed access to settings in xdmgr.config.json in the program's base folder, with one
 * static class per JSON section. Every getter goes through settings.Get, which parses the whole
 * file on each call and returns text. Numeric and enum getters convert that text afterwards, so a
 * bad or missing value fails only when its getter is called. The file also holds enums and lookup
 * tables used by the JSON result types.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace xconfig
{
    /// <summary>
    /// Reads one value from xdmgr.config.json beside the assembly. The file is read on each call,
    /// so a changed setting is seen by the next caller (ReInitLis relies on this).
    /// </summary>
    static class settings
    {
        /// <summary>
        /// A missing section makes the first index give null, so the second index throws
        /// NullReferenceException. A missing key inside a present section gives null. The JToken
        /// cast turns a number into its text, so 8080 in the file returns "8080", while an object
        /// or array value throws.
        /// </summary>
        public static string Get(string section, string key)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "xdmgr.config.json");
            return (string)JObject.Parse(File.ReadAllText(path))[section][key];
        }
    }

    public static class sl
    {
        public static string GetPathRoot() { return settings.Get("sl", "PathRoot"); }
        /// <summary>
        /// Convert.ToUInt16 turns a missing key (null) into 0 and throws OverflowException outside
        /// 0..65535, so "70000" fails. The file is reread on every get.
        /// </summary>
        public static ushort SLport { get { return Convert.ToUInt16(settings.Get("sl", "SLport")); } }
        public static string GetDBConnect() { return settings.Get("sl", "DBConnect"); }
        /// <summary>
        /// A missing key gives 0, since Convert.ToInt32 maps a null string to 0. Text such as "2a"
        /// throws FormatException.
        /// </summary>
        public static int GetLevel2ItemShowState() { return Convert.ToInt32(settings.Get("sl", "Level2ItemShowState")); }

        /// <summary>ToString() goes to SQL as the strip type.</summary>
        public enum StripType { Tangiable, BV }
        public static readonly Dictionary<StripType, Dictionary<int, Publicdbtabs.ItemInfo>> stripItemInfos
            = new Dictionary<StripType, Dictionary<int, Publicdbtabs.ItemInfo>>();

        /// <summary>
        /// Microscopy cell type: the device's cellType and the itemtype of the Tangiable strip.
        /// The two spellings of each cell are one value.
        /// </summary>
        public enum SL1000_CellType
        {
            /// <summary>
            /// Because the two spellings share one number, Enum.ToString on such a value may return
            /// either name, so code must not depend on which spelling it gets. Spore (6) and Spores
            /// (7) are distinct values.
            /// </summary>
            Erythrocytes = 1, ERYTH = Erythrocytes,
            Leukocytes = 2, LEUK = Leukocytes,
            Epithelial = 3, EPITH = Epithelial,
            Cluecell = 4, CLUE_CELL = Cluecell,
            Trichomonas = 5, TRICHONMAS = Trichomonas,
            Spore = 6, SPORE = Spore,
            Spores = 7, SPORES = Spores,
            Hyphae = 8, HYPHA = Hyphae,
            Lactobacillus = 9, LACTOBAC = Lactobacillus,
            Brevibacterium = 10, BREVIBAC = Brevibacterium,
            Ciliates = 11, CILIATES = Ciliates,
            Coccus = 12, COCCUS = Coccus,
            Staphylococcus = 13, STAPHYLOCOCCUS = Staphylococcus,
            Shortbacillus = 14, SHORT_BACILLUS = Shortbacillus,
            Gardnerella = 15, GARDNERELLA = Gardnerella,
            Streptococcus = 16, STREPTOCOCCUS = Streptococcus,
            Diplococcus = 17, DIPLOCOCCUS = Diplococcus,
            Unconfirm = 18, UNCONFIRM = Unconfirm,
            Impurity = 19, IMPURITY = Impurity,
            Mobiluncus = 20, MOBILUNCUS = Mobiluncus,
            Sperm = 21, SPERM = Sperm,
            Toxicleukocyte = 22, TOXI_LEUK = Toxicleukocyte,
            Pyocyte = 23, PUS_CELL = Pyocyte,
        }

        /// <summary>0 not tested, 1 running, 2 complete, 3 deleted, 4 error.</summary>
        public enum SLSampleState { DETECT_COMPLETE = 2 }
    }

    public static class common
    {
        public static string GetDBConnect() { return settings.Get("common", "DBConnect"); }
        public static string GetDBSqliteConnect() { return settings.Get("common", "DBSqliteConnect"); }
        public static string GetTransNet_lisIP() { return settings.Get("common", "TransNet_lisIP"); }
        public static int GetTransNet_lisPort() { return Convert.ToInt32(settings.Get("common", "TransNet_lisPort")); }
    }

    public static class ud
    {
        public enum IsSampleIdMatch { EN_MATCH_OFF, EN_MATCH_ON }
        public static IsSampleIdMatch GetIsPlusUdSampleIdMatch()
        {
            // Enum.Parse is case-sensitive here, so "en_match_on" throws ArgumentException and a
            // missing key throws ArgumentNullException. A digit string such as "1" gives
            // EN_MATCH_ON, and "5" gives an unnamed value without error.
            return (IsSampleIdMatch)Enum.Parse(typeof(IsSampleIdMatch), settings.Get("ud", "IsPlusUdSampleIdMatch"));
        }
        public static string GetDBConnect() { return settings.Get("ud", "DBConnect"); }
    }

    public static class urinevet
    {
        public static string GetDBConnect() { return settings.Get("urinevet", "DBConnect"); }
        public static string GetVID() { return settings.Get("urinevet", "VID"); }
        public static string GetPID() { return settings.Get("urinevet", "PID"); }

        public enum Urine_DryChemicalType { VC, WBC, NIT, MA, CR, KET, URO, BIL, GLU, PRO, SG, PH, BLD, CA, ACR, PCR, COLOR, TURBIDITY }

        /// <summary>Item names of the strip "Urine_Chemical", matched without case.</summary>
        public static readonly Dictionary<Urine_DryChemicalType, string> Urine_DryChemicalItemName = Names();

        /// <summary>
        /// Maps every member to its own name, for example GLU to "GLU". The enum has no aliases, so
        /// each ToString is unambiguous.
        /// </summary>
        static Dictionary<Urine_DryChemicalType, string> Names()
        {
            var names = new Dictionary<Urine_DryChemicalType, string>();
            foreach (Urine_DryChemicalType t in Enum.GetValues(typeof(Urine_DryChemicalType)))
                names[t] = t.ToString();
            return names;
        }
    }

    public static class sl50
    {
        public static string GetDBConnect() { return settings.Get("sl50", "DBConnect"); }
    }
}
