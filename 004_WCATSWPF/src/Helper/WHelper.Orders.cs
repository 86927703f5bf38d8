using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows.Input;
using CATSBizManager_CSharp;
using WCATSWPF.Const;

namespace WCATSWPF.Helper;

/// <summary>
/// Order, account and host-info members of WHelper that its callers use: the order source by
/// CorrType, trade-side/direction/open-close resource keys, quantities, price cages, and the
/// client host information handed to the servers.
/// </summary>
public static partial class WHelper
{
    /// <summary>Orders of a server algo instance carry CorrType "ALGO" (their CorrId is the instance).</summary>
    public static bool IsAlgoOrder(this string corrType)
    {
        return corrType == "ALGO";
    }

    /// <summary>Orders sent by the local strategy frameworks and the local API service.</summary>
    public static bool IsClientStrategyOrder(string corrType)
    {
        return corrType == "CLIENT_PYTHONSTRATEGY_ORDER" || corrType == "CLIENT_JAVASTRATEGY_ORDER"
            || corrType == "CLIENT_SERVICE_ORDER" || corrType == "CLIENT_BACKTESTLIVE_ORDER"
            || corrType == "CLIENT_BACKTESTV2LIVE_ORDER";
    }

    /// <summary>
    /// Orders placed from the trading screens: neither algo nor client strategy orders. "UNKNOWN"
    /// and manual batch orders are not among them (callers add those where they want them).
    /// </summary>
    public static bool IsOnlineOrder(this string corrType)
    {
        return !IsAlgoOrder(corrType) && !IsClientStrategyOrder(corrType)
            && corrType != "UNKNOWN" && corrType != "CORRTYPE_MANUALBATCH_ORDER";
    }

    /// <summary>
    /// Resource key of an order's source: algo orders, and orders placed from the trading screens
    /// (IsOnlineOrder); any other CorrType is returned as it is.
    /// </summary>
    public static string CorrTypeToUIKey(this string corrType)
    {
        if (IsAlgoOrder(corrType))
        {
            return "Res_AlgoOrder";
        }
        return IsOnlineOrder(corrType) ? "Res_ManualOrder" : corrType;
    }

    /// <summary>The algo ID an algo order's CorrId starts with (the part before the first '@').</summary>
    public static string GetAlgoIDByCorrType(string corrId)
    {
        if (string.IsNullOrEmpty(corrId))
        {
            return string.Empty;
        }
        int at = corrId.IndexOf('@');
        return at < 0 ? corrId : corrId.Substring(0, at);
    }

    /// <summary>
    /// The limit-price types carry a price value of their own: limit ("0"), limit FOK of the
    /// option board ("OPA"), limit FOK/FAK and stop limit (see OrderTypeToUIKey).
    /// </summary>
    public static bool IsNeedPriceValue(this string priceType)
    {
        return priceType == "0" || priceType == "OPA" || priceType == "LIMITFOK" || priceType == "LIMITFAK" || priceType == "EQDStopLimit";
    }

    /// <summary>Vote orders cannot be cancelled.</summary>
    public static bool OrderAllowCancelByTradeSide(this string tradeSide)
    {
        return tradeSide != "VTE";
    }

    /// <summary>Rounds a quantity down to the symbol's lot size; roundToLot false leaves it as it is.</summary>
    public static long RoundQty(long qty, string symbol, bool roundToLot = true)
    {
        if (!roundToLot)
        {
            return qty;
        }
        long lot = (long)CATSBizBase.GetCommodityLotSize(symbol);
        return lot > 1 ? qty / lot * lot : qty;
    }

    public static AccountType ConvertAccountTypeToEnum(string acctType)
    {
        if (CATSBizBase.IsYLGESSAcct(acctType)) return AccountType.Ylgess;
        if (CATSBizBase.IsCSICRAcct(acctType)) return AccountType.CSICR;
        if (CATSBizBase.IsESFutureAcct(acctType)) return AccountType.ESFutures;
        if (CATSBizBase.IsCreditAcct(acctType)) return AccountType.Credit;
        if (CATSBizBase.IsOptionAcct(acctType)) return AccountType.Options;
        if (CATSBizBase.IsFutureAcct(acctType)) return AccountType.Futures;
        if (CATSBizBase.IsStockAcct(acctType)) return AccountType.Stock;
        return default;
    }

    private static readonly Dictionary<string, string> _TradesideUIKeys = new Dictionary<string, string>
    {
        {"1", "Res_Buy"}, {"2", "Res_Sell"},
        {"A", "Res_MarginBuy"}, {"B", "Res_ShortSell"},
        {"C", "Res_BuyingAndReturningBonds"}, {"D", "Res_RepaymentBySellingBonds"},
        {"FA", "Res_OpenMore"}, {"FB", "Res_ShortOpening"}, {"FC", "Res_Duoping"}, {"FD", "Res_ShortClosing"},
    };

    /// <summary>Resource key of a trade side; an unlisted side is returned as it is.</summary>
    public static string TradesideToUIKey(this string tradeSide)
    {
        return tradeSide != null && _TradesideUIKeys.TryGetValue(tradeSide, out var key) ? key : tradeSide;
    }

