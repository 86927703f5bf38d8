/*
 * Hosts three tabs, whose names are resource keys, and creates each tab's view model the first
 * time that tab is chosen. Selecting a tab raises PropertyChanged at once. About 100 ms later,
 * SwitchTabPage runs on the dispatcher that set the value and creates the matching child view
 * model if it is still null. Children are kept once created, so switching back reuses the same
 * instance and its data.
 */
using CATSBizManager_CSharp;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 同源异灵
    /// </summary>
    public class AgreeMaginTargetSourceViewModel : BaseViewModel
    {
        //股票仓位TabName
        public static string _TabName_Position { get { return "Res_NewTestament"; } }

        //存量合约管理Tabname
        public static string _TabName_Fund { get { return "Res_ExistenceContractManagement"; } }

        //约券关系管理
        public static string _TabName_Relationship { get { return "Res_CouponRelationshipManagement"; } }

        public AgreeMaginTargetSourceViewModel()
        {
            TabNameList = new string[]
            {
                _TabName_Position,
                _TabName_Fund,
                _TabName_Relationship,
            };
            // Starts on the position tab, so that tab's view model is created about 100 ms after
            // construction rather than inside the constructor.
            SelectedTabName = _TabName_Position;
        }

        #region 属性
        private string[] _TabNameList;
        /// <summary>
        /// 可用字段列表
        /// </summary>
        public string[] TabNameList { get { return _TabNameList; } private set { if (_TabNameList != value) { _TabNameList = value; OnPropertyChanged("TabNameList"); } } }
        private string _SelectedTabName;
        /// <summary>
        /// 选中字段名
        /// </summary>
        public string SelectedTabName { get { return _SelectedTabName; } set { if (_SelectedTabName != value) { var dispatcher = Dispatcher.CurrentDispatcher; _SelectedTabName = value; Task.Delay(100).ContinueWith(x => { dispatcher.BeginInvoke(() => { SwitchTabPage(); }); }); OnPropertyChanged("SelectedTabName"); } } }
 
        private AgreeMarginTargetSourceApplyViewModel _TargetApplyViewModel;
        /// <summary>
        /// 我的仓位
        /// </summary>
        public AgreeMarginTargetSourceApplyViewModel TargetApplyViewModel { get { return _TargetApplyViewModel; } set { if (_TargetApplyViewModel != value) { _TargetApplyViewModel = value; OnPropertyChanged("TargetApplyViewModel"); } } }

        private AgreeMarginTargetSourceExistenceViewModel _TargetSourceExistContractViewModel;
        /// <summary>
        /// 存量合同管理
        /// </summary>
        public AgreeMarginTargetSourceExistenceViewModel TargetSourceExistContractViewModel { get { return _TargetSourceExistContractViewModel; } set { if (_TargetSourceExistContractViewModel != value) { _TargetSourceExistContractViewModel = value; OnPropertyChanged("TargetSourceExistContractViewModel"); } } }
        private AgreeMaginTargetSourceRelationshipManagement _TargetRelationship;
        /// <summary>
        /// 约券关系管理
        /// </summary>
        public AgreeMaginTargetSourceRelationshipManagement TargetRelationship { get { return _TargetRelationship; } set { if (_TargetRelationship != value) { _TargetRelationship = value; OnPropertyChanged("TargetRelationship"); } } }

       
        #endregion

        /// <summary>
        /// Compares the selection against the three tab keys; an unknown name creates nothing.
        /// Creating TargetRelationship runs its constructor, which queries at once when an account
        /// is already current.
        /// </summary>
        private void SwitchTabPage()
        {
            if (_SelectedTabName == _TabName_Fund)
            {
                //存量合约管理
                if (TargetSourceExistContractViewModel == null)
                {
                    TargetSourceExistContractViewModel = new AgreeMarginTargetSourceExistenceViewModel();
                }
            }
            else if (_SelectedTabName == _TabName_Position)
            {
                //股票仓位
                if (TargetApplyViewModel == null)
                {
                    TargetApplyViewModel = new AgreeMarginTargetSourceApplyViewModel();
                }
            }
            else if (_SelectedTabName == _TabName_Relationship)
            {
                //约券关系
                if (TargetRelationship == null)
                {
                    TargetRelationship = new AgreeMaginTargetSourceRelationshipManagement();
                }
            }          
        }
    }
}
