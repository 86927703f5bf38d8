/*
 * Declares the handler interfaces, view-model delegates and instance-container lookup that tie
 * strategy instances, their execution statistics, arbitrage positions and run logs to
 * StrategyInstanceViewModel types. Each handler exposes IsMatchHandler so a caller can test an id
 * before passing it data.
 */
using CATSBizManager_CSharp;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows;
using WCATSWPF.Common;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Other;
using WCATSWPF.ViewModel.Strategy;

namespace WCATSWPF.CATSAdapter
{
    using GlobalHelper = Helper.GlobalHelper;
    using WHelper = Helper.WHelper;
    using LM = Const.LogLevel;

    public interface IETFArbPositionHandler
    {
        bool IsMatchHandler(string instanceID);
        void HandETFArbPosition(ETFArbitragePosition pos);
    }

    public interface ISubAlgoInstanceHandler
    {
        bool IsMatchHandler(string algoID);
        void HandleSubInstance(AlgoInstanceInfoEx instance);
        void HandleSubExecStaticUpdate(CATSBizAlgoExecStaticUpdate execStatic);
        void HandleSubRunLog(AlgoInstanceRunLog log);
    }


    /// <summary>
    /// Every delegate is constrained to StrategyInstanceViewModel or a subclass, so one generic
    /// handler can create, update and read the view model of each strategy type.
    /// </summary>
    public delegate T ViewModelInstanceCreator<T>(AlgoInstanceInfoEx info) where T : StrategyInstanceViewModel;
    public delegate void ViewModelInstanceUpdate<T>(T vm, AlgoInstanceInfoEx info) where T : StrategyInstanceViewModel;
    public delegate Dictionary<string, string> ViewModelAlgoFieldParams<T>(T vm) where T : StrategyInstanceViewModel;
    public delegate void ViewModelExecStaticUpdate<T>(T vm, CATSBizAlgoExecStaticUpdate execStatisUpdate) where T : StrategyInstanceViewModel;
    /// <summary>
    /// T appears only in the constraint and not in the signature, so it is never inferred and must
    /// be named wherever this delegate type is used.
    /// </summary>
    public delegate bool ViewModelRunLogPredicate<T>(string algoId, string instanceID, bool isStopped) where T : StrategyInstanceViewModel;

    public interface IInstanceContainer
    {
        StrategyInstanceViewModel FindInstanceByID(string instanceID);
        IList<StrategyExecStatisDataViewModel> GetInstanceExecStatis(string instanceID);
        void UpdateInstanceTag(string instanceID, string tag);
    }
}
