/*
 * Holds one portfolio for the UI: its account, id, type, name, remark and member list, with change
 * notifications and commands to refresh, add, change and remove members. Members live in
 * Componets, and AddComponet and RemoveComponent keep ComponnentNum moving with that list one
 * member at a time. Setting PortfolioId copies the new id onto every current member, and
 * AddComponet stamps it on later ones. The add and change commands open a modal DefaultWindow
 * hosting a PortfolioComponentAddViewModel and reject duplicates found by IsRepetitionComponent.
 * After a member edit they persist through CATSPortfolioListAdapter.SavePortfolio unless
 * IsLocalPortfolio is set; refreshing also goes through that adapter and raises ComponentRefreshed
 * in its callback.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using static WCATSWPF.Helper.WHelper;

namespace WCATSWPF.ViewModel.Strategy
{
    /// <summary>
    /// Each settable property compares the new value with the old one first, so OnPropertyChanged
    /// fires only on a real change.
    /// </summary>
    public class PortfolioViewModel : CloseableViewModel
    {
        #region 普通组合界面对应的属性
        private string _CatsAcct;
        /// <summary>
        /// 帐号
        /// </summary>
        public string CatsAcct
        {
            get
            {
                return _CatsAcct;
            }
            set
            {
                if (_CatsAcct != value)
                {
                    _CatsAcct = value;
                    OnPropertyChanged("CatsAcct");
                }
            }
        }

        private string _PortfolioId;
        /// <summary>
        /// 客户端生成的ID
        /// </summary>
        public string PortfolioId
        {
            get
            {
                return _PortfolioId;
            }
            set
            {
                if (_PortfolioId != value)
                {
                    _PortfolioId = value;
                    OnPropertyChanged("PortfolioId");

                    // Keeps every existing member's PortfolioId equal to the portfolio's; this
                    // runs only when the id actually changes.
                    foreach (var item in Componets)
                    {
                        item.PortfolioId = _PortfolioId;
                    }
                }
            }
        }

        private string _PortfolioType;
        /// <summary>
        /// 组合类型  (MarketValue 或者 TotalQuantities)
        /// </summary>
        public string PortfolioType
        {
            get
            {
                return _PortfolioType;
            }
            set
            {
                if (_PortfolioType != value)
                {
                    _PortfolioType = value;
                    OnPropertyChanged("PortfolioType");
                }
            }
        }

        private string _PortfolioName;
        /// <summary>
        /// 组合名称
        /// </summary>
        public string PortfolioName
        {
            get
            {
                return _PortfolioName;
            }
            set
            {
                if (_PortfolioName != value)
                {
                    _PortfolioName = value;
                    OnPropertyChanged("PortfolioName");
                }
            }
        }

        /// <summary>
        /// Starts as an empty string, while the other string fields start as null.
        /// </summary>
        private string _ExtraParam=string.Empty;
        /// <summary>
        /// 额外参数
        /// </summary>
        public string ExtraParam
        {
            get
            {
                return _ExtraParam;
            }
            set
            {
                if (_ExtraParam != value)
                {
                    _ExtraParam = value;
                    OnPropertyChanged("ExtraParam");
                }
            }
        }

        private string _Remark;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get
            {
                return _Remark;
            }
            set
            {
                if (_Remark != value)
                {
                    _Remark = value;
                    OnPropertyChanged("Remark");
                }
            }
        }

        /// <summary>
        /// Kept as its own counter rather than read from Componets.Count; within this class only
        /// AddComponet and RemoveComponent change it, by one each time.
        /// </summary>
        private int _ComponnentNum;
        /// <summary>
        /// 组合个数
        /// </summary>
        public int ComponnentNum
        {
            get
            {
                return _ComponnentNum;
            }
            set
            {
                if (_ComponnentNum != value)
                {
                    _ComponnentNum = value;
                    OnPropertyChanged("ComponnentNum");
                }
            }
        }

        private DateTime _CreateTime;
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime
        {
            get
            {
                return _CreateTime;
            }
            set
            {
                if (_CreateTime != value)
                {
                    _CreateTime = value;
                    OnPropertyChanged("CreateTime");
                }
            }
        }

        /// <summary>
        /// Decodes a remark of the form "ImportType_&lt;name&gt;":
        /// "ImportType_ImportFromFileNormal" splits on '_' into two parts, and the second parses to
        /// ImportFromFileNormal.
        /// </summary>
        public PortfolioImportType ImporType
        {
            get
            {
                if (!string.IsNullOrEmpty(Remark))
                {
                    try
                    {
                        if (Remark.Contains("ImportType_"))
                        {
                            var m = Remark.Split('_');
                            // A remark with more than one underscore splits into three or more
                            // parts and falls through to NA.
                            if (m != null && m.Length == 2)
                            {
                                return (PortfolioImportType)Enum.Parse(typeof(PortfolioImportType), m[1]);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                // Reached for a null or empty remark, a remark without the marker, a wrong part
                // count, or a name Enum.Parse rejects, whose exception is swallowed above.
                return PortfolioImportType.NA;
            }
        }

        /// <summary>
        /// 组合的类型,为了界面显示
        /// </summary>
        public string ImportTypeText
        {
            get
            {
                // Returns a resource key rather than display text; NA and any value not listed
                // give an empty string.
                switch (this.ImporType)
                {
                    case PortfolioImportType.ImportFromFileNormal:
                        return "Res_FileImportCombination";//文件导入组合
                    case PortfolioImportType.ImportFromAccountPosition:
                        return "Res_AccountPortfolio";//账号持仓组合
                    case PortfolioImportType.ImportFromAccountZeroPosition:
                        return "Res_AccountOddLots";//账号碎股清单
                    case PortfolioImportType.ImportFromSpecificAmtFile:
                        return "Res_BuyingPortfolioWithSpecifiedAmount";//买入指定金额的组合
                    case PortfolioImportType.ImportByAvailableQuantity:
                        return "Res_FilesAvailableByPosition";//可用持仓清单

                    default:
                        return "";
                }
            }
        }
        private bool _IsPlaceOrder;
        /// <summary>
        /// 是否下单
        /// </summary>
        public bool IsPlaceOrder
        {
            get
            {
                return _IsPlaceOrder;
            }
            set
            {
                if (_IsPlaceOrder != value)
                {
                    _IsPlaceOrder = value;
                    OnPropertyChanged("IsPlaceOrder");
                }
            }
        }
        /// <summary>
        /// 用户选择的帐号视图源
        /// </summary>
        public ICollectionView LoginedAccountsView
        {
            get;set;
        }
        /// <summary>
        /// 用户选择的帐号 CollectionViewSource 
        /// </summary>
        public CollectionViewSource LoginedAccountsSource
        {
            get; set;
        }
        /// <summary>
        /// 当前用户选择的帐号
        /// </summary>
        public ModelAccount SelectedAccount
        {
            get
            {
                // The view's current item is taken as the selected account; with no view or no
                // current item there is no selection.
                if (LoginedAccountsView == null || LoginedAccountsView?.CurrentItem == null)
                {
                    return null;
                }
                return (ModelAccount)this.LoginedAccountsView.CurrentItem;
            }
        }

        private ICommand _refreshcommand;
        /// <summary>
        /// Created lazily on first read, so every later read returns the same command instance.
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                if (_refreshcommand == null)
                {
                    _refreshcommand = new RelayCommand((param) =>
                    {
                        // The adapter receives this whole view model and calls the lambda back
                        // when its refresh is done.
                        CATSPortfolioListAdapter.RefreshPortfolioComponents(this, () =>
                        {
                            // The check avoids invoking the event when nobody has subscribed.
                            if (ComponentRefreshed != null)
                            {
                                ComponentRefreshed(this, new EventArgs());
                            }

                        });
                    });
                }
                return _refreshcommand;
            }
        }
        /// <summary>
        /// 当组合成员刷新的时候触发的事件
        /// </summary>
        public event EventHandler ComponentRefreshed;
        private ICommand _RemoveComponentCommand;
        /// <summary>
        /// 移除组合成员
        /// </summary>
        public virtual ICommand RemoveComponentCommand
        {
            get
            {
                if (_RemoveComponentCommand == null)
                {
                    _RemoveComponentCommand = new RelayCommand((param) =>
                    {
                        // The command parameter is the member to delete; anything that is not an
                        // IPortfolioComponet is ignored.
                        IPortfolioComponet componet = param as IPortfolioComponet;
                        if (componet != null)
                        {
                            // Two resource strings with a "{0}" between them; the slot is filled
                            // with the member's symbol after RipExchange.
                            string confirmMsg = ResourcesHelper.GetResource("Res_AreYouSureYouWantToDelete", WordsType.SpaceAfter) + "{0}" + ResourcesHelper.GetResource("Res_DoYou", WordsType.SpaceBefore | WordsType.SpaceAfter);//确定删除
                            if (MessageBoxUtils.WPFMessageBox.Show(string.Format(confirmMsg, WHelper.RipExchange(componet.Symbol)),
                                ResourcesHelper.GetResource("Res_Remind"),//提示
                                MessageBoxButton.YesNo, true, false) == MessageBoxResult.Yes)
                            {
                                // The member is removed only after the user answers Yes, and the
                                // save passes a null callback, so its outcome is not reported
                                // here.
                                RemoveComponent(componet);
                                //本地文件无需向服务端发送请求更新数据
                                if (!this.IsLocalPortfolio)
                                    this.SavePortfolio(null);
                            }
                        }
                    });
                }
                return _RemoveComponentCommand;
            }
        }
        /// <summary>
        /// 增加组合成员
        /// </summary>
        public virtual ICommand AddComponentCommand
        {
            get
            {
                if (_AddComponentCommand == null)
                {
                    _AddComponentCommand = new RelayCommand((param) =>
                    {
                        // A fresh dialog view model on each run, so earlier input does not carry
                        // over.
                        PortfolioComponentAddViewModel component = new PortfolioComponentAddViewModel();
                        component.AddComponentEvent += (PortfolioComponetViewModel component) => {
                            if (component != null)
                            {
                                // Checked here so the user sees a message; AddComponet repeats the
                                // test but drops duplicates silently.
                                if (Componets.Any(x => x.IsRepetitionComponent(component))) {
                                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheCombinationMemberAlreadyExistsAndCannotBeAdded"),//此组合成员已经存在,不可添加
                                                                   ResourcesHelper.GetResource("Res_Remind"), true);//提示
                                    return;
                                }

                                AddComponet(component);
                                //本地文件无需向服务端发送请求更新数据
                                if (!this.IsLocalPortfolio)
                                    this.SavePortfolio(null);
                            }
                        };
                        // Modal and owned by the main window, so it centres over it and keeps
                        // input until closed.
                        Window win = new DefaultWindow()
                        {
                            Title = ResourcesHelper.GetResource("Res_AddGroupMembers"),//增加组合成员
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Width = 260,
                            Height = 320,
                            Content = component

                        };
                        // Subscribed before ShowDialog, which blocks until the window closes, so
                        // the dialog view model can close its own window.
                        component.RequestClose += (o, e) => { win.Close(); };
                        win.ShowDialog();
                    });
                }
                return _AddComponentCommand;
            }
        }
        public ICommand _AddComponentCommand;
        private ICommand _ChangeComponentCommand;
        /// <summary>
        /// 修改组合成员
        /// </summary>
        public ICommand ChangeComponentCommand
        {
            get
            {
                if (_ChangeComponentCommand == null)
                {
                    _ChangeComponentCommand = new RelayCommand((param) =>
                    {
                        // Only a PortfolioComponetViewModel can be edited; any other parameter
                        // does nothing.
                        PortfolioComponetViewModel old = param as PortfolioComponetViewModel;
                        if (old == null)
                        {
                            return;
                        }
                        // The dialog is prefilled with the member's current symbol, quantity,
                        // prices and remark.
                        PortfolioComponentAddViewModel component = new PortfolioComponentAddViewModel();
                        component.Component.Symbol = old.Symbol;
                        component.Component.Qty = old.Qty;
                        component.Component.BuyPrice = old.BuyPrice;
                        component.Component.SellPrice = old.SellPrice;
                        component.Component.Remark = old.Remark;
                        component.AddComponentEvent += (PortfolioComponetViewModel component) =>
                        {
                            if (component != null)
                            {
                                // The member being edited is left out of the test, so saving it
                                // with its own unchanged symbol is not reported as a duplicate.
                                if (Componets.Any(x => old != x && x.IsRepetitionComponent(component)))
                                {
                                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheCombinationMemberAlreadyExistsAndCannotBeAdded"),//此组合成员已经存在,不可添加
                                                                   ResourcesHelper.GetResource("Res_Remind"), true);//提示
                                    return;
                                }
                                // The edited values are written into the existing object, so its
                                // place in Componets and ComponnentNum stay the same.
                                old.Symbol = component.Symbol;
                                old.Qty = component.Qty;
                                old.BuyPrice = component.BuyPrice;
                                old.SellPrice = component.SellPrice;
                                old.Remark = component.Remark;

                                //本地文件无需向服务端发送请求更新数据
                                if(!this.IsLocalPortfolio)
                                    this.SavePortfolio(null);
                            }
                        };
                        Window win = new DefaultWindow()
                        {
                            Title = ResourcesHelper.GetResource("Res_ModifyMemberCombination"),//修改成员组合
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Width = 260,
                            Height = 320,
                            Content = component
                        };
                        component.RequestClose += (o, e) =>
                        {
                            win.Close();
                        };
                        win.ShowDialog();
                    });
                }
                return _ChangeComponentCommand;
            }
        }

        /// <summary>
        /// Starts with an empty member list, and ComponnentNum starts at zero.
        /// </summary>
        public PortfolioViewModel()
        {
            Componets = new ObservableCollection<IPortfolioComponet>();
        }

        /// <summary>
        /// 组合成员列表
        /// </summary>
        public ObservableCollection<IPortfolioComponet> Componets { get; private set; }
        /// <summary>
        /// 移除组合成员
        /// </summary>
        /// <param name="componet"></param>
        public void RemoveComponent(IPortfolioComponet componet)
        {
            // A null or unknown member returns early, so the counter drops only when something was
            // removed: with three members, removing one gives two.
            if (componet == null || !Componets.Contains(componet))
            {
                return;
            }
            Componets.Remove(componet);
            ComponnentNum--;
        }
        /// <summary>
        /// 添加组合成员
        /// </summary>
        /// <param name="componet"></param>
        public void AddComponet(IPortfolioComponet componet)
        {
            if (componet == null)
            {
                return;
            }
            // A duplicate is dropped without a message and without touching the counter.
            if (Componets.Any(x => x.IsRepetitionComponent(componet)))
            {
                return;
            }
            // The member gets the portfolio's current id before it joins the list.
            componet.PortfolioId = this.PortfolioId;
            Componets.Add(componet);
            ComponnentNum++;
        }

        /// <param name="callback">key标记是否成功,value是错误消息</param>
        public void SavePortfolio(Action<bool, string> callback)
        {
            // The wrapper lets callers pass null when they do not need the result.
            CATSPortfolioListAdapter.SavePortfolio(this, (ret, msg) => {
                if (callback != null) {
                    callback(ret, msg);
                }
            });
        }

        #endregion

        #region 本地合成界面属性
        /// <summary>
        /// 是否是本地组合
        /// </summary>
        private bool _IsLocalPortfolio;
        /// <summary>
        /// When true, the add, change and remove commands edit only the in-memory list and skip
        /// SavePortfolio.
        /// </summary>
        public bool IsLocalPortfolio
        {
            get
            {
                return _IsLocalPortfolio;
            }
            set
            {
                if (_IsLocalPortfolio != value)
                {
                    _IsLocalPortfolio = value;
                    OnPropertyChanged("IsLocalPortfolio");
                }
            }
        }
        #endregion
    }
}
