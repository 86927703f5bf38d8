/*
 * Serializable record of an ETF self-trade instance: instance ID, account type, account, ETF
 * symbol and date.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WCATSWPF.Common;
using WCATSWPF.Const;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    [Serializable]
    public class ETFSelfTradeSerialize
    {
        public string InstanceID;
        public string AcctType;
        public string Acct;
        public string ETFSymbol;
        public string Date;
    }
}
