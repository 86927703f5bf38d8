/*
 * Groups positions by commodity type and builds a tailored child group for each type, each with
 * its own second-level grouping. Both constructors set CommodityType with CommodityTypeConverter
 * as the top-level key. CreatePositionGroup matches each view group's name against the converter's
 * constants and picks the child group type and grouping for it. Every child receives this group's
 * synchronization lock.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Data;
using WCATSWPF.Common.Converter;

namespace WCATSWPF.ViewModel.Mine
{
    public class TopPositionGroupGroup : PositionGroupGroup
    {
        public TopPositionGroupGroup(System.Collections.ObjectModel.ReadOnlyObservableCollection<Object> items, Object synchronizationLock)
            : base(items, synchronizationLock)
        {
            // Same grouping as the other constructor; only the collection type passed to the base
            // differs.
            this.SetGroupPropertyName("CommodityType", new CommodityTypeConverter());
        }

        public TopPositionGroupGroup(System.Collections.ObjectModel.ObservableCollection<Object> items, Object synchronizationLock)
            : base(items, synchronizationLock)
        {
            this.SetGroupPropertyName("CommodityType", new CommodityTypeConverter());
        }

        protected override PositionGroup CreatePositionGroup(System.Windows.Data.CollectionViewGroup viewGroup)
        {            
            // The cast assumes group names are strings; a group with a non-string name throws
            // InvalidCastException here.
            string name = (string)viewGroup.Name;
            if (name == Common.Converter.CommodityTypeConverter._Top_GroupType_Stock)
            {
                // Stock positions are grouped again by Account, using AccountGroupNameConverter.
                var group = new StockPositionGroupGroup(viewGroup.Items, this._CollectionSynchronizationLock) { DisplayName = (string)viewGroup.Name };
                group.SetGroupPropertyName("Account", new AccountGroupNameConverter());
                return group;
            }
            else if (name == Common.Converter.CommodityTypeConverter._Top_GroupType_Bonds)
            {                
                PositionGroupGroup group = new StockPositionGroupGroup(viewGroup.Items, this._CollectionSynchronizationLock) { DisplayName = (string)viewGroup.Name };
                // Bonds and funds use the same class but are grouped by CommditySubType instead of
                // by account.
                group.SetGroupPropertyName("CommditySubType", new CommditySubTypeConverter());
                return group;
            }
            else if (name == Common.Converter.CommodityTypeConverter._Top_GroupType_Fund)
            {                
                PositionGroupGroup group = new StockPositionGroupGroup(viewGroup.Items, this._CollectionSynchronizationLock) { DisplayName = (string)viewGroup.Name };
                group.SetGroupPropertyName("CommditySubType", new CommditySubTypeConverter());
                return group;
            }
            else if (name == Common.Converter.CommodityTypeConverter._Top_GroupType_Future)
            {                
                // Futures get their own group type and are regrouped by CommodityType with the
                // futures-specific converter.
                PositionGroupGroup group = new FuturePositionGroupGroup(viewGroup.Items, this._CollectionSynchronizationLock) { DisplayName = (string)viewGroup.Name };
                group.SetGroupPropertyName("CommodityType", new FutureCommodityTypeConverter());
                return group;
            }
            else if (name == Common.Converter.CommodityTypeConverter._Top_GroupType_Option)
            {                
                // Options get no grouping key here; OptionPositionGroupGroup keeps whatever
                // grouping its own constructor sets.
                return new OptionPositionGroupGroup(viewGroup.Items, this._CollectionSynchronizationLock) { DisplayName = (string)viewGroup.Name };
            }




            // A name that matches none of the constants falls back to the base class's group.
            return base.CreatePositionGroup(viewGroup);
        }
    }
}
