/*
 * Keeps one shared table that maps key combinations to trade-window functions, plus a separate
 * list of functions that are configured elsewhere. GetGlobal builds the single instance under a
 * lock and loads both on first use. Fixed bindings go through Add into the key-indexed dictionary.
 * Configurable entries go only into ConfigItems, which is then handed to the trade settings view
 * model. Find resolves a pressed combination to its bound function. Clone returns per-scope copies
 * built from both sources, each with a fresh HotKey.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Linq;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Trade.T0TS
{
    internal class T0TSHotKeyFunctionMng
    {
        /// <summary>
        /// Guards the lazy creation in GetGlobal, so concurrent first callers build and load only
        /// one instance.
        /// </summary>
        private static readonly object _mutext = new();
        /// <summary>
        /// Stays null until the first GetGlobal call and is never reset afterwards.
        /// </summary>
        private static T0TSHotKeyFunctionMng _Global = null;
        /// <summary>
        /// Holds one function per key combination, found through HotKey's own equality. Adding a
        /// function whose key equals a stored one replaces the stored function.
        /// </summary>
        private Dictionary<HotKey, T0TSHotKeyFunction> KeyToFuncs { get; set; } = new Dictionary<HotKey, T0TSHotKeyFunction>();
        /// <summary>
        /// Find never looks in this list, so a key held only here resolves to null. Clone does
        /// include these entries.
        /// </summary>
        public List<T0TSHotKeyFunction> ConfigItems { get; private set; } = new List<T0TSHotKeyFunction>();
        /// <summary>
        /// Returns the shared instance, creating and loading it on the first call.
        /// </summary>
        public static T0TSHotKeyFunctionMng GetGlobal()
        {
            lock (_mutext)
            {
                if (_Global == null)
                {
                    _Global = new T0TSHotKeyFunctionMng();
                    // Loading runs inside the lock, so a second caller waits for the filled tables
                    // rather than seeing a half-loaded instance. Nothing can subscribe to the
                    // events before this returns, so the Add calls during loading raise no
                    // handlers.
                    _Global.LoadHotKey();
                }
                return _Global;
            }
        }

        /// <summary>
        /// A directly constructed manager starts empty, because only GetGlobal calls LoadHotKey.
        /// </summary>
        public T0TSHotKeyFunctionMng()
        {

        }

        /// <summary>
        /// Registers 13 fixed bindings in the key table and 27 entries in ConfigItems, in that
        /// order, then passes ConfigItems to the settings view model.
        /// </summary>
        private void LoadHotKey()
        {
            //窗口范围
            Add(new T0TSHotKeyFunction(T0TSHotKeyFunctionType.CreateTradeWindow, new T0TSHotKeyFunctionInfo(T0TSHotKeyFunctionScope.Global,"",nameof(Res.Res_NewTransactionWindow)), new HotKey(Key.F11, ModifierKeys.None)));
            Add(new T0TSHotKeyFunction(T0TSHotKeyFunctionType.RestoreAllWindows, new T0TSHotKeyFunctionInfo(T0TSHotKeyFunctionScope.Global, "", nameof(Res.Res_RestoreWindow)), new HotKey(Key.F10, ModifierKeys.None)));
            //交易窗口
            Add(new T0TSHotKeyFunction(T0TSHotKeyFunctionType.PriceUp, new T0TSHotKeyFunctionInfo(T0TSHotKeyFunctionScope.TradeWindow, "0.01", nameof(Res.Res_IncreaseThePrice)), new HotKey(Key.Up, ModifierKeys.None)));
            Add(new T0TSHotKeyFunction(T0TSHotKeyFunctionType.PriceDown, new T0TSHotKeyFunctionInfo(T0TSHotKeyFunctionScope.TradeWindow, "0.01", nameof(Res.Res_ReduceThePrice)), new HotKey(Key.Down, ModifierKeys.None)));
            Add(new T0TSHotKeyFunction(T0TSHotKeyFunctionType.AmountUp, new T0TSHotKeyFunctionInfo(T0TSHotKeyFunctionScope.TradeWindow, "100", nameof(Res.Res_IncreaseInNumberOfShares)), new HotKey(Key.Right, ModifierKeys.None)));
            Add(new T0TSHotKeyFunction(T0TSHotKeyFunctionType.AmountDown, new T0TSHotKeyFunctionInfo(T0TSHotKeyFunctionScope.TradeWindow, "100", nameof(Res.Res_DecreaseInNumberOfShares)), new HotKey(Key.Left, ModifierKeys.None)));

            // Binds F1 through F6 to the order functions in sequence and Space to the cancel
            // function.
            Add(new T0TSHotKeyFunction(T0TSHotKeyFunctionType.Buy, new T0TSHotKeyFunctionInfo(T0TSHotKeyFunctionScope.TradeWindow, "", nameof(Res.Res_Buy)), new HotKey(Key.F1, ModifierKeys.None)));
            Add(new T0TSHotKeyFunction(T0TSHotKeyFunctionType.Sell, new T0TSHotKeyFunctionInfo(T0TSHotKeyFunctionScope.TradeWindow, "", nameof(Res.Res_Sell)), new HotKey(Key.F2, ModifierKeys.None)));
            Add(new T0TSHotKeyFunction(T0TSHotKeyFunctionType.Rzmr, new T0TSHotKeyFunctionInfo(T0TSHotKeyFunctionScope.TradeWindow, "", nameof(Res.Res_MarginBuy)), new HotKey(Key.F3, ModifierKeys.None)));
            Add(new T0TSHotKeyFunction(T0TSHotKeyFunctionType.Rqmc, new T0TSHotKeyFunctionInfo(T0TSHotKeyFunctionScope.TradeWindow, "", nameof(Res.Res_ShortSell)), new HotKey(Key.F4, ModifierKeys.None)));
            Add(new T0TSHotKeyFunction(T0TSHotKeyFunctionType.Mqhq, new T0TSHotKeyFunctionInfo(T0TSHotKeyFunctionScope.TradeWindow, "", nameof(Res.Res_BuyingAndReturningBonds)), new HotKey(Key.F5, ModifierKeys.None)));
            Add(new T0TSHotKeyFunction(T0TSHotKeyFunctionType.Mqhk, new T0TSHotKeyFunctionInfo(T0TSHotKeyFunctionScope.TradeWindow, "", nameof(Res.Res_RepaymentBySellingBonds)), new HotKey(Key.F6, ModifierKeys.None)));
            Add(new T0TSHotKeyFunction(T0TSHotKeyFunctionType.CancelLastInCurrentWindow, new T0TSHotKeyFunctionInfo(T0TSHotKeyFunctionScope.TradeWindow, "", nameof(Res.Res_CancelTheLastOrderInTheCurrentWindow)), new HotKey(Key.Space, ModifierKeys.None)));

            // These entries carry a display Name and go only to ConfigItems. Their letter keys (L,
            // F, H, P, C, M, Q) are therefore not in the key table, and Find returns null for
            // them.
            AddToConfig(new T0TSHotKeyFunction(T0TSHotKeyFunctionType.PriceLimit, new T0TSHotKeyFunctionInfo(T0TSHotKeyFunctionScope.TradeWindow, "0", nameof(Res.Res_PriceLimitFillInPrice)) { Name= nameof(Res.Res_UpperLimitPrice)}, new HotKey(Key.L, ModifierKeys.None)));
            AddToConfig(new T0TSHotKeyFunction(T0TSHotKeyFunctionType.FullPosition, new T0TSHotKeyFunctionInfo(T0TSHotKeyFunctionScope.TradeWindow, "0", nameof(Res.Res_FillInThePriceOfTheWholeWarehouse)) { Name = nameof(Res.Res_WholeWarehouse)}, new HotKey(Key.F, ModifierKeys.None)));
            AddToConfig(new T0TSHotKeyFunction(T0TSHotKeyFunctionType.HalfPosition, new T0TSHotKeyFunctionInfo(T0TSHotKeyFunctionScope.TradeWindow, "0", nameof(Res.Res_FillInThePriceInHalfWarehouse)) { Name = nameof(Res.Res_HalfWarehouse)}, new HotKey(Key.H, ModifierKeys.None)));
            AddToConfig(new T0TSHotKeyFunction(T0TSHotKeyFunctionType.ProportionalPositions, new T0TSHotKeyFunctionInfo(T0TSHotKeyFunctionScope.TradeWindow, "0", nameof(Res.Res_ProportionalPosition)) { Name = nameof(Res.Res_ProportionalPosition)}, new HotKey(Key.P, ModifierKeys.None)));
            AddToConfig(new T0TSHotKeyFunction(T0TSHotKeyFunctionType.InputSymbol, new T0TSHotKeyFunctionInfo(T0TSHotKeyFunctionScope.TradeWindow, "0", nameof(Res.Res_TheCursorSwitchesToTheCodeBox)) { Name = nameof(Res.Res_TheCursorSwitchesToTheCodeBox)}, new HotKey(Key.C, ModifierKeys.None)));
            AddToConfig(new T0TSHotKeyFunction(T0TSHotKeyFunctionType.InputPrice, new T0TSHotKeyFunctionInfo(T0TSHotKeyFunctionScope.TradeWindow, "0", nameof(Res.Res_TheCursorSwitchesToThePriceBox)) { Name = nameof(Res.Res_TheCursorSwitchesToThePriceBox)}, new HotKey(Key.M, ModifierKeys.None)));
            AddToConfig(new T0TSHotKeyFunction(T0TSHotKeyFunctionType.InputQty, new T0TSHotKeyFunctionInfo(T0TSHotKeyFunctionScope.TradeWindow, "0", nameof(Res.Res_TheCursorSwitchesToTheQuantityBox)) { Name = nameof(Res.Res_TheCursorSwitchesToTheQuantityBox)}, new HotKey(Key.Q, ModifierKeys.None)));

            // The B1–B10 and S1–S10 entries start with Key.None and Enabled false. Each one's
            // numeric string matches its suffix, and each uses a literal resource key instead of
            // nameof.
            AddToConfig(new T0TSHotKeyFunction(T0TSHotKeyFunctionType.B1, new T0TSHotKeyFunctionInfo(T0TSHotKeyFunctionScope.TradeWindow, "1", "Res_FillInBuy1Price", HotKeyGroupType.Buying) { Name = "Res_Buy1"}, new HotKey(Key.None, ModifierKeys.None) { Enabled=false}));
            AddToConfig(new T0TSHotKeyFunction(T0TSHotKeyFunctionType.B2, new T0TSHotKeyFunctionInfo(T0TSHotKeyFunctionScope.TradeWindow, "2", "Res_FillInBuy2Price", HotKeyGroupType.Buying) { Name = "Res_Buy2"}, new HotKey(Key.None, ModifierKeys.None) { Enabled = false }));
            AddToConfig(new T0TSHotKeyFunction(T0TSHotKeyFunctionType.B3, new T0TSHotKeyFunctionInfo(T0TSHotKeyFunctionScope.TradeWindow, "3", "Res_FillInBuy3Price", HotKeyGroupType.Buying) { Name = "Res_Buy3"}, new HotKey(Key.None, ModifierKeys.None) { Enabled = false }));
            AddToConfig(new T0TSHotKeyFunction(T0TSHotKeyFunctionType.B4, new T0TSHotKeyFunctionInfo(T0TSHotKeyFunctionScope.TradeWindow, "4", "Res_FillInBuy4Price", HotKeyGroupType.Buying) { Name = "Res_Buy4"}, new HotKey(Key.None, ModifierKeys.None) { Enabled = false }));
            AddToConfig(new T0TSHotKeyFunction(T0TSHotKeyFunctionType.B5, new T0TSHotKeyFunctionInfo(T0TSHotKeyFunctionScope.TradeWindow, "5", "Res_FillInBuy5Price", HotKeyGroupType.Buying) { Name = "Res_Buy5"}, new HotKey(Key.None, ModifierKeys.None) { Enabled = false }));
            AddToConfig(new T0TSHotKeyFunction(T0TSHotKeyFunctionType.B6, new T0TSHotKeyFunctionInfo(T0TSHotKeyFunctionScope.TradeWindow, "6", "Res_FillInBuy6Price", HotKeyGroupType.Buying) { Name = "Res_Buy6"}, new HotKey(Key.None, ModifierKeys.None) { Enabled = false }));
            AddToConfig(new T0TSHotKeyFunction(T0TSHotKeyFunctionType.B7, new T0TSHotKeyFunctionInfo(T0TSHotKeyFunctionScope.TradeWindow, "7", "Res_FillInBuy7Price", HotKeyGroupType.Buying) { Name = "Res_Buy7"}, new HotKey(Key.None, ModifierKeys.None) { Enabled = false }));
            AddToConfig(new T0TSHotKeyFunction(T0TSHotKeyFunctionType.B8, new T0TSHotKeyFunctionInfo(T0TSHotKeyFunctionScope.TradeWindow, "8", "Res_FillInBuy8Price", HotKeyGroupType.Buying) { Name = "Res_Buy8"}, new HotKey(Key.None, ModifierKeys.None) { Enabled = false }));
            AddToConfig(new T0TSHotKeyFunction(T0TSHotKeyFunctionType.B9, new T0TSHotKeyFunctionInfo(T0TSHotKeyFunctionScope.TradeWindow, "9", "Res_FillInBuy9Price", HotKeyGroupType.Buying) { Name = "Res_Buy9"}, new HotKey(Key.None, ModifierKeys.None) { Enabled = false }));
            AddToConfig(new T0TSHotKeyFunction(T0TSHotKeyFunctionType.B10, new T0TSHotKeyFunctionInfo(T0TSHotKeyFunctionScope.TradeWindow, "10", "Res_FillInBuy10Price", HotKeyGroupType.Buying) { Name = "Res_Buy10"}, new HotKey(Key.None, ModifierKeys.None) { Enabled = false }));

            AddToConfig(new T0TSHotKeyFunction(T0TSHotKeyFunctionType.S1, new T0TSHotKeyFunctionInfo(T0TSHotKeyFunctionScope.TradeWindow, "1", "Res_FillInSell1Price", HotKeyGroupType.Selling) { Name = "Res_Sell1"}, new HotKey(Key.None, ModifierKeys.None) { Enabled = false }));
            AddToConfig(new T0TSHotKeyFunction(T0TSHotKeyFunctionType.S2, new T0TSHotKeyFunctionInfo(T0TSHotKeyFunctionScope.TradeWindow, "2", "Res_FillInSell2Price", HotKeyGroupType.Selling) { Name = "Res_Sell2"}, new HotKey(Key.None, ModifierKeys.None) { Enabled = false }));
            AddToConfig(new T0TSHotKeyFunction(T0TSHotKeyFunctionType.S3, new T0TSHotKeyFunctionInfo(T0TSHotKeyFunctionScope.TradeWindow, "3", "Res_FillInSell3Price", HotKeyGroupType.Selling) { Name = "Res_Sell3"}, new HotKey(Key.None, ModifierKeys.None) { Enabled = false }));
            AddToConfig(new T0TSHotKeyFunction(T0TSHotKeyFunctionType.S4, new T0TSHotKeyFunctionInfo(T0TSHotKeyFunctionScope.TradeWindow, "4", "Res_FillInSell4Price", HotKeyGroupType.Selling) { Name = "Res_Sell4"}, new HotKey(Key.None, ModifierKeys.None) { Enabled = false }));
            AddToConfig(new T0TSHotKeyFunction(T0TSHotKeyFunctionType.S5, new T0TSHotKeyFunctionInfo(T0TSHotKeyFunctionScope.TradeWindow, "5", "Res_FillInSell5Price", HotKeyGroupType.Selling) { Name = "Res_Sell5"}, new HotKey(Key.None, ModifierKeys.None) { Enabled = false }));
            AddToConfig(new T0TSHotKeyFunction(T0TSHotKeyFunctionType.S6, new T0TSHotKeyFunctionInfo(T0TSHotKeyFunctionScope.TradeWindow, "6", "Res_FillInSell6Price", HotKeyGroupType.Selling) { Name = "Res_Sell6"}, new HotKey(Key.None, ModifierKeys.None) { Enabled = false }));
            AddToConfig(new T0TSHotKeyFunction(T0TSHotKeyFunctionType.S7, new T0TSHotKeyFunctionInfo(T0TSHotKeyFunctionScope.TradeWindow, "7", "Res_FillInSell7Price", HotKeyGroupType.Selling) { Name = "Res_Sell7"}, new HotKey(Key.None, ModifierKeys.None) { Enabled = false }));
            AddToConfig(new T0TSHotKeyFunction(T0TSHotKeyFunctionType.S8, new T0TSHotKeyFunctionInfo(T0TSHotKeyFunctionScope.TradeWindow, "8", "Res_FillInSell8Price", HotKeyGroupType.Selling) { Name = "Res_Sell8"}, new HotKey(Key.None, ModifierKeys.None) { Enabled = false }));
            AddToConfig(new T0TSHotKeyFunction(T0TSHotKeyFunctionType.S9, new T0TSHotKeyFunctionInfo(T0TSHotKeyFunctionScope.TradeWindow, "9", "Res_FillInSell9Price", HotKeyGroupType.Selling) { Name = "Res_Sell9"}, new HotKey(Key.None, ModifierKeys.None) { Enabled = false }));
            AddToConfig(new T0TSHotKeyFunction(T0TSHotKeyFunctionType.S10, new T0TSHotKeyFunctionInfo(T0TSHotKeyFunctionScope.TradeWindow, "10", "Res_FillInSell10Price", HotKeyGroupType.Selling) { Name = "Res_Sell10"}, new HotKey(Key.None, ModifierKeys.None) { Enabled = false }));

            // Any exception from LoadConfig is discarded, so the manager still finishes loading
            // with its default entries.
            try
            {
                // Receives the live ConfigItems list rather than a copy, so it sees later
                // AddToConfig additions through the same reference.
                T0TSTradeSettingViewModel.Singleton.LoadConfig(ConfigItems);

            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Appends without any duplicate check and raises no event. The entry never reaches the key
        /// table, so Find cannot return it.
        /// </summary>
        public void AddToConfig(T0TSHotKeyFunction func)
        {
            ConfigItems.Add(func);
        }

        /// <summary>
        /// These events are raised synchronously from Add and remove on the calling thread.
        /// </summary>
        public event Action<T0TSHotKeyFunction> AddEvent;
        public event Action<T0TSHotKeyFunction> UpdateEvent;
        public event Action<T0TSHotKeyFunction> RemovEvent;
        /// <summary>
        /// Returns false and changes nothing when the function or its HotKey is null. Otherwise it
        /// stores the function and returns true. For example, adding another function bound to F1
        /// replaces Buy and raises UpdateEvent with the new function.
        /// </summary>
        public bool Add(T0TSHotKeyFunction func)
        {
            if (func == null || func.HotKey == null)
            {
                return false;
            }
            // Presence is checked before the write, because after the write the key would always
            // exist and the add/update choice would be lost.
            var old = KeyToFuncs.ContainsKey(func.HotKey);
            KeyToFuncs[func.HotKey] = func;
            if (old)
            {
                UpdateEvent?.Invoke(func);
            }
            else
            {
                AddEvent?.Invoke(func);
            }
            return true;
        }
        /// <summary>
        /// Removes by key only, so any function whose HotKey equals a stored one deletes that
        /// entry. RemovEvent receives the function passed in, not the one that was stored. A null
        /// or unbound key does nothing and raises no event.
        /// </summary>
        public void remove(T0TSHotKeyFunction func)
        {
            if (func == null || func.HotKey == null)
            {
                return;
            }
            if (KeyToFuncs.ContainsKey(func.HotKey))
            {
                KeyToFuncs.Remove(func.HotKey);
                RemovEvent?.Invoke(func);
            }
        }
        /// <summary>
        /// Returns null for a null key or one with no binding, so callers must check before use.
        /// </summary>
        public T0TSHotKeyFunction Find(HotKey hotKey)
        {
            if (hotKey == null || !KeyToFuncs.ContainsKey(hotKey))
            {
                return null;
            }
            return KeyToFuncs[hotKey];
        }

        /// <summary>
        /// Merges the key table with ConfigItems, with Union dropping entries the function type
        /// treats as equal. It then keeps the requested scope and wraps each entry in a new
        /// function with a new HotKey carrying Key, Modifiers and Enabled. Editing a returned
        /// HotKey therefore leaves the registered keys untouched. For example, Clone(Global) yields
        /// the F11 and F10 entries.
        /// </summary>
        public List<T0TSHotKeyFunction> Clone(T0TSHotKeyFunctionScope scope)
        {
            return KeyToFuncs.Values.Union(ConfigItems).Where(x=>x.Info.Scope== scope).Select((x) => new T0TSHotKeyFunction(x.Type, x.Info, new HotKey(x.HotKey.Key, x.HotKey.Modifiers) { Enabled = x.HotKey.Enabled })).ToList();
        }

        /// <summary>
        /// Returns a new list, so adding to or removing from it does not change the key table.
        /// </summary>
        public List<HotKey> HotKeys()
        {
            return KeyToFuncs.Keys.ToList();
        }
    }
}
