/*
 * Writes futures-account fund view models out as DBF records; reading back is not supported, so
 * FromRecord throws. ToRecord maps one AccountSWAPFundViewModel onto fields 0 to 18 in a fixed
 * order through SetField. The account, account type and currency go in as plain text. Every amount
 * is a nullable double, written with two decimals, or as "--" when it is null or NaN.
 */
using System;

using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.Utils
{
    /// <summary>
    /// 金融期货账户(交易账户资金)DBF数据处理类
    /// </summary>
    public class SWAPFundDBFExport : DBFFileRW<AccountSWAPFundViewModel>
    {
        /// <summary>
        /// Hands the file path and the fixed value 8 to the DBFFileRW base unchanged; this class
        /// keeps no state of its own.
        /// </summary>
        public SWAPFundDBFExport(string dbfFilePath) : base(dbfFilePath, 8)
        {
        }

        /// <summary>
        /// 不支持从记录读取实体。
        /// </summary>
        /// <param name="index">记录行号，从0开始。</param>
        /// <returns>行号处的实体。</returns>
        protected override AccountSWAPFundViewModel FromRecord(int index)
        {
            // Because this throws, the class can only produce records. Any path that asks it to
            // turn a record back into a view model fails with NotSupportedException.
            throw new NotSupportedException();
        }

        /// <summary>
        /// 将单个记录写入 DBF 文件流。
        /// </summary>
        /// <param name="swapFund">要写入的交易账户资金实体对象。</param>
        protected override void ToRecord(AccountSWAPFundViewModel swapFund)
        {
            // The index passed to SetField, not the property, decides which column receives a
            // value. Inserting a column in the middle therefore means shifting every index after
            // it.
            SetField(0, swapFund.Account);
            SetField(1, swapFund.AccountType);
            SetField(2, swapFund.Currency);
            // Each amount follows the same rule. A null nullable or a NaN value becomes "--", and
            // anything else goes through {0:f2}, which rounds to two decimals using the current
            // culture, so 1234.567 becomes "1234.57" and 5 becomes "5.00". An infinite value
            // passes this check and is written as the culture's infinity text.
            if (swapFund.MInitBalance != null && !double.IsNaN(swapFund.MInitBalance.Value))
                SetField(3, string.Format("{0:f2}", swapFund.MInitBalance.Value));
            else
                SetField(3, "--");
            // Fields 3 to 18 alternate between the M- and E-prefixed form of each amount, with M
            // on the odd index and E on the even one; for example, MFrozenBalance goes to 5 and
            // EFrozenBalance to 6.
            if (swapFund.EInitBalance != null && !double.IsNaN(swapFund.EInitBalance.Value))
                SetField(4, string.Format("{0:f2}", swapFund.EInitBalance.Value));
            else
                SetField(4, "--");
            if (swapFund.MFrozenBalance != null && !double.IsNaN(swapFund.MFrozenBalance.Value))
                SetField(5, string.Format("{0:f2}", swapFund.MFrozenBalance.Value));
            else
                SetField(5, "--");
            if (swapFund.EFrozenBalance != null && !double.IsNaN(swapFund.EFrozenBalance.Value))
                SetField(6, string.Format("{0:f2}", swapFund.EFrozenBalance.Value));
            else
                SetField(6, "--");
            if (swapFund.MChangeBalance != null && !double.IsNaN(swapFund.MChangeBalance.Value))
                SetField(7, string.Format("{0:f2}", swapFund.MChangeBalance.Value));
            else
                SetField(7, "--");
            if (swapFund.EChangeBalance != null && !double.IsNaN(swapFund.EChangeBalance.Value))
                SetField(8, string.Format("{0:f2}", swapFund.EChangeBalance.Value));
            else
                SetField(8, "--");
            if (swapFund.MFundAvl != null && !double.IsNaN(swapFund.MFundAvl.Value))
                SetField(9, string.Format("{0:f2}", swapFund.MFundAvl.Value));
            else
                SetField(9, "--");
            if (swapFund.EFundAvl != null && !double.IsNaN(swapFund.EFundAvl.Value))
                SetField(10, string.Format("{0:f2}", swapFund.EFundAvl.Value));
            else
                SetField(10, "--");
            if (swapFund.MSettleBalance != null && !double.IsNaN(swapFund.MSettleBalance.Value))
                SetField(11, string.Format("{0:f2}", swapFund.MSettleBalance.Value));
            else
                SetField(11, "--");
            if (swapFund.ESettleBalance != null && !double.IsNaN(swapFund.ESettleBalance.Value))
                SetField(12, string.Format("{0:f2}", swapFund.ESettleBalance.Value));
            else
                SetField(12, "--");
            if (swapFund.MProfit != null && !double.IsNaN(swapFund.MProfit.Value))
                SetField(13, string.Format("{0:f2}", swapFund.MProfit.Value));
            else
                SetField(13, "--");
            if (swapFund.EProfit != null && !double.IsNaN(swapFund.EProfit.Value))
                SetField(14, string.Format("{0:f2}", swapFund.EProfit.Value));
            else
                SetField(14, "--");
            if (swapFund.MTotalAsset != null && !double.IsNaN(swapFund.MTotalAsset.Value))
                SetField(15, string.Format("{0:f2}", swapFund.MTotalAsset.Value));
            else
                SetField(15, "--");
            if (swapFund.ETotalAsset != null && !double.IsNaN(swapFund.ETotalAsset.Value))
                SetField(16, string.Format("{0:f2}", swapFund.ETotalAsset.Value));
            else
                SetField(16, "--");
            if (swapFund.MMarketValue != null && !double.IsNaN(swapFund.MMarketValue.Value))
                SetField(17, string.Format("{0:f2}", swapFund.MMarketValue.Value));
            else
                SetField(17, "--");
            // EMarketValue fills the last index, 18, so a complete record sets nineteen fields.
            if (swapFund.EMarketValue != null && !double.IsNaN(swapFund.EMarketValue.Value))
                SetField(18, string.Format("{0:f2}", swapFund.EMarketValue.Value));
            else
                SetField(18, "--");

        }
    }
}
