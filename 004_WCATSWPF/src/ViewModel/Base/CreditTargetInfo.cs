/*
 * Extends TargetInfo with a UseSpCash flag, which starts true and raises change notification.
 * CopyTo carries the flag along when the destination is also a credit target.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.CATSAdapter;
using WCATSCS.Utils.CSVFile;

namespace WCATSWPF.ViewModel.Base
{
    public class CreditTargetInfo : TargetInfo
    {
        private bool _UseSpCash = true;
        public bool UseSpCash
        {
            get => _UseSpCash;
            set
            {
                if (_UseSpCash != value)
                {
                    _UseSpCash = value;
                    OnPropertyChanged(nameof(UseSpCash));
                }
            }
        }

        /// <summary>
        /// A null destination is ignored. Base fields are copied to any TargetInfo, and UseSpCash
        /// only to a CreditTargetInfo.
        /// </summary>
        public override void CopyTo(TargetInfo info)
        {
            if (info == null)
            {
                return;
            }
            base.CopyTo(info);
            if (info is CreditTargetInfo)
            {
                ((CreditTargetInfo)info).UseSpCash = UseSpCash;
            }
        }
    }
}
