/*
 * Serializable configuration objects that notify listeners of changes. SystemConfig holds the
 * hotkey list, a T0TSHotKeyParam and MaxTolerateLoss, and T0TSHotKeyParam holds the display flag,
 * lot size and position ratio. Both classes raise PropertyChanged only when a setter actually
 * changes a value. Both mark their event as non-serialized, so handlers are not saved with the
 * data.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Trade.T0TS;

namespace WCATSWPF.ViewModel
{
    /// <summary>
    /// 系统常用配置参数
    /// </summary>
    [Serializable]
    public class SystemConfig : INotifyPropertyChanged
    {
        //快捷键集合
        public List<HotKeyModel> HotKeys { get; set; } = new List<HotKeyModel>();

        #region T0快捷键参数

        /// <summary>
        /// Replacing the whole object raises a change here. Edits to its own properties raise only
        /// on that object's PropertyChanged event, not on this class's event.
        /// </summary>
        protected T0TSHotKeyParam _T0TSHotKeyParam = new T0TSHotKeyParam();
        public T0TSHotKeyParam T0TSHotKeyParam
        {
            get { return _T0TSHotKeyParam; }
            set
            {
                if (_T0TSHotKeyParam != value)
                {
                    _T0TSHotKeyParam = value;
                    RaisePropertyChanged("T0TSHotKeyParam");
                }
            }
        }

        #endregion

        private double _MaxTolerateLoss = 5000;//默认最大容忍理论亏损为5000

        /// <summary>
        /// 最大容忍理论亏损
        /// </summary>
        public double MaxTolerateLoss
        {
            get { return _MaxTolerateLoss; }
            set
            {
                // Compares doubles exactly, so any different value, however small the difference,
                // raises a notification.
                if (_MaxTolerateLoss != value)
                {
                    _MaxTolerateLoss = value;
                    this.RaisePropertyChanged("MaxTolerateLoss");
                }
            }
        }



        #region INotifyPropertyChanged Members

        /// <summary>
        /// The field: target applies NonSerialized to the compiler-generated backing field of the
        /// event. Subscribers are not written out, and after deserialization the event is null
        /// until listeners subscribe again.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called without an argument from a property, CallerMemberName supplies that property's
        /// name. Copying the handler to a local first means the null check and the call see the
        /// same delegate, even if the last subscriber leaves in between.
        /// </summary>
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// A null array throws, and the names are raised in the given order. A call with a single
        /// string binds to the overload above, because the non-expanded form is the better match.
        /// </summary>
        protected void RaisePropertyChanged(params string[] propertyNames)
        {
            if (propertyNames == null)
                throw new ArgumentNullException("propertyNames");

            foreach (string propertyName in propertyNames)
            {
                RaisePropertyChanged(propertyName);
            }
        }

        #endregion
    }


    /// <summary>
    /// 快捷键
    /// </summary>
    [Serializable]
    public class HotKeyModel
    {
        //功能类型
        public T0TSHotKeyFunctionType Type { get; set; }
        //快捷键
        public HotKey HotKey { get; set; }
    }

    /// <summary>
    /// 高速下单快捷键参数
    /// </summary>
    [Serializable]
    public class T0TSHotKeyParam : INotifyPropertyChanged
    {
        /// <summary>
        /// Defaults apply to new objects: quotations shown, lot size 100 and position ratio 0.1.
        /// </summary>
        protected bool _IsShowMarketQuotations = true;
        protected int _LotSize = 100;
        protected double _PositionRatio = 0.1;

        /// <summary>
        /// 是否正在展示行情
        /// </summary>
        public bool IsShowMarketQuotations
        {
            get { return _IsShowMarketQuotations; }
            set
            {
                if (_IsShowMarketQuotations != value)
                {
                    _IsShowMarketQuotations = value;

                    RaisePropertyChanged("IsShowMarketQuotations");
                }
            }
        }

        /// <summary>
        /// 最小下单手数
        /// </summary>
        public int LotSize
        {
            get { return _LotSize; }
            set
            {
                if (_LotSize != value)
                {
                    _LotSize = value;

                    RaisePropertyChanged("LotSize");
                }
            }
        }

        /// <summary>
        /// 每次修改目标仓位的比例
        /// </summary>
        public double PositionRatio
        {
            get { return _PositionRatio; }
            set
            {
                if (_PositionRatio != value)
                {
                    _PositionRatio = value;

                    RaisePropertyChanged("PositionRatio");
                }
            }
        }

        #region INotifyPropertyChanged Members

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Same pattern as SystemConfig: the local handler copy avoids a null call if subscribers
        /// change between the check and the invocation.
        /// </summary>
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void RaisePropertyChanged(params string[] propertyNames)
        {
            if (propertyNames == null)
                throw new ArgumentNullException("propertyNames");

            foreach (string propertyName in propertyNames)
            {
                RaisePropertyChanged(propertyName);
            }
        }

        #endregion
    }
}
