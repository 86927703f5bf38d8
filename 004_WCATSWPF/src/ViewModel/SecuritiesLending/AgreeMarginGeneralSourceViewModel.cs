/*
 * Hosts the margin-lending tabs. It publishes five tab resource keys in TabNameList. When
 * SelectedTabName changes, it switches pages about 100 ms later on the dispatcher of the thread
 * that set the name. SwitchTabPage creates each tab's child view model on first use and keeps it.
 * For four of the tabs it shows the chosen layout and hides the other three; the cash-info tab is
 * only created. OnLoad picks the first tab on the first load, and on later loads it re-applies the
 * tab already chosen.
 */
using System.Windows.Threading;
using WCATSWPF.DataModel;
using static WCATSWPF.Helper.WHelper;


namespace WCATSWPF.ViewModel.SecuritiesLending;
public class AgreeMarginGeneralSourceViewModel : BaseViewModel
{
    /// <summary>
    /// tab标签名称
    /// </summary>
    public static string _TabName_Position => "Res_NewTestament";

    /// <summary>
    ///  现存合同管理
    /// </summary>
    public static string _TabName_Fund => "Res_ExistenceContractManagement";
    /// <summary>
    /// Tab names are resource keys, and SwitchTabPage matches SelectedTabName against them by
    /// string equality.
    /// </summary>
    public static string _TabName_His_Contract => "Res_Historicalcontractquery";
    public static string _TabName_His_EnTrust => "Res_HistoricalEntrustquery";
    /// <summary>
    /// Unlike the other names this is a settable static field, so SwitchTabPage compares against
    /// whatever value it holds at that moment.
    /// </summary>
    public static string _TabName_CashInfo = "Res_PositionInformationInquiry";

    /// <summary>
    /// Tab标签名称集合
    /// </summary>
    private string[]? _TabNameList;
    /// <summary>
    /// Holds the five names in the order the constructor lists them.
    /// </summary>
    public string[]? TabNameList
    {
        get { return _TabNameList; }
        private set
        {
            if (_TabNameList != value)
            {
                _TabNameList = value;
                OnPropertyChanged("TabNameList");
            }
        }
    }

    /// <summary>
    /// This flag belongs to each instance. After the first load of this
    /// instance, later loads call SwitchTabPage directly instead of resetting the selected tab.
    /// </summary>
    private bool _IsFirstLoad = false;


    /// <summary>
    /// 当前选中的Tab标签
    /// </summary>
    private string? _SelectedTabName;
    public string? SelectedTabName
    {
        get { return _SelectedTabName; }
        set
        {
            if (_SelectedTabName != value)
            {
                _SelectedTabName = value;

                //实时更新
                var dispather = Dispatcher.CurrentDispatcher;
                // Captures the dispatcher of the setting thread, waits 100 ms in a continuation,
                // then posts SwitchTabPage back to that dispatcher, so PropertyChanged is raised
                // before the switch runs. Assigning the name that is already selected schedules
                // nothing.
                Task.Delay(100).ContinueWith(x =>
                {
                    dispather.BeginInvoke(() =>
                    {
                        SwitchTabPage();
                    });
                });


                OnPropertyChanged("SelectedTabName");
            }
        }
    }
    private AgreeMarginGeneralSourceApplyViewModel? _GenneralApplyViewModel;
    private AgreeMarginGeneralSourceExistenceViewModel? _GenneralSourceExistViewModel;
    private AgreeMarginGeneralSourceHisContractViewModel? _GenneralSourceHisContractViewModel;
    private AgreeMarginGeneralSourceHisEntrustViewModel? _GenneralSourceHisEntrustViewModel;
    /// <summary>
    /// Starts null and is created the first time the cash-info tab is switched to.
    /// </summary>
    private AgreeMarginCashInfoViewModel _CashInfoVm;
    public AgreeMarginGeneralSourceApplyViewModel? GenneralApplyViewModel
    {
        get { return _GenneralApplyViewModel; }
        set
        {
            if (_GenneralApplyViewModel != value)
            {
                _GenneralApplyViewModel = value;
                OnPropertyChanged("GenneralApplyViewModel");
            }
        }
    }

