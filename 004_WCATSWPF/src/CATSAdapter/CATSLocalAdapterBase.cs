/*
 * Adapts one kind of strategy instance view model, T, to IInstanceContainer and
 * ISubAlgoInstanceHandler. A single class thus answers both lookups by instance ID and
 * subscription callbacks by algo ID. It has no fields, and its internal pause, resume and update
 * methods take the typed view model T rather than the base class.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Strategy;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// The constraint lets DoPauseInstance, DoResumeInstance and DoUpdateInstance take a derived
    /// view model, while FindInstanceByID returns the base type.
    /// </summary>
    public class CATSLocalAdapterBase<T> : IInstanceContainer, ISubAlgoInstanceHandler where T : StrategyInstanceViewModel
    {
        public StrategyInstanceViewModel FindInstanceByID(string instanceID)
        {
            throw new NotImplementedException();
        }

        public IList<StrategyExecStatisDataViewModel> GetInstanceExecStatis(string instanceID)
        {
            throw new NotImplementedException();
        }

        public void UpdateInstanceTag(string instanceID, string tag)
        {
            throw new NotImplementedException();
        }

        public void HandleSubExecStaticUpdate(CATSBizAlgoExecStaticUpdate execStatic)
        {
            throw new NotImplementedException();
        }

        public void HandleSubInstance(AlgoInstanceInfoEx instance)
        {
            throw new NotImplementedException();
        }

        internal void SubInstance(string algoID)
        {

        }

        public void HandleSubRunLog(AlgoInstanceRunLog log)
        {
            throw new NotImplementedException();
        }

        internal void DoResumeInstance(T vm)
        {
            throw new NotImplementedException();
        }

        internal void DoPauseInstance(T vm)
        {
            throw new NotImplementedException();
        }

        internal void DoUpdateInstance(T vm, Dictionary<string, string> param, Action<bool, string> callback)
        {
            throw new NotImplementedException();
        }

        public bool IsMatchHandler(string algoID)
        {
            throw new NotImplementedException();
        }
    }
}
