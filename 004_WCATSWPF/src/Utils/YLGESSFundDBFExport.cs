/*
 * Exports commodity-account fund view models to DBF; FromRecord throws, so the class only writes.
 * ToRecord writes account, account type and currency as text in fields 0 to 2, then seventeen
 * amounts in fields 3 to 19. Each amount is written with two decimals, or as "--" when it is NaN.
 */
using System;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.Utils
{
    /// <summary>
    /// 壹隆商品交易账户(交易账户资金)DBF数据处理类
    /// </summary>
    public class YLGESSFundDBFExport : DBFFileRW<AccountYLGESSFundViewModel>
    {
        /// <summary>
        /// The path and the value 8 go straight to the DBFFileRW base.
        /// </summary>
        public YLGESSFundDBFExport(string dbfFilePath) : base(dbfFilePath, 8)
        {
        }

        /// <summary>
        /// 不支持从记录读取实体。
        /// </summary>
        /// <param name="index">记录行号，从0开始。</param>
        /// <returns>行号处的实体。</returns>
        protected override AccountYLGESSFundViewModel FromRecord(int index)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 将单个记录写入 DBF 文件流。
        /// </summary>
        /// <param name="ylgessFund">要写入的交易账户资金实体对象。</param>
        protected override void ToRecord(AccountYLGESSFundViewModel ylgessFund)
        {
            // Field indices set the column order, so adding a column in the middle shifts every
            // index after it.
            SetField(0, ylgessFund.Account);
            SetField(1, ylgessFund.AccountType);
            SetField(2, ylgessFund.Currency);
            // NaN becomes "--". Any other value, including zero, negatives and infinities, is
            // formatted by {0:f2} in the current culture, so -12.5 becomes "-12.50" and 0 becomes
            // "0.00".
            if (!double.IsNaN(ylgessFund.CurrentBalance))
                SetField(3, string.Format("{0:f2}", ylgessFund.CurrentBalance));
            else
                SetField(3, "--");
            if (!double.IsNaN(ylgessFund.EnabledBalance))
                SetField(4, string.Format("{0:f2}", ylgessFund.EnabledBalance));
            else
                SetField(4, "--");
            // Fields 5 to 19 repeat the same NaN check and format, one property per index in
            // strictly increasing order.
            if (!double.IsNaN(ylgessFund.fetchBalance))
                SetField(5, string.Format("{0:f2}", ylgessFund.fetchBalance));
            else
                SetField(5, "--");
            // The market price is rounded to two decimals like the balances, so 3.4567 becomes
            // "3.46".
            if (!double.IsNaN(ylgessFund.marketPrice))
                SetField(6, string.Format("{0:f2}", ylgessFund.marketPrice));
            else
                SetField(6, "--");
            if (!double.IsNaN(ylgessFund.preBalance))
                SetField(7, string.Format("{0:f2}", ylgessFund.preBalance));
            else
                SetField(7, "--");
            if (!double.IsNaN(ylgessFund.preMargin))
                SetField(8, string.Format("{0:f2}", ylgessFund.preMargin));
            else
                SetField(8, "--");
            if (!double.IsNaN(ylgessFund.frozenBalance))
                SetField(9, string.Format("{0:f2}", ylgessFund.frozenBalance));
            else
                SetField(9, "--");
            if (!double.IsNaN(ylgessFund.mortgage))
                SetField(10, string.Format("{0:f2}", ylgessFund.mortgage));
            else
                SetField(10, "--");
            if (!double.IsNaN(ylgessFund.optionCloseProfile))
                SetField(11, string.Format("{0:f2}", ylgessFund.optionCloseProfile));
            else
                SetField(11, "--");
            if (!double.IsNaN(ylgessFund.enableBailBalance))
                SetField(12, string.Format("{0:f2}", ylgessFund.enableBailBalance));
            else
                SetField(12, "--");
            if (!double.IsNaN(ylgessFund.usedBailBalance))
                SetField(13, string.Format("{0:f2}", ylgessFund.usedBailBalance));
            else
                SetField(13, "--");
            if (!double.IsNaN(ylgessFund.usedPurBalance))
                SetField(14, string.Format("{0:f2}", ylgessFund.usedPurBalance));
            else
                SetField(14, "--");
            if (!double.IsNaN(ylgessFund.enablePurBalace))
                SetField(15, string.Format("{0:f2}", ylgessFund.enablePurBalace));
            else
                SetField(15, "--");
            if (!double.IsNaN(ylgessFund.frozenCash))
                SetField(16, string.Format("{0:f2}", ylgessFund.frozenCash));
            else
                SetField(16, "--");
            if (!double.IsNaN(ylgessFund.commission))
                SetField(17, string.Format("{0:f2}", ylgessFund.commission));
            else
                SetField(17, "--");
            if (!double.IsNaN(ylgessFund.deposit))
                SetField(18, string.Format("{0:f2}", ylgessFund.deposit));
            else
                SetField(18, "--");
            // withdraw fills the last index, 19, so each record carries twenty fields.
            if (!double.IsNaN(ylgessFund.withdraw))
                SetField(19, string.Format("{0:f2}", ylgessFund.withdraw));
            else
                SetField(19, "--");
        }
    }
}
