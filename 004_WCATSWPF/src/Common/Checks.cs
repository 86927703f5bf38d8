/*
 * Validation helpers that throw a plain Exception, mostly with a message taken from
 * ResourcesHelper, when imported CSV rows, prices, amounts, share lists or arguments fail their
 * rule; each returns normally, or returns the checked value, when the input passes.
 */
using CATSUpdateDll;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using WCATSCS.Utils.CSVFile;

namespace WCATSWPF.Common
{
    public static class Checks
    {
        /// <summary>
        /// The expected width is the number of CsvEntry attributes across the given types, in
        /// order; the loop stops at the first row of the wrong width, so at most one error line is
        /// reported, followed by every expected column as [Description], or [Name] when Description
        /// is null; an empty list passes.
        /// </summary>
        public static void CheckCsvColumns(List<string[]> lines, params Type[] types)
        {
            CsvEntryAttribute[] attributes = Helpers.GetCsvEntries(types);
            List<string> errors = new List<string>();
            for (int i = 0; i < lines.Count; i++)
            {
                if (lines[i].Length != attributes.Length)
                {
                    errors.Add($"{ResourcesHelper.GetResource("Res_TheNumberOfColumnsInTheFileContentDoesNotMeetTheRequirementsThe")}{attributes.Length}{ResourcesHelper.GetResource("Res_ColumnDataTheFirstRowIsHeader")}");
                    break;
                }
            }
            if (errors.Count > 0)
            {
                throw new Exception($"{ResourcesHelper.GetResource("Res_WrongDataFormatTheDetailsAreAsFollows")}\r\n{string.Join("\r\n", errors)}\r\n\r\n{string.Join("  ", attributes.Select(p => $"[{p.Description ?? p.Name}]"))}");
            }
        }
        /// <summary>
        /// Returns the unwrapped value once Helpers.IsNatural accepts it; a null value is passed to
        /// IsNatural as it is.
        /// </summary>
        public static double CheckPrice(this double? v)
        {
            if (!Helpers.IsNatural(v))
            {
                throw new Exception($"Price is invalidate!");
            }
            return v.Value;
        }
        public static double CheckPrice(this double v)
        {
            if (!Helpers.IsNatural(v))
            {
                throw new Exception($"Price is invalidate!");
            }
            return v;
        }
        /// <summary>
        /// Delegates to the int overload with the item count, so an empty list throws.
        /// </summary>
        public static void CheckOptionalShares(this IList v)
        {
            v.Count.CheckOptionalShares();
        }
        public static void CheckOptionalShares(this int v)
        {
            if (v <= 0)
            {
                throw new Exception(ResourcesHelper.GetResource("Res_PleaseImportOptionalShares"));
            }
        }
        /// <summary>
        /// The amount is in units of ten thousand: 500 becomes 5,000,000 and passes, while
        /// 2,000,000 becomes 2E10 and exceeds the 1E10 cap in CheckAmt.
        /// </summary>
        public static void CheckAmtTenThousand(this double amt, string msg)
        {
            (amt * 10000).CheckAmt(msg);
        }
        /// <summary>
        /// msg names the amount in both messages: the first is thrown when IsNatural rejects it,
        /// the second when it is above 1E10.
        /// </summary>
        public static void CheckAmt(this double amt, string msg)
        {
            if (!Helpers.IsNatural(amt))
            {
                throw new Exception($"{msg}无效:{amt}");
            }
            if (amt > 1E+10)
            {
                throw new Exception($"{msg}超过最大:{amt} >{1E+10:N0}");
            }
        }
        /// <summary>
        /// Null throws, and an empty string also throws ArgumentNullException; whitespace-only
        /// strings and non-string values pass.
        /// </summary>
        public static void CheckArgumentNotNullOrEmpty(object value, string name)
        {
            if (value == null)
            {
                throw new ArgumentNullException(name);
            }

            var val2 = value as string;
            if (val2 != null && string.Empty.Equals(value))
            {
                throw new ArgumentNullException(name);
            }
        }
    }
}
