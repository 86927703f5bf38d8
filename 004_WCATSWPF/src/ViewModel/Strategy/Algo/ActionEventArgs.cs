/*
 * Event data pairing an ActionType with the StrategyInstanceViewModel it applies to; the
 * constructor fixes both and the properties expose them read-only.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WCATSWPF.ViewModel.Strategy.Algo
{
    public class ActionEventArgs : EventArgs
    {
        public ActionEventArgs(ActionType type, StrategyInstanceViewModel model)
        {
            mActionType = type;
            mModel = model;
        }

        private StrategyInstanceViewModel mModel=null;

        public ActionType ActionType
        {
            get { return mActionType; }
        }

        public StrategyInstanceViewModel Model
        {
            get { return mModel; }
        }

        /// <summary>
        /// The constructor always overwrites this Detail default.
        /// </summary>
        private ActionType mActionType = ActionType.Detail;
    }
}
