/*
 * Sets up the risk group under AccountRiskConsts._TradeSideRisk and copies values parsed from a
 * risk string onto its existing items.
 */
using System.Linq;

namespace WCATSWPF.ViewModel.Mine
{
    public class AccountTradeSideRisk : AccountRiskGroup
    {
        public AccountTradeSideRisk() : base(AccountRiskConsts._TradeSideRisk)
        {
        }

        public override void SetRiskItems(string riskString)
        {
            var dic = RiskStringDoDictionary(riskString);
            foreach (var pair in dic)
            {
                // Keys with no matching item are ignored; items are only updated, never added.
                var item = RiskItems.FirstOrDefault(x => x.Key == pair.Key);
                if (item != null)
                    item.Value = pair.Value;
            }
        }
    }
}
