/*
 * Two containers for trade widgets. TradeComponentBaseViewModel holds a description and a widget
 * collection that only it can replace. The abstract TradeComponentViewModel keeps a null
 * placeholder as the last entry of its widget list. It inserts new widgets ahead of that
 * placeholder and removes them through a command. Subclasses supply the widget type list, the
 * online order list and the append command.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using WCATSCS;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Trade
{
    public class TradeComponentBaseViewModel : FloatableViewModel
    {
        private string _ComponentDescription;
        public string ComponentDescription
        {
            get { return _ComponentDescription; }
            set
            {
                if (_ComponentDescription != value)
                {
                    _ComponentDescription = value;
                    OnPropertyChanged("ComponentDescription");
                }
            }
        }

        /// <summary>
        /// Replacing the whole collection raises a Widgets change so bindings move to the new
        /// instance. Setting the same instance again does nothing.
        /// </summary>
        private ObservableCollection<TradeWidgetBaseViewModel> _Widgets;
        public ObservableCollection<TradeWidgetBaseViewModel> Widgets
        {
            get { return _Widgets; }
            private set
            {
                if (_Widgets != value)
                {
                    _Widgets = value;
                    OnPropertyChanged("Widgets");
                }
            }
        }

        public TradeComponentBaseViewModel() : base()
        {
            Widgets = new ObservableCollection<TradeWidgetBaseViewModel>();
        }
    }

    public abstract class TradeComponentViewModel : CloseFloatableViewModel
    {
        private ObservableCollection<TradeWidgetBaseViewModel> _Widgets;
        /// <summary>
        /// Exposed as IEnumerable so callers add through AppendWidget. The returned object is still
        /// the ObservableCollection, so bound views see inserts and removals.
        /// </summary>
        public IEnumerable<TradeWidgetBaseViewModel> Widgets
        {
            get { return _Widgets; }
        }

        private string _SelectedWidgetType;
        public string SelectedWidgetType
        {
            get { return _SelectedWidgetType; }
            set
            {
                if(_SelectedWidgetType != value)
                {
                    _SelectedWidgetType = value;
                    OnPropertyChanged("SelectedWidgetType");
                }
            }
        }

        public abstract IList<string> WidgetTypeList { get; }

        public abstract OnlineTradeOrderListViewModel OnlineTradeOrderList { get; }

        /// <summary>
        /// Inserting at Count - 1 keeps the placeholder last. For example, with [w1, null] Count is
        /// 2, so the new widget goes to index 1, giving [w1, widget, null].
        /// </summary>
        public void AppendWidget(TradeWidgetBaseViewModel widget)
        {
            //尾部"+"号排除掉
            _Widgets.Insert(_Widgets.Count - 1, widget);
        }

        private ICommand _RemoveTradeWidgetCommand;
        public ICommand RemoveTradeWidgetCommand
        {
            get
            {
                if (_RemoveTradeWidgetCommand == null)
                {
                    _RemoveTradeWidgetCommand = new RelayCommand(param =>
                    {
                        // A null or non-widget parameter fails this check and is ignored, so the
                        // null placeholder can never be removed through this command.
                        var widget = param as TradeWidgetBaseViewModel;
                        if (widget != null && _Widgets.Contains(widget))
                        {
                            _Widgets.Remove(widget);
                        }
                    });
                }
                return _RemoveTradeWidgetCommand;
            }
        }

        public abstract ICommand AppendTradeWidgetCommand { get; }

        /// <summary>
        /// Tells the base layout logic that this component has three regions.
        /// </summary>
        public override int LayoutRegionCount => 3;

        public TradeComponentViewModel() : base()
        {
            _Widgets = new ObservableCollection<TradeWidgetBaseViewModel>();
            // AppendWidget depends on this entry. On an empty list, Count - 1 would be -1 and
            // Insert would throw ArgumentOutOfRangeException.
            _Widgets.Add(null);

            LayoutInvisible();
        }
    }
}
