/*
 * Shows the components of the ETF whose code is typed into an OrderViewModel. Each SymbolChanged
 * event either clears the table, when the code is blank, or calls LoadData. LoadData queries the
 * component table for that code, reading at most 1000 rows ordered by security code. Each row with
 * at least three columns becomes an ETFInfoItemViewModel. OnLoad finds the code edit control
 * inside the loaded Grid so that SetFocus can move keyboard focus to it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    public class ETFUIShowCheckViewModel : CloseableViewModel
    {
        /// <summary>
        /// ETF数据表格数据源
        /// </summary>
        private ObservableCollectionPlus<ETFInfoItemViewModel> _ETFSource = new ObservableCollectionPlus<ETFInfoItemViewModel>();
        /// <summary>
        /// ETF数据数据源
        /// </summary>
        public ObservableCollectionPlus<ETFInfoItemViewModel> ETFSource
        {
            get { return _ETFSource; }
            set { this.UpdateProperty(ref _ETFSource, value,"ETFSource"); }
        }

        private OrderViewModel _Order;
        public OrderViewModel Order
        {
            get { return _Order; }
            set { this.UpdateProperty(ref _Order, value, "Order"); }
        }

        private Controls.WCATSACEdit _EditCode;
        protected override void OnLoad(object param)
        {
            Grid paramGrid = param as Grid;

            // Stays null when the element is not a WCATSACEdit; SetFocus then does nothing.
            _EditCode = WPFHelper.FindElement<FrameworkElement>(paramGrid, "_txCode") as Controls.WCATSACEdit;

            base.OnLoad(param);
        }

        /// <summary>
        /// 焦点设置为代码控件
        /// </summary>
        public void SetFocus()
        {
            // Focus is only moved when it is not already inside the control, so typing in it is
            // not disturbed.
            if(_EditCode!=null && !_EditCode.IsKeyboardFocusWithin )
            {
                _EditCode.Focus();
            }         
        }

        public ETFUIShowCheckViewModel()
        {
            Order = new OrderViewModel();
            // Subscribed once, in the constructor; from then on every symbol edit drives the
            // table.
            Order.SymbolChanged += Order_SymbolChanged;
        }

        private void Order_SymbolChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(Order.Symbol))
            {
                ETFSource.Clear();
            }
            else
            {
                LoadData();
            }
        }

        /// <summary>
        /// async void: a quick change of symbol can start overlapping queries; only a query whose
        /// code still matches Order.Symbol when it completes fills the table.
        /// </summary>
        private async void LoadData()
        {
            // Snapshot taken before the awaits, so the result can be compared with the symbol
            // current at completion.
            var symbol = Order.Symbol;
            // An unknown code returns at once, leaving the previous rows in the table and skipping
            // the command refresh at the end.
            var com = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Order.Symbol);
            if (com == null)
                return;

            var isDebugVersion = CATSAccountInfoAdapter.GetCATSAccountInfo().IsDebugVersion();
            // The debug version reads one table name and any other version reads the other.
            var tab2 = isDebugVersion ? "sds.etf_component" : "sds.etf_component@CATS_BJ_SDS";
            // Single quotes are doubled for the SQL literal, so O'X becomes O''X. ROW_NUMBER over
            // security_code caps the result at 1000 rows.
            var sqlBase = $"SELECT security_code, replace_flag, component_amount FROM (SELECT t.security_code,t.replace_flag,t.component_amount, ROW_NUMBER() OVER (ORDER BY security_code) AS rn FROM {tab2} t WHERE component_code = '{Order.Symbol?.Replace("'", "''")}') WHERE rn <= 1000";


            // Both lists stay empty because the query text already contains the code.
            List<string> paramNames = new List<string>();
            List<string> paramValues = new List<string>();
            var manager = await ExteneralDataHelper.getFDBizManager();

            if (manager != null)
            {
                CRetVal<CATSFDData> retVal = await CATSAwaitAdapter.QueryFDData(sqlBase, paramNames, paramValues, manager);

                // A failed query or a changed symbol leaves the table as it was.
                if (retVal.nRetCode == 0 && string.Equals(symbol, Order.Symbol))
                {
                    ETFSource.Clear();
                    // An empty result leaves the table cleared and logs a warning.
                    if (retVal?.retVal.TableData != null && retVal.retVal.TableData.Count > 0)
                    {
                        for (int i = 0; i < retVal.retVal.TableData.Count; i++)
                        {
                            List<string> row = retVal.retVal.TableData[i];
                            // Rows with fewer than three columns are skipped.
                            if (row.Count >= 3)
                            {
                                ETFInfoItemViewModel viewModel = new ETFInfoItemViewModel();
                                viewModel.ETFSymbol = row[0].Trim();
                                viewModel.ReplaceFlag = row[1].Trim();
                                // Non-numeric amounts leave ComponentAmount at its default of 0.
                                if (row[2].Trim().IsDoubleNotNaN())
                                    viewModel.ComponentAmount = double.Parse(row[2]);
                                // Every row is tagged with the queried ETF code, which
                                // InstanceFilter compares.
                                viewModel.Symbol = Order.Symbol;

                                ETFSource.Add(viewModel);
                            }

                        }
                    }
                    else
                    {
                        Helper.WHelper.AppendEventLog(LogLevel.Warn, $"QueryFDData:{retVal?.nRetCode}-{retVal?.sErrorMsg}");
                    }
                }
            }
            // Run through the dispatcher so commands re-evaluate CanExecute on the UI thread,
            // whether or not rows were loaded.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                CommandManager.InvalidateRequerySuggested();

            }));
        }

        /// <summary>
        /// A blank Order.Symbol lets every item pass. Otherwise an item passes only when its Symbol
        /// exactly and case-sensitively equals Order.Symbol.
        /// </summary>
        private bool InstanceFilter(ETFInfoItemViewModel instance)//筛选
        {
            if (string.IsNullOrWhiteSpace(Order.Symbol))
                return true;

            return string.Equals(Order.Symbol, instance.Symbol);
        }
    }

    /// <summary>
    /// ETF ViewModel
    /// </summary>
    public class ETFInfoItemViewModel : BindableBase
    {
        /// <summary>
        /// ETF基金代码
        /// </summary>
        private string _ETFSymbol;
        /// <summary>
        /// LoadData fills this from the query's security_code column.
        /// </summary>
        public string ETFSymbol
        {
            get { return _ETFSymbol; }
            set
            {
                if (_ETFSymbol != value)
                {
                    _ETFSymbol = value;
                    OnPropertyChanged("ETFSymbol");
                }
            }
        }

        /// <summary>
        /// 成分股代码
        /// </summary>
        private string _Symbol;
        /// <summary>
        /// LoadData sets this to the ETF code that was queried.
        /// </summary>
        public string Symbol
        {
            get { return _Symbol; }
            set { this.UpdateProperty(ref _Symbol, value, "Symbol"); }
        }

        /// <summary>
        /// 替代标志
        /// </summary>
        private string _ReplaceFlag;
        public string ReplaceFlag
        {
            get { return _ReplaceFlag; }
            set { this.UpdateProperty(ref _ReplaceFlag, value, "ReplaceFlag"); }
        }

        /// <summary>
        /// 成份证券数量
        /// </summary>
        private double _ComponentAmount;
        /// <summary>
        /// Set by LoadData only when the third column parses as a number that is not NaN.
        /// </summary>
        public double ComponentAmount
        {
            get { return _ComponentAmount; }
            set { this.UpdateProperty(ref _ComponentAmount, value, "ComponentAmount"); }
        }
    }
}
