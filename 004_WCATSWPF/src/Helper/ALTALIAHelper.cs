/*
 * Keeps the symbols an account of the ALTALIA type may trade, loaded from the server, together
 * with symbols added from held positions, and answers whether a symbol is in either set. Init
 * starts the first query. If that query does not succeed, Init subscribes to account verified,
 * added and authorized events so that each of them tries again. Both sets are read and written
 * under one lock, and SymbolsUpdateEvent fires after the loaded list is replaced or new position
 * symbols arrive.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;

namespace WCATSWPF.Helper
{
    /// <summary>
    /// Singleton that keeps the set of symbols a ALTALIAHelper-type account may trade, plus symbols
    /// seen in held positions, so either set makes a symbol tradeable.
    /// </summary>
    internal class ALTALIAHelper
    {
        private static readonly object _mutext = new object();
        private static ALTALIAHelper _instance;
        /// <summary>
        /// Creates the single instance lazily under a static lock, so concurrent first calls get
        /// the same object.
        /// </summary>
        public static ALTALIAHelper GetInstance()
        {
            lock ( _mutext )
            {
                if ( _instance == null )
                {
                    _instance = new ALTALIAHelper();
                }
                return _instance;
            }
        }

        private object _Lock = new object();

        private HashSet<string> TradeableSymbols { get; set; } = new HashSet<string>();
        private HashSet<string> PositionSymbols { get; set; } = new HashSet<string>();
        /// <summary>
        /// QuerySymbols resets this to 3 before each query, which allows at most four attempts, one
        /// second apart.
        /// </summary>
        private int RetryTimes { get; set; } = 3;

        /// <summary>
        /// Once set by a successful load, QuerySymbols does nothing but run its callback.
        /// </summary>
        private bool HasQueryed { get; set; } = false;
        private bool IsQuerying { get; set; } = false;

        private ALTALIAHelper()
        {
        }

        private bool HasInit { get; set; } = false;
        /// <summary>
        /// Only the first call has any effect. The subscriptions are made in the callback, which
        /// runs when the first query ends: at once if there is no matching account, or after
        /// success or the last failed retry. They are added only if no load has succeeded.
        /// </summary>
        public void Init()
        {
            if ( HasInit )
            {
                return;
            }
            HasInit = true;
            QuerySymbols( () =>
            {
                if ( !HasQueryed )
                {
                    GlobalHelper.GetInstance().AccountVerified += ( sender, e ) => QuerySymbols();
                    GlobalHelper.GetInstance().AccountAdded += ( sender, e ) => QuerySymbols();
                    GlobalHelper.GetInstance().AccountAuthorized += ( sender, e ) => QuerySymbols();
                }
            } );
        }

        public bool CheckTradeable( string symbol )
        {
            lock ( _Lock )
            {
                if ( string.IsNullOrEmpty( symbol ) )
                {
                    return false;
                }
                return TradeableSymbols.Contains( symbol ) || PositionSymbols.Contains( symbol );
            }
        }

        public List<string> GetTradeableSymbols()
        {
            lock ( _Lock )
            {
                // ToList builds a new list, so callers can change the result without touching the
                // helper's sets.
                var lstSymbol = TradeableSymbols?.ToList() ?? new List<string>();
                lstSymbol.AddRange( PositionSymbols?.ToList() ?? new List<string>() );
                return lstSymbol;
            }
        }

        /// <summary>
        /// New symbols are added under the lock, and the event is raised outside it, only if at
        /// least one symbol was new. Null or empty input returns at once.
        /// </summary>
        public void AppendPositionSymbols( ISet<string> symbols )
        {
            if ( symbols == null || symbols.Count == 0 )
            {
                return;
            }
            bool hasUpdate = false;
            lock ( _Lock )
            {
                foreach ( var symbol in symbols )
                {
                    if ( !PositionSymbols.Contains( symbol ) )
                    {
                        hasUpdate = true;
                        PositionSymbols.Add( symbol );
                    }
                }
            }
            if ( hasUpdate )
            {
                SymbolsUpdateEvent?.Invoke( this, new EventArgs() );
            }
        }

        public event EventHandler SymbolsUpdateEvent;

        private void QuerySymbols( Action callback = null )
        {
            // A query runs only when some valid ALTALIA-type account exists in the account list;
            // otherwise the callback runs straight away.
            var acct = CATSAccountInfoAdapter.GetAccountListCopy().FirstOrDefault( x=>x.IsAccountValide && CATSBizBase.IsALTALIAAcct( x.AcctType ) );
            if ( acct == null )
            {
                callback?.Invoke();
                return;
            }
            if ( HasQueryed || IsQuerying )
            {
                callback?.Invoke();
                return;
            }
            RetryTimes = 3;
            LoopQuerySymbols( callback );
        }

        private async void LoopQuerySymbols(Action callback)
        {
            // Set before the await, so a QuerySymbols call made while the request is pending
            // returns instead of starting a second request.
            IsQuerying = true;
            var res = await CATSAwaitAdapter.QueryALTALIATradeableSymbolList();
            if ( res.nRetCode == 0 )
            {
                HasQueryed = true;
                lock ( _Lock )
                {
                    TradeableSymbols.Clear();
                    // Clearing and refilling under the lock means CheckTradeable never sees a
                    // half-filled set.
                    res.retVal.ForEach( x => TradeableSymbols.Add( x ) );
                }
                IsQuerying = false;

                callback?.Invoke();
                SymbolsUpdateEvent?.Invoke( this, new EventArgs() );
            }
            else
            {
                // Example: RetryTimes counts 3 to 2, 1 and 0, with a retry after each failure, and
                // the fourth failure clears IsQuerying and runs the callback. Each retry receives
                // the same callback, so it runs once.
                if ( RetryTimes > 0 )
                {
                    RetryTimes--;
                    await Task.Delay( 1000 ).ContinueWith( x =>
                    {
                        WHelper.AppendEventLog( LogLevel.Info, $"retry to QueryALTALIATradeableSymbolList" );
                        LoopQuerySymbols( callback );
                    } );
                }
                else
                {
                    IsQuerying = false;

                    callback?.Invoke();
                }
            }
        }
    }
}
