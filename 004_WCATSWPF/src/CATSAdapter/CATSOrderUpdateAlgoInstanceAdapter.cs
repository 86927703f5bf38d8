/*
 * Picks out order updates that belong to one algo instance or any of its registered child
 * instances, optionally narrowed to a single symbol.
 */
using System.Collections.Generic;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.CATSAdapter
{
    public class CATSOrderUpdateAlgoInstanceAdapter : CATSOrderUpdateFilterAdapter
    {
        public string SymbolFull { get; set; }
        public string InstanceID { get; set; }

        private HashSet<string> ChildInstanceIDs { get; set; } = new HashSet<string>();

        public CATSOrderUpdateAlgoInstanceAdapter(string instanceID, string symbolFull)
        {
            InstanceID = instanceID;
            SymbolFull = symbolFull;
        }

        /// <summary>
        /// An order passes only when three checks hold: its CorrId is the instance or a child,
        /// WHelper.IsAlgoOrder accepts its CorrType, and its Symbol matches SymbolFull exactly. A
        /// matching CorrId with a different Symbol returns false.
        /// </summary>
        public override bool Filter(OrderUpdateViewModel order)
        {
            if (order.CorrId == InstanceID || ChildInstanceIDs.Contains(order.CorrId))
            {
                if (WHelper.IsAlgoOrder(order.CorrType))
                {
                    // A null or empty SymbolFull means no symbol restriction.
                    if (!string.IsNullOrEmpty(SymbolFull))
                    {
                        return order.Symbol == SymbolFull;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public void AppendChildInstanceID(string childInstanceID)
        {
            // Null or empty IDs are not added to the set.
            if (string.IsNullOrEmpty(childInstanceID))
            {
                return;
            }

            if (!ChildInstanceIDs.Contains(childInstanceID))
            {
                ChildInstanceIDs.Add(childInstanceID);
            }
        }

        public void SetChildInstanceIDs(IEnumerable<string> childInstanceIDs)
        {
            // Clearing first makes this call replace the set rather than merge into it, and a null
            // argument leaves the set empty.
            ChildInstanceIDs.Clear();
            if (childInstanceIDs != null)
            {
                foreach (string x in childInstanceIDs)
                {
                    ChildInstanceIDs.Add(x);
                }
            }
        }
    }
}
