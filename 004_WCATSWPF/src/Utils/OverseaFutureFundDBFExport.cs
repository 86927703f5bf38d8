/*
 * Writes overseas-futures fund view models out as DBF records and supports export only, because
 * reading a record back throws NotSupportedException. ToRecord maps one account's fund figures to
 * fields 0 through 31 by fixed index, so the index order sets the column layout of each written
 * row. Most numeric figures are written as two-decimal text, and NaN is written as "--" to mark a
 * missing value. A few figures are written from their ToString text with commas stripped.
 */
using System;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.Utils
{
    public class OverseaFutureFundDBFExport : DBFFileRW<AccountOverseaFutureFundViewModel>
    {
        /// <summary>
        /// The path and the value 8 go to the DBFFileRW base unchanged. This class adds no state of
        /// its own.
        /// </summary>
        public OverseaFutureFundDBFExport(string dbfFilePath) : base(dbfFilePath, 8)
        {
        }

        /// <summary>
        /// Reading is not implemented for this type, so any path that calls FromRecord ends in
        /// NotSupportedException.
        /// </summary>
        protected override AccountOverseaFutureFundViewModel FromRecord(int index)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Fields 0 to 3 take the account identity and currency as given. Most later fields follow
        /// one pattern: a value that is not NaN is written with "{0:f2}", so 1234.5 becomes
        /// "1234.50" and 3.14159 becomes "3.14", and NaN becomes "--". Keep every index unchanged
        /// when editing, since a shifted index moves a value into another column.
        /// </summary>
        protected override void ToRecord(AccountOverseaFutureFundViewModel overseaFutureFund)
        {
            this.SetField(0, overseaFutureFund.Account);
            this.SetField(1, overseaFutureFund.AccountType);
            this.SetField(2, overseaFutureFund.AccountRemark);
            this.SetField(3, overseaFutureFund.Currency);

            // NaN is the only value sent to "--". Zero and negative values still go through the
            // two-decimal format, so 0 is written as "0.00".
            if (!double.IsNaN(overseaFutureFund.EnabledBalance))//可用
            {
                this.SetField(4, string.Format("{0:f2}", overseaFutureFund.EnabledBalance));
            }
            else
            {
                this.SetField(4, "--");
            }

            if (!double.IsNaN(overseaFutureFund.FetchBalance))//可取
            {
                this.SetField(5, string.Format("{0:f2}", overseaFutureFund.FetchBalance));
            }
            else
            {
                this.SetField(5, "--");
            }

            if (!double.IsNaN(overseaFutureFund.CurrentBalance))//今结
            {
                this.SetField(6, string.Format("{0:f2}", overseaFutureFund.CurrentBalance));
            }
            else
            {
                this.SetField(6, "--");
            }

            if (!double.IsNaN(overseaFutureFund.EnablBailBalance))//可用保证金
            {
                this.SetField(7, string.Format("{0:f2}", overseaFutureFund.EnablBailBalance));
            }
            else
            {
                this.SetField(7, "--");
            }

            if (!double.IsNaN(overseaFutureFund.Commission))//手续费
            {
                this.SetField(8, string.Format("{0:f2}", overseaFutureFund.Commission));
            }
            else
            {
                this.SetField(8, "--");
            }

            if (!double.IsNaN(overseaFutureFund.UsedBailBalance))
            {
                this.SetField(9, string.Format("{0:f2}", overseaFutureFund.UsedBailBalance));
            }
            else
            {
                this.SetField(9, "--");
            }

            if (!double.IsNaN(overseaFutureFund.UsedPurBalance))
            {
                this.SetField(10, string.Format("{0:f2}", overseaFutureFund.UsedPurBalance));
            }
            else
            {
                this.SetField(10, "--");
            }

            if (!double.IsNaN(overseaFutureFund.FrozenCash))
            {
                this.SetField(11, string.Format("{0:f2}", overseaFutureFund.FrozenCash));
            }
            else
            {
                this.SetField(11, "--");
            }

            if (!double.IsNaN(overseaFutureFund.FrozenCommission))//冻结手续费
            {
                this.SetField(12, string.Format("{0:f2}", overseaFutureFund.FrozenCommission));
            }
            else
            {
                this.SetField(12, "--");
            }

            if (!double.IsNaN(overseaFutureFund.BeginBalance))
            {
                this.SetField(13, string.Format("{0:f2}", overseaFutureFund.BeginBalance));
            }
            else
            {
                this.SetField(13, "--");
            }

            if (!double.IsNaN(overseaFutureFund.FrozenBalance))
            {
                this.SetField(14, string.Format("{0:f2}", overseaFutureFund.FrozenBalance));
            }
            else
            {
                this.SetField(14, "--");
            }
            // Fields 15, 16 and 17 skip both the NaN check and the two-decimal format. The value's
            // own ToString text is written with commas removed, so its decimal places follow that
            // text instead of being fixed at two.
            this.SetField(15, RemoveDot(overseaFutureFund.EnablePurBalance.ToString()));
            this.SetField(16, RemoveDot(overseaFutureFund.NetBuyAmount.ToString()));
            this.SetField(17, RemoveDot(overseaFutureFund.CloseProfit.ToString()));

            if (!double.IsNaN(overseaFutureFund.CurrMargin))
            {
                this.SetField(18, string.Format("{0:f2}", overseaFutureFund.CurrMargin));
            }
            else
            {
                this.SetField(18, "--");
            }
            // Field 19 takes the same ToString-and-strip path as fields 15 to 17, not the NaN
            // check used by its neighbours.
            this.SetField(19, RemoveDot(overseaFutureFund.UnFrozenBalance.ToString()));

            if (!double.IsNaN(overseaFutureFund.Credit))
            {
                this.SetField(20, string.Format("{0:f2}", overseaFutureFund.Credit));
            }
            else
            {
                this.SetField(20, "--");
            }

            if (!double.IsNaN(overseaFutureFund.Withdraw))
            {
                this.SetField(21, string.Format("{0:f2}", overseaFutureFund.Withdraw));
            }
            else
            {
                this.SetField(21, "--");
            }

            if (!double.IsNaN(overseaFutureFund.Deposit))
            {
                this.SetField(22, string.Format("{0:f2}", overseaFutureFund.Deposit));
            }
            else
            {
                this.SetField(22, "--");
            }

            // Field 23 also takes the ToString-and-strip path.
            this.SetField(23, RemoveDot(overseaFutureFund.PositionProfit.ToString()));

            if (!double.IsNaN(overseaFutureFund.DynamicEquity))
            {
                this.SetField(24, string.Format("{0:f2}", overseaFutureFund.DynamicEquity));
            }
            else
            {
                this.SetField(24, "--");
            }

            if (!double.IsNaN(overseaFutureFund.PreBalance))
            {
                this.SetField(25, string.Format("{0:f2}", overseaFutureFund.PreBalance));
            }
            else
            {
                this.SetField(25, "--");
            }

            if (!double.IsNaN(overseaFutureFund.PreMargin))
            {
                this.SetField(26, string.Format("{0:f2}", overseaFutureFund.PreMargin));
            }
            else
            {
                this.SetField(26, "--");
            }

            if (!double.IsNaN(overseaFutureFund.PreDeposit))
            {
                this.SetField(27, string.Format("{0:f2}", overseaFutureFund.PreDeposit));
            }
            else
            {
                this.SetField(27, "--");
            }

            // Field 28 also takes the ToString-and-strip path, while fields 27 and 29 on either
            // side are NaN-checked.
            this.SetField(28, RemoveDot(overseaFutureFund.PreCredit.ToString()));

            if (!double.IsNaN(overseaFutureFund.PreMortgage))
            {
                this.SetField(29, string.Format("{0:f2}", overseaFutureFund.PreMortgage));
            }
            else
            {
                this.SetField(29, "--");
            }

            if (!double.IsNaN(overseaFutureFund.FrozenMargin))
            {
                this.SetField(30, string.Format("{0:f2}", overseaFutureFund.FrozenMargin));
            }
            else
            {
                this.SetField(30, "--");
            }

            // Field 31 is the last one written, so each record gets 32 fields, indices 0 through
            // 31.
            if (!double.IsNaN(overseaFutureFund.Mortgage))
            {
                this.SetField(31, string.Format("{0:f2}", overseaFutureFund.Mortgage));
            }
            else
            {
                this.SetField(31, "--");
            }
        }

        /// <summary>
        /// Removes every comma, so "1,234.56" becomes "1234.56", and leaves dots and all other
        /// characters alone. A null or empty input returns an empty string instead of throwing.
        /// </summary>
        private static string RemoveDot(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            return text.Replace(",", "");
        }
    }
}