    /// <summary>
    /// 合约信息
    /// </summary>
    public AgreeMarginGeneralSourceExistenceViewModel? GenneralSourceExistViewModel
    {
        get { return _GenneralSourceExistViewModel; }
        set
        {
            if (_GenneralSourceExistViewModel != value)
            {
                _GenneralSourceExistViewModel = value;
                OnPropertyChanged("GenneralSourceExistViewModel");
            }
        }
    }
    /// <summary>
    /// 历史合约
    /// </summary>
    public AgreeMarginGeneralSourceHisContractViewModel? GenneralSourceHisContractViewModel
    {
        get { return _GenneralSourceHisContractViewModel; }
        set
        {
            if (_GenneralSourceHisContractViewModel != value)
            {
                _GenneralSourceHisContractViewModel = value;
                OnPropertyChanged("GenneralSourceHisContractViewModel");
            }
        }
    }
    /// <summary>
    /// 历史委托
    /// </summary>
    public AgreeMarginGeneralSourceHisEntrustViewModel? GenneralSourceHisEntrustViewModel
    {
        get { return _GenneralSourceHisEntrustViewModel; }
        set
        {
            if (_GenneralSourceHisEntrustViewModel != value)
            {
                _GenneralSourceHisEntrustViewModel = value;
                OnPropertyChanged("GenneralSourceHisEntrustViewModel");
            }
        }
    }
    /// <summary>
    /// 仓位信息
    /// </summary>
    public AgreeMarginCashInfoViewModel CashInfoVm
    {
        get { return _CashInfoVm; }
        set { UpdateProperty(ref _CashInfoVm, value); }
    }
    public AgreeMarginGeneralSourceViewModel()
    {
        // TabNameList follows this order, so the position tab comes first.
        TabNameList = [_TabName_Position, _TabName_Fund, _TabName_His_Contract, _TabName_His_EnTrust,_TabName_CashInfo];
    }

    protected override void OnLoad(object param)
    {
        // On the first call SelectedTabName is still null, so assigning the first tab always
        // counts as a change, and the switch happens through the setter's delayed post rather than
        // here.
        if (!_IsFirstLoad)
        {
            SelectedTabName = _TabName_Position;
        }
        else
            SwitchTabPage();

        _IsFirstLoad = true;
    }

    /// <summary>
    /// Each branch builds its tab's view model once and keeps it. The null-conditional calls skip
    /// layouts of tabs that have not been built yet. A name that matches no tab changes nothing.
    /// </summary>
    private void SwitchTabPage()
    {
        if (SelectedTabName == _TabName_Fund)
        {
            if (GenneralSourceExistViewModel == null)
            {
                GenneralSourceExistViewModel = new AgreeMarginGeneralSourceExistenceViewModel();
            }
            GenneralSourceExistViewModel?.RecoverLayoutVisible();
            GenneralApplyViewModel?.LayoutInvisible();
            GenneralSourceHisContractViewModel?.LayoutInvisible();
            GenneralSourceHisEntrustViewModel?.LayoutInvisible();
        }
        else if (SelectedTabName == _TabName_Position)
        {
            if (GenneralApplyViewModel == null)
            {
                GenneralApplyViewModel = new AgreeMarginGeneralSourceApplyViewModel();         //融资融券申报（左侧的meun 单个的窗口） 
            }
            GenneralApplyViewModel?.RecoverLayoutVisible();
            GenneralSourceExistViewModel?.LayoutInvisible();
            GenneralSourceHisContractViewModel?.LayoutInvisible();
            GenneralSourceHisEntrustViewModel?.LayoutInvisible();
        }
        else if (SelectedTabName == _TabName_His_Contract)
        {             //历史合约查询 tab标签   
            if (GenneralSourceHisContractViewModel == null)
            {
                GenneralSourceHisContractViewModel = new AgreeMarginGeneralSourceHisContractViewModel();
            }
            GenneralSourceHisContractViewModel?.RecoverLayoutVisible();
            GenneralApplyViewModel?.LayoutInvisible();
            GenneralSourceExistViewModel?.LayoutInvisible();
            GenneralSourceHisEntrustViewModel?.LayoutInvisible();
        }
        else if (SelectedTabName == _TabName_His_EnTrust)
        {     //历史委托查询 tab标签                
            if (GenneralSourceHisEntrustViewModel == null)
            {
                GenneralSourceHisEntrustViewModel = new AgreeMarginGeneralSourceHisEntrustViewModel();
            }
            GenneralSourceHisEntrustViewModel?.RecoverLayoutVisible();
            GenneralApplyViewModel?.LayoutInvisible();
            GenneralSourceHisContractViewModel?.LayoutInvisible();
            GenneralSourceExistViewModel?.LayoutInvisible();
        }
        else if (SelectedTabName == _TabName_CashInfo)
        {
            // The cash-info branch only creates CashInfoVm and leaves the other layouts visible or
            // hidden as they were.
            if (CashInfoVm == null)
                CashInfoVm = new AgreeMarginCashInfoViewModel();
        }
    }
}
