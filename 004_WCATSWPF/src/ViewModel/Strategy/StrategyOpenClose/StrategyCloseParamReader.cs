/*
 * Loads take-profit and stop-loss settings per symbol from a comma-separated file. ReadParamFile
 * drops blank rows and converts every remaining row with ConvertToParam. If any row lacks exactly
 * nine fields, it logs an error and returns null for the whole file; otherwise it returns the rows
 * keyed by normalized symbol. ConvertToParam normalizes the symbol and builds the three conditions
 * through StrategyOpenCloseUtils.CreateCondition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.Helper;
using WCATSWPF.Const;
using System.IO;

namespace WCATSWPF.ViewModel.Strategy.StrategyOpenClose
{
    /// <summary>
    /// 读取策略配置文件
    /// </summary>
    public class StrategyCloseParamReader
    {
        /// <summary>
        /// 读取策略配置文件
        /// Symbol Profit_Time Profit_Rate Profit_Time2 Profit_Rate2 Loss_Time Loss_Rate Strategy_Type StrategyParam
        /// HSIF0 0900-1200,1300-1600 0.01 0900-1200,1300-1600 0.02 0900-1200,1300-1600 -0.01 2 orderType=0;SymbolFull=HSIF0.HKEX;UpdateFrequency=0.3;LowerLower=30000;Lower=5 SymbolSecondary=;SwitchRate=0
        /// symbol 标的
        /// Profit_Time 止盈区间1
        /// Profit_Rate 止盈幅度1
        /// Profit_Time2 止盈区间2
        /// Profit_Rate2止盈幅度2
        /// Loss_Time 止损区间
        /// Loss_Rate 止损幅度
        /// Strategy_Type 止盈止损策略类型 StrategyType
        /// StrategyParam 止盈止损策略配置参数对象
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public Dictionary<string, StrategyCloseParamWithTarget> ReadParamFile(string filePath)
        {
            // A null, empty or missing path gives null, the same result as a malformed file.
            if (string.IsNullOrEmpty(filePath)
           || !File.Exists(filePath))
            {
                return null;
            }

            using (var csv = new CSVReader(filePath, ',', '"', false))
            {
                // Drops rows with no fields and rows that are a single blank field, so empty lines
                // are not counted as malformed.
                List<string[]> lines = csv.Lines().Where(x => x.Length > 0 && !(x.Length == 1 && string.IsNullOrEmpty(x[0].Trim()))).ToList();
                Dictionary<string, StrategyCloseParamWithTarget> dic = new Dictionary<string, StrategyCloseParamWithTarget>();
                List<StrategyCloseParamWithTarget> list = lines.Select(x => ConvertToParam(x)).ToList();
                // Every row is checked before any is stored, so a bad row never yields a partial
                // dictionary.
                foreach (var one in list)
                {
                    if (one == null)
                    {
                        WHelper.AppendEventLog(LogLevel.Error, $"Read stop profit and stop loss parameter file {Path.GetFileName(filePath)} Wrong content: wrong number of columns included ");
                        return null;
                    }
                }
                foreach (var one in list)
                {
                    // A symbol that appears more than once keeps its last row.
                    dic[one.SymbolFull] = one;
                }
                return dic;
            }
        }

        /// <summary>
        /// 解析各原始字段参数为参数封装体  
        /// tokens Symbol Profit_Time Profit_Rate Profit_Time2 Profit_Rate2 Loss_Time Loss_Rate Strategy_Type StrategyParam
        /// </summary>
        /// <param name="tokens"></param>
        /// <returns></returns>
        public virtual StrategyCloseParamWithTarget ConvertToParam(string[] tokens)
        {
            // Exactly nine fields are required. Any other count, or null, yields null and makes
            // ReadParamFile reject the file. Because the method is virtual, a subclass can
            // override the parsing.
            if(tokens == null || tokens.Length != 9)
            {
                return null;
            }

            var param = new StrategyCloseParamWithTarget();

            string symbolFull = string.Empty;
            try
            {
                // Pads the symbol and appends its exchange. If either step throws, the trimmed raw
                // text is used as the key instead.
                symbolFull = WHelper.PadSymbol(tokens[0].Trim());
                symbolFull = WHelper.AppendExchange(symbolFull, true, true);
            }
            catch (Exception)
            {
                symbolFull = tokens[0].Trim();
            }
            param.SymbolFull = symbolFull;

            string profitTime1 = tokens[1].Trim();
            string profitRate1 = tokens[2].Trim();
            string profitTime2 = tokens[3].Trim();
            string profitRate2 = tokens[4].Trim();
            string lossTime = tokens[5].Trim();
            string lossRate = tokens[6].Trim();
            param.StrategyType = tokens[7].Trim();
            param.StrategyParam = tokens[8].Trim();

            // Fields 1-2, 3-4 and 5-6 are time and rate pairs that become the first profit
            // condition, the second profit condition and the loss condition, in that order.
            param.ProfitCondition1 = StrategyOpenCloseUtils.CreateCondition(profitTime1, profitRate1);
            param.ProfitCondition2 = StrategyOpenCloseUtils.CreateCondition(profitTime2, profitRate2);
            param.LossCondition = StrategyOpenCloseUtils.CreateCondition(lossTime, lossRate);

            return param;
        }
    }
}
