/*
 * Base view model holding a monitored price and the reference price it is measured against, stored
 * as three bool flags plus a string code. MonitorPriceType keeps the code and the flags in step.
 * Reading it gives the code of the first set flag. Writing a known code sets the matching flag and
 * clears the other two.
 */
using WCATSCS.Utils.CSVFile;

namespace WCATSWPF.ViewModel.Strategy.ToPriceOrder;

public class ToPriceParamBase : CloseableViewModel
{
    private string monitorPriceType;

    private double monitorPrice;

    /// <summary>
    /// Starts true, so a new instance reports code "1" until another flag is chosen.
    /// </summary>
    private bool isSpecifiedPrice = true;

    private bool isOpenPrice;

    protected bool _IsYesterdayPrice;

    /// <summary>
    /// Protected so derived classes can take the same lock that guards MonitorPrice writes; the
    /// getter reads without it.
    /// </summary>
    protected readonly object LockMonitorPrice = new object();

    [CsvEntry("Res_MonitoringPrice", "Res_DesignatedPrice1TodayOpeningPrice2YesterdayClosingPrice3", 100)]
    public string MonitorPriceType
    {
        // Flags are checked in the order 1, 2, 3, and the stored field is returned only when none
        // of them is set.
        get
        {
            if (IsSpecifiedPrice)
            {
                return "1";
            }

            if (IsOpenPrice)
            {
                return "2";
            }

            if (IsYesterdayPrice)
            {
                return 3.ToString();
            }

            return monitorPriceType;
        }
        set
        {
            // Compares against the derived code rather than the field, so writing "1" while
            // IsSpecifiedPrice is already set does nothing. A code other than 1, 2 or 3 is stored
            // but changes no flag.
            if (MonitorPriceType != value)
            {
                monitorPriceType = value;
                if (monitorPriceType.Equals("1"))
                {
                    IsSpecifiedPrice = true;
                    IsOpenPrice = false;
                    IsYesterdayPrice = false;
                }

                if (monitorPriceType.Equals("2"))
                {
                    IsSpecifiedPrice = false;
                    IsOpenPrice = true;
                    IsYesterdayPrice = false;
                }

                if (monitorPriceType.Equals(3.ToString()))
                {
                    IsSpecifiedPrice = false;
                    IsOpenPrice = false;
                    IsYesterdayPrice = true;
                }

                OnPropertyChanged("MonitorPriceType");
            }
        }
    }

    [CsvEntry("Res_SpecifiedPrice", "Res_MonitoringPrice1AmountMonitoringPriceOtherIgnored", 101)]
    public double MonitorPrice
    {
        get
        {
            return monitorPrice;
        }
        set
        {
            // Check, write and notification all run under the lock, so two writers cannot
            // interleave between the comparison and the assignment.
            lock (LockMonitorPrice)
            {
                if (monitorPrice != value)
                {
                    monitorPrice = value;
                    OnPropertyChanged("MonitorPrice");
                }
            }
        }
    }

    public bool IsSpecifiedPrice
    {
        get
        {
            return isSpecifiedPrice;
        }
        set
        {
            if (isSpecifiedPrice != value)
            {
                isSpecifiedPrice = value;
                OnPropertyChanged("IsSpecifiedPrice");
            }
        }
    }

    public bool IsOpenPrice
    {
        get
        {
            return isOpenPrice;
        }
        set
        {
            if (isOpenPrice != value)
            {
                isOpenPrice = value;
                OnPropertyChanged("IsOpenPrice");
            }
        }
    }

    public bool IsYesterdayPrice
    {
        get
        {
            return _IsYesterdayPrice;
        }
        set
        {
            if (_IsYesterdayPrice != value)
            {
                _IsYesterdayPrice = value;
                OnPropertyChanged("IsYesterdayPrice");
            }
        }
    }
}
