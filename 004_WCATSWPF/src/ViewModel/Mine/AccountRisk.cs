/*
 * Defines account risk settings as named groups of key/value items that travel as one string per
 * group, formatted Key1:Value1|Key2:Value2. A group turns its items into that string with
 * GetRiskItemsString. Subclasses implement SetRiskItems to load such a string back, and
 * RiskStringDoDictionary is the protected parser available to them.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Mine
{
    public class AccountRiskConsts
    {
        public AccountRiskConsts()
        {

        }
        public static readonly string _TradeSideRisk = "01";
        public static readonly string _BuyQuantityRisk = "02";

    }


    /// <summary>
    /// GroupKey is fixed at construction; the settings view matches returned server entries to
    /// groups by this key.
    /// </summary>
    public abstract class AccountRiskGroup : BindableBase
    {
        public string GroupKey { get; private set; }

        public ObservableCollection<AccountRiskItem> RiskItems
        {
            get { return _RiskItems; }
        }
        private ObservableCollection<AccountRiskItem> _RiskItems = new ObservableCollection<AccountRiskItem>();
        public AccountRiskGroup(string groupKey)
        {
            this.GroupKey = groupKey;
        }

        public string GetRiskItemsString()
        {
            return RiskItemsToString(RiskItems);
        }
        public abstract void SetRiskItems(string riskString);


        /// <summary>
        /// Returns an empty dictionary for null or empty input and whenever parsing throws, so an
        /// entry without a colon, or a key appearing twice, discards the whole string. Keys and
        /// values are trimmed, and any text after a second colon in an entry is dropped. Example: "
        /// 01:1 | 02:5|" gives 01→1 and 02→5.
        /// </summary>
        protected static Dictionary<string, string> RiskStringDoDictionary(string riskString)
        {
            if (string.IsNullOrEmpty(riskString))
            {
                return new Dictionary<string, string>();
            }
            try
            {
                //Key1:Value1|Key2:Value2|...

                var resultItems = riskString.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).
                     Where(x => x.Trim().Length > 0).
                    Select(x => x.Split(":".ToCharArray())).
                    ToDictionary(x => x[0].Trim(), x => x[1].Trim());
                return resultItems;
            }
            catch (Exception)
            {

            }
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// Joins items in list order with | and no escaping, so keys and values must not contain :
        /// or | to read back intact through RiskStringDoDictionary. A null or empty list gives an
        /// empty string. Example: keys F and G with value 1 give F:1|G:1.
        /// </summary>
        protected string RiskItemsToString(IList<AccountRiskItem> items)
        {
            StringBuilder builder = new StringBuilder();
            if (items == null || items.Count == 0)
            {
                return string.Empty;
            }
            foreach (AccountRiskItem item in items)
            {
                if (builder.Length > 0)
                {
                    builder.Append("|");
                }
                builder.Append(item.Key + ":" + item.Value);
            }
            return builder.ToString();
        }
    }


    /// <summary>
    /// Key is a plain property set by the constructor; only Value notifies on change, and it starts
    /// empty.
    /// </summary>
    public  class AccountRiskItem : BindableBase
    {
        public AccountRiskItem(string key)
        {
            Key = key;
        }
        public string Key { get; set; }
        public string Value
        {
            get { return _Value; }
            set
            {
                if (_Value != value)
                {
                    _Value = value;
                    OnPropertyChanged("Value");
                }
            }
        }
        private string _Value = string.Empty;
    }
}
