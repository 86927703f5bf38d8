/*
 * Holds one white-list entry: account, symbol and remark fields, long and short quantity limits,
 * and a set of forbidden trade sides parsed from colon-separated text. SetForbiddenTradeSide keeps
 * the parsed list and its normalized text in step, and IsForbidenTradeSide checks a side against
 * that list.
 */
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Base
{
    /// <summary>
    /// 白名单条目
    /// </summary>
    public class WhiteItem : BindableBase
    {
        /// <summary>
        /// These plain auto-properties raise no change notification, unlike the limits and Remark
        /// below.
        /// </summary>
        public string SubAcctType { get; set; } = string.Empty;
        public string SubAcct { get; set; } = string.Empty;
        public string Symbol { get; set; } = string.Empty;
        public string SubAcctName { get; set; } = string.Empty;
        private int _LongLimitQty;
        public int LongLimitQty
        {
            get => _LongLimitQty;
            set => this.UpdateProperty(ref _LongLimitQty, value);
        }
        private int _ShortLimitQty;
        public int ShortLimitQty
        {
            get => _ShortLimitQty;
            set => this.UpdateProperty(ref _ShortLimitQty, value);
        }
        private string _Remark = string.Empty;
        public string Remark
        {
            get { return _Remark; }
            set
            {
                if (_Remark != value)
                {
                    _Remark = value;
                    OnPropertyChanged(nameof(Remark));
                }
            }
        }

        public string ForbiddenTradeSideText { get; set; } = string.Empty;
        public System.Collections.Generic.IEnumerable<string> ForbiddenTradeSides { get; private set; }
        public bool IsForbidenTradeSide(string tradeSide)
        {
            return !string.IsNullOrEmpty(tradeSide) && (this.ForbiddenTradeSides != null) && this.ForbiddenTradeSides.Contains(tradeSide);
        }
        /// <summary>
        /// Splits on ':' and trims each part, then rebuilds the text from the parts. For example, "
        /// B : S " gives ["B","S"] and "B:S", and empty parts are kept. Null or empty input clears
        /// both, after which IsForbidenTradeSide returns false for every side.
        /// </summary>
        public void SetForbiddenTradeSide(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                ForbiddenTradeSides = null;
                ForbiddenTradeSideText = string.Empty;
                return;
            }
            ForbiddenTradeSides = text.Split(':').Select(x => x.Trim()).ToList();
            ForbiddenTradeSideText = ForbiddenTradeSides != null ? string.Join(":", ForbiddenTradeSides) : string.Empty;
        }
    }
}
