/*
 * Turns a parsed client instruction into a ClientOrder or a ClientCancel, chosen by its type
 * character, and tells which kind of order and account an instruction belongs to.
 * IsOrderInstruction and IsCancelInstruction gate both translations and every account-type test,
 * so a null instruction or a cancel never counts as a stock, credit, option or future order. The
 * remaining methods read and write on/off switches in the application configuration. Each switch
 * is stored as "1" or "0" under its own SettingConst key.
 */
using WCATSWPF.ViewModel.Trade.ClientTrade;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.OTC
{
    public class OTCClientInstructionUtils
    {
        /// <summary>
        /// Returns null for a null instruction or for any type other than 'O'. Otherwise it copies
        /// account, symbol, side, price type, price, quantity, order parameter and remark into a
        /// new order keyed by the client id. IsMoneyAmount is fixed to false, so Qty is never
        /// flagged as a money amount, and ErrorMsg starts empty.
        /// </summary>
        public static ClientOrder TranslateToOrder(OTCClientInstruction instruction)
        {
            if (false == IsOrderInstruction(instruction))
            {
                return null;
            }

            ClientOrder order = new(instruction.ClientId)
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
                ErrorMsg = string.Empty,
            };

            return order;
        }

        /// <summary>
        /// Follows the same pattern as TranslateToOrder for type 'C': it returns null unless the
        /// instruction is a cancel. The instruction's OrderNo becomes the order number to cancel.
        /// </summary>
        public static ClientCancel TranslateToCancel(OTCClientInstruction instruction)
        {
            if (false == IsCancelInstruction(instruction))
            {
                return null;
            }

            ClientCancel cancel = new(instruction.ClientId)
            {
                Acct = instruction.Acct,
                AcctType = instruction.AcctType,
                OrderNoToCancel = instruction.OrderNo,
                ClientRemark = instruction.ClientRemark,
                ErrorMsg = string.Empty
            };

            return cancel;
        }

        /// <summary>
        /// Both the null check and the exact character match are needed. Any type character other
        /// than 'O' or 'C' makes both type tests false, so both translations return null.
        /// </summary>
        public static bool IsOrderInstruction(OTCClientInstruction instruction)
        {
            return instruction != null && instruction.InstructionType == 'O';
        }

        public static bool IsCancelInstruction(OTCClientInstruction instruction)
        {
            return instruction != null && instruction.InstructionType == 'C';
        }

        /// <summary>
        /// The account-type tests apply only to order instructions. For a cancel or a null
        /// instruction they return false before CATSBizBase is consulted.
        /// </summary>
        public static bool IsOptionOrderInstruction(OTCClientInstruction instruction)
        {
            return IsOrderInstruction(instruction) && CATSBizBase.IsOptionAcct(instruction.AcctType);
        }

        public static bool IsFutureOrderInstruction(OTCClientInstruction instruction)
        {
            return IsOrderInstruction(instruction) && CATSBizBase.IsFutureAcct(instruction.AcctType);
        }

        public static bool IsCreditOrderInstruction(OTCClientInstruction instruction)
        {
            return IsOrderInstruction(instruction) && CATSBizBase.IsCreditAcct(instruction.AcctType);
        }

        public static bool IsStockOrderInstruction(OTCClientInstruction instruction)
        {
            return IsOrderInstruction(instruction) && CATSBizBase.IsStockAcct(instruction.AcctType);
        }

        /// <summary>
        /// Every getter here returns true only when the stored setting is exactly "1"; any other
        /// stored value reads as false. Every setter writes "1" or "0", so a set followed by the
        /// matching get reads back the same flag.
        /// </summary>
        public static bool IsUseLongAcctInstruction()
        {
            return "1" == WHelper.GetConfigByKey(SettingConst.GUI_ClientTrade_UseLongAcct, "");
        }

        public static bool IsUseLongAcctAndLongAcctTypeInstruction()
        {
            return "1" == WHelper.GetConfigByKey(SettingConst.GUI_ClientTrade_UseLongAcctAndLongAcctType, "");
        }

        public static bool IsUseLongAcctAndLongAcctTypeInstructionCSV()
        {
            return "1" == WHelper.GetConfigByKey(SettingConst.GUI_ClientTrade_UseLongAcctAndLongAcctTypeCSV, "");
        }

        public static void SetUseLongAcctInstruction(bool useLongAcct)
        {
            WHelper.ModifyConfiguration(SettingConst.GUI_ClientTrade_UseLongAcct, useLongAcct ? "1" : "0", "");
        }

        public static void SetUseLongAcctAndLongAcctTypeInstruction(bool useLongAcctLongAcctType)
        {
            WHelper.ModifyConfiguration(SettingConst.GUI_ClientTrade_UseLongAcctAndLongAcctType, useLongAcctLongAcctType ? "1" : "0", "");
        }

        public static void SetUseLongAcctAndLongAcctTypeInstructionCSV(bool useLongAcctLongAcctType)
        {
            WHelper.ModifyConfiguration(SettingConst.GUI_ClientTrade_UseLongAcctAndLongAcctTypeCSV, useLongAcctLongAcctType ? "1" : "0", "");
        }

        public static bool IsUseLongAcctInstructionCSV()
        {
            return "1" == WHelper.GetConfigByKey(SettingConst.GUI_ClientTrade_UseLongAcctCSV, "");
        }

        public static void SetUseLongAcctInstructionCSV(bool useLongAcct)
        {
            WHelper.ModifyConfiguration(SettingConst.GUI_ClientTrade_UseLongAcctCSV, useLongAcct ? "1" : "0", "");
        }

        public static bool IsUseLongAcctInstructionEx()
        {
            return "1" == WHelper.GetConfigByKey(SettingConst.GUI_ClientTrade_UseLongAcctEx, "");
        }

        public static void SetUseLongAcctInstructionEx(bool useLongAcct)
        {
            WHelper.ModifyConfiguration(SettingConst.GUI_ClientTrade_UseLongAcctEx, useLongAcct ? "1" : "0", "");
        }

        #region 新指令回报外部文件
        /// <summary>
        /// The switches in this region follow the same "1"/"0" convention, with separate keys for
        /// the plain and CSV variants.
        /// </summary>
        public static bool IsUseNewOrderUpdateFile()
        {
            return "1" == WHelper.GetConfigByKey(SettingConst.GUI_ClientTrade_UseNewOrderUpdateFile, "");
        }

        public static void SetUseNewOrderUpdateFile(bool useNewOrderUpdateFile)
        {
            WHelper.ModifyConfiguration(SettingConst.GUI_ClientTrade_UseNewOrderUpdateFile, useNewOrderUpdateFile ? "1" : "0", "");
        }
        public static bool IsUseNewOrderUpdateFileCSV()
        {
            return "1" == WHelper.GetConfigByKey(SettingConst.GUI_ClientTrade_UseNewOrderUpdateFilCSV, "");
        }

        public static void SetUseNewOrderUpdateFileCSV(bool useNewOrderUpdateFile)
        {
            WHelper.ModifyConfiguration(SettingConst.GUI_ClientTrade_UseNewOrderUpdateFilCSV, useNewOrderUpdateFile ? "1" : "0", "");
        }
        #endregion
    }
}
