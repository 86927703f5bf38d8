/*
 * Turns an instruction CSV into one string dictionary per row. The dictionaries are keyed with the
 * adapter base's account type and account keys and ZTBGMUtils' symbol, targetAmt and markVol keys,
 * plus any pairs taken from a remark column. ReadCSVFile parses every row with ReadCSVLine first,
 * then rejects the whole file if any row came back null. On rejection it logs an error and, when
 * bPrompt is set, also raises a local client alert. A null return therefore means at least one bad
 * row; otherwise the list keeps the file's row order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Other;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.ZTBGM
{
    /// <summary>
    /// 从指示文件读取出参数
    /// </summary>
    public class ZTBGMInstructionReader
    {
        /// <summary>
        /// 读取指示文件.
        /// 每一行内容为一个字典类型： key,value
        /// 若文件格式不正确导致读取失败， 则返回null； bPrompt表示要弹出交互窗口
        /// </summary>
        /// <param name="filePath">指示文件路径</param>
        public static IList<Dictionary<string, string>> ReadCSVFile(string filePath, bool bPrompt = false)
        {
            using (CSVReader reader = new CSVReader(filePath, ',', '"', true))
            {
                List<string[]> lines = reader.Lines().ToList();
                if (lines != null)
                {
                    // Every row is parsed before any is checked, so a bad row late in the file
                    // still discards all earlier good rows.
                    List<Dictionary<string, string>> dicList = (from tokens in lines
                                  select ReadCSVLine(tokens)).ToList();

                    foreach (var kvp in dicList)
                    {
                        // ReadCSVLine returns null for a wrong column count or a non-numeric
                        // amount or markVol column, and a single such row fails the file.
                        if (kvp == null)
                        {
                            string msg = string.Format(ResourcesHelper.GetResource("Res_ImportFile", WordsType.InCS) + "{0}" + ResourcesHelper.GetResource("Res_WrongContentWrongNumberOfColumnsOrWrongTypeOfField", WordsType.InCS), Path.GetFileName(filePath)); ;
                            WHelper.AppendEventLog(LogLevel.Error, msg);

                            if (bPrompt)
                            {
                                ClientAlertManager.Singleton.AppendLocalAlert(msg, ResourcesHelper.GetResource("Res_ImportTradingBoardWithBuyFile"));
                            }
                            // The error is logged whether or not bPrompt is set; bPrompt only adds
                            // the on-screen alert.
                            return null;
                        }
                    }

                    return dicList;
                }
                return null;
            }
        }

        /// <summary>
        /// asset_class(enChnName1), 账户，代码后6位(no exchange)，目标金额， 备注参数， 增量挂单
        /// </summary>
        private static Dictionary<string, string> ReadCSVLine(string[] tokens)
        {
            // A row must have exactly six columns: account type, account, code, target amount,
            // remarks and markVol.
            if (tokens == null || tokens.Length != 6)
            {
                return null;
            }

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic[CATSAdapterBase<ZTBGMInstanceViewModel>._AcctTypeParamKey] = tokens[0].Trim();
            dic[CATSAdapterBase<ZTBGMInstanceViewModel>._AcctParamKey] = tokens[1].Trim();
            // The code is padded and given its exchange so the stored symbol is a full one; if
            // either helper throws, the trimmed raw code is kept instead.
            try
            {
                //要带交易所信息上传
                string symbol =  WHelper.PadSymbol(tokens[2].Trim());
                dic[ZTBGMUtils._SymbolKey] = WHelper.AppendExchange(symbol, true, true);
            }
            catch(Exception)
            {
                dic[ZTBGMUtils._SymbolKey] = tokens[2].Trim();
            }

            // The amount is validated but stored as the trimmed text, not as a parsed number.
            if (!tokens[3].Trim().IsDouble()) 
            {
                return null;
            }
            dic[ZTBGMUtils._TargetAmtKey] = tokens[3].Trim();

            // Remark pairs are split with ';' and '=' by WHelper.StringToDic and merged last, so a
            // remark key equal to an earlier key overwrites that column's value.
            var remarkDic = WHelper.StringToDic(tokens[4].Trim(), ";", "=");
            foreach (var pair in remarkDic)
            {
                dic[pair.Key] = pair.Value;
            }

            // The last column must read as a whole number; it is stored trimmed under the markVol
            // key.
            if (!tokens[5].IsLong())
            {
                return null;
            }
            dic[ZTBGMUtils._MarkVolKey] = tokens[5].Trim();

            return dic;
        }
    }
}
