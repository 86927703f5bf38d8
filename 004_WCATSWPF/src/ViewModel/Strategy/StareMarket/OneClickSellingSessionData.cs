/*
 * Holds the state of one one-click selling run: its settings, a map of instance groups and a
 * cancellation source whose token SymbolInstanceGroup uses to load past close prices. It listens
 * to its settings, and when IsAutoSell turns off it clears the view model's AutoSellViewModel.
 */
namespace WCATSWPF.ViewModel.Strategy.StareMarket;

#region System
using System;
using System.Collections.Concurrent;
using System.Text.Json;
using System.Threading;
#endregion
#region WindowsBase
using System.Windows;
#endregion
#region PaaSLib
using WCATSWPF.Common;
#endregion

public class OneClickSellingSessionData : ViewModelBase
{
    #region Param

    protected OneClickSellingParam _Param;

    public OneClickSellingParam Param
    {
        get => _Param;
        set
        {
            if (_Param != value)
            {
                _Param = value;

                OnPropertyChanged(nameof(Param));


                if (value != null)
                {
                    // Removing before adding keeps the handler attached only once, even if the
                    // same Param object is assigned again.
                    value.PropertyChanged -= Value_PropertyChanged;

                    value.PropertyChanged += Value_PropertyChanged;
                }
            }
        }
    }

    #endregion


    OneClickSellingViewModel oneClickSellingViewModel;

    public OneClickSellingSessionData(OneClickSellingViewModel oneClickSellingViewModel)
    {
        this.oneClickSellingViewModel = oneClickSellingViewModel;
    }

    public readonly ConcurrentDictionary<string, SymbolInstanceGroup> dic = new();

    public readonly CancellationTokenSource cts = new();

    private void Value_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (sender is not OneClickSellingParam p2)
        {
            return;
        }
        try
        {
            switch (e.PropertyName)
            {
                case nameof(OneClickSellingParam.CommissionPriceType):
                    break;
                case nameof(OneClickSellingParam.IsAutoSell):
                    // Only switching off acts here; switching on changes nothing in this handler.
                    if (!p2.IsAutoSell)
                    {
                        oneClickSellingViewModel.AutoSellViewModel = null;
                    }
                    break;
                default:
                    break;
            }
        }
        catch (Exception)
        {
        }
    }
}
