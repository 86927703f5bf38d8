/*
 * Turns a batch-cancel CSV file into a list of BatchCancelByOrderNosField entries, one per data
 * row. ReadCSVFile parses every row with ReadCSVLine and then rejects the whole file if any row
 * came back null. On rejection it logs the error, posts a local alert and returns null. Rows come
 * in two layouts: one column holding an order code, or three columns holding account type, fund
 * account and order code. In both layouts the order number ends up in the combined
 * "type_account_code" form when the parts are available.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Other;

namespace WCATSWPF.ViewModel.Mine
{
    /// <summary>
    /// 批量撤单指令Csv文件读取
    /// </summary>
    public class CSVCancelOrderInstructionReader
    {
        #region 批量撤单
        /// <summary>
        /// 读取Csv文件(filePath:资源路径)
        /// <para>csv version2_column1: 委托系统编码(指令转换器在执行撤单前会进行分类唯一验证(acctType/acct/orderNo之间的关系))</para>
        /// <para>csv version2_column3: 账户类型_资金账户_委托系统编码</para>
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static List<BatchCancelByOrderNosField> ReadCSVFile(string filePath)
        {
            //注意: header部分数据会在reader.Lines()向后遍历时自动忽略;
            using (CSVReader reader = new CSVReader(filePath, ','))
            {
                // Reads every row into a list while the reader is still open inside the using
                // block.
                var tokensList = reader.Lines().ToList();
                if (tokensList != null)
                {
                    // Parses every row before any is checked, so the result is all or nothing: one
                    // bad row discards the good ones. A file with no data rows yields an empty
                    // list, not null.
                    var instructions = tokensList.Select(tokens => CSVCancelOrderInstructionReader.ReadCSVLine(tokens)).ToList();
                    foreach (var instruction in instructions)
                    {
                        if (instruction == null)
                        {
                            // Path.GetFileName puts only the file's name, not its folder, between
                            // the two localized text pieces.
                            var errMsg = string.Format(ResourcesHelper.GetResource("Res_ImportFile", WordsType.TWDS_WFileMgr) + "{0}" + ResourcesHelper.GetResource("Res_WrongContentWrongNumberOfColumnsOrWrongTypeOfField", WordsType.TWDS_WFileMgr), Path.GetFileName(filePath));
                            WHelper.AppendEventLog(LogLevel.Error, errMsg);
                            ClientAlertManager.Singleton.AppendLocalAlert(errMsg, "撤单文件");
                            return null;
                        }
                    }
                    return instructions;
                }
                return null;
            }
        }

        /// <summary>
        /// 解析CSV文件中的字段(每行)
        /// <para>csv version2_column1: 委托系统编码(指令转换器在执行撤单前会进行分类唯一验证(acctType/acct/orderNo之间的关系))</para>
        /// <para>csv version2_column3: 账户类型_资金账户_委托系统编码</para>
        /// </summary>
        /// <param name="tokens"></param>
        /// <returns></returns>
        private static BatchCancelByOrderNosField ReadCSVLine(string[] tokens)
        {
            if (tokens == null)
            {
                return null;
            }
            // A one-column row that is blank skips this block and reaches the final return null,
            // which rejects the whole file.
            if(tokens.Length == 1)
            {
                if(!tokens[0].IsNullOrEmptyOrWhiteSpace())
                {
                    //csv version1("委托系统编码") --- 本引擎的版本1中未使用NULL值给其他字段赋值
                    var item = new BatchCancelByOrderNosField();

                    // Example: "SH_1001_789" splits into 3 parts, giving acctType "SH" and acct
                    // "1001". orderNo keeps the whole original token, including any surrounding
                    // spaces.
                    var parts = tokens[0].Trim().Split('_');
                    if(parts != null && parts.Length == 3)
                    {
                        item.acctType = parts[0];
                        item.acct = parts[1];
                        item.orderNo = tokens[0];
                        return item;
                    }
                    else
                    {
                        // Any other part count, such as "789" or "SH_789", leaves type and account
                        // empty and keeps the raw token as the order number.
                        item.acctType = string.Empty;
                        item.acct = string.Empty;
                        item.orderNo = tokens[0];
                        return item;
                    }
                }
            }
            else if(tokens.Length == 3)
            {
                //csv version2("账户类型", "资金账户", "委托系统编码")
                var item = new BatchCancelByOrderNosField();

                // In the three-column layout, type and account are trimmed before they are used to
                // build the combined key below.
                item.acctType = tokens[0].Trim();
                item.acct = tokens[1].Trim();
                if (!tokens[2].IsNullOrEmptyOrWhiteSpace())
                {
                    var parts = tokens[2].Trim().Split('_');
                    // Example: type "SH", account "1001" and code "789" (1 part) give orderNo
                    // "SH_1001_789". A code that already has 3 parts is kept as it is, and so is
                    // any code when type or account is blank. A blank code leaves orderNo
                    // unassigned, but the row is still returned, so it does not reject the file.
                    if (parts.Length != 3 && !item.acctType.IsNullOrEmptyOrWhiteSpace() && !item.acct.IsNullOrEmptyOrWhiteSpace())
                        item.orderNo = $"{item.acctType}_{item.acct}_{tokens[2].Trim()}";
                    else
                        item.orderNo = tokens[2].Trim();
                }
                return item;
            }
            // Two columns, four or more, or a null token array all end here and reject the whole
            // file.
            return null;
        }
        #endregion
    }
}
