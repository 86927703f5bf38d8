/*
 * Holds the DBF export settings for order and trade updates: the two output paths and whether
 * existing orders and trades are exported too. LoadParam reads them from configuration through
 * WHelper, falling back to default relative paths, and SaveParam writes them back. Both also load
 * or save the two OutputFiles configurations. Through IDataErrorInfo, bound views reject either
 * path unless its extension is .dbf.
 */
using System.ComponentModel;
using System.IO;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Mine
{
    public class OrderExportParam : BindableBase, IDataErrorInfo
    {
        private string _OrderOutputFile = string.Empty;
        private string _TradeOutputFile = string.Empty;
        private bool _OutputExistOrders;
        private bool _OutputExistTrades;

        public string OrderOutputFile
        {
            get
            {
                return _OrderOutputFile;
            }
            set
            {
                if (_OrderOutputFile != value)
                {
                    _OrderOutputFile = value;
                    OnPropertyChanged("OrderOutputFile");
                }
            }
        }

        public bool OutputExistOrders
        {
            get
            {
                return _OutputExistOrders;
            }
            set
            {
                if (_OutputExistOrders != value)
                {
                    _OutputExistOrders = value;
                    OnPropertyChanged("OutputExistOrders");
                }
            }
        }


        public string TradeOutputFile
        {
            get
            {
                return _TradeOutputFile;
            }
            set
            {
                if (_TradeOutputFile != value)
                {
                    _TradeOutputFile = value;
                    OnPropertyChanged("TradeOutputFile");
                }
            }
        }

        public bool OutputExistTrades
        {
            get
            {
                return _OutputExistTrades;
            }
            set
            {
                if (_OutputExistTrades != value)
                {
                    _OutputExistTrades = value;
                    OnPropertyChanged("OutputExistTrades");
                }
            }
        }


        /// <summary>
        /// Empty or missing path settings fall back to the defaults under DBFExport. The flags are
        /// true only when stored as exactly "1", so a missing key means false.
        /// </summary>
        public void LoadParam()
        {
            string orderOutput = WHelper.GetConfigByKey(tbOrderUpdateFileKey, "");
            if (string.IsNullOrEmpty(orderOutput))
            {
                orderOutput = _DefaultOrderFile;
            }

            OutputFiles.Singleton.OrderUpdatesExtInfoConfiguration.Load();

            OutputFiles.Singleton.CancelRejectInfoConfiguration.Load();

            string tradeOutput = WHelper.GetConfigByKey(tbTradeUpdateFileKey, "");
            if (string.IsNullOrEmpty(tradeOutput))
            {
                tradeOutput = _DefaultTradeFile;
            }

            OrderOutputFile = orderOutput;
            TradeOutputFile = tradeOutput;

            OutputExistOrders = WHelper.GetConfigByKey(checkOutputExistOrdersKey, "") == "1";
            OutputExistTrades = WHelper.GetConfigByKey(checkOutputExistTradesKey, "") == "1";
        }

        /// <summary>
        /// Flags are stored as "1" or "0" to match LoadParam; paths are stored as entered, even if
        /// they failed validation.
        /// </summary>
        public void SaveParam()
        {
            WHelper.ModifyConfiguration(tbOrderUpdateFileKey, OrderOutputFile, "");

            OutputFiles.Singleton.OrderUpdatesExtInfoConfiguration.Save();
            OutputFiles.Singleton.CancelRejectInfoConfiguration.Save();

            WHelper.ModifyConfiguration(tbTradeUpdateFileKey, TradeOutputFile, "");

            WHelper.ModifyConfiguration(checkOutputExistOrdersKey, OutputExistOrders ? "1" : "0", "");
            WHelper.ModifyConfiguration(checkOutputExistTradesKey, OutputExistTrades ? "1" : "0", "");
        }


        #region ViewData Verification

        /// <summary>
        /// No object-level error; validation is reported per property through the indexer.
        /// </summary>
        string IDataErrorInfo.Error
        {
            get { return null; }
        }

        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                CommandManager.InvalidateRequerySuggested(); //强制触发CanExecute
                return GetValidationError(columnName);
            }
        }

        /// <summary>
        /// Configuration key names; renaming one orphans the values saved under the old name.
        /// </summary>
        private static readonly string tbOrderUpdateFileKey = "tbOrderUpdateFile";
        private static readonly string checkOutputExistOrdersKey = "checkExistOrder";
        private static readonly string tbTradeUpdateFileKey = "tbTradeUpdateFile";
        private static readonly string checkOutputExistTradesKey = "checkExistTrade";
        /// <summary>
        /// Relative defaults, used when the stored path is empty.
        /// </summary>
        private readonly string _DefaultOrderFile = "DBFExport\\order_updates.dbf";
        private readonly string _DefaultTradeFile = "DBFExport\\trade.dbf";

        /// <summary>
        /// Case-insensitive extension check: "trade.DBF" passes, while "trade.dbf.bak" and a name
        /// without an extension fail.
        /// </summary>
        private bool IsDbfFileName(string fileName)
        {
            string dbfExtension = ".dbf";
            var extension = Path.GetExtension(fileName);
            return string.Compare(extension, dbfExtension, true) == 0;
        }


        /// <summary>
        /// Only the two path properties are validated, and every other name yields no error;
        /// overrides can add rules for further properties.
        /// </summary>
        protected virtual string GetValidationError(string columnName)
        {
            if (columnName == "OrderOutputFile")
            {
                if (!IsDbfFileName(this.OrderOutputFile))
                {
                    return ResourcesHelper.GetResource("Res_PleaseSpecifyTheDBFFile");
                }
                else
                {
                    return null;
                }
            }
            else if (columnName == "TradeOutputFile")
            {
                if (!IsDbfFileName(this.TradeOutputFile))
                {
                    return ResourcesHelper.GetResource("Res_PleaseSpecifyTheDBFFile");
                }
                else
                {
                    return null;
                }
            }

            return null;
        }

        #endregion
    }
}
