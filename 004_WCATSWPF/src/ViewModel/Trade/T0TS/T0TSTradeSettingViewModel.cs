/*
 * Settings model shared by the hot-key window through one static instance. Load fills it with
 * binary-serialised clones of the global hot-key items and system config, so edits touch nothing
 * global until saved. Saving writes the hot keys, the chosen position ratio and the maximum
 * tolerated loss back into Helpers.SystemConfig, persists them, and then copies the saved keys
 * onto the function objects registered by LoadConfig.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MessageBoxUtils;
using System.Windows.Data;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Trade.T0TS
{
    public class T0TSTradeSettingViewModel : BindableBase
    {
        /// <summary>
        /// Ä¬ÈÏ¿ì½Ý¼üÅäÖÃ
        /// </summary>
        public static readonly T0TSTradeSettingViewModel Singleton = new T0TSTradeSettingViewModel();

        /// <summary>
        /// Set only by LoadConfig; SetHotKey, which SaveConfig also calls, needs it, so LoadConfig
        /// must run before any save.
        /// </summary>
        private Dictionary<T0TSHotKeyFunctionType, T0TSHotKeyFunction> _dic;

        private T0TSTradeSettingViewModel() { }

        private ListCollectionView _Items;
        public ListCollectionView Items
        {
            get { return _Items; }
            set
            {
                if (_Items != value)
                {
                    _Items = value;
                    OnPropertyChanged(nameof(Items));
                }
            }
        }

        private PositionRatio _PositionRatio = new PositionRatio();

        public PositionRatio PositionRatio
        {
            get { return _PositionRatio; }
            set
            {
                if (_PositionRatio != value)
                {
                    _PositionRatio = value;
                    OnPropertyChanged(nameof(PositionRatio));
                }
            }
        }


        public void LoadConfig(IList<T0TSHotKeyFunction> configItems)
        {
            // Keyed by Type, so ToDictionary throws if two items share the same Type.
            _dic = configItems.ToDictionary<T0TSHotKeyFunction, T0TSHotKeyFunctionType>(p => p.Type);
            var items = Helpers.SystemConfig.HotKeys;
            SetHotKey(items);
        }

        /// <summary>
        /// Entries whose Type is missing from the dictionary are skipped.
        /// </summary>
        private void SetHotKey(List<HotKeyModel> items)
        {
            items.ForEach(HotKey =>
            {
                T0TSHotKeyFunction hotKeyFunction;
                if (this._dic.TryGetValue(HotKey.Type, out hotKeyFunction))
                {
                    hotKeyFunction.HotKey.SetHotKey(HotKey);
                }
            });
        }

        public SystemConfig SystemConfig
        {
            get { return _SystemConfig; }
            set
            {
                if (_SystemConfig != value)
                {
                    _SystemConfig = value;
                    OnPropertyChanged(nameof(SystemConfig));
                }
            }
        }
        protected SystemConfig _SystemConfig;
        /// <summary>
        /// Empty hot keys are disabled first, so the saved models carry Enabled set to false. The
        /// ratio is written into the working config before that config's hot-key parameters are
        /// cloned into the global config.
        /// </summary>
        private void SaveConfig()
        {
            foreach (T0TSHotKeyFunction item in this.Items)
            {
                if (item.HotKey.IsEmpty)
                {
                    item.HotKey.Enabled = false;
                }
            }
            List<HotKeyModel> items = (from p in this.Items.Cast<T0TSHotKeyFunction>()
                                       select new HotKeyModel
                                       {
                                           Type = p.Type,
                                           HotKey = p.HotKey
                                       }).ToList();
            SystemConfig.T0TSHotKeyParam.PositionRatio = PositionRatio.SelectedItem;
            Helpers.SystemConfig.HotKeys = items;
            Helpers.SystemConfig.T0TSHotKeyParam = SystemConfig.T0TSHotKeyParam.CloneByBinarySerializer<T0TSHotKeyParam>();
            Helpers.SystemConfig.MaxTolerateLoss = SystemConfig.MaxTolerateLoss;
            Helpers.SaveConfig();
            SetHotKey(items);
        }

        public void Load()
        {
            // Items is a clone of the manager's ConfigItems, grouped in the view by
            // Info.HotKeyGroupType.
            var l= new ListCollectionView(T0TSHotKeyFunctionMng.GetGlobal().ConfigItems.CloneByBinarySerializer<List<T0TSHotKeyFunction>>());
            PropertyGroupDescription item = new PropertyGroupDescription("Info.HotKeyGroupType");
            l.GroupDescriptions.Add(item);
            Items = l;
            SystemConfig = Helpers.SystemConfig.CloneByBinarySerializer<SystemConfig>();
            // A stored ratio that is not in the list falls back to the first item: for example, a
            // stored 0.25 shows as 0.1.
            PositionRatio.SelectedItem = PositionRatio.Items.Contains(SystemConfig.T0TSHotKeyParam.PositionRatio) ? 
                SystemConfig.T0TSHotKeyParam.PositionRatio : PositionRatio.Items.First();
        }

        #region command

        protected DelegateCommand _LoadCommand;

        /// <summary>
        /// Created lazily on first access and reused afterwards.
        /// </summary>
        public DelegateCommand LoadCommand
        {
            get
            {
                return _LoadCommand ??
                   (_LoadCommand = new DelegateCommand(ExecuteLoadCommand, CanExecuteLoadCommand));
            }
        }

        protected void ExecuteLoadCommand()
        {
            try
            {
                Load();
            }
            catch (Exception ex)
            {
                WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_Remind"), true);
            }
        }
        protected bool CanExecuteLoadCommand()
        {
            return true;
        }


        protected DelegateCommand _SaveCommand;

        public DelegateCommand SaveCommand
        {
            get
            {
                return _SaveCommand ??
                   (_SaveCommand = new DelegateCommand(ExecuteSaveCommand, CanExecuteSaveCommand));
            }
        }

        public void ExecuteSaveCommand()
        {
            try
            {
                SaveConfig();
            }
            catch (Exception ex)
            {
                WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_Remind"), true);
            }
        }

        protected bool CanExecuteSaveCommand()
        {
            return true;
        }

        #endregion command
    }
    /// <summary>
    /// Choice list for the position ratio: ten values from 0.1 to 1.0 in steps of 0.1. SelectedItem
    /// starts at 0, which is not in the list, until Load sets it.
    /// </summary>
    public class PositionRatio : BindableBase
    {
        private List<double> _Items;
        public List<double> Items
        {
            get { return _Items; }
            set
            {
                if (_Items != value)
                {
                    _Items = value;
                    OnPropertyChanged(nameof(Items));
                }
            }
        }

        private double _SelectedItem;
        public double SelectedItem
        {
            get { return _SelectedItem; }
            set
            {
                if (_SelectedItem != value)
                {
                    _SelectedItem = value;
                    OnPropertyChanged(nameof(SelectedItem));
                }
            }
        }

        public PositionRatio()
        {
            List<double> list = new List<double>();
            for (int i = 1; i <= 10; i++)
            {
                // Divides in double arithmetic, so i = 3 gives 0.3, not the integer result 0.
                double value = (double)i / 10;
                list.Add(value);
            }

            Items = list;
        }
    }
}
