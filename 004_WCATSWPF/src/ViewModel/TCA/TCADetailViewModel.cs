/*
 * Backs a query form for TCA slippage details. The form has a single-day or date-range mode plus
 * account and algorithm filters, and the query command is disabled while IsQuerying is true.
 * QuerySlippageDetail checks the dates, calls the shared TCAClientBizManager connection, and on
 * the dispatcher fills DetailGrid or shows the error. When a result row is double-clicked, the row
 * is turned into performance and trade lists, and a chart tab is opened in the TCAFrameViewModel
 * tab. That tab builds a TCAGraphicViewModel from the row's date, symbol, order, node and
 * algorithm fields.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using static CATSBizManager_CSharp.CommonTcaFuncResp;

namespace WCATSWPF.ViewModel.TCA
{
    public class TCADetailViewModel : CloseFloatableViewModel
    {
        /// <summary>
        /// Single-day mode is the default. QuerySlippageDetail reads only this flag, so the range
        /// mode is used whenever it is false.
        /// </summary>
        private bool _IsSingleDayChecked = true;
        public bool IsSingleDayChecked
        {
            get { return _IsSingleDayChecked; }
            set
            {
                if (_IsSingleDayChecked != value)
                {
                    _IsSingleDayChecked = value;
                    OnPropertyChanged(nameof(IsSingleDayChecked));
                }
            }
        }

        private bool _IsStartDayToEndDayChecked;
        public bool IsStartDayToEndDayChecked
        {
            get { return _IsStartDayToEndDayChecked; }
            set
            {
                if (_IsStartDayToEndDayChecked != value)
                {
                    _IsStartDayToEndDayChecked = value;
                    OnPropertyChanged(nameof(IsStartDayToEndDayChecked));
                }
            }
        }

        private DateTime _SingleDate;
        public DateTime SingleDate
        {
            get { return _SingleDate; }
            set
            {
                if (_SingleDate != value)
                {
                    _SingleDate = value;
                    OnPropertyChanged(nameof(SingleDate));
                }
            }
        }

        private DateTime _StartDate;
        public DateTime StartDate
        {
            get { return _StartDate; }
            set
            {
                if (_StartDate != value)
                {
                    _StartDate = value;
                    OnPropertyChanged(nameof(StartDate));
                }
            }
        }

        private DateTime _EndDate;
        public DateTime EndDate
        {
            get { return _EndDate; }
            set
            {
                if (_EndDate != value)
                {
                    _EndDate = value;
                    OnPropertyChanged(nameof(EndDate));
                }
            }
        }

        // 客户账户
        private string acct;
        public string Acct
        {
            get { return acct; }
            set
            {
                if (acct != value)
                {
                    acct = value;
                    OnPropertyChanged(nameof(Acct));
                }
            }
        }

        // 客户账户类型
        private string acctType;
        public string AcctType
        {
            get { return acctType; }
            set
            {
                if (acctType != value)
                {
                    acctType = value;
                    OnPropertyChanged(nameof(AcctType));
                }
            }
        }


        // 算法账户
        private string catAcct;
        public string CatAcct
        {
            get { return catAcct; }
            set
            {
                if (catAcct != value)
                {
                    catAcct = value;
                    OnPropertyChanged(nameof(CatAcct));
                }
            }
        }

        // 算法
        private string algoId;
        public string AlgoId
        {
            get { return algoId; }
            set
            {
                if (algoId != value)
                {
                    algoId = value;
                    OnPropertyChanged(nameof(AlgoId));
                }
            }
        }

        private bool _IsQuerying;
        public bool IsQuerying
        {
            get { return _IsQuerying; }
            set
            {
                if (_IsQuerying != value)
                {
                    _IsQuerying = value;
                    OnPropertyChanged(nameof(IsQuerying));
                    // Asks WPF's CommandManager to re-evaluate CanExecute, so controls bound to
                    // QuerySlippageDetailCommand update as soon as the flag changes.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }


        private ICommand _QuerySlippageDetailCommand;
        public ICommand QuerySlippageDetailCommand
        {
            get
            {
                if (_QuerySlippageDetailCommand == null)
                {
                    _QuerySlippageDetailCommand = new RelayCommand(param =>
                    {
                        QuerySlippageDetail();

                    }, param =>
                    {
                        // Prevents overlapping queries. The flag is cleared by the result callback
                        // or by the CATSBizException handler.
                        return !IsQuerying;
                    });

                }
                return _QuerySlippageDetailCommand;
            }
        }



        private ICommand _ClearConditionCommand;

        public ICommand ClearConditionCommand
        {
            get
            {
                if (_ClearConditionCommand == null)
                {
                    _ClearConditionCommand = new RelayCommand(param =>
                    {
                        // Resets the four filter fields but not the dates, then detaches the
                        // current rows from the grid.
                        ClearCodition();
                        DetailGrid.ClearData();
                    }, param =>
                    {
                        return true;
                    });
                }
                return _ClearConditionCommand;
            }
        }

        private void ClearCodition()
        {
            CatAcct = string.Empty;
            AlgoId = string.Empty;
            Acct = string.Empty;
            AcctType = string.Empty;
        }

        public override int LayoutRegionCount => 2;

        public TCADataGridViewModel DetailGrid { get; private set; } = new TCADataGridViewModel();

        public TCADetailViewModel()
        {
            // All three dates carry the current time of day. The default range of ten days is
            // within the 31-day limit checked when querying.
            SingleDate = DateTime.Now;
            EndDate = DateTime.Now;
            StartDate = DateTime.Now.AddDays(-10);

            // Subscribes once for the life of this view model, so each double-click in the grid
            // opens a chart tab.
            DetailGrid.DoubleClickedEvent += DetailGrid_DoubleClickedEvent;
        }

        /// <summary>
        /// 根据字典值中的字段映射关系，组装符合界面展示的对象列表
        /// </summary>
        private IList<object> GetDynamicListByDictionary(Dictionary<string, TCAUtils.FieldDefinition> dictionary, IDictionary<string, object> detailDic)
        {
            // Yields one ExpandoObject per mapping entry, in the dictionary's enumeration order. A
            // mapping whose field_column is missing from the row yields an empty object instead of
            // being skipped, so the list always has as many items as the dictionary.
            var result = dictionary.Select(x =>
            {
                dynamic target = new ExpandoObject();
                IDictionary<string, object> targetDic = target as IDictionary<string, object>;
                if (!detailDic.ContainsKey(x.Value.field_column))
                {
                    return target;
                }
                object originFieldValue = detailDic[x.Value.field_column];
                targetDic["field_name"] = x.Value.field_name;
                targetDic["field_value"] = originFieldValue;
                // The value is converted only when both a type and a format are given. Otherwise
                // the raw value is kept and no format or type keys are added.
                if (!string.IsNullOrWhiteSpace(x.Value.field_type) &&
                    !string.IsNullOrWhiteSpace(x.Value.field_format))
                {
                    targetDic["field_format"] = x.Value.field_format;
                    targetDic["field_type"] = x.Value.field_type;
                    switch (x.Value.field_type)
                    {
                        case "number":
                            targetDic["field_value"] = (Convert.ToDouble(originFieldValue)).ToString(x.Value.field_format);
                            break;
                        case "time":
                            // The text goes through WHelper.PadTime with width 6, is parsed with
                            // field_format, and only the time of day is kept. For example, the
                            // padded text "093000" with format "HHmmss" becomes "09:30:00".
                            targetDic["field_value"] = DateTime.ParseExact(WCATSWPF.Helper.WHelper.PadTime(originFieldValue.ToString(), 6), x.Value.field_format, CultureInfo.CurrentCulture).TimeOfDay.ToString();
                            break;
                        case "percent":
                            // A fraction is scaled before formatting and no percent sign is added.
                            // For example, 0.0125 with format "F2" gives "1.25".
                            targetDic["field_value"] = (Convert.ToDouble(originFieldValue) * 100).ToString(x.Value.field_format);
                            break;
                        default:
                            break;
                    }
                }
                return target;
            });
            // ToList runs every conversion now, so a value that fails to parse throws inside the
            // double-click handler.
            return result.ToList();
        }

        private void DetailGrid_DoubleClickedEvent(object item)
        {
            // Both mapping dictionaries are fetched again on every double-click.
            var slippageDictionary = TCAUtils.GetSummaryPerformanceItems();
            var tradeSummaryDictionary = TCAUtils.GetSummaryTradeItems();

            // The clicked item must be a dictionary-backed row. The lookups below dereference
            // detailDic without a null check.
            var detailDic = item as IDictionary<string, object>;
            // ToString is used here, whereas the fields in the tab generator use "as string". A
            // non-string value there becomes null and counts as missing.
            string startTime = detailDic.ContainsKey("STARTTIME") ? detailDic["STARTTIME"].ToString() : string.Empty;
            string endTime = detailDic.ContainsKey("ENDTIME") ? detailDic["ENDTIME"].ToString() : string.Empty;
            var performances = GetDynamicListByDictionary(slippageDictionary, detailDic);
            // Both lists are built at click time and captured by the generator below, so the tab
            // shows the row's values as they were when it was opened.
            var trades = GetDynamicListByDictionary(tradeSummaryDictionary, detailDic);
            (MainWindowViewModel.Singleton.GetTab(typeof(TCAFrameViewModel)) as TCAFrameViewModel).AppendTab(new ClosableTabHeaderedContentViewModel()
            {
                Header = $"Res_Chart",
                IconSource = "/WCATSWPF;component/Image/achievementchart.png",
                AccentIconSource= "/WCATSWPF;component/Image/achievementchartaccent.png",
                DisableFloat = false,
                Generator = new ContentGenerator(() =>
                {
                    // This generator runs when the tab content is created, not at the time of the
                    // click.
                    string slippageDataDate = detailDic.ContainsKey("SLIPPAGEDATADATE") ? detailDic["SLIPPAGEDATADATE"] as string : string.Empty;
                    string symbol = detailDic.ContainsKey("SYMBOL") ? detailDic["SYMBOL"] as string : string.Empty;
                    string orderId = detailDic.ContainsKey("ORDERID") ? detailDic["ORDERID"] as string : string.Empty;
                    string node = detailDic.ContainsKey("NODE") ? detailDic["NODE"] as string : string.Empty;
                    string algoId = detailDic.ContainsKey("ALGOID") ? detailDic["ALGOID"] as string : string.Empty;
                    // Without a date, symbol, order id or node, no content is produced. The
                    // algorithm id alone may be empty.
                    if (string.IsNullOrWhiteSpace(slippageDataDate) || string.IsNullOrWhiteSpace(symbol) || string.IsNullOrWhiteSpace(orderId) || string.IsNullOrWhiteSpace(node))
                    {
                        return null;
                    }
                    return new TCAGraphicViewModel(slippageDataDate, symbol, algoId, orderId, node)
                    {
                        DisplayName = $"Res_Chart",
                        TradeRows = trades,
                        PerformanceRows = performances,
                        StartTime = startTime,
                        EndTime = endTime
                    };
                })
            });
        }

        public void QuerySlippageDetail()
        {
            try
            {
                DateTime beginDate, endDate;
                if (IsSingleDayChecked)
                {
                    beginDate = SingleDate;
                    endDate = SingleDate;
                }
                else
                {
                    beginDate = StartDate;
                    endDate = EndDate;
                    if (endDate < beginDate)
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource(nameof(Properties.Resources.Res_TheStartTimeCannotBeGreaterThanTheEndTime)), ResourcesHelper.GetResource(nameof(Properties.Resources.Res_Remind)), true);
                        return;
                    }
                    // Adds a 31-day limit, and the comparison includes the time of day. For
                    // example, a start 31 days before the end at the same clock time passes, but
                    // one 31 days and one minute earlier is rejected.
                    if (beginDate < endDate.AddDays(-31))
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource(nameof(Properties.Resources.Res_QueryIntervalCanTBeGreaterThan31Days)), ResourcesHelper.GetResource(nameof(Properties.Resources.Res_Remind)), true);
                        return;
                    }
                }
                // Set before the call so the command disables at once, even though the reply comes
                // back asynchronously.
                IsQuerying = true;
                // Each date is sent as an eight-digit yyyyMMdd integer, year × 10000 + month × 100
                // + day. The shared BizInstance must already exist, so TCAClientBizManager.Init
                // must have succeeded.
                TCAClientBizManager.BizInstance.GetCatsTcaManager().QuerySlippageDetail(TCAUtils.CatsAcct, TCAUtils.Role,
                   beginDate.ToString("yyyyMMdd").ToInt(-1),
                   endDate.ToString("yyyyMMdd").ToInt(-1),
                   CatAcct,
                   AlgoId,
                   AcctType,
                   Acct,
                   string.Empty,
                   string.Empty,
                   new T_CatsBizNotify<CommonTcaFuncResp>(cb =>
                   {
                       // The reply may arrive on another thread, so grid updates and the flag
                       // reset are moved to the dispatcher.
                       Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                       {
                           // A return code of 0 means success. Any other code is shown with its
                           // number and the server's error text.
                           if (cb.nRetCode == 0)
                           {
                               DetailGrid.FillData(cb.retVal);
                           }
                           else
                           {
                               MessageBoxUtils.WPFMessageBox.Show($"{ResourcesHelper.GetResource(nameof(Properties.Resources.Res_FailedToQueryTCADetails))}({cb.nRetCode})：{cb.sErrorMsg}", ResourcesHelper.GetResource(nameof(Properties.Resources.Res_Remind)), true);
                           }
                           IsQuerying = false;
                       }));
                   }));
            }
            catch (CATSBizException ex)
            {
                // Errors thrown before a reply arrives are logged and shown, and the flag is
                // cleared here because no callback will run.
                WCATSWPF.Helper.WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Error, "QuerySlippageDetail exception: " + ex.Message);
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource(nameof(Properties.Resources.Res_AbnormalQueryOfTCADetails)) + ex.Message, ResourcesHelper.GetResource(nameof(Properties.Resources.Res_Remind)), true);
                IsQuerying = false;
            }
        }
    }
}
