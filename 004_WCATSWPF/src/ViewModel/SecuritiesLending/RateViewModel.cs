/*
 * Holds a set of rate strings as a bindable object whose setters notify only on real changes, and
 * it can copy itself. The copy is made by round-tripping the object through XmlSerializer in
 * memory. Its public read/write properties carry over, but event subscribers do not. BidRate is
 * the only property that also raises its own event.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 费率ViewModel
    /// </summary>
    [Serializable]
    public class RateViewModel : BaseViewModel, ICloneable
    {
        private String _FeeRate;
        private String _PreRate;
        private String _PostRate;
        private String _DisRate;
        private String _BidRate;

        /// <summary>
        /// Raised only by the BidRate setter, before that setter's notification. A clone made by
        /// DeepClone starts with no subscribers.
        /// </summary>
        public event EventHandler BidRateChangedEvent;


        /// <summary>
        /// 费率%
        /// </summary>
        public String FeeRate
        {
            get => _FeeRate;
            set
            {
                if (_FeeRate != value)
                {
                    _FeeRate = value;
                    OnPropertyChanged(nameof(FeeRate));
                }
            }
        }

        /// <summary>
        /// 融出费率
        /// </summary>
        public String PreRate
        {
            get => _PreRate;
            set
            {
                if (_PreRate != value)
                {
                    _PreRate = value;
                    OnPropertyChanged(nameof(PreRate));
                }
            }
        }

        /// <summary>
        /// 融入费率
        /// </summary>
        public String PostRate
        {
            get => _PostRate;
            set
            {
                if (_PostRate != value)
                {
                    _PostRate = value;
                    OnPropertyChanged(nameof(PostRate));
                }
            }
        }

        /// <summary>
        /// 折扣 %
        /// 保存时设置值
        /// </summary>
        public String DisRate
        {
            get => _DisRate;
            set
            {
                if (_DisRate != value)
                {
                    _DisRate = value;
                    OnPropertyChanged(nameof(DisRate));
                }
            }
        }

        /// <summary>
        /// 投标利率
        /// </summary>
        public String BidRate
        {
            get => _BidRate;
            set
            {
                if (_BidRate != value)
                {
                    _BidRate = value;
                    // The event fires after the new value is stored but before OnPropertyChanged,
                    // so handlers read the new BidRate.
                    BidRateChangedEvent?.Invoke(this, new EventArgs());
                    OnPropertyChanged(nameof(BidRate));
                }
            }
        }

        /// <summary>
        /// Serialises this object and deserialises it into a new, independent instance. If
        /// XmlSerializer cannot process the type, it throws, and so does Clone.
        /// </summary>
        public RateViewModel DeepClone()
        {
            object model;
            using (MemoryStream stream = new MemoryStream())
            {
                XmlSerializer xml = new XmlSerializer(typeof(RateViewModel));
                xml.Serialize(stream, this); //序列化对象
                // Serialize leaves the stream positioned at its end. Without this rewind,
                // Deserialize would find no data and throw.
                stream.Seek(0, SeekOrigin.Begin);
                model=xml.Deserialize(stream); //反序列化
                stream.Close();
            }
            return (RateViewModel)model;
        }

        /// <summary>
        /// Returns the same deep copy as DeepClone, typed as object to satisfy ICloneable.
        /// </summary>
        public object Clone()
        {
            return this.DeepClone();
        }
    }
}