    /// <summary>Credit (CSICR) accounts use the stock trade sides.</summary>
    public static string CSICRTradeSideToUIKey(string tradeSide)
    {
        return TradesideToUIKey(tradeSide);
    }

    /// <summary>Futures direction "2" long, "3" short (see GetFutureDirecionFromTradeside).</summary>
    public static string DirectionToUIKey(string direction)
    {
        return direction == "2" ? "Res_LongPosition" : direction == "3" ? "Res_ShortPosition" : direction;
    }

    /// <summary>Open/close code of GetFutureOCFromTradeside: "0" open, "1"/"2" close, "3" close yesterday.</summary>
    public static string FutureOCToUIKey(string oc)
    {
        switch (oc)
        {
            case "0": return "Res_OpenPosition";
            case "1":
            case "2": return "Res_ClosePosition";
            case "3": return "Res_PingYesterday";
            default: return oc;
        }
    }

    /// <summary>SZ main board shares (000-003), under the price cage; ChiNext is checked apart.</summary>
    public static bool IsSZPriceCageSymbol(string symbolFull)
    {
        return CodeStartsWith(symbolFull, "SZ", "000", "001", "002", "003");
    }

    /// <summary>SH shares under the price cage: the main board and the STAR market.</summary>
    public static bool IsSHPriceCageStockSymbol(string symbolFull)
    {
        return IsSHStockSymbol(symbolFull) || IsKCBSymbol(symbolFull);
    }

    public static List<T> Copy<T>(this List<T> list)
    {
        return new List<T>(list);
    }

    /// <summary>IPv4 addresses and MAC addresses of the network cards that are up, each joined by sep.</summary>
    public static Tuple<string, string> GetLocalIPAndMac(string sep)
    {
        var ips = new List<string>();
        var macs = new List<string>();
        try
        {
            foreach (var nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.OperationalStatus != OperationalStatus.Up || nic.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                {
                    continue;
                }
                var addrs = nic.GetIPProperties().UnicastAddresses.Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork).ToList();
                if (addrs.Count == 0)
                {
                    continue;
                }
                ips.AddRange(addrs.Select(a => a.Address.ToString()));
                macs.Add(nic.GetPhysicalAddress().ToString());
            }
        }
        catch (NetworkInformationException)
        {
        }
        return Tuple.Create(ips.Count > 0 ? string.Join(sep, ips) : "NA", macs.Count > 0 ? string.Join(sep, macs) : "NA");
    }

    /// <summary>
    /// The address and port the servers see are known only on their side: the first local address
    /// stands for the address, the port is "NA".
    /// </summary>
    public static Tuple<string, string> GetInternetIPAndPort()
    {
        string ip = GetLocalIPAndMac("|").Item1.Split('|')[0];
        return Tuple.Create(ip, "NA");
    }

    /// <summary>Serial number of the first hard disk (WMI), "NA" where it cannot be read.</summary>
    public static string GetHDSerialNum()
    {
        return ReadWmi("SELECT SerialNumber FROM Win32_PhysicalMedia", "SerialNumber");
    }

    /// <summary>Processor ID (WMI), "NA" where it cannot be read.</summary>
    public static string GetCPUSerialNo()
    {
        return ReadWmi("SELECT ProcessorId FROM Win32_Processor", "ProcessorId");
    }

    private static string ReadWmi(string query, string property)
    {
        try
        {
            if (OperatingSystem.IsWindows())
            {
                using var searcher = new System.Management.ManagementObjectSearcher(query);
                foreach (var mo in searcher.Get())
                {
                    string value = mo[property]?.ToString()?.Trim();
                    if (!string.IsNullOrEmpty(value))
                    {
                        return value;
                    }
                }
            }
        }
        catch (Exception)
        {
        }
        return "NA";
    }

    /// <summary>The first character of a code (an account type's market letter), "" for an empty one.</summary>
    public static string GetFirstChar(string str)
    {
        return string.IsNullOrEmpty(str) ? string.Empty : str.Substring(0, 1);
    }

    /// <summary>The text of a resource key in the current language.</summary>
    public static string GetLocalStrings(string key)
    {
        return ResourcesHelper.GetResource(key);
    }

    /// <summary>0-9 on the main keys or the number pad.</summary>
    public static bool IsDigitalKey(this Key key)
    {
        return (key >= Key.D0 && key <= Key.D9) || (key >= Key.NumPad0 && key <= Key.NumPad9);
    }

    public static bool IsLetterKey(this Key key)
    {
        return key >= Key.A && key <= Key.Z;
    }

    /// <summary>The digit or (upper case) letter a key types, '\0' for other keys.</summary>
    public static char KeyToChar(this Key key)
    {
        if (key >= Key.D0 && key <= Key.D9) return (char)('0' + (key - Key.D0));
        if (key >= Key.NumPad0 && key <= Key.NumPad9) return (char)('0' + (key - Key.NumPad0));
        if (key >= Key.A && key <= Key.Z) return (char)('A' + (key - Key.A));
        return '\0';
    }
}
