/*
 * Builds the TCA frame with a summary tab and a details tab and starts the TCA client's
 * initialisation. The result of Init is handled on the application dispatcher: on success it
 * stores the account, queries the UI configuration and logs in; on failure it only clears
 * IsIniting. IsIniting stays true until the configuration query reports back, a call throws, or
 * Init fails. Each tab's IsSelected changes hide or restore the layout of that tab's content.
 */
using System.Windows.Data;
using System.Windows;
using System.Collections.Generic;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.Common;
using WCATSWPF.ViewModel;
using System.Windows.Threading;
namespace WCATSWPF.ViewModel.TCA
{
    public class TCAFrameViewModel : FrameViewModelEx
    {
        #region Property

        public bool IsIniting
        {
            get
            {
                return _IsIniting;
            }
            set
            {
                if (_IsIniting != value)
                {
                    this._IsIniting = value;
                    this.OnPropertyChanged("IsIniting");
                }
            }
        }
        public bool IsTCAEnable
        {
            get
            {
                return _IsTCAEnable;
            }
            set
            {
                if (_IsTCAEnable != value)
                {
                    this._IsTCAEnable = value;
                    this.OnPropertyChanged("IsTCAEnable");
                }
            }
        }
        public string TCAErrMsg
        {
            get
            {
                return _TCAErrMsg;
            }
            set
            {
                if (_TCAErrMsg != value)
                {
                    this._TCAErrMsg = value;
                    this.OnPropertyChanged("TCAErrMsg");
                }
            }
        }
        /// <summary>
        /// Starts true so the view can show an initialising state before the asynchronous Init
        /// result arrives.
        /// </summary>
        private bool _IsIniting = true;
        private bool _IsTCAEnable;
        private string _TCAErrMsg = string.Empty;
        private string _TCATabTitle = "TCA";
        #endregion
        
        public TCAFrameViewModel()
            :base()
        {
           
            // The callback is passed to BeginInvoke, so property changes and the follow-up calls
            // run on the UI dispatcher whatever thread Init reports from.
            TCAClientBizManager.Init((ret,msg)=>{
                Application.Current.Dispatcher.BeginInvoke(()=> 
                {
                    IsTCAEnable = ret;
                    TCAErrMsg = msg;
                    if (IsTCAEnable)
                    {
                        var acct = WCATSWPF.CATSAdapter.CATSAccountInfoAdapter.GetCATSAccountInfo();
                        // With no account info, CatsAcct keeps whatever value it already held, and
                        // Login uses that value.
                        if (acct != null)
                        {
                            TCAUtils.CatsAcct = acct.CatsAccount;
                        }
                        // QueryUiConfig is what clears IsIniting in its callback; Login clears it
                        // only when its call throws.
                        QueryUiConfig();
                        Login();
                    }
                    else
                    {
                        IsIniting = false;
                    }
                });
            });
            // The Generator lambda builds the tab's view model; the summary view model gets this
            // frame as its TabParentObject, while the details one does not.
            AppendTab(new TabHeaderedContentViewModel()
            {
                Header = "Res_PerformanceSummary",
                IconSource = "/WCATSWPF;component/Image/achievementstotal.png",
                AccentIconSource = "/WCATSWPF;component/Image/achievementstotalaccent.png",
                DisableFloat = false,
                Generator = new ContentGenerator(() =>
                {
                    return new TCASummaryViewModel()
                    {
                        DisplayName = "Res_PerformanceSummary",
                        TabParentObject = this
                    };
                })
            });
            AppendTab(new TabHeaderedContentViewModel()
            {
                Header = "Res_PerformanceDetails",
                IconSource = "/WCATSWPF;component/Image/achievementdetail.png",
                AccentIconSource = "/WCATSWPF;component/Image/achievementdetailaccent.png",
                DisableFloat = false,
                Generator = new ContentGenerator(() =>
                {
                    return new TCADetailViewModel() { DisplayName = "Res_PerformanceDetails" };
                })
            });
            // Runs after both AppendTab calls so every appended tab is subscribed for selection
            // changes.
            foreach (BaseViewModel var in this.Tabs)
            {
                var.PropertyChanged += Tab_PropertyChanged;
            }
            
            // Makes the first tab current in the default collection view of Tabs.
            CollectionViewSource.GetDefaultView(Tabs).MoveCurrentToPosition(0);
        }
        public override string GetHeaderName()
        {
            return _TCATabTitle;
        }
        private void Tab_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSelected")
            {
                TabHeaderedContentViewModel tab = sender as TabHeaderedContentViewModel;
                // A tab whose content has not been created yet is skipped, so nothing is hidden or
                // restored for it.
                if(tab == null || tab.Content == null)
                {
                    return;
                }
                if (tab.Content is BaseViewModel)
                {
                    BaseViewModel bv = tab.Content as BaseViewModel;
                    if (bv != null)
                    {
                        if (!tab.IsSelected)
                        {
                            bv.LayoutInvisible();
                        }
                        else
                            bv.RecoverLayoutVisible();
                    }
                }
            }
        }
        /// <summary>
        /// Sends the account to the TCA manager and reads the role from the reply; a failing return
        /// code is only logged.
        /// </summary>
        private void Login()
        {
            try
            {
                TCAClientBizManager.BizInstance.GetCatsTcaManager().Login(TCAUtils.CatsAcct, (cb) =>
                {
                    if (cb.nRetCode == 0)
                    {
                        // Parses the first column of each row into TCAUtils.Role, so with several
                        // rows the last row decides; TryParse sets Role to 0 when the text is not
                        // an integer.
                        foreach (List<string> oneRow in cb.retVal.tableResult)
                        {
                            int.TryParse(oneRow[0], out TCAUtils.Role);
                        }
                    }
                    else
                    {
                        Helper.WHelper.AppendEventLog(Const.LogLevel.Error, "TCALogin failed: " + cb.nRetCode + ":" + cb.sErrorMsg);
                    }
                }
                );
            }
            catch (CATSBizManager_CSharp.CATSBizException cbe)
            {
                Helper.WHelper.AppendEventLog(Const.LogLevel.Error, "QueryUiConfig exception: " + cbe.Message);
                // Without this, a throwing call would leave IsIniting true, because the callback
                // that clears it never runs.
                IsIniting = false;
            }
        }
        /// <summary>
        /// Requests the UI configuration and stores it through TCAUtils; the callback clears
        /// IsIniting whatever the return code.
        /// </summary>
        private void QueryUiConfig()
        {
            try
            {
                TCAClientBizManager.BizInstance.GetCatsTcaManager().QueryUiConfig(cb =>
                {
                    this.IsIniting = false;
                    if (cb.nRetCode == 0)
                    {
                        TCAUtils.StoreUIConfig(cb.retVal);
                    }
                    else
                    {
                        // A failing return code stores null instead of leaving an earlier
                        // configuration in place.
                        TCAUtils.StoreUIConfig(null);
                    }
                });
            }
            catch (CATSBizManager_CSharp.CATSBizException cbe)
            {
                Helper.WHelper.AppendEventLog(Const.LogLevel.Error, "QueryUiConfig exception: " + cbe.Message);
                IsIniting = false;
            }
        }
    }
}
