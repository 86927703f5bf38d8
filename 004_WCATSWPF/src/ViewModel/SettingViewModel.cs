/*
 * Backs a settings dialog with two parts, a basic setting view model and a trade-risk setting view
 * model, both created in the constructor. Saving runs the basic save first, then awaits the
 * trade-risk save. Only when both succeed does it close the dialog and broadcast a settings
 * notification through GlobalEventCenter.
 */
using MessageBoxUtils;
using System;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel
{
    public class SettingViewModel : CloseableViewModel
    {
        #region 字段
        /// <summary>
        /// Index of the selected tab, starting at 0.
        /// </summary>
        private int _TabSelectedIndex = 0;
        private BasicSettingViewModel _BasicSetting;
        private TradeRiskSettingViewModel _TradeRiskSetting;

        /// <summary>
        /// True only while the trade-risk save is being awaited; the save command's CanExecute
        /// reads it.
        /// </summary>
        private bool _IsSettingTradeRisk = false;

        #endregion

        #region 属性
        public int TabSelectedIndex
        {
            get { return _TabSelectedIndex; }
            set
            {
                if (_TabSelectedIndex != value)
                {
                    _TabSelectedIndex = value;
                    OnPropertyChanged("TabSelectedIndex");
                }
            }
        }
        public BasicSettingViewModel BasicSetting
        {
            get
            {
                return _BasicSetting;
            }
            set
            {
                if (_BasicSetting != value)
                {
                    _BasicSetting = value;
                    OnPropertyChanged(nameof(BasicSetting));
                }
            }
        }
        public TradeRiskSettingViewModel TradeRiskSetting
        {
            get
            {
                return _TradeRiskSetting;
            }
            set
            {
                if (_TradeRiskSetting != value)
                {
                    _TradeRiskSetting = value;
                    OnPropertyChanged(nameof(TradeRiskSetting));
                }
            }
        }
        #endregion

        #region 构造
        public SettingViewModel()
        {
            BasicSetting = new BasicSettingViewModel();
            TradeRiskSetting = new TradeRiskSettingViewModel();
        }
        #endregion

        #region 命令
        private ICommand _SaveCommand = null;
        public ICommand SaveCommand
        {
            get
            {
                if (_SaveCommand == null)
                {
                    _SaveCommand = new RelayCommand(async (param) =>
                    {
                        // A failed basic save stops here, so the trade-risk save never runs and
                        // the dialog stays open.
                        if(!BasicSetting.Save())
                        {
                            return;
                        }

                        // Set before awaiting, so the save command reports itself disabled and
                        // another click cannot start an overlapping save while this one is
                        // pending.
                        _IsSettingTradeRisk = true;

                        bool isOk = await TradeRiskSetting.Save();
                        _IsSettingTradeRisk = false;

                        if(!isOk)
                        {
                            return;
                        }

                        // Closing comes before the notification, so listeners hear of the new
                        // settings after the dialog has been told to close.
                        CloseCommand.Execute(null);                        
                        GlobalEventCenter.NotifySettingEvent(this, new EventArgs());
                    },
                    (param) =>
                    {
                        return !_IsSettingTradeRisk;
                    }
                    );
                }
                return _SaveCommand;
            }
        }
        #endregion
    }
}
