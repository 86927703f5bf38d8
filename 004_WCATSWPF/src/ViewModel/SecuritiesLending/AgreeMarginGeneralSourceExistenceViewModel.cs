/*
 * Backs a WPF screen for securities-lending borrow contracts on a credit account. It loads
 * contracts (split into single-security and basket lists) and their entrust orders, and builds a
 * working list for extension. A second working list handles return, and selected entrust orders
 * can be cancelled. Selecting or changing the account first queries the account's qualifications,
 * then refreshes both the contract and the entrust lists, or clears every list when no account is
 * selected. Extension and return run one server request per row in sequence, write each result
 * back onto the row, and report totals. Collection views share lock objects with their backing
 * collections so they can be filled from awaited continuations.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using SELDETIA.ViewModel.SecuritiesLending;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;
namespace WCATSWPF.ViewModel.SecuritiesLending{
public class AgreeMarginGeneralSourceExistenceViewModel:BaseViewModel{
#region 参数定义

/// <summary>
/// Set from the qualification query; when it is false the target-contract filter is also switched
/// off.
/// </summary>
private bool _IsHasTargetPermission;//是否具有定向合约权限
private SyncNeedListCollecitonView collectionExistenceBasketView;

private SyncNeedListCollecitonView collectionExsitEntrustView;
public ItemsSelectionManager _SelectionCouponsManager;
public ItemsSelectionManager _SelectionBasketManager;
private bool _IsShowExistenceBaske;
/// <summary>
/// True while extension fee rates are being fetched; it blocks deleting and clearing extension rows
/// and submitting extensions.
/// </summary>
private bool _IsQueryDelayRate;
private AccountComprehensiveInfoViewModel _ExistenceAccountComprehensiveInfo;
private SyncNeedListCollecitonView collectionExistenceView;
/// <summary>
/// Lock shared by the single-security, basket and basket-item views and by both of their selection
/// managers.
/// </summary>
public object ExistenceViewLock{get;private set;}=new object();
private SyncNeedListCollecitonView _CollctionExistenceBasketItemView;
/// <summary>
/// Stays false until OnFirstLoad, so changes to the trade-type selection made during construction
/// or binding set-up do not fire entrust queries.
/// </summary>
private bool _IsFirstLoad;

#endregion

#region 属性
public override int LayoutRegionCount=>4;

public ObservableCollection<AgreeMarginCompactViewModel> ExistenceRspDataSource{
get=>_ExistenceRspDataSource;
set{
if(_ExistenceRspDataSource!=value){
_ExistenceRspDataSource=value;
OnPropertyChanged(nameof(ExistenceRspDataSource));}}
}
private CollectionSynchronization ColSync{get;set;}=new CollectionSynchronization();
private ObservableCollection<AgreeMarginCompactViewModel> _ExistenceRspDataSource=new ObservableCollection<AgreeMarginCompactViewModel>();

public bool IsHasTargetPermission{
get=> _IsHasTargetPermission;
set=> this.UpdateProperty(ref _IsHasTargetPermission, value);}

public ObservableCollection<AgreeMarginCompactViewModel> ExistenceBasketRspDataSource{
get=>_ExistenceBasketRspDataSource;
set{
if(_ExistenceBasketRspDataSource!=value){
_ExistenceBasketRspDataSource=value;
OnPropertyChanged(nameof(ExistenceBasketRspDataSource));}}
}
private ObservableCollection<AgreeMarginCompactViewModel> _ExistenceBasketRspDataSource=new ObservableCollection<AgreeMarginCompactViewModel>();


public SyncNeedListCollecitonView CollctionExistenceBasketView{
get{
return collectionExistenceBasketView;}
set{if(collectionExistenceBasketView!=value){
collectionExistenceBasketView=value;
OnPropertyChanged(nameof(CollctionExistenceBasketView));}}
}

public SyncNeedListCollecitonView CollctionExsitEntrustView{
get{
return collectionExsitEntrustView;}
set{if(collectionExsitEntrustView!=value){
collectionExsitEntrustView=value;
OnPropertyChanged(nameof(CollctionExsitEntrustView));}}
}
public ItemsSelectionManager SelectionCouponsManager{
get{return _SelectionCouponsManager;}
set{
if(_SelectionCouponsManager!=value){
_SelectionCouponsManager=value;
OnPropertyChanged(nameof(SelectionCouponsManager));}}
}
public ItemsSelectionManager SelectionBasketManager{
get{return _SelectionBasketManager;}
set{
if(_SelectionBasketManager!=value){
_SelectionBasketManager=value;
OnPropertyChanged(nameof(SelectionBasketManager));}}
}
/// <summary>
/// Resource keys, not display text; CheckedExistenceOrderText is compared against them to tell
/// which contract list (single-security or basket) is active.
/// </summary>
public static String _ExistenceCouponsText=>"Res_Coupons";
public static String _ExistenceBasketText=>"Res_Basket";


/// <summary>
/// Starts on the single-security list, matching _IsShowExistenceCoupons being true.
/// </summary>
private String _CheckedExistenceOrderText=_ExistenceCouponsText;
public String CheckedExistenceOrderText{
get => _CheckedExistenceOrderText;
set{
// Null or empty values are ignored, so the text always keeps the last non-empty key.
if(String.IsNullOrEmpty(value))return;
_CheckedExistenceOrderText= value;
OnPropertyChanged(nameof(CheckedExistenceOrderText));}
}

private bool _IsShowExistenceCoupons=true;

public bool IsShowExistenceCoupons{
get=>_IsShowExistenceCoupons;
set{
if(_IsShowExistenceCoupons!=value){
_IsShowExistenceCoupons=value;
OnPropertyChanged(nameof(IsShowExistenceCoupons));}}
}

public bool IsShowExistenceBaske{
get=>_IsShowExistenceBaske;
set{
if(_IsShowExistenceBaske!=value){
_IsShowExistenceBaske=value;
OnPropertyChanged(nameof(IsShowExistenceBaske));}}
}


private DateTime _DelayDate=DateTime.MinValue;
public DateTime DelayDate{
get{return _DelayDate;}
set{
// Changing the target date re-prices every extension row, but only in "extend to date" mode,
// because that mode derives each row's term from this date.
this.UpdateProperty(ref _DelayDate, value);
if(IsDelayTo&&DelayDataSource!=null&&DelayDataSource.Count>0){
QueryDelayDataRate(DelayDataSource);}}
}

private String _QueryBasketNo=string.Empty;
public String QueryBasketNo{
get=>_QueryBasketNo;
set{
if(_QueryBasketNo!=value){
_QueryBasketNo=value;
OnPropertyChanged(nameof(QueryBasketNo));}}
}

public bool IsQueryDelayRate{
get=>_IsQueryDelayRate;
set{
if(_IsQueryDelayRate!=value){
_IsQueryDelayRate=value;
OnPropertyChanged(nameof(IsQueryDelayRate));}}
}

public AccountComprehensiveInfoViewModel ExistenceAccountComprehensiveInfo{
get=>_ExistenceAccountComprehensiveInfo;
set{
if(_ExistenceAccountComprehensiveInfo!=value){
_ExistenceAccountComprehensiveInfo=value;
OnPropertyChanged(nameof(ExistenceAccountComprehensiveInfo));}}
}

public SyncNeedListCollecitonView CollctionExistenceView{
get{
return collectionExistenceView;}
set{if(collectionExistenceView!=value){
collectionExistenceView=value;
OnPropertyChanged(nameof(CollctionExistenceView));}}
}

public ObservableCollection<AgreeMarginCompactViewModel> ExistenceBasketItemRspDataSource{
get=>_ExistenceBasketItemRspDataSource;
set{
if(_ExistenceBasketItemRspDataSource!=value){
_ExistenceBasketItemRspDataSource=value;
OnPropertyChanged(nameof(ExistenceBasketItemRspDataSource));}}
}
private ObservableCollection<AgreeMarginCompactViewModel> _ExistenceBasketItemRspDataSource=new ObservableCollection<AgreeMarginCompactViewModel>();

public SyncNeedListCollecitonView CollctionExistenceBasketItemView{
get=> _CollctionExistenceBasketItemView;
set{if(_CollctionExistenceBasketItemView!=value){
_CollctionExistenceBasketItemView=value;
OnPropertyChanged(nameof(CollctionExistenceBasketItemView));}}
}
private DateTime _Bgn_Close_Date=DateTime.Now;

public DateTime Bgn_Close_Date{
get => _Bgn_Close_Date;
set {
// yyyyMMdd strings sort in the same order as the dates, so an ordinal string compare detects a
// start after the end; the value is still stored and only a reminder is shown.
this.UpdateProperty(ref _Bgn_Close_Date, value);
if(string.Compare(Bgn_Close_Date.ToString("yyyyMMdd"),End_Close_Date.ToString("yyyyMMdd"))>0)
{
WPFMessageBox.Show("合约到期日起必须小于合约到期日止", ResourcesHelper.GetResource("Res_Remind"), true);}
}
}
private DateTime _End_Close_Date=DateTime.Now;
public DateTime End_Close_Date{
get => _End_Close_Date;
set {
this.UpdateProperty(ref _End_Close_Date, value);
// The same start-versus-end check as Bgn_Close_Date, run whichever bound is edited.
if(string.Compare(Bgn_Close_Date.ToString("yyyyMMdd"),End_Close_Date.ToString("yyyyMMdd"))>0)
{
WPFMessageBox.Show("合约到期日起必须小于合约到期日止", ResourcesHelper.GetResource("Res_Remind"), true);}
}
}

private ObservableCollection<AgreeMarginCompactViewModel>_DelayDataSource = new ObservableCollection<AgreeMarginCompactViewModel>();

public ObservableCollection<AgreeMarginCompactViewModel>DelayDataSource{
get=>_DelayDataSource;
set{
if(_DelayDataSource!=value){
_DelayDataSource=value;
OnPropertyChanged(nameof(DelayDataSource));}}
}

private ObservableCollection<AgreeMarginCompactViewModel> _GiveBackDataSource = new ObservableCollection<AgreeMarginCompactViewModel>();
public ObservableCollection<AgreeMarginCompactViewModel>GiveBackDataSource{
get=>_GiveBackDataSource;
set{
if(_GiveBackDataSource!=value){
_GiveBackDataSource=value;
OnPropertyChanged(nameof(GiveBackDataSource));}}
}

/// <summary>
/// "Extend by days" mode; it is mutually exclusive with IsDelayTo, and when both are off each row
/// is priced with its own contract term.
/// </summary>
private bool _IsDelayDay = false;
public bool IsDelayDay{
get=>_IsDelayDay;
set{
if(_IsDelayDay!=value){
// The field is assigned before IsDelayTo is reset, so the nested IsDelayTo setter sees this mode
// already on and does not run a second rate query.
_IsDelayDay=value;
if(IsDelayDay){
IsDelayTo=false;}

if(!IsDelayDay){
// Leaving day mode clears the typed day count; the DelayDay setter does not re-query here because
// IsDelayDay is already false.
DelayDay=string.Empty;}

if(IsDelayDay&&DelayDataSource!=null&&DelayDataSource.Count>0){
QueryDelayDataRate(DelayDataSource);}

// Both modes are now off, so rates fall back to each contract's own term and must be fetched
// again.
if(!IsDelayDay&&!IsDelayTo&&DelayDataSource!=null&&DelayDataSource.Count>0){
QueryDelayDataRate(DelayDataSource);}

OnPropertyChanged(nameof(IsDelayDay));}}
}

private String _DelayDay=string.Empty;
public String DelayDay{
get=>_DelayDay;
set{
if(_DelayDay!=value){
_DelayDay=value;
OnPropertyChanged(nameof(DelayDay));
// Each edit to the day count re-prices the list, but only while day mode is on.
if(IsDelayDay&&DelayDataSource!=null&&DelayDataSource.Count>0){
QueryDelayDataRate(DelayDataSource);}}}
}

private bool _IsDelayTo=false;

/// <summary>
/// "Extend to date" mode; it is the mirror of IsDelayDay, so switching it on turns day mode off and
/// re-prices rows using DelayDate.
/// </summary>
public bool IsDelayTo{
get=>_IsDelayTo;
set{
if(_IsDelayTo!=value){
// Assigned before IsDelayDay is reset, so the nested setter skips its "both off" re-query and only
// one query runs from here.
_IsDelayTo=value;
if(IsDelayTo){
IsDelayDay=false;}

if(IsDelayTo&&DelayDataSource!=null&&DelayDataSource.Count>0){
QueryDelayDataRate(DelayDataSource);}

if(!IsDelayDay&&!IsDelayTo&&DelayDataSource!=null&&DelayDataSource.Count>0){
QueryDelayDataRate(DelayDataSource);}

OnPropertyChanged(nameof(IsDelayTo));}}
}


private String _SelectExistenceTradeTypeItem;
public String SelectExistenceTradeTypeItem{
get => _SelectExistenceTradeTypeItem;
set{
if(_SelectExistenceTradeTypeItem!=value){
_SelectExistenceTradeTypeItem=value;
OnPropertyChanged(nameof(SelectExistenceTradeTypeItem));
// Before first load the selection is only stored; afterwards each change needs a selected account
// and then reloads the entrust list filtered by the chosen type.
if(_IsFirstLoad){
if(ExistenceAccountComprehensiveInfo==null||ExistenceAccountComprehensiveInfo.CurrentAccount==null)
{
MessageBoxUtils.WPFMessageBox.Show("请选择信用账户，再进行委托合约查询",ResourcesHelper.GetResource("Res_Remind"), true);
return;}

RefreshExistenceEntrustDataCommand.Execute(null);}}}
}

private ObservableCollection<AgreeMarginEntrustViewModel> _ContractVoucherExistenceEntrustRspDataSource=new ObservableCollection<AgreeMarginEntrustViewModel>();
public ObservableCollection<AgreeMarginEntrustViewModel> ContractVoucherExistenceEntrustRspDataSource{
get=>_ContractVoucherExistenceEntrustRspDataSource;
set{
if(_ContractVoucherExistenceEntrustRspDataSource!=value){
_ContractVoucherExistenceEntrustRspDataSource=value;
OnPropertyChanged(nameof(ContractVoucherExistenceEntrustRspDataSource));}}
}

private String _QUERY_SECU_CODE=string.Empty;
public String QUERY_SECU_CODE{
get=>_QUERY_SECU_CODE;
set{
if(_QUERY_SECU_CODE!=value){
_QUERY_SECU_CODE=value;
OnPropertyChanged(nameof(QUERY_SECU_CODE));}}
}

private OrderViewModel _QueryOrder;
public OrderViewModel QueryOrder{
get{return _QueryOrder;}
private set{
if(_QueryOrder!=value){
_QueryOrder=value;
OnPropertyChanged(nameof(QueryOrder));}}
}

/// <summary>
/// Initial trade-type choices; QueryAgreeMarginQualification replaces this dictionary, adding "6"
/// when the account has auto-extend qualification.
/// </summary>
private Dictionary<String, String> _DicExistenceTradeTypeList = ETradeType.FilterETradeTypeDic(false,"4","3");
public Dictionary<String, String>DicExistenceTradeTypeList{
get=>_DicExistenceTradeTypeList;
set{
if(_DicExistenceTradeTypeList!=value){
_DicExistenceTradeTypeList=value;
OnPropertyChanged(nameof(DicExistenceTradeTypeList));}}
}


public static String _OrderCancelableText => "Res_Cancel_KeChe";
public static String _OrderAllText => "Res_All";

/// <summary>
/// The constructor later overwrites the backing field with the "all" key directly, so the first
/// entrust query is not limited to cancellable orders and no refresh is triggered.
/// </summary>
private String _CheckedEntrustOrderText = _OrderCancelableText;
public String CheckedEntrustOrderText{
get => _CheckedEntrustOrderText;
set{
if(_CheckedEntrustOrderText!=value)
{
// An empty value is rejected after the change check, so the text keeps its previous key.
if(String.IsNullOrEmpty(value))return;
_CheckedEntrustOrderText= value;
OnPropertyChanged(nameof(CheckedEntrustOrderText));
// Captures the dispatcher of the thread that sets the property so the delayed refresh runs back on
// that thread.
var currentDispatcher=Dispatcher.CurrentDispatcher;
// Waits 100 ms before refreshing on the captured dispatcher instead of querying inside the setter.
Task.Delay(100).ContinueWith(x=> {
currentDispatcher.BeginInvoke(new Action(() => { this.RefreshExistenceEntrustDataCommand.Execute(null); }));});
}}
}
public ItemsSelectionManager EntrustOrderSelectionManager{get; set;}

public object ExsitEntrustViewLock{get;private set;}=new object();

/// <summary>
/// Static, so every instance of this view model serialises the rebuild of its contract lists on the
/// same lock.
/// </summary>
static readonly object RequestNC0009Lock = new object();

private Int32 selectionCount;
public Int32 SelectionCount{
get=>selectionCount;
set{
if(selectionCount!=value){
selectionCount=value;
OnPropertyChanged(nameof(SelectionCount));}}
}

private bool _IsShowTargetCompactOrder =true;
public bool IsShowTargetCompactOrder{
get=> _IsShowTargetCompactOrder;
set{
if(_IsShowTargetCompactOrder!=value)
{
_IsShowTargetCompactOrder=value;OnPropertyChanged(nameof(IsShowTargetCompactOrder));}
}
}
#endregion

#region 成员函数
/// <summary>
/// Each view wraps its backing field with a lock so later Add and Clear calls made from awaited
/// code stay in step with the view; the selection managers are built on those same views and locks.
/// </summary>
public AgreeMarginGeneralSourceExistenceViewModel():base()
{
CollctionExistenceView=SyncNeedListCollecitonView.SafeCreateView(_ExistenceRspDataSource,ExistenceViewLock);
SelectionCouponsManager=new ItemsSelectionManager(CollctionExistenceView,ExistenceViewLock);
SelectionCouponsManager.EditCommand.Execute("0");
CollctionExistenceBasketView=SyncNeedListCollecitonView.SafeCreateView(_ExistenceBasketRspDataSource,ExistenceViewLock);

CollctionExistenceBasketItemView=SyncNeedListCollecitonView.SafeCreateView(_ExistenceBasketItemRspDataSource,ExistenceViewLock);
SelectionBasketManager=new ItemsSelectionManager(CollctionExistenceBasketView,ExistenceViewLock);
SelectionBasketManager.EditCommand.Execute("0");
ExistenceAccountComprehensiveInfo=new CreditAccountComprehensiveInfoViewModel();
// Reuses the accounts view's own sync object when it has one, so the filter change and later
// refreshes lock the same object as other users of that view.
_SyncLoginAcctObject=(ExistenceAccountComprehensiveInfo.LoginedAccountsView as SyncNeedListCollecitonView)?.SyncObject??new object();
lock(_SyncLoginAcctObject)
{
// DeferRefresh holds back re-filtering until the block ends, so changing the filter causes one
// refresh instead of one per step.
using(ExistenceAccountComprehensiveInfo.LoginedAccountsView.DeferRefresh()){
ICollectionView collionView=ExistenceAccountComprehensiveInfo.LoginedAccountsView;
// Adds a predicate that accepts only credit-type accounts for which SecuritiesLendingHelper
// returns fund-account info.
collionView.Filter=(Predicate<Object>)Delegate.Combine(collionView.Filter, new Predicate<Object>(item=> {
if(!(item is ModelAccount qItem))return false;
return CATSBizBase.IsCreditAcct(qItem.AcctType)&&SecuritiesLendingHelper.GetFundAcctInfo(qItem.AcctType, qItem.Account)!=null;}));
}
// Selects the first account left after filtering, if any.
ExistenceAccountComprehensiveInfo.LoginedAccountsView.MoveCurrentToPosition(0);
}
// When credit accounts become available the filtered view is refreshed under the same lock, so
// newly eligible accounts appear.
SecuritiesLendingHelper.CreditAcctAvaliabled+=AccountLoginChanged;
ExistenceAccountComprehensiveInfo.AccountChanged+=ExistenceAccountComprehensiveInfo_AccountChanged;
CollctionExsitEntrustView=SyncNeedListCollecitonView.SafeCreateView(_ContractVoucherExistenceEntrustRspDataSource,ExsitEntrustViewLock);
EntrustOrderSelectionManager=new ItemsSelectionManager(CollctionExsitEntrustView,ExsitEntrustViewLock);
EntrustOrderSelectionManager.EditCommand.Execute("0");
QueryOrder=new OrderViewModel();
_CheckedEntrustOrderText= _OrderAllText;
// IsDelayTo is still false here, so setting the date does not start a rate query.
DelayDate=DateTime.Now;
}

private Object _SyncLoginAcctObject=new Object();
private void AccountLoginChanged(object sender, EventArgs e)
{
lock(_SyncLoginAcctObject){
ExistenceAccountComprehensiveInfo.LoginedAccountsView.Refresh();}
}
/// <summary>
/// Marks first load so trade-type changes start querying, and replays the account-changed handler
/// when an account was already current before subscription could see it.
/// </summary>
protected override void OnFirstLoad(object param)
{
_IsFirstLoad=true;
if(this.ExistenceAccountComprehensiveInfo.CurrentAccount!=null)ExistenceAccountComprehensiveInfo_AccountChanged(null, null);
}

/// <summary>
/// The qualification query is awaited first, because it sets the trade-type list, the target
/// permission and IsShowTargetCompactOrder that both refreshes read.
/// </summary>
private async void ExistenceAccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
{
if(ExistenceAccountComprehensiveInfo!=null&&ExistenceAccountComprehensiveInfo.CurrentAccount!=null)
{
await QueryAgreeMarginQualification(ExistenceAccountComprehensiveInfo.CurrentAccount);
RefreshExistenceCommand.Execute(null);
RefreshExistenceEntrustDataCommand.Execute(null);
} else
{
// No account: every list is emptied so rows from a previous account cannot be extended, returned
// or cancelled.
DelayDataSource.Clear();
GiveBackDataSource.Clear();
ExistenceBasketItemRspDataSource.Clear();
ExistenceRspDataSource.Clear();
ExistenceBasketRspDataSource.Clear();
ContractVoucherExistenceEntrustRspDataSource.Clear();
}}

/// <summary>
/// Re-prices every non-basket row in DelayDataSource one request at a time, writing the fee rate,
/// pre-rate and post-rate onto each row, and collects failures for one message at the end.
/// </summary>
private async void QueryDelayDataRate(IList<AgreeMarginCompactViewModel>inputmod)
{
StringBuilder sb=new StringBuilder();
IsQueryDelayRate=true;
// Iterates a snapshot, so rows removed or added while a request is pending do not disturb the
// loop.
foreach(var mod in DelayDataSource.ToList())
{
if(mod.IsBasket==true)continue;

// Term precedence: the contract's own term, overridden by the date difference in "extend to" mode
// or by the typed day count in day mode; a non-numeric or zero term stays 0.
var term=0;
if(!String.IsNullOrWhiteSpace(mod.Term)&&mod.Term.IsIntergerNonZero())
term=Int32.Parse(mod.Term);
if(IsDelayTo)
{
// Extend-to mode: the term is the days from the contract's EndDate to DelayDate, e.g. an EndDate
// ten days before DelayDate gives 10.
term=(DateTime.ParseExact(DelayDate.ToString("yyyyMMdd"),"yyyyMMdd",CultureInfo.CurrentCulture)-DateTime.ParseExact(mod?.EndDate,"yyyyMMdd",CultureInfo.CurrentCulture)).Days;
}else if(IsDelayDay&&!String.IsNullOrWhiteSpace(DelayDay)&&DelayDay.IsIntergerNonZero())
{
term=Int32.Parse(DelayDay);
}
var rRet=await CATSAwaitAdapter.QueryCreditAgreeMarginFeeRate(ExistenceAccountComprehensiveInfo?.CurrentAccount?.AcctType, ExistenceAccountComprehensiveInfo?.CurrentAccount?.Account, mod?.ExchangeType, mod?.StockCode,  "11ZB", term,  mod?.CompactNo);
if(rRet != null && rRet.nRetCode == 0)
{
// Rate fields are written under the collection-sync lock because this code resumes after an await.
lock(ColSync.GetCollectionSyncLock())
{
mod.FeeRate=rRet?.retVal?.ZqRate;
mod.PreRate=rRet?.retVal?.ZqPreRate;
mod.PostRate=rRet?.retVal?.ZqPostRate;
}
}else
{
WHelper.AppendEventLog(LogLevel.Error,$"NewZZSvc_NC0201 message query error :{rRet?.nRetCode}-{rRet?.sErrorMsg}");
sb.Append($"查询展期费率失败:{rRet?.nRetCode}-{rRet?.sErrorMsg}");
sb.Append("\r\n");}
}
// Cleared before the error message so the blocked commands become usable again as soon as pricing
// ends.
IsQueryDelayRate=false;
if(sb.ToString().Length>0)
{
MessageBoxUtils.WPFMessageBox.Show(sb.ToString(),ResourcesHelper.GetResource("Res_Remind"),true);}
// Forces WPF to re-evaluate CanExecute, since IsQueryDelayRate changes alone do not raise
// CanExecuteChanged.
await Application.Current.Dispatcher.BeginInvoke(new Action(() => {CommandManager.InvalidateRequerySuggested();}));
}

/// <summary>
/// Opens the return-import dialog modally for the current account; when the dialog asks to close,
/// the window is closed and the entrust list reloaded to show the new orders.
/// </summary>
public void ImportGiveBackData()
{
var importGiveBackModel=new ImportGiveBackViewModel(ExistenceAccountComprehensiveInfo, false);
var window=new DefaultWindow
{
ShowInTaskbar=false,
ResizeMode=ResizeMode.CanResizeWithGrip,
WindowStartupLocation=WindowStartupLocation.CenterOwner,
Owner=Application.Current.MainWindow,
Title="归还数据导入",
Padding=new Thickness(0, 0, 0, 0),
Width=800,
Height=495,
Content=importGiveBackModel};
importGiveBackModel.RequestClosing+=(o, e)=> {
window.Close();RefreshExistenceEntrustDataCommand.Execute(null);};
window.ShowDialog();}

/// <summary>
/// Same pattern as ImportGiveBackData, for the extension-import dialog.
/// </summary>
public void ImportDelayExistence()
{
var importviewmodel=new ImportDelayDataViewModel(ExistenceAccountComprehensiveInfo, false);
var window=new DefaultWindow
{
Title="展期数据导入",
ShowInTaskbar=false,
ResizeMode=ResizeMode.CanResizeWithGrip,
WindowStartupLocation=WindowStartupLocation.CenterOwner,
Owner=Application.Current.MainWindow,
Padding=new Thickness(0, 0, 0, 0),
Width=800,
Height=495,
Content=importviewmodel};
importviewmodel.RequestClosing+=(o, e)=> {
window.Close();RefreshExistenceEntrustDataCommand.Execute(null);};
window.ShowDialog();}

/// <summary>
/// Cancels the given entrust orders one by one on a worker task behind a wait window, then shows
/// success and failure counts with the failure texts and reloads the entrust list; a null or empty
/// list does nothing.
/// </summary>
private async void SyncRequestNC0006Data(IList<AgreeMarginEntrustViewModel>listmods)
{
if(listmods!=null&&listmods.Count>0)
{
StringBuilder sb=new StringBuilder();
var failcount=0;
var successcount=0;
var waitWindow=SecuritiesLendingHelper.ShowWaitWindow();
// Requests are awaited in sequence inside Task.Run, so the counters and builder are only touched
// by one continuation at a time.
await Task.Run(async() => {
foreach(var mod in listmods)
{
var ret=await RequestNC0006Data(mod);
if(ret.Item1!=0)
{
failcount++;
sb.Append(ret.Item2);
sb.Append("\r\n");}else
{
successcount++;}
}});
waitWindow.Close();
MessageBoxUtils.WPFMessageBox.Show($"委托撤单结果: [失败= {failcount} 条],[成功= {successcount} 条].\r\n\r\n{(failcount>0?"失败结果如下:\r\n\r\n"+sb.ToString():string.Empty)}", ResourcesHelper.GetResource("Res_Remind"), true);
RefreshExistenceEntrustDataCommand.Execute(null);}
}

/// <summary>
/// Returns (0, success text), (-1, text) when no reply arrives, or the server's return code and
/// error message otherwise.
/// </summary>
private async Task<Tuple<Int32, String>> RequestNC0006Data(AgreeMarginEntrustViewModel mod)
{
String acctType=ExistenceAccountComprehensiveInfo?.CurrentAccount?.AcctType, account=ExistenceAccountComprehensiveInfo?.CurrentAccount?.Account, appNo=mod?.AppNo;
var ret=await CATSAwaitAdapter.DoAgreeMarginCancelApplyOrder(acctType, account, appNo);
if(ret==null)
return new Tuple<Int32,String>(-1,"委托撤单失败");
if(ret!=null&&ret.nRetCode==0)
return new Tuple<Int32, String>(0, "委托撤单成功");
WHelper.AppendEventLog(LogLevel.Error, $"NewZZSvc_NC0006 message query error : {ret?.nRetCode}-{ret?.sErrorMsg}");
return new Tuple<Int32, String>(ret.nRetCode, ret?.sErrorMsg);
}

/// <summary>
/// Queries extension quota for a contract-voucher input; only failures are logged and shown.
/// </summary>
private async void QueryAgreeMarginExtendQuota(ContractVoucherInputViewModel mod)
{
var acctType=mod.ACCOUNT_TYPE;
var acct=mod.ACCOUNT;
var contractNo=mod.CONTRACT_NO;
var secuCode=mod.SECU_CODE;
var market=mod.MARKET;
var listRet=await CATSAwaitAdapter.QueryAgreeMarginExtendQuota(acctType, acct, contractNo, secuCode, market);
if(listRet==null||listRet.nRetCode!=0)
{
WHelper.AppendEventLog(LogLevel.Error, $"NewZZSvc_NC0019 message query error : {listRet?.nRetCode}-{listRet?.sErrorMsg}");
MessageBoxUtils.WPFMessageBox.Show($"查询展期配额灵活展示失败{listRet?.nRetCode}-{listRet?.sErrorMsg}",ResourcesHelper.GetResource("Res_Remind"), true);}
}
private ICommand _CheckedExistenceOrderTextCommand;
/// <summary>
/// Switching between the single-security and basket lists toggles which list is visible and reloads
/// contracts.
/// </summary>
public ICommand CheckedExistenceOrderTextCommand=>_CheckedExistenceOrderTextCommand??=new RelayCommand(o=> {
OnOrderExistenceTextChange();});

private ICommand _RefreshExistenceCommand;
public ICommand RefreshExistenceCommand =>_RefreshExistenceCommand??=new RelayCommand(o => {
if(ExistenceAccountComprehensiveInfo == null||ExistenceAccountComprehensiveInfo.CurrentAccount == null)
{
MessageBoxUtils.WPFMessageBox.Show("请选择信用账户，再进行借入合约查询",ResourcesHelper.GetResource("Res_Remind"), true);
return;}

// Queries contracts limited to the close-date range.
RequestNC0009Data(false); });


private ICommand _RefreshExitAllCommand;
public ICommand RefreshExitAllCommand => _RefreshExitAllCommand??=new RelayCommand(o => {
if(ExistenceAccountComprehensiveInfo == null||ExistenceAccountComprehensiveInfo.CurrentAccount == null)
{
MessageBoxUtils.WPFMessageBox.Show("请选择信用账户，再进行借入合约查询",ResourcesHelper.GetResource("Res_Remind"), true);
return;}

// Same query with the close-date bounds left empty.
RequestNC0009Data(true); });

private ICommand _DelayExistenceCommand;
public ICommand DelayExistenceCommand{
get{
return _DelayExistenceCommand??= new RelayCommand((o)=>
{
DelayExistenceData();});
}}

private ICommand _GiveBackeCommand;
public ICommand GiveBackeCommand => _GiveBackeCommand??=new RelayCommand(o => {GiveBackeData(); });

private ICommand _DeleteDelayDataCommand;
/// <summary>
/// Rows cannot be removed while rates are being fetched or an extension is being submitted, because
/// those loops are still writing to them.
/// </summary>
public ICommand DeleteDelayDataCommand =>_DeleteDelayDataCommand??=new RelayCommand(p=> {
var mod=p as AgreeMarginCompactViewModel;
if(this.IsQueryDelayRate )
{
WPFMessageBox.Show("展期费率查询中，请勿删除数据", ResourcesHelper.GetResource("Res_Remind"), true);return;
}
if(this.IsDataForwarding)
{
WPFMessageBox.Show("展期操作中，请勿删除数据", ResourcesHelper.GetResource("Res_Remind"), true);return;
}
if(mod!=null)
this.DelayDataSource.Remove(mod);});

private ICommand _ShowExtendQuotaCommand;
public ICommand ShowExtendQuotaCommand =>_ShowExtendQuotaCommand??=new RelayCommand(p=> {
var mod=p as AgreeMarginCompactViewModel;
if(mod!=null)
{
AgreeMarginQueryExtendQuotaViewModel vm=new AgreeMarginQueryExtendQuotaViewModel(mod);
var window=new DefaultWindow
{
Title="展期配额查询",
ShowInTaskbar=false,
ResizeMode=ResizeMode.CanResizeWithGrip,
WindowStartupLocation=WindowStartupLocation.CenterOwner,
Owner=Application.Current.MainWindow,
Padding=new Thickness(0, 0, 0, 0),
Width=500,
Height=250,
Content=vm};
vm.RequestClosing+=(o, e) => { window.Close();};
window.ShowDialog();}});

private ICommand _GiveBackDataCommand;
/// <summary>
/// Removes one row from the return list, refused while a return submission is running.
/// </summary>
public ICommand GiveBackDataCommand =>_GiveBackDataCommand??=new RelayCommand(p=> {
if(this.IsDataReturning)
{
WPFMessageBox.Show("归还操作中，请勿删除数据", ResourcesHelper.GetResource("Res_Remind"), true);return;
}
var mod=p as AgreeMarginCompactViewModel;
if(mod!=null)
{
this.GiveBackDataSource.Remove(mod);
}});

private ICommand _DetailExistenceBasketCommand;
public ICommand DetailExistenceBasketCommand =>_DetailExistenceBasketCommand??=new RelayCommand(p=> {
var mod=p as AgreeMarginCompactViewModel;
if(mod!=null)
{
ExistenceBasketItemViewMode existenceBasketItemViewMode=new ExistenceBasketItemViewMode(mod);
var window=new DefaultWindow
{
Title="篮子子合约详细",
ShowInTaskbar=false,
ResizeMode=ResizeMode.CanResizeWithGrip,
WindowStartupLocation=WindowStartupLocation.CenterOwner,
Owner=Application.Current.MainWindow,
Padding=new Thickness(0, 0, 0, 0),
Width=800,
Height=670,
Content=existenceBasketItemViewMode};
existenceBasketItemViewMode.RequestClose+=(o, e) => { window.Close();};
window.ShowDialog();}});
private ICommand _ClearDelayDataCommand;
public ICommand ClearDelayDataCommand =>_ClearDelayDataCommand??=new RelayCommand(p => {
if(WPFMessageBox.Show("是否清空展期的数据？", ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, true) != MessageBoxResult.Yes) return;
// Enabled only when there are extension rows and no rate query is running.
DelayDataSource.Clear();}, p => DelayDataSource != null && DelayDataSource.Count() > 0&&!IsQueryDelayRate);

private ICommand _ClearGiveBackDataCommand;
public ICommand ClearGiveBackDataCommand =>_ClearGiveBackDataCommand??=new RelayCommand(p => {
if(WPFMessageBox.Show("是否清空归还的数据？", ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, true) != MessageBoxResult.Yes) return;
GiveBackDataSource.Clear();}, p => GiveBackDataSource != null && GiveBackDataSource.Count() > 0);

private ICommand _SubmitGiveBackDataCommand;
public ICommand SubmitGiveBackDataCommand =>_SubmitGiveBackDataCommand??=new RelayCommand(p => {
if(WPFMessageBox.Show("是否归还选择的数据？", ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, true) != MessageBoxResult.Yes) return;
// Enabled only when there are return rows and no return submission is running.
SyncRequestNC0005Data(GiveBackDataSource);}, p => GiveBackDataSource != null && GiveBackDataSource.Count()>0&&!IsDataReturning);

private ICommand _SubmitDelayDataCommand;
public ICommand SubmitDelayDataCommand => _SubmitDelayDataCommand??=new RelayCommand(p => {
// Day mode requires a positive integer from 2 to 182 inclusive; a non-integer or zero entry is
// cleared.
if(this.IsDelayDay&&string.IsNullOrWhiteSpace(this.DelayDay))
{
MessageBoxUtils.WPFMessageBox.Show("展期天数不能为空",ResourcesHelper.GetResource("Res_Remind"), true);
return;}

if(!SecuritiesLendingHelper.IsIntergerNonZero(this.DelayDay)&&this.IsDelayDay)
{
MessageBoxUtils.WPFMessageBox.Show("展期天数必须为正整数",ResourcesHelper.GetResource("Res_Remind"), true);
this.DelayDay=string.Empty;
return;}

if(!string.IsNullOrWhiteSpace(DelayDay))
{
// The range check applies only in day mode; a leftover value outside it in other modes does not
// block submission.
if(Int32.Parse(DelayDay)<2||Int32.Parse(DelayDay)>182)
{
if(IsDelayDay)
{
MessageBoxUtils.WPFMessageBox.Show("展期天数必须大于等于2小于等于182",ResourcesHelper.GetResource("Res_Remind"), true);
return;}
}
}
if(WPFMessageBox.Show("是否展期选择的数据？", ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, true) != MessageBoxResult.Yes) return;
// Enabled only when there are extension rows and neither rate pricing nor an extension submission
// is running.
SyncRequestNC0004Data(DelayDataSource);}, p => DelayDataSource != null && DelayDataSource.Count() > 0&&!IsQueryDelayRate&&!IsDataForwarding);

private ICommand _RefreshExistenceEntrustDataCommand;
public ICommand RefreshExistenceEntrustDataCommand =>_RefreshExistenceEntrustDataCommand??=new RelayCommand(o => {
// Reloads the entrust list with the current account, security code, trade type and cancellable/all
// filter.
RequestNC0007Data();});

/// <summary>
/// Any key other than the single-security key is treated as the basket list.
/// </summary>
private void OnOrderExistenceTextChange()
{
if(this._CheckedExistenceOrderText !=_ExistenceCouponsText){
IsShowExistenceCoupons=false;
IsShowExistenceBaske=true;
}else{
IsShowExistenceBaske=false;
IsShowExistenceCoupons=true;}

RefreshExistenceCommand.Execute(null);}

private bool isNc0009Querying=false;
public bool IsNc0009Querying{
get=>isNc0009Querying;
set{
if(isNc0009Querying!=value){
isNc0009Querying=value;
OnPropertyChanged(nameof(IsNc0009Querying));}}
}

/// <summary>
/// Only contracts whose BusiCode is one of the five listed values are shown; any other code, or a
/// null row, is dropped.
/// </summary>
bool IsContainBusiCode(AgreeMarginCompactViewModel model)
{
var busiCode=model?.BusiCode;
if(busiCode== "110B"||busiCode== "111B"||busiCode== "11ZB"||busiCode== "112B"||busiCode== "11QB") return true;
return false;
}
/// <summary>
/// Builds the contract query from the screen filters, then clears and refills both contract lists;
/// the extension, return and basket-item lists are cleared too, since their rows come from the old
/// lists.
/// </summary>
private async void RequestNC0009Data(Boolean IsQueryAll = false)
{
// Most parameters are passed empty; compactType starts at "A", posFlag is "1", and flag is empty
// when target contracts are shown or "0" otherwise.
String acctType=ExistenceAccountComprehensiveInfo?.CurrentAccount?.AcctType, account=ExistenceAccountComprehensiveInfo?.CurrentAccount?.Account, mAcctType="", mAccount="" , compactNo="", compactEffect="", bgnClosedDate=IsQueryAll ? "" : Bgn_Close_Date.ToString("yyyyMMdd"), endCloseDate=IsQueryAll ? "" :End_Close_Date.ToString("yyyyMMdd"), compactType = "A", listFlag="0", exchange="", secCompfCompactCode="", secuDialect="", symbol="", compactFlag="", posFlag ="1", flag = IsShowTargetCompactOrder?"":"0";
if(IsShowExistenceCoupons){
// A security filter switches compactType to "1", sends the code without its exchange suffix, and
// maps an SZ suffix to exchange "2" and anything else to "1".
if(!String.IsNullOrWhiteSpace( QueryOrder.Symbol)){
compactType="1";
symbol=QueryOrder.Symbol.RipExchange();
exchange=QueryOrder.Symbol.ExtractExchange() == "SZ" ? "2": "1";}
}else{
// In basket mode a basket number switches compactType to "3" and is sent as the compact code;
// compactFlag "1" is always set for baskets.
if(!String.IsNullOrWhiteSpace( QueryBasketNo)){
compactType="3";
secCompfCompactCode=QueryBasketNo;}
compactFlag="1";}
IsNc0009Querying=true;
var qRet=await CATSAwaitAdapter.QueryCreditAgreeMarginCompactNew(acctType, account, mAcctType, mAccount, compactNo, compactEffect, bgnClosedDate, endCloseDate, compactType, compactNo, "", "", compactFlag, secuDialect, "", listFlag, exchange, symbol, secCompfCompactCode, posFlag, compactEffect, flag, "");
IsNc0009Querying=false;
if(qRet!=null&&qRet.nRetCode==0)
{
lock(RequestNC0009Lock)
{
DelayDataSource.Clear();
GiveBackDataSource.Clear();
ExistenceBasketItemRspDataSource.Clear();
ExistenceRspDataSource.Clear();
ExistenceBasketRspDataSource.Clear();
IList<AgreeMarginCompactViewModel> listmods=qRet.retVal;
if(listmods!=null&&listmods.Count>0)
{
foreach(var mod in listmods)
{
// Rows with exchange type B, B1, B2 or B3 go to the basket list; all others go to the
// single-security list, both after the BusiCode filter.
if(String.Equals("B", mod?.ExchangeType)|| String.Equals("B3", mod?.ExchangeType)|| String.Equals("B1", mod?.ExchangeType)|| String.Equals("B2", mod?.ExchangeType))
{
if(IsContainBusiCode(mod))ExistenceBasketRspDataSource.Add(mod);
}else
{
if(IsContainBusiCode(mod))ExistenceRspDataSource.Add(mod);}
}
}
}
}else
{
WHelper.AppendEventLog(LogLevel.Error, "NewZZSvc_NC0009 message query error :" + qRet?.nRetCode+ "-" + qRet?.sErrorMsg);
MessageBoxUtils.WPFMessageBox.Show($"借入合约查询失败:[{qRet?.nRetCode}]{qRet?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"), true);}
// Re-evaluates command availability after the lists change.
await Application.Current.Dispatcher.BeginInvoke(new Action(() => {CommandManager.InvalidateRequerySuggested();}));
}
/// <summary>
/// Builds the extension working list from the active list's selection and resets both extension
/// modes first, which also clears any typed day count.
/// </summary>
public async void DelayExistenceData()
{
DelayDataSource.Clear();
IsDelayTo=false;
IsDelayDay=false;
if(this.CheckedExistenceOrderText ==AgreeMarginGeneralSourceExistenceViewModel._ExistenceCouponsText){
if(SelectionCouponsManager.SelectedCount==0){
MessageBoxUtils.WPFMessageBox.Show("请至少选择一条个券数据进行展期操作",ResourcesHelper.GetResource("Res_Remind"), true);
return;}

IList<AgreeMarginCompactViewModel>qSelectedItems = SelectionCouponsManager.GetSelectedItems<AgreeMarginCompactViewModel>();
if(qSelectedItems == null || qSelectedItems.Count == 0)return;
var sb = new StringBuilder();
IsQueryDelayRate=true;
foreach(var mod in qSelectedItems)
{
// Single securities qualify only with ExFlag "0" or "4"; each is priced with its own term and
// added only if pricing succeeds.
if(mod.ExFlag=="0"||mod.ExFlag=="4")
{
if(mod.ExQty.IsDoubleNotNaN()&&mod.LeftQty.IsDoubleNotNaN())
{
// ForwardQty is LeftQty minus ExQty, each truncated to an integer, e.g. 1000 and 300 give "700".
mod.ForwardQty=(Convert.ToInt32(Convert.ToDouble(mod.LeftQty ))-Convert.ToInt32(Convert.ToDouble(mod.ExQty ))).ToString();
}
mod.HandleMsg=string.Empty;
var rRet=await CATSAwaitAdapter.QueryCreditAgreeMarginFeeRate(this.ExistenceAccountComprehensiveInfo?.CurrentAccount?.AcctType, this.ExistenceAccountComprehensiveInfo?.CurrentAccount?.Account, mod?.ExchangeType, mod?.StockCode, "11ZB",  !String.IsNullOrWhiteSpace(mod.Term)&&mod.Term.IsIntergerNonZero()?Int32.Parse(mod.Term):0,  mod?.CompactNo);
if(rRet != null && rRet.nRetCode == 0)
{
lock(ColSync.GetCollectionSyncLock())
{
mod.FeeRate=rRet?.retVal?.ZqRate;
mod.PreRate=rRet?.retVal?.ZqPreRate;
mod.PostRate=rRet?.retVal?.ZqPostRate;
	DelayDataSource.Add(mod);
}
}else
{
WHelper.AppendEventLog(LogLevel.Error, "NewZZSvc_NC0201 message query error :" + rRet?.nRetCode+ "-" + rRet?.sErrorMsg);
sb.Append($"查询展期费率失败:{rRet?.nRetCode}-{rRet?.sErrorMsg}");
sb.Append("\r\n");}
}
}
// On any pricing failure the message lists every failed row and the method returns before the
// "nothing qualified" check.
IsQueryDelayRate=false;
if(sb.ToString().Length>0)
{
MessageBoxUtils.WPFMessageBox.Show(sb.ToString(),ResourcesHelper.GetResource("Res_Remind"),true);
return;
}

}else
{
if(this.SelectionBasketManager.SelectedCount==0)
{
MessageBoxUtils.WPFMessageBox.Show("请至少选择一条篮子数据进行展期操作",ResourcesHelper.GetResource("Res_Remind"), true);
return;}

IList<AgreeMarginCompactViewModel> qSelectedItems = SelectionBasketManager.GetSelectedItems<AgreeMarginCompactViewModel>();
if(qSelectedItems == null || qSelectedItems.Count == 0)return;
foreach(var mod in qSelectedItems)
{
// Basket rows qualify with ExFlag "0", "4", "3" or "2" and are added without a rate query, since
// pricing skips baskets.
if(mod.ExFlag=="0"||mod.ExFlag=="4"
|| mod.ExFlag=="3" ||mod.ExFlag=="2")

{
mod.HandleMsg="";
if(mod.ExQty.IsDoubleNotNaN()&&mod.LeftQty.IsDoubleNotNaN())
{
mod.ForwardQty=(Convert.ToInt32(Convert.ToDouble(mod.LeftQty ))-Convert.ToInt32(Convert.ToDouble(mod.ExQty ))).ToString();
}
	DelayDataSource.Add(mod);
}
}
}
await Application.Current.Dispatcher.BeginInvoke(new Action(() => {CommandManager.InvalidateRequerySuggested();}));
// Shown when no selected row met the rules, including a selection where every row was filtered
// out.
if(DelayDataSource == null || DelayDataSource.Count == 0)
{
MessageBoxUtils.WPFMessageBox.Show("选择的数据不符合做展期操作",ResourcesHelper.GetResource("Res_Remind"), true);
return;}

}
/// <summary>
/// Builds the return list from the active list's selection; a row qualifies only when ExQty is less
/// than LeftQty, and its ReturnQty is the difference, e.g. LeftQty 500 and ExQty 200 give "300".
/// </summary>
public void GiveBackeData()
{
GiveBackDataSource.Clear();
if(this.CheckedExistenceOrderText ==_ExistenceCouponsText){
if(SelectionCouponsManager.SelectedCount==0)
{
MessageBoxUtils.WPFMessageBox.Show("请至少选择一条个券数据进行归还操作",ResourcesHelper.GetResource("Res_Remind"), true);
return;}
IList<AgreeMarginCompactViewModel>qSelectedItems = SelectionCouponsManager.GetSelectedItems<AgreeMarginCompactViewModel>();
if(qSelectedItems == null || qSelectedItems.Count == 0)return;
foreach(var mod in qSelectedItems)
{
if(mod.ExQty.IsDoubleNotNaN() &&mod.LeftQty.IsDoubleNotNaN()&& Double.Parse(mod.ExQty) < Double.Parse(mod.LeftQty))
{
mod.ReturnMsg="";
mod.ReturnQty=(Convert.ToInt32(Convert.ToDouble(mod.LeftQty ))-Convert.ToInt32(Convert.ToDouble(mod.ExQty ))).ToString();
	GiveBackDataSource.Add(mod);
}
}
}else
{
if(this.SelectionBasketManager.SelectedCount==0)
{
MessageBoxUtils.WPFMessageBox.Show("请至少选择一条篮子数据进行归还操作",ResourcesHelper.GetResource("Res_Remind"), true);
return;}
IList<AgreeMarginCompactViewModel> qSelectedItems = SelectionBasketManager.GetSelectedItems<AgreeMarginCompactViewModel>();
if(qSelectedItems == null || qSelectedItems.Count == 0)return;
foreach(var mod in qSelectedItems)
{
if(mod.ExQty.IsDoubleNotNaN() &&mod.LeftQty.IsDoubleNotNaN()&& Double.Parse(mod.ExQty) < Double.Parse(mod.LeftQty))
{
mod.ReturnMsg="";
mod.ReturnQty=(Convert.ToInt32(Convert.ToDouble(mod.LeftQty))-Convert.ToInt32(Convert.ToDouble(mod.ExQty))).ToString();
	GiveBackDataSource.Add(mod);}
}
}
if(GiveBackDataSource == null || GiveBackDataSource.Count == 0)
{
MessageBoxUtils.WPFMessageBox.Show("选择的数据不符合做归还操作",ResourcesHelper.GetResource("Res_Remind"), true); return;}
}

/// <summary>
/// True while extensions are being submitted; it blocks deleting rows and a second submission.
/// </summary>
private bool _IsDataForwarding=false;
public bool IsDataForwarding{
get=>_IsDataForwarding;
set {
if(_IsDataForwarding != value)
{_IsDataForwarding = value;OnPropertyChanged(nameof(IsDataForwarding));}}
}

/// <summary>
/// Submits a snapshot of the rows one at a time on a worker task and writes each outcome into the
/// row's HandleMsg; after the summary, both modes and the day count are reset.
/// </summary>
private async void SyncRequestNC0004Data(IList<AgreeMarginCompactViewModel>listmods)
{
if(listmods!=null&&listmods.Count>0)
{ IsDataForwarding=true;
var items=listmods.ToList();
var failcount=0;
var successcount=0;
await Task.Run(async() => {
foreach(var mod in items)
{
var ret=await RequestNC0004Data(mod);
if(ret.Item1 !=0)
{
failcount++;
mod.HandleMsg=$"错误码:{ret.Item1 },错误信息:{ret.Item2 }";
}else
{
successcount++;
mod.HandleMsg=ret.Item2;
}
}});
IsDataForwarding=false;
MessageBoxUtils.WPFMessageBox.Show($"提交结果: [失败= {failcount } 条],[成功= {successcount} 条].",ResourcesHelper.GetResource("Res_Remind"), true);
IsDelayDay=false;
IsDelayTo=false;
DelayDay=string.Empty;
await Application.Current.Dispatcher.BeginInvoke(new Action(() => {CommandManager.InvalidateRequerySuggested();}));
}
}
/// <summary>
/// Maps the extension mode to request fields: extend-to sends DelayDate as yyyyMMdd in term with
/// listFlag 0; day mode sends the day count in listFlag; otherwise the contract term goes in
/// listFlag with term "0".
/// </summary>
private async Task<Tuple<Int32, String>> RequestNC0004Data(AgreeMarginCompactViewModel mod)
{
String acctType=mod?.AcctType, account=mod?.FundAccount;
Int32 listFlag=0;
Double zqPreRate = 0, zqPostRate = 0;
String compactNo = mod?.CompactNo ; String term="0";
if(this.IsDelayTo){
term=DelayDate.ToString("yyyyMMdd");
}
else if (this.IsDelayDay)
{
if(!String.IsNullOrWhiteSpace(this.DelayDay)&&this.DelayDay.IsIntergerNonZero())
listFlag=Int32.Parse(this.DelayDay);}
else if(!String.IsNullOrWhiteSpace(mod.Term)&&mod.Term.IsIntergerNonZero())
{
listFlag=Int32.Parse(mod.Term);}
// Rates and the forward quantity not holding a number fall back to 0.
Double zqRate=0;
if(mod.FeeRate.IsDoubleNotNaN())
zqRate=Double.Parse(mod.FeeRate);
if(mod.PreRate.IsDoubleNotNaN())
	zqPreRate=Double.Parse(mod.PreRate);
if(mod.PostRate.IsDoubleNotNaN())
zqPostRate=Double.Parse(mod.PostRate);
Int32 forwardQty=0;
if(!String.IsNullOrWhiteSpace(mod?.ForwardQty))
{
if(mod?.ForwardQty.IsIntergerNonZero()==true)
	forwardQty=Int32.Parse(mod?.ForwardQty);}
var ret=await CATSAwaitAdapter.DoCreditAgreeMarginForward(acctType, account,  listFlag, zqRate, zqPreRate, zqPostRate, compactNo, forwardQty, term);
if(ret==null)
{
return new Tuple<Int32, String>(-1, "展期失败");}if(ret.nRetCode==0)
{
return new Tuple<Int32, String>(ret.nRetCode, "提交成功,展期委托编号:"+ret?.retVal?.AppNo);
}
WHelper.AppendEventLog(LogLevel.Error, $"NewZZSvc_NC0004 message query error :{ret.nRetCode}-{ret?.sErrorMsg}");
return new Tuple<int, string>(ret.nRetCode, ret?.sErrorMsg);
}

/// <summary>
/// True while returns are being submitted; it blocks removing rows and a second submission.
/// </summary>
private bool _IsDataReturning=false;
public bool IsDataReturning{
get=>_IsDataReturning;
set {
if(_IsDataReturning != value)
{_IsDataReturning = value;OnPropertyChanged(nameof(IsDataReturning));}
}
}

/// <summary>
/// Submits a snapshot of the return rows in sequence on a worker task and writes each result into
/// ReturnMsg before showing the counts.
/// </summary>
private async void SyncRequestNC0005Data(IList<AgreeMarginCompactViewModel>listmods)
{
if(listmods!=null&&listmods.Count>0)
{
var failcount=0;
var successcount=0;
IsDataReturning=true;
var items=listmods.ToList();
await Task.Run(async() => {
foreach(var mod in items)
{
var ret=await RequestNC0005Data(mod);
if(ret.Item1!=0)
{
failcount++;
mod.ReturnMsg=$"错误码:{ret.Item1},错误信息:{ret.Item2}";
}else
{
successcount++;
mod.ReturnMsg=ret.Item2;
}
}});
IsDataReturning=false;
MessageBoxUtils.WPFMessageBox.Show($"提交结果: [失败= {failcount} 条],[成功= {successcount} 条].", ResourcesHelper.GetResource("Res_Remind"), true);
await Application.Current.Dispatcher.BeginInvoke(new Action(() => { CommandManager.InvalidateRequerySuggested();}));
}
}

/// <summary>
/// Sends the row's ReturnQty as the return quantity, 0 when it is not numeric; the result tuple
/// follows the same convention as the other request methods.
/// </summary>
private async Task<Tuple<Int32, String>> RequestNC0005Data(AgreeMarginCompactViewModel mod)
{
String acctType=mod?.AcctType, account=mod?.FundAccount, compactNo=mod?.CompactNo;
Int32 zqQty = 0;
if(mod.ReturnQty.IsDoubleNotNaN())
{zqQty=Int32.Parse(mod.ReturnQty);}
var ret=await CATSAwaitAdapter.DoCreditAgreeMarginReturn(acctType, account, compactNo, zqQty);
if(ret==null)return new Tuple<Int32, String>(-1, "归还操作失败");
if(ret!=null && ret.nRetCode==0)
{
return new Tuple<int, String>(ret.nRetCode, "提交成功,归还委托编号为:"+ret?.retVal?.AppNo);
}
WHelper.AppendEventLog(LogLevel.Error, "NewZZSvc_NC0005 message query error : " +ret?.sErrorMsg);
return new Tuple<int, string>(ret.nRetCode, ret?.sErrorMsg);
}

private bool isRequest007Querying=false;
public bool IsRequest007Querying{
get=>isRequest007Querying;
set{
if(isRequest007Querying!=value){
isRequest007Querying=value;
OnPropertyChanged(nameof(IsRequest007Querying));}}
}

/// <summary>
/// Static, so all instances serialise the rebuild of their entrust list on the same lock.
/// </summary>
static readonly object RequestNC0007Lock = new object();
private async void RequestNC0007Data()
{
String account=ExistenceAccountComprehensiveInfo?.CurrentAccount?.Account, acctType=ExistenceAccountComprehensiveInfo?.CurrentAccount?.AcctType;
// effectFlagEX is "C" unless the "all" key is checked, which limits the query to cancellable
// orders.
String mAccont="", mAcctType="", appNo="", appNoType="", compactNo="", effectFlag="A", effectType="", idNo="", iDType="", posFlag="", realFlag="", realTag="", secuExtend="0", symbol="", exchange="", stockName="", busiCode="", effectFlagEX=this.CheckedEntrustOrderText !=_OrderAllText?"C":"A", flag="";
if(!String.IsNullOrWhiteSpace(QUERY_SECU_CODE)){
// The code is looked up as a Shanghai and a Shenzhen commodity; the first match sets exchange "1"
// or "2", and an unmatched code is sent with busiCode "1" and effectFlag "3".
var p_marketQuery=CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(QUERY_SECU_CODE.Trim('.') + ".SH");
var p_marketQuerySZ=CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(QUERY_SECU_CODE.Trim('.') + ".SZ");
effectFlag = "1";
if(p_marketQuery!=null&&p_marketQuery.m_strExchange=="SH"){
symbol =string.IsNullOrWhiteSpace(QUERY_SECU_CODE) ? string.Empty : QUERY_SECU_CODE;
exchange = "1";}else if(p_marketQuerySZ!=null&&p_marketQuerySZ.m_strExchange=="SZ")
{
symbol =string.IsNullOrWhiteSpace(QUERY_SECU_CODE) ? string.Empty : QUERY_SECU_CODE;
exchange = "2";}else{
busiCode = "1";
symbol = QUERY_SECU_CODE;
effectFlag="3";}
}
// The selected trade type fills both the position flag and the effect type.
posFlag = this.SelectExistenceTradeTypeItem;
effectType=this.SelectExistenceTradeTypeItem;
String count="";
IsRequest007Querying=true;
var qRet=await CATSAwaitAdapter.QueryCreditAgreeMarginApplyOrderNew(acctType, account,  mAcctType, mAccont, appNo, effectFlag, compactNo, appNoType, busiCode, effectType, effectFlagEX, iDType, secuExtend, exchange, symbol, idNo, stockName, posFlag, realFlag, realTag, flag, count);
IsRequest007Querying=false;
if(qRet!=null&&qRet.nRetCode==0)
{
lock(RequestNC0007Lock)
{
ContractVoucherExistenceEntrustRspDataSource.Clear();
if(qRet.retVal != null && qRet.retVal.Count>0)
{
	qRet.retVal.ForEach(a=> {
AgreeMarginEntrustViewModel agreeMarginEntrustViewModel=a;
// CurrTime is read as HHmmssfff-style digits, e.g. "93015000" gives hour 9, minute 30 and second
// 15, shown as "09:30:15" after CurrDate.
agreeMarginEntrustViewModel.CurrTimeFormat= a.CurrDate + " " + (Int32.Parse(a.CurrTime.TrimEnd())/10000000).ToString("00") + ":" + (Int32.Parse(a.CurrTime.TrimEnd())%10000000/100000).ToString("00") + ":" + (Int32.Parse(a.CurrTime.TrimEnd())%100000/1000).ToString("00");
});
qRet.retVal.ForEach(p =>
{
	ContractVoucherExistenceEntrustRspDataSource.Add(p);
});
}
}
}else
{
WHelper.AppendEventLog(LogLevel.Error, "NewZZSvc_NC0008 message query error : " + qRet?.sErrorMsg);
MessageBoxUtils.WPFMessageBox.Show("委托查询失败"+$":{qRet?.nRetCode}-{qRet?.sErrorMsg}",ResourcesHelper.GetResource("Res_Remind"), true);
}
await Application.Current.Dispatcher.BeginInvoke(new Action(()=> {CommandManager.InvalidateRequerySuggested();}));
}

public ICommand _importgivebackdatacommand;
public ICommand ImportGiveBackDataCommand =>_importgivebackdatacommand??=new RelayCommand(o=> {
if(ExistenceAccountComprehensiveInfo == null||ExistenceAccountComprehensiveInfo.CurrentAccount == null)
{
MessageBoxUtils.WPFMessageBox.Show("请选择信用账户，再进行归还数据导入操作",ResourcesHelper.GetResource("Res_Remind"), true);
return;}
ImportGiveBackData(); });

public ICommand _importdelayexistencedatacommand;
public ICommand ImportDelayExistenceDataCommand => _importdelayexistencedatacommand??=new RelayCommand(o => {
if(ExistenceAccountComprehensiveInfo == null||ExistenceAccountComprehensiveInfo.CurrentAccount == null)
{
MessageBoxUtils.WPFMessageBox.Show("请选择信用账户，再进行展期数据导入操作",ResourcesHelper.GetResource("Res_Remind"), true);
return;}
ImportDelayExistence(); });

private ICommand _CancelEntrustOrderCommand;
public ICommand CancelEntrustOrderCommand =>_CancelEntrustOrderCommand??=new RelayCommand(o => {
// Cancels the selected entrust orders after a confirmation.
if(WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureToCancelTheOrder"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, true) != MessageBoxResult.Yes) return;
IList<AgreeMarginEntrustViewModel>qSelectedItems = EntrustOrderSelectionManager.GetSelectedItems<AgreeMarginEntrustViewModel>();
SyncRequestNC0006Data(qSelectedItems); }, p => {
// The can-execute check also copies the selected count into SelectionCount, so the bound count
// updates whenever WPF requeries commands.
SelectionCount=EntrustOrderSelectionManager.SelectedCount; 
if(SelectionCount > 0) return true; return false;
});

private ICommand _RefreshBasketEntrustDataCommand;
/// <summary>
/// Opens the basket sub-entrust detail dialog for the clicked order.
/// </summary>
public ICommand RefreshBasketEntrustDataCommand =>_RefreshBasketEntrustDataCommand??=new RelayCommand(p=> {
BasketItemEntrustViewMode basketItemEntrustViewMode=new BasketItemEntrustViewMode(p as AgreeMarginEntrustViewModel);
var window=new DefaultWindow
{
Title="篮子子委托详细",
ShowInTaskbar=false,
ResizeMode=ResizeMode.CanResizeWithGrip,
WindowStartupLocation=WindowStartupLocation.CenterOwner,
Owner=Application.Current.MainWindow,
Padding=new Thickness(0, 0, 0, 0),
Width=800,
Height=495,
Content=basketItemEntrustViewMode};
basketItemEntrustViewMode.RequestClose+=(o, e) => { window.Close();};
window.ShowDialog();});

private int _postponeyesornotype=0;
private Dictionary<int, String>_ListEAutoPostponeYesOrNoType=new Dictionary<int, String>{
{0, ResourcesHelper.GetResource("Res_No")}, {1, ResourcesHelper.GetResource("Res_Yes")}};
public Dictionary<int, String>ListEAutoPostponeYesOrNoType{
get=>_ListEAutoPostponeYesOrNoType;
set{
if(_ListEAutoPostponeYesOrNoType!=value){
_ListEAutoPostponeYesOrNoType=value;OnPropertyChanged(nameof(ListEAutoPostponeYesOrNoType));}}
}
public int AutoPostponeYesOrNoType{
get=>_postponeyesornotype;
set{
if(_postponeyesornotype!=value){
_postponeyesornotype=value;OnPropertyChanged(nameof(AutoPostponeYesOrNoType));}}
}
private bool isHasAutoForwordpermit=true;
public bool IsHasAutoForwordpermit{
get=> isHasAutoForwordpermit;
set{
if(isHasAutoForwordpermit!=value){
isHasAutoForwordpermit=value;
// Losing the permission forces the auto-postpone choice back to 0, the "No" entry.
if(!IsHasAutoForwordpermit)
{
AutoPostponeYesOrNoType=0;}
OnPropertyChanged(nameof(IsHasAutoForwordpermit));}}
}
private bool isHasExistenceAutoForwardPermit=false;
public bool IsHasExistenceAutoForwardPermit{
get=>isHasExistenceAutoForwardPermit;
set{
if(isHasExistenceAutoForwardPermit!=value){
isHasExistenceAutoForwardPermit=value;OnPropertyChanged(nameof(IsHasExistenceAutoForwardPermit));}}
}

/// <summary>
/// Sets permission flags from the account's qualification; any failed or empty reply turns off both
/// the auto-extend and target permissions.
/// </summary>
private async Task QueryAgreeMarginQualification(ModelAccount CurrentAccount)
{
if(CurrentAccount == null)return;
var rRet=await CATSAwaitAdapter.QueryAgreeMarginQualification(CurrentAccount.AcctType, CurrentAccount.Account);
if(rRet != null && rRet.nRetCode == 0)
{
if(rRet?.retVal?.AutoExtendQualification == "1")
{IsHasExistenceAutoForwardPermit=true;
// Auto-extend qualification adds "6" to the trade-type choices; without it the list drops "6" and
// the selection is set to "4", which reloads entrusts after first load.
DicExistenceTradeTypeList = ETradeType.FilterETradeTypeDic(false,"4","3","6");
}else{
IsHasExistenceAutoForwardPermit=false;
DicExistenceTradeTypeList = ETradeType.FilterETradeTypeDic(false,"4","3");
SelectExistenceTradeTypeItem ="4";}
if(rRet?.retVal?.DirectQualification == "1")
{
IsHasTargetPermission=true;
}else{
IsHasTargetPermission=false;
IsShowTargetCompactOrder=false;
}
}else{
IsHasExistenceAutoForwardPermit=false;
IsHasTargetPermission=false;
IsShowTargetCompactOrder=false;
}
}

private ICommand _SetAutoForwardCommand;
public ICommand SetAutoForwardCommand =>_SetAutoForwardCommand??=new RelayCommand(param => {
SetAutoForwardFlag();});
/// <summary>
/// Resets the extension list and modes, then opens the auto-forward flag dialog with the active
/// list's selected rows for the current account.
/// </summary>
public void SetAutoForwardFlag()
{
DelayDataSource.Clear();
IsDelayTo=false;
IsDelayDay=false;
IList<AgreeMarginCompactViewModel>qSelectedItems;
if(this.CheckedExistenceOrderText ==_ExistenceCouponsText){
qSelectedItems = SelectionCouponsManager.GetSelectedItems<AgreeMarginCompactViewModel>(); }else
{
qSelectedItems = SelectionBasketManager.GetSelectedItems<AgreeMarginCompactViewModel>(); }
AgreeMaginSetAutoForwardFlagViewModel vm=new AgreeMaginSetAutoForwardFlagViewModel(ExistenceAccountComprehensiveInfo.CurrentAccount,qSelectedItems);
var window=new DefaultWindow
{
Title="设置自动展期标志",
ShowInTaskbar=false,
ResizeMode=ResizeMode.CanResizeWithGrip,
WindowStartupLocation=WindowStartupLocation.CenterOwner,
Owner=Application.Current.MainWindow,
Padding=new Thickness(0, 0, 0, 0),
Width=800,
Height=495,
Content=vm};
vm.RequestClosing+=(o, e)=> {
// The dialog closes itself only when its processing allows it.
if(vm.CanExcute)
{
window.Close();}
};
// Closing while processing is running asks for confirmation; answering no cancels the close.
window.Closing+=(object sender, CancelEventArgs arg)=> {
if(vm.CanExcute==false)
{
if(WPFMessageBox.Show("批量设置自动展期标志正在处理中，确定要关闭？", ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, true) != MessageBoxResult.Yes)
{
arg.Cancel=true;}
}};
window.ShowDialog();}
#endregion
}}
