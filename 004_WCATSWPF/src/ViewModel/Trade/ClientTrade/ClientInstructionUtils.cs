/*
 * Converts client instructions into order or cancel view models, sorts instructions by kind, and
 * reads and writes a set of on/off client-trade settings. Instructions are sorted by
 * InstructionType: 'O' and 'M' count as orders and 'C' counts as a cancel. TranslateToOrder and
 * TranslateToCancel rely on these tests, so each returns null for the other kind and for a null
 * instruction. The account-kind checks add a CATSBizBase test on AcctType after the order test.
 * Each setting is stored through WHelper as the string "1" for on and "0" for off.
 */
using CATSBizManager_CSharp;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.ClientTrade
{
    public static class ClientInstructionUtils
    {
        /// <summary>
        /// Copies the instruction's fields onto a new ClientOrder keyed by its ClientId. Acct maps
        /// to Account, Tradeside to TradeSide, OrderType to PriceType, Price to PriceValue and Qty
        /// to AmountValue. IsMoneyAmount is set to false and ErrorMsg starts empty.
        /// </summary>
        public static ClientOrder TranslateToOrder(this ClientInstruction instruction)
        {
            if (IsOrderInstruction(instruction))
            {
                return new ClientOrder(instruction.ClientId)
                {
                    AcctType = instruction.AcctType,
                    Account = instruction.Acct,
                    Symbol = instruction.Symbol,
                    TradeSide = instruction.Tradeside,
                    PriceType = instruction.OrderType,
                    PriceValue = instruction.Price,
                    AmountValue = instruction.Qty,
                    IsMoneyAmount = false,
                    OrderParam = instruction.OrderParam,
                    ClientRemark = instruction.ClientRemark,
                    ErrorMsg = string.Empty
                };
            }

            // Cancels, unknown instruction types and null all reach this line, so callers must
            // check the result for null.
            return null;
        }

        /// <summary>
        /// Builds a ClientCancel whose OrderNoToCancel is the instruction's OrderNo. Anything
        /// IsCancelInstruction rejects, including null, yields null.
        /// </summary>
        public static ClientCancel TranslateToCancel(this ClientInstruction instruction)
        {
            if (IsCancelInstruction(instruction))
            {
                return new ClientCancel(instruction.ClientId)
                {
                    Acct = instruction.Acct,
                    AcctType = instruction.AcctType,
                    OrderNoToCancel = instruction.OrderNo,
                    ClientRemark = instruction.ClientRemark,
                    ErrorMsg = string.Empty
                };
            }

            return null;
        }

        public static bool IsOrderInstruction(this ClientInstruction instruction)
        {
            // The null test runs first and && short-circuits, so a null instruction returns false
            // instead of throwing. The account-kind checks below inherit this because they call
            // this method before touching AcctType.
            return instruction != null && (instruction.InstructionType == 'O' || instruction.InstructionType == 'M');
        }

        public static bool IsCancelInstruction(this ClientInstruction instruction)
        {
            return instruction != null && instruction.InstructionType == 'C';
        }

        /// <summary>
        /// Unlike the tests above, this is not an extension method, so it is called as
        /// ClientInstructionUtils.IsOptionOrderInstruction(x). The account test runs only for order
        /// instructions, so a cancel on an option account still returns false.
        /// </summary>
        public static bool IsOptionOrderInstruction(ClientInstruction instruction)
        {
            return IsOrderInstruction(instruction) && CATSBizBase.IsOptionAcct(instruction.AcctType);
        }

        public static bool IsFutureOrderInstruction(ClientInstruction instruction)
        {
            return IsOrderInstruction(instruction) && CATSBizBase.IsFutureAcct(instruction.AcctType);
        }

        public static bool IsCreditOrderInstruction(ClientInstruction instruction)
        {
            return IsOrderInstruction(instruction) && CATSBizBase.IsCreditAcct(instruction.AcctType);
        }

        public static bool IsStockOrderInstruction(ClientInstruction instruction)
        {
            return IsOrderInstruction(instruction) && CATSBizBase.IsStockAcct(instruction.AcctType);
        }

        public static bool IsUseLongAcctInstruction()
        {
            // Only the exact string "1" reads as on. "0", any other text, or a null result from
            // GetConfigByKey all give false, because string == compares by value and null never
            // equals "1".
            return WCATSWPF.Helper.WHelper.GetConfigByKey(SettingConst.GUI_ClientTrade_UseLongAcct) == "1";
        }

        public static bool IsUseLongAcctAndLongAcctTypeInstruction()
        {
            return WCATSWPF.Helper.WHelper.GetConfigByKey(SettingConst.GUI_ClientTrade_UseLongAcctAndLongAcctType) == "1";
        }

        public static bool IsUseLongAcctAndLongAcctTypeInstructionCSV()
        {
            return WCATSWPF.Helper.WHelper.GetConfigByKey(SettingConst.GUI_ClientTrade_UseLongAcctAndLongAcctTypeCSV) == "1";
        }

        public static void SetUseLongAcctInstruction(bool useLongAcct)
        {
            // Writes "1" or "0", the same pair the getters compare against, so a value set here
            // reads back unchanged through IsUseLongAcctInstruction. Every setter below follows
            // this pattern with its own key.
            WHelper.ModifyConfiguration(SettingConst.GUI_ClientTrade_UseLongAcct, useLongAcct ? "1" : "0");
        }

        public static void SetUseLongAcctAndLongAcctTypeInstruction(bool useLongAcctLongAcctType)
        {
            WHelper.ModifyConfiguration(SettingConst.GUI_ClientTrade_UseLongAcctAndLongAcctType, useLongAcctLongAcctType ? "1" : "0");
        }

        public static void SetUseLongAcctAndLongAcctTypeInstructionCSV(bool useLongAcctLongAcctType)
        {
            WHelper.ModifyConfiguration(SettingConst.GUI_ClientTrade_UseLongAcctAndLongAcctTypeCSV, useLongAcctLongAcctType ? "1" : "0");
        }

        public static bool IsUseLongAcctInstructionCSV()
        {
            return WCATSWPF.Helper.WHelper.GetConfigByKey(SettingConst.GUI_ClientTrade_UseLongAcctCSV) == "1";
        }

        public static void SetUseLongAcctInstructionCSV(bool useLongAcct)
        {
            WHelper.ModifyConfiguration(SettingConst.GUI_ClientTrade_UseLongAcctCSV, useLongAcct ? "1" : "0");
        }

        public static bool IsUseLongAcctInstructionEx()
        {
            return WCATSWPF.Helper.WHelper.GetConfigByKey(SettingConst.GUI_ClientTrade_UseLongAcctEx) == "1";
        }

        public static void SetUseLongAcctInstructionEx(bool useLongAcct)
        {
            WHelper.ModifyConfiguration(SettingConst.GUI_ClientTrade_UseLongAcctEx, useLongAcct ? "1" : "0");
        }

        public static bool IsUseNewOrderUpdateFileEx()
        {
            return WCATSWPF.Helper.WHelper.GetConfigByKey(SettingConst.GUI_ClientTrade_UseNewOrderUpdateFileEx) == "1";
        }

        public static void SetUseNewOrderUpdateFileEx(bool useNewOrderUpdateFile)
        {
            WHelper.ModifyConfiguration(SettingConst.GUI_ClientTrade_UseNewOrderUpdateFileEx, useNewOrderUpdateFile ? "1" : "0");
        }

        public static bool IsUseNewOrderUpdateFile()
        {
            return WCATSWPF.Helper.WHelper.GetConfigByKey(SettingConst.GUI_ClientTrade_UseNewOrderUpdateFile) == "1";
        }

        public static void SetUseNewOrderUpdateFile(bool useNewOrderUpdateFile)
        {
            WHelper.ModifyConfiguration(SettingConst.GUI_ClientTrade_UseNewOrderUpdateFile, useNewOrderUpdateFile ? "1" : "0");
        }

        public static bool IsUseNewOrderUpdateFileCSV()
        {
            // The key ends in FilCSV as it stands. The getter and SetUseNewOrderUpdateFileCSV use
            // this same key, so the two stay paired.
            return WCATSWPF.Helper.WHelper.GetConfigByKey(SettingConst.GUI_ClientTrade_UseNewOrderUpdateFilCSV) == "1";
        }

        public static void SetUseNewOrderUpdateFileCSV(bool useNewOrderUpdateFile)
        {
            WHelper.ModifyConfiguration(SettingConst.GUI_ClientTrade_UseNewOrderUpdateFilCSV, useNewOrderUpdateFile ? "1" : "0");
        }
    }
}
