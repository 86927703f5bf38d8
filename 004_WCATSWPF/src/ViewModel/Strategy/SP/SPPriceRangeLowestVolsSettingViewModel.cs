/*
 * Edits the list of price ranges with minimum order quantities for one SP parameter type. The
 * constructor loads the saved ranges, adding a default range when none exist; Add and Remove
 * change the list, and Save persists it only after CheckValide accepts it, then closes the window.
 * Valid ranges start at price 0, each has a start no greater than its end, and each range starts
 * where the previous one ends.
 */
using WCATSWPF.Common;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

namespace WCATSWPF.ViewModel.Strategy.SP;

public class SPPriceRangeLowestVolsSettingViewModel : CloseableViewModel
{
    public SPParamType ParamType { get; set; }

    private ICommand _SaveCommand;

    public ICommand SaveCommand
    {
        get
        {
            if (_SaveCommand == null)
            {
                _SaveCommand = new RelayCommand(delegate
                {
                    if (CheckValide())
                    {
                        // Saves under the type given to the constructor, so the SPMC and SPMR
                        // dialogs keep separate lists.
                        SPParam.SaveToDefaultPriceRangleVols(PriceRangeCollection, ParamType);
                        CloseCommand.Execute(null);
                    }
                });
            }
            return _SaveCommand;
        }
    }

    private ICommand _AddCommand;

    public ICommand AddCommand
    {
        get
        {
            if (_AddCommand == null)
            {
                // A new row starts and ends at the last row's end price, with MinQty 100, so it
                // stays contiguous: after a 0 to 10 row the new row is 10 to 10 and the user then
                // raises its end. An empty list gets the default range instead.
                _AddCommand = new RelayCommand(delegate
                {
                    if (PriceRangeCollection.Count > 0)
                    {
                        SPPriceRangeParam sPPriceRangeParam = PriceRangeCollection[PriceRangeCollection.Count - 1];
                        PriceRangeCollection.Add(new SPPriceRangeParam
                        {
                            InitPrice = sPPriceRangeParam.FinalPrice,
                            FinalPrice = sPPriceRangeParam.FinalPrice,
                            MinQty = 100
                        });
                    }
                    else
                    {
                        PriceRangeCollection.Add(SPParam.GetDefaultPriceRange());
                    }
                });
            }
            return _AddCommand;
        }
    }

    private ICommand _RemoveCommand;

    public ICommand RemoveCommand
    {
        get
        {
            if (_RemoveCommand == null)
            {
                _RemoveCommand = new RelayCommand(delegate (object param)
                {
                    if (param is SPPriceRangeParam item)
                    {
                        PriceRangeCollection.Remove(item);
                    }
                });
            }
            return _RemoveCommand;
        }
    }

    public ObservableCollection<SPPriceRangeParam> PriceRangeCollection { get; private set; } = new ObservableCollection<SPPriceRangeParam>();

    public SPPriceRangeLowestVolsSettingViewModel(SPParamType paramType)
    {
        ParamType = paramType;
        SPPriceRangeParam[] array = SPParam.LoadDefaultPriceRangeVols(paramType);
        foreach (SPPriceRangeParam item in array)
        {
            PriceRangeCollection.Add(item);
        }
        if (PriceRangeCollection.Count == 0)
        {
            PriceRangeCollection.Add(SPParam.GetDefaultPriceRange());
        }
    }

    /// <summary>
    /// Returns false after a message on the first rule broken; an empty list only shows a warning
    /// and returns true, so an empty list is still saved.
    /// </summary>
    private bool CheckValide()
    {
        if (PriceRangeCollection.Count == 0)
        {
            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_IfNoValidPriceRangeIsEnteredTheMinimumOrderQuantityWillBe"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Exclamation, true, false);
            return true;
        }
        // Start and end prices are compared with exact floating-point equality, here and in the
        // contiguity check below.
        if (PriceRangeCollection[0].InitPrice != 0.0)
        {
            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheMinimumInitialPriceShouldBe0"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Exclamation, true, false);
            return false;
        }
        for (int i = 0; i < PriceRangeCollection.Count; i++)
        {
            SPPriceRangeParam sPPriceRangeParam = PriceRangeCollection[i];
            if (sPPriceRangeParam.InitPrice > sPPriceRangeParam.FinalPrice)
            {
                // Row numbers in messages are 1-based: for i = 0 the message names row 1.
                MessageBoxUtils.WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_TheFirst", WordsType.ConcatLeft)}{i + 1}{ResourcesHelper.GetResource("Res_TheEndPriceOfTheLineIsLessThanTheStartPriceTheEndPriceMustBe", WordsType.ConcatRightLeft)}", ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            // Contiguity check: for i = 2, row 2 must end exactly where row 3 starts, and the
            // message names rows 2 and 3.
            if (i > 0 && PriceRangeCollection[i - 1].FinalPrice != sPPriceRangeParam.InitPrice)
            {
                MessageBoxUtils.WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_TheFirst", WordsType.ConcatLeft)}{i}{ResourcesHelper.GetResource("Res_TheTerminationPriceOfLineIsNotEqualTo", WordsType.ConcatLeftRight)}{i + 1}{ResourcesHelper.GetResource("Res_TheStartingPriceOfTheLineTheTwoPricesShouldBeEqualToMaintain", WordsType.ConcatRightLeft)}", ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
        }
        return true;
    }
}
