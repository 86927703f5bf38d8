/*
 * Adds a hedge flag, with change notification, to the strategy order parameters. It is copied to
 * other future parameter objects and required by validation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Base
{
    public class FutureStrategyOrderParam : StrategyOrderParam
    {
        private string _HedgeFlag = string.Empty;
        public string HedgeFlag //投机套保
        {
            get => _HedgeFlag;
            set
            {
                if (_HedgeFlag != value)
                {
                    _HedgeFlag = value;
                    OnPropertyChanged(nameof(HedgeFlag));
                }
            }
        }

        /// <summary>
        /// A null destination is ignored, and HedgeFlag is copied only to a
        /// FutureStrategyOrderParam.
        /// </summary>
        public override void CopyTo(StrategyOrderParam param)
        {
            if (param == null)
            {
                return;
            }
            base.CopyTo(param);
            if (param is FutureStrategyOrderParam)
            {
                ((FutureStrategyOrderParam)param).HedgeFlag = HedgeFlag;
            }
        }

        /// <summary>
        /// An empty or null hedge flag returns 101 before any base checks run; otherwise the base
        /// result is returned.
        /// </summary>
        public override int CheckValide()
        {
            if (string.IsNullOrEmpty(HedgeFlag))
            {
                return 101;
            }
            return base.CheckValide();
        }
    }
}
