/*
 * View model for one leg of an option combination: it holds the candidate option positions, the
 * chosen position, and the leg's amount, direction, call/put and strike comparison. Positions
 * appear through PositionView, sorted by ExecuteDay and then StrikePrice, and callers can narrow
 * the view with SetPositionFilter. The class listens to its own property changes to derive
 * Multiply from the selected position and StrikePriceCompareText from the sign of
 * StrikePriceCompare. It also raises PositionSelectChangeEvent when the selection changes.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.ViewModel.Trade.Option
{
    public class PackOptionCombinationLegInfoViewModel:BindableBase
    {
        public event EventHandler PositionSelectChangeEvent;

        public ObservableCollection<AccountOptionPositionViewModel> Positions { get; private set; } = new ObservableCollection<AccountOptionPositionViewModel>();
        public ICollectionView PositionView { get; set; }

        public PackOptionCombinationLegInfoViewModel()
        {
            // The view wraps Positions, so items added to the collection appear in it, ordered by
            // the two sort descriptions below.
            PositionView = new ListCollectionViewEx(this.Positions);
            PositionView.SortDescriptions.Add(new SortDescription("ExecuteDay", ListSortDirection.Ascending));
            PositionView.SortDescriptions.Add(new SortDescription("StrikePrice", ListSortDirection.Ascending));

            PropertyChanged += PackOptionCombinationLegInfoViewModel_PropertyChanged;
        }

        private void PackOptionCombinationLegInfoViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedPosition")
            {
                // Multiply is set before PositionSelectChangeEvent fires, so handlers read the
                // multiplier of the new selection; a null selection gives NaN.
                this.Multiply = this.SelectedPosition != null ? CATSBizBase.GetCommodityMultiplier(this.SelectedPosition == null ? string.Empty : this.SelectedPosition.SymbolFull) : double.NaN;
                this.PositionSelectChangeEvent?.Invoke(this, new EventArgs());
            }
            else if (e.PropertyName == "StrikePriceCompare")
            {
                // Only the sign matters: 0.5 gives the high key, -2 the low key and 0 the same
                // key. NaN fails both tests and falls to the low key.
                if (this.StrikePriceCompare == 0)
                {
                    this.StrikePriceCompareText = "Res_TheExercisePriceIsTheSame";
                }
                else if (this.StrikePriceCompare > 0)
                {
                    this.StrikePriceCompareText = "Res_HighExercisePrice";
                }
                else
                {
                    this.StrikePriceCompareText = "Res_LowExercisePrice";
                }
            }
        }

        /// <summary>
        /// A leg starts with an amount of 1.
        /// </summary>
        int optionAmount = 1;
        public int OptionAmount
        {
            get => this.optionAmount;
            set
            {
                this.UpdateProperty(ref this.optionAmount, value);
            }
        }

        string direction;
        public string Direction
        {
            get => this.direction;
            set
            {
                this.UpdateProperty(ref this.direction, value);
            }
        }
        
        string callOrPut;
        public string CallOrPut
        {
            get => this.callOrPut;
            set
            {
                this.UpdateProperty(ref this.callOrPut, value);
            }
        }

        double strikePriceCompare;
        public double StrikePriceCompare
        {
            get => this.strikePriceCompare;
            set
            {
                this.UpdateProperty(ref this.strikePriceCompare, value);
            }
        }

        AccountOptionPositionViewModel selectedPosition;
        public AccountOptionPositionViewModel SelectedPosition
        {
            get => this.selectedPosition; 
            set
            {
                this.UpdateProperty(ref this.selectedPosition, value);
            }
        }

        /// <summary>
        /// 合约乘数
        /// </summary>
        public double Multiply
        {
            get => this.multiply;
            set
            {
                this.UpdateProperty(ref this.multiply, value);
            }
        }

        /// <summary>
        /// Stays NaN until a position is selected.
        /// </summary>
        double multiply = double.NaN;

        /// <summary>
        /// The starting text matches the default StrikePriceCompare of 0.
        /// </summary>
        string strikePriceCompareText = "Res_TheExercisePriceIsTheSame";
        public string StrikePriceCompareText
        {
            get => this.strikePriceCompareText;
            set
            {
                this.UpdateProperty(ref this.strikePriceCompareText, value);
            }
        }

        /// <summary>
        /// Replaces any earlier filter on PositionView; the predicate receives each position as an
        /// object.
        /// </summary>
        public void SetPositionFilter(Predicate<object> filter)
        {
            this.PositionView.Filter = filter;
        }
    }
}
