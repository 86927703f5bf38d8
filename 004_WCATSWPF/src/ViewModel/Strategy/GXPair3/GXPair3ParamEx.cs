/*
 * Extends GXPair3Param for editing in the UI. It adds two account pickers limited to valid stock
 * or credit accounts, the lists of allowed trade sides, and a percentage form of the follow rate.
 * Picker changes flow into SetAccountLong and SetAccountShort, and those methods' events push the
 * account back into the pickers, so either side can drive the selection. The Check override adds
 * null-account guards before the base checks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.DataModel;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.GXPair3;

// UI绑定类
/// <summary>
///  两融配对
/// </summary>
public class GXPair3ParamEx : GXPair3Param
{
    /// <summary> 做多账户 </summary>
    public AccountComprehensiveInfoViewModel AccountComprehensiveInfoLong { get; private set; }

    /// <summary> 做空账户 </summary>
    public AccountComprehensiveInfoViewModel AccountComprehensiveInfoShort { get; private set; }

    /// <summary>
    /// Narrows the picker to accounts flagged valid whose type is a stock account or a credit
    /// account.
    /// </summary>
    private class T0AccountComprehensiveInfoViewModel : AccountComprehensiveInfoViewModel
    {
        protected override bool AccountFilter(ModelAccount account)
        {
            return account.IsAccountValide &&
                (CATSBizBase.IsStockAcct(account.AcctType) || CATSBizBase.IsCreditAcct(account.AcctType));
        }
    }

    private IEnumerable<string> _TradeSideListLong;
    /// <summary> 方向列表 </summary>
    public IEnumerable<string> TradeSideListLong
    {
        get => _TradeSideListLong;
        set => UpdateProperty(ref _TradeSideListLong, value);
    }

    private IEnumerable<string> _TradeSideListShort;
    /// <summary> 方向列表 </summary>
    public IEnumerable<string> TradeSideListShort
    {
        get => _TradeSideListShort;
        set => UpdateProperty(ref _TradeSideListShort, value);
    }

    private double _HundredTargetRate;
    /// <summary>
    /// 按照%设置跟量比例() => TargetRate = value / 100.0;
    /// </summary>
    public double HundredTargetRate
    {
        get => _HundredTargetRate;
        // Entering 25 sets TargetRate to 0.25, and NaN sets it to 0. The TargetRate change handler
        // then writes 100 times TargetRate back here, which keeps the two values in step whichever
        // one is edited.
        set
        {
            UpdateProperty(ref _HundredTargetRate, value);
            if (!double.IsNaN(value))
            {
                TargetRate = value / 100.0;
            }
            else
            {
                TargetRate = 0;
            }
        }
    }

    public GXPair3ParamEx()
    {
        PropertyChanged += GXPair3ParamEx_PropertyChanged;

        // These are the same lists that Check validates TradeSideLong and TradeSideShort against.
        TradeSideListLong = GXPair3Helpers.GetBuySide();
        TradeSideListShort = GXPair3Helpers.GetSellSide();

        AccountLongChanged += GXPair3ParamEx_AccountLongChanged;
        AccountShortChanged += GXPair3ParamEx_AccountShortChanged;

        AccountComprehensiveInfoLong = new T0AccountComprehensiveInfoViewModel();
        AccountComprehensiveInfoShort = new T0AccountComprehensiveInfoViewModel();

        AccountComprehensiveInfoLong.AccountChanged += AccountComprehensiveInfoLong_AccountChanged;
        AccountComprehensiveInfoShort.AccountChanged += AccountComprehensiveInfoShort_AccountChanged;

        // The pickers' initial accounts are copied in after every handler is attached, so the
        // resulting AccountLongChanged and AccountShortChanged events reach both the description
        // and picker handlers. A picker with no current account gives empty strings.
        SetAccountLong(AccountComprehensiveInfoLong.CurrentAccount?.AcctType ?? string.Empty, AccountComprehensiveInfoLong.CurrentAccount?.Account ?? string.Empty);
        SetAccountShort(AccountComprehensiveInfoShort.CurrentAccount?.AcctType ?? string.Empty, AccountComprehensiveInfoShort.CurrentAccount?.Account ?? string.Empty);
    }

    private void GXPair3ParamEx_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(TargetRate) && !double.IsNaN(TargetRate))
        {
            HundredTargetRate = 100 * TargetRate;
        }
    }

    private void GXPair3ParamEx_AccountShortChanged(object? sender, EventArgs e)
    {
        AccountComprehensiveInfoShort.SetAccount(AcctShort, AcctTypeShort);
    }

    private void GXPair3ParamEx_AccountLongChanged(object? sender, EventArgs e)
    {
        AccountComprehensiveInfoLong.SetAccount(AcctLong, AcctTypeLong);
    }

    private void AccountComprehensiveInfoShort_AccountChanged(object? sender, EventArgs e)
    {
        SetAccountShort(AccountComprehensiveInfoShort.CurrentAccount?.AcctType ?? string.Empty, AccountComprehensiveInfoShort.CurrentAccount?.Account ?? string.Empty);
    }

    private void AccountComprehensiveInfoLong_AccountChanged(object? sender, EventArgs e)
    {
        SetAccountLong(AccountComprehensiveInfoLong.CurrentAccount?.AcctType ?? string.Empty, AccountComprehensiveInfoLong.CurrentAccount?.Account ?? string.Empty);
    }

    /// <summary>
    /// These guards always throw, whatever isThrow would be. Check(false) and IsValide call the
    /// base overload directly and never reach this override.
    /// </summary>
    public override bool Check()
    {
        if (AccountComprehensiveInfoLong.CurrentAccount == null)
        {
            throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectLongTradingAccount"));
        }

        if (AccountComprehensiveInfoShort.CurrentAccount == null)
        {
            throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectShortTradingAccount"));
        }

        return base.Check();
    }

}
