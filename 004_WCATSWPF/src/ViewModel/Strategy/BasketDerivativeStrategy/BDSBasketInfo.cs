/*
 * Holds the basket name and tracking index code for a basket derivative strategy, on top of the
 * credit target data. It raises change notifications so that bound views and the owning view model
 * can react. CopyTo passes both fields to another BDSBasketInfo after the base copy. CheckValide
 * returns a numeric code that names the first missing required field.
 */
using System;
using System.Collections.Generic;
using WCATSWPF.ViewModel.Base;

namespace WCATSWPF.ViewModel.Strategy.BasketDerivativeStrategy
{
    public class BDSBasketInfo : CreditTargetInfo
    {
        private string _BasketName = string.Empty;
        private string _TrackingIndexCode = string.Empty;
        private bool _IsSupportStockAcct;
        public bool IsSupportStockAcct
        {
            get { return _IsSupportStockAcct; }
            set { this.UpdateProperty(ref _IsSupportStockAcct, value); }
        }

        public string BasketName
        {
            get { return _BasketName; }
            set
            {
                if (_BasketName != value)
                {
                    _BasketName = value;
                    OnPropertyChanged("BasketName");
                }
            }
        }

        public event EventHandler TrackingIndexChangeEvent;
        public string TrackingIndexCode
        {
            get { return _TrackingIndexCode; }
            set
            {
                if (_TrackingIndexCode != value)
                {
                    _TrackingIndexCode = value;
                    OnPropertyChanged("TrackingIndexCode");

                    // Fires after PropertyChanged and only on a real change, so listeners already
                    // see the new code stored.
                    TrackingIndexChangeEvent?.Invoke(this, new EventArgs());
                }
            }
        }

        public override void CopyTo(TargetInfo info)
        {
            if (info == null) return;

            base.CopyTo(info);
            // The base fields are copied for any TargetInfo, but the basket fields are copied only
            // when the target is also a BDSBasketInfo.
            if (info is BDSBasketInfo)
            {
                (info as BDSBasketInfo).BasketName = BasketName;
                (info as BDSBasketInfo).TrackingIndexCode = TrackingIndexCode;
            }
        }

        /// <summary>
        /// Checks run in a fixed order and return on the first failure: missing account type or
        /// account gives 1, trade side 3, basket name 6, tracking index 7, and 0 means valid. For
        /// example, with the account set and both BasketName and TrackingIndexCode empty, the
        /// result is 6.
        /// </summary>
        public override int CheckValide()
        {
            if (string.IsNullOrEmpty(AcctType) || string.IsNullOrEmpty(Acct))
            {
                return 1;
            }

            if (string.IsNullOrEmpty(TradeSide))
            {
                return 3;
            }

            if (string.IsNullOrEmpty(BasketName))
            {
                return 6;
            }

            if (string.IsNullOrEmpty(TrackingIndexCode))
            {
                return 7;
            }

            return 0;
        }
    }
}
