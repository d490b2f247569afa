using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace xdmgr
{
    public class AnalyzeData
    {
        private const string STX_pattern = "\\x02";//\x02
        private const string ETX_pattern = "\\x03";//\x03
        private const string SPACE_pattern = "\\x20";//\x20
        public T UnPackage<T>(string srcData)
        {
            string[] srcDataArr = srcData.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            DataUrine.SampleResult res = new DataUrine.SampleResult();
            List<DataUrine.ItemResult> items = new List<DataUrine.ItemResult>();
            int iItemIndex = 0;
            int timeLineIndex = 0;
            for (int i = 0; i < srcDataArr.Length; i++)
            {
                if (srcDataArr[i].Trim().Length == 0) continue;
                DataUrine.ItemResult it = new DataUrine.ItemResult();
                string name;
                string value;
                if (i == 0)
                {
                    Regex regStx = new Regex("^" + STX_pattern);
                    // A missing STX here or ETX below makes the whole call return default(T),
                    // whose strings and item list are all null.
                    if (!regStx.IsMatch(srcDataArr[i])) return default(T);
                    continue;
                }
                // The last line is only checked for ETX and is never parsed as data.
                if (i == srcDataArr.Length - 1)
                {
                    Regex regEtx = new Regex(ETX_pattern + "$");
                    if (!regEtx.IsMatch(srcDataArr[i])) return default(T);
                    continue;
                }                              
                if (i > 0 && i < 4)
                {
                    if (srcDataArr[i].Contains("ID") || srcDataArr[i].Contains("id"))
                    {
                        // For "ID:1234" the split gives ["ID","1234"]; idIndex stops at 1, just
                        // past the "ID" segment, so ID is "1234". If no segment is "id", or it is
                        // the last one, idIndex equals the length and ID is "".
                        string[] srcDataArrId = srcDataArr[i].Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                        int idIndex = 0;
                        foreach (var segment in srcDataArrId)
                        {
                            idIndex++;
                            if (segment.Trim().ToLower() == "id")
                            {
                                break;
                            }
                        }
                        if (idIndex <= srcDataArrId.Length - 1)
                        {
                            res.ID = srcDataArrId[idIndex];
                        }
                        else
                        {
                            res.ID = "";
                        }
                        continue;
                    }
                }   
                //分割数据
                SplitTestData(srcDataArr[i], out name, out value);
                //赋值结构体
                if (i == timeLineIndex)
                {
                    // Reached only on the line right after a "NO." line, since timeLineIndex
                    // starts at 0 and the first frame line never gets here. With a letter present,
                    // the first token is the animal type and the rest the time; otherwise all
                    // spaces are removed and the whole line is the time.
                    Regex regLetter = new Regex("[A-Za-z]");
                    if (regLetter.IsMatch(srcDataArr[i]))//判断条码是否有字母？存在条码中带空格时，只取条码中的数字
                    {
                        res.AnimalType = name;
                        res.Time = value;
                    }
                    else
                    {
                        res.Time = Regex.Replace(srcDataArr[i], SPACE_pattern, "");
                    }
                }
                else if (srcDataArr[i].Contains("NO.") || srcDataArr[i].Contains("No."))
                {
                    // name is the first token, e.g. "NO.0015", and its three-character prefix is
                    // cut off to give "0015"; the rest of the line becomes Date.
                    if (name.Length > 3)
                    {
                        res.No = name.Substring(3, name.Length - 3);
                    }
                    else
                    {
                        res.No = "";
                    }
                    res.Date = value;
                    timeLineIndex = i + 1;
                }
                else
                {
                    if (name != null)
                    {
                        // A name with '*' is flagged positive and its first character dropped, so
                        // "*LE" becomes "LE".
                        if (name.Contains("*"))
                        {
                            it.isPositive = 1;
                            it.name = name.Substring(1,name.Length-1);
                        }
                        else
                        {
                            it.isPositive = 0;
                            it.name = name;
                        }
                        // Items are numbered in frame order from 1.
                        it.index = ++iItemIndex;
                    }
                    if (value != null)
                    {
                        it.results = value;
                    }                
                    // Unrecognised lines also become items; itemResults stays null when the frame
                    // has no item lines.
                    items.Add(it);
                    res.itemResults = items;
                }                
            }
            // Convert.ChangeType hands back the boxed value only when T is DataUrine.SampleResult,
            // as both callers pass; any other T throws InvalidCastException because the struct is
            // not IConvertible.
            return (T)Convert.ChangeType(res, typeof(T));
        }
        /// <summary>
        /// 分割数据 以空格为分隔
        /// </summary>
        /// <param name="SrcData"></param>
        /// <param name="ItemName"></param>
        /// <param name="Result"></param>
        public void SplitTestData(string SrcData, out string ItemName, out string Result)
        {
            Regex regSpace = new Regex(SPACE_pattern);
            // The search for the space starts at character 3, or at the end of a shorter line. For
            // example, "PH   6.5" gives name "PH" and result "6.5". If no space is found, nameEnd
            // is 0 and the name is "".
            int nameEnd = regSpace.Match(SrcData, Math.Min(3, SrcData.Length)).Index;
            ItemName = Regex.Replace(SrcData.Substring(0, nameEnd), SPACE_pattern, "");

            Regex regNonSpace = new Regex("[^" + SPACE_pattern + "]");
            MatchCollection nonSpaces = regNonSpace.Matches(SrcData, nameEnd);
            if (nonSpaces.Count < 1)
            {
                Result = "";
                return;
            }
            // The result runs from the first to the last non-space character after the name, so
            // outer spaces are trimmed and inner ones kept; only 0x20 counts as a space.
            int resultStart = nonSpaces[0].Index;
            int resultEnd = nonSpaces[nonSpaces.Count - 1].Index;

            Result = SrcData.Substring(resultStart, resultEnd - resultStart + 1);
        }
    }
}
