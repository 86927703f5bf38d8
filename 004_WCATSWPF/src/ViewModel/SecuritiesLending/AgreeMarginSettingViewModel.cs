/*
 * Hosts the two-tab agreement-margin settings page, a notification tab and a parameter tab, and
 * creates each tab's child view model lazily the first time that tab is selected. Setting
 * SelectedTabName schedules SwitchTabPage on the setter thread's dispatcher about 100 ms later.
 * SwitchTabPage shows the chosen child's layout and hides the other. On the first load OnLoad
 * selects the notification tab; on later loads it calls SwitchTabPage directly to restore the
 * current tab.
 */
using System;
using System.Threading.Tasks;
using DynamicData;
using MessageBoxUtils;
using System.Windows;
using System.Windows.Threading;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    public class AgreeMarginSettingViewModel : BaseViewModel
    {
        #region TabPageName
        /// <summary>
        /// Plain display text, whereas the setting tab name is a resource key; SwitchTabPage
        /// compares SelectedTabName against these exact strings, so a different value matches
        /// neither branch.
        /// </summary>
        public static string _TabName_Notification = "通知方式设置";
        public static string _TabName_Setting => "Res_ParameterSetting";
        #endregion

        #region UI属性
        /// <summary>
        /// Tab页名称，用于动态生成子页面
        /// </summary>
        private string[] _TabNameList;
        /// <summary>
        /// Tab页名称，用于动态生成子页面
        /// </summary>
        public string[] TabNameList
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
        /// Tab页的名称
        /// </summary>
        private string _SelectedTabName;
        /// <summary>
        /// Tab页的名称
        /// </summary>    
        public string SelectedTabName
        {
            get { return _SelectedTabName; }
            set
            {
                if (_SelectedTabName != value)
                {
                    _SelectedTabName = value;
                    // Captured on the setter's thread because the delay continuation runs on a
                    // pool thread and must marshal back to it.
                    Dispatcher CurrentDispatcher = Dispatcher.CurrentDispatcher;
                    // The switch runs after the delay, so PropertyChanged below is raised before
                    // the layouts change.
                    Task.Delay(100).ContinueWith(x =>
                      CurrentDispatcher.BeginInvoke(() =>
                       {
                           SwitchTabPage();
                       })
                    );
                    OnPropertyChanged("SelectedTabName");
                }
            }
        }

        /// <summary>
        /// 通知方式设置模型
        /// </summary>
        private AgreeMarginNotificationSettingViewModel _NotificationSettingViewModel;
        /// <summary>
        /// 通知方式设置模型
        /// </summary>
        public AgreeMarginNotificationSettingViewModel NotificationSettingViewModel
        {
            get => _NotificationSettingViewModel;
            set
            {
                if (_NotificationSettingViewModel != value)
                {
                    _NotificationSettingViewModel = value;
                    OnPropertyChanged(nameof(NotificationSettingViewModel));
                }
            }
        }
        /// <summary>
        /// 界面参数设置模型
        /// </summary>
        private AgreeMarginParameterSettingViewModel _ParameterSettingViewModel;
        /// <summary>
        /// 界面参数设置模型
        /// </summary>
        public AgreeMarginParameterSettingViewModel ParameterSettingViewModel
        {
            get => _ParameterSettingViewModel;
            set
            {
                if (_ParameterSettingViewModel != value)
                {
                    _ParameterSettingViewModel = value;
                    OnPropertyChanged(nameof(ParameterSettingViewModel));
                }
            }
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public AgreeMarginSettingViewModel() : base()
        {
            // Array order gives the tab order: notification first, then parameter setting.
            TabNameList = new[] { _TabName_Notification, _TabName_Setting };
        }
        #endregion

        protected override void OnLoad(object param)
        {
            // The flag starts false, so the first load sets the selection, whose setter schedules
            // the switch; later loads only re-run the switch for the current tab.
            if (!_IsFirstLoad)
            {
                SelectedTabName = _TabName_Notification;
            }
            else
            {
                SwitchTabPage();
            }
            _IsFirstLoad = true;
        }

        /// <summary>
        /// Per instance, so every new instance makes the initial selection on its own first load.
        /// </summary>
        private bool _IsFirstLoad = false;
        private void SwitchTabPage()
        {
            if (SelectedTabName == _TabName_Notification)
            {
                if (NotificationSettingViewModel == null)
                {
                    // Created once and reused on later switches, so its state survives moving
                    // between tabs.
                    NotificationSettingViewModel = new AgreeMarginNotificationSettingViewModel();
                }
                NotificationSettingViewModel?.RecoverLayoutVisible();
                // Null until the parameter tab has been opened once, in which case the
                // null-conditional skips hiding it.
                ParameterSettingViewModel?.LayoutInvisible();
            }
            else if (SelectedTabName == _TabName_Setting)
            {
                if (ParameterSettingViewModel == null)
                {
                    ParameterSettingViewModel = new AgreeMarginParameterSettingViewModel();
                }
                ParameterSettingViewModel?.RecoverLayoutVisible();
                // Any tab name other than the two known ones leaves both layouts unchanged.
                NotificationSettingViewModel?.LayoutInvisible();
            }
        }
    }
}
