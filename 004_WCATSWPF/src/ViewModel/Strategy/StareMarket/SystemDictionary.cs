/*
 * Database row that holds one settings object per TypeCode, stored as JSON text in Value, with its
 * live form in ValueObject. UpdateData parses Value into the type chosen by TypeCode after
 * loading, and UpdateDb writes ValueObject back into Value before saving. GetByTypeCode builds a
 * new row with default settings.
 */
using System;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.ViewModel.Strategy.StareMarket
{
    [Helper.DbTable]
    public class SystemDictionary : Contracts.IDbEntry
    {
        [Helper.DbColumn(IsPrimary = true)]
        public long Id { get; set; } = -1;
        [Helper.DbColumn(IsRequired_ = true)]
        public string TypeCode { get; set; }
        [Helper.DbColumn]
        public string CatsAccount { get; set; }
        [Helper.DbColumn]
        public string Name { get; set; }
        [Helper.DbColumn]
        public int Index { get; set; }
        [Helper.DbColumn]
        public string Value { get; set; }
        [Helper.DbColumn]
        public string Description { get; set; }


        /// <summary> 规则JSON=>对象 </summary>
        public object ValueObject { get; set; }
        public object UpdateData()
        {
            if (!string.IsNullOrEmpty(Value))
            {
                // TypeCode is stored as the enum's name; a string that does not parse, or a code
                // with no case below, leaves ValueObject unchanged.
                if (Enum.TryParse(TypeCode, out StareMarket.TypeCode typeCode))
                {
                    switch (typeCode)
                    {
                        case StareMarket.TypeCode.RiskControlParameters:
                            ValueObject = Common.Helpers.JsonDeserializeObject<RiskControlParameters>(Value);
                            break;
                        case StareMarket.TypeCode.OneClickSelling:
                            ValueObject = Common.Helpers.JsonDeserializeObject<OneClickSellingParam>(Value);
                            break;
                        default:
                            break;
                    }
                }
            }
            return ValueObject;
        }
        /// <summary> ValueObject =>Value </summary>
        public void UpdateDb()
        {
            // A null ValueObject clears Value, unlike InstanceEntry.UpdateDb, which leaves Data
            // alone.
            if (ValueObject == null)
            {
                Value = null;
                return;
            }
            Value = Common.Helpers.JsonSerializeObject(ValueObject);
        }
        public void InitCatsAccount()
        {
            var cats = CATSAdapter.CATSAccountInfoAdapter.GetCATSAccountInfo();
            this.CatsAccount = cats.CatsAccount;
        }

        public static SystemDictionary GetByTypeCode(StareMarket.TypeCode typeCode)
        {
            // Value stays null until UpdateDb serializes the default object.
            var sys = new SystemDictionary { TypeCode = typeCode.ToString() };
            switch (typeCode)
            {

                case StareMarket.TypeCode.RiskControlParameters:
                    sys.ValueObject = new RiskControlParameters();
                    break;
                case StareMarket.TypeCode.OneClickSelling:
                    // Only one-click selling settings are tied to the current CATS account; risk
                    // control rows keep CatsAccount null.
                    sys.InitCatsAccount();
                    sys.ValueObject = new OneClickSellingParam();
                    break;
                default:
                    break;
            }
            return sys;
        }
    }
}
