/*
 * Exposes strategy settings as bindable properties that read and write a string-keyed parameter
 * store obtained from GlobalHelper. Each getter looks its key up on every access. If the key is
 * absent, the getter returns a hard-coded default; otherwise it parses the stored text. Each
 * setter writes the value back as text and raises PropertyChanged. Because the store holds the
 * settings, every instance of this class reads the same values, while the three tab titles live in
 * per-instance fields. GetInstance hands out one lazily created shared instance under a lock.
 */
using System.Collections.Concurrent;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel
{
    /// <summary>
    /// 自动报入报出控件通用配置ViewModel
    /// </summary>
    public class ZTBGMCommonViewModel : BindableBase
    {
        // 定义配置键常量
        private const string KEY_MON1_MIN_RATE = "strtegy.ZTBGM.MON1_MIN_RATE";
        /// <summary>
        /// These constants are the store's keys. If one is renamed, a value saved under the old
        /// text is no longer found and the getter returns its default instead.
        /// </summary>
        private const string KEY_MON1_MAX_RATE = "strtegy.ZTBGM.MON1_MAX_RATE";
        private const string KEY_MON2_MIN_RATE = "strtegy.ZTBGM.MON2_MIN_RATE";
        private const string KEY_MON2_MAX_RATE = "strtegy.ZTBGM.MON2_MAX_RATE";
        private const string KEY_MON3_MIN_RATE = "strtegy.ZTBGM.MON3_MIN_RATE";
        private const string KEY_MON3_MAX_RATE = "strtegy.ZTBGM.MON3_MAX_RATE";
        private const string KEY_DEF_MON_RATE = "strtegy.ZTBGM.DEF_MON_RATE";
        private const string KEY_DEF_ACCTTYPE = "strtegy.ZTBGM.DEF_ACCTTYPE";
        private const string KEY_DEF_ACCT = "strtegy.ZTBGM.DEF_ACCT";
        private const string KEY_DEF_AMOUNT = "strtegy.ZTBGM.DEF_AMOUNT";
        private const string KEY_DEF_ORDER_ACC_QTY = "strtegy.ZTBGM.DEF_ORDER_ACC_QTY";
        private const string KEY_DEF_VALID_MINS = "strtegy.ZTBGM.DEF_VALID_MINS";
        private const string KEY_DEF_NOTIFY_RATIO = "strtegy.ZTBGM.DEF_NOTIFY_RATIO";
        private const string KEY_DEF_CANCEL_RATIO = "strtegy.ZTBGM.DEF_CANCEL_RATIO";
        private const string KEY_DEF_FEATURE_NUM = "strtegy.ZTBGM.DEF_FEATURE_NUM";

        // 单例实现
        private static object modellock = new object();
        /// <summary>
        /// Set on the first GetInstance call. The public constructor still allows other instances;
        /// they share settings through the store but keep their own tab titles.
        /// </summary>
        private static ZTBGMCommonViewModel modelself;

        /// <summary>
        /// 获取ZTBGMCommonViewModel模型单例
        /// </summary>
        public static ZTBGMCommonViewModel GetInstance()
        {
            // The lock makes the null check and the creation one step, so concurrent first calls
            // all receive the same object instead of two being built.
            lock (modellock)
            {
                if (modelself == null)
                {
                    modelself = new ZTBGMCommonViewModel();
                }

                return modelself;
            }
        }



        /// <summary>
        /// 构造函数
        /// </summary>
        public ZTBGMCommonViewModel()
        {

        }

        #region 策略行情配置属性

        /// <summary>
        /// 策略1最小行情分割线
        /// </summary>
        public double Mon1MinRate
        {
            get
            {
                // The store is fetched on each read rather than cached, so a value written to it
                // elsewhere is seen on the next get. PropertyChanged, however, is raised only by
                // this class's own setters, so bound views refresh only when those setters run.
                var param = GlobalHelper.GetInstance().GlobalSystemParam;
                if (!param.ContainsKey(KEY_MON1_MIN_RATE))
                {
                    // The default is not written back: the key stays absent until a setter runs.
                    // Changing this literal therefore changes what every unset store reads.
                    return 0.09; // 默认值
                }
                // double.Parse uses the current culture, as does ToString in the setter, so the
                // two agree while the culture is unchanged. Stored text that is not a number makes
                // this getter throw FormatException to its caller, such as a binding.
                return double.Parse(param[KEY_MON1_MIN_RATE]);
            }
            set
            {
                // Example: setting 0.095 stores "0.095" under a culture with a dot decimal mark,
                // or "0,095" under one with a comma. Either way the getter parses it back to 0.095
                // under the same culture. The event fires even when the value did not change.
                GlobalHelper.GetInstance().GlobalSystemParam[KEY_MON1_MIN_RATE] = value.ToString();
                OnPropertyChanged(nameof(Mon1MinRate));
            }
        }

        /// <summary>
        /// 策略1最大行情分割线
        /// </summary>
        public double Mon1MaxRate
        {
            get
            {
                var param = GlobalHelper.GetInstance().GlobalSystemParam;
                if (!param.ContainsKey(KEY_MON1_MAX_RATE))
                {
                    // The defaults keep the pair ordered, min 0.09 below max 0.1. The setters
                    // never compare the two, so a min above its max is accepted as written.
                    return 0.1; // 默认值
                }
                return double.Parse(param[KEY_MON1_MAX_RATE]);
            }
            set
            {
                GlobalHelper.GetInstance().GlobalSystemParam[KEY_MON1_MAX_RATE] = value.ToString();
                OnPropertyChanged(nameof(Mon1MaxRate));
            }
        }

        /// <summary>
        /// 策略2最小行情分割线
        /// </summary>
        public double Mon2MinRate
        {
            get
            {
                var param = GlobalHelper.GetInstance().GlobalSystemParam;
                if (!param.ContainsKey(KEY_MON2_MIN_RATE))
                {
                    // Strategy 2 defaults span 0.085 to 0.095 and strategy 3 spans 0.08 to 0.09,
                    // so by default strategy 1's band of 0.09 to 0.1 sits highest.
                    return 0.085; // 默认值
                }
                return double.Parse(param[KEY_MON2_MIN_RATE]);
            }
            set
            {
                GlobalHelper.GetInstance().GlobalSystemParam[KEY_MON2_MIN_RATE] = value.ToString();
                OnPropertyChanged(nameof(Mon2MinRate));
            }
        }

        /// <summary>
        /// 策略2最大行情分割线
        /// </summary>
        public double Mon2MaxRate
        {
            get
            {
                var param = GlobalHelper.GetInstance().GlobalSystemParam;
                if (!param.ContainsKey(KEY_MON2_MAX_RATE))
                {
                    return 0.095; // 默认值
                }
                return double.Parse(param[KEY_MON2_MAX_RATE]);
            }
            set
            {
                GlobalHelper.GetInstance().GlobalSystemParam[KEY_MON2_MAX_RATE] = value.ToString();
                OnPropertyChanged(nameof(Mon2MaxRate));
            }
        }

        /// <summary>
        /// 策略3最小行情分割线
        /// </summary>
        public double Mon3MinRate
        {
            get
            {
                var param = GlobalHelper.GetInstance().GlobalSystemParam;
                if (!param.ContainsKey(KEY_MON3_MIN_RATE))
                {
                    return 0.08; // 默认值
                }
                return double.Parse(param[KEY_MON3_MIN_RATE]);
            }
            set
            {
                GlobalHelper.GetInstance().GlobalSystemParam[KEY_MON3_MIN_RATE] = value.ToString();
                OnPropertyChanged(nameof(Mon3MinRate));
            }
        }

        /// <summary>
        /// 策略3最大行情分割线
        /// </summary>
        public double Mon3MaxRate
        {
            get
            {
                var param = GlobalHelper.GetInstance().GlobalSystemParam;
                if (!param.ContainsKey(KEY_MON3_MAX_RATE))
                {
                    return 0.09; // 默认值
                }
                return double.Parse(param[KEY_MON3_MAX_RATE]);
            }
            set
            {
                GlobalHelper.GetInstance().GlobalSystemParam[KEY_MON3_MAX_RATE] = value.ToString();
                OnPropertyChanged(nameof(Mon3MaxRate));
            }
        }

        /// <summary>
        /// 默认行情分割线
        /// </summary>
        public double DefaultMonRate
        {
            get
            {
                var param = GlobalHelper.GetInstance().GlobalSystemParam;
                if (!param.ContainsKey(KEY_DEF_MON_RATE))
                {
                    // Same default as Mon3MinRate, 0.08, but read from its own key, so the two
                    // diverge as soon as either is set.
                    return 0.08; // 默认值
                }
                return double.Parse(param[KEY_DEF_MON_RATE]);
            }
            set
            {
                GlobalHelper.GetInstance().GlobalSystemParam[KEY_DEF_MON_RATE] = value.ToString();
                OnPropertyChanged(nameof(DefaultMonRate));
            }
        }

        #endregion

        #region 通用默认值配置属性

        /// <summary>
        /// 默认交易类型
        /// </summary>
        public string DefaultAcctType
        {
            get
            {
                var param = GlobalHelper.GetInstance().GlobalSystemParam;
                if (!param.ContainsKey(KEY_DEF_ACCTTYPE))
                {
                    // String settings are returned as stored with no parsing, so these getters
                    // cannot throw a parse exception. An absent key yields an empty string.
                    return string.Empty; // 默认值
                }
                return param[KEY_DEF_ACCTTYPE];
            }
            set
            {
                // Stored without conversion or trimming; whatever the view supplies becomes the
                // saved value.
                GlobalHelper.GetInstance().GlobalSystemParam[KEY_DEF_ACCTTYPE] = value;
                OnPropertyChanged(nameof(DefaultAcctType));
            }
        }

        /// <summary>
        /// 默认账户
        /// </summary>
        public string DefaultAcct
        {
            get
            {
                var param = GlobalHelper.GetInstance().GlobalSystemParam;
                if (!param.ContainsKey(KEY_DEF_ACCT))
                {
                    return string.Empty; // 默认值
                }
                return param[KEY_DEF_ACCT];
            }
            set
            {
                GlobalHelper.GetInstance().GlobalSystemParam[KEY_DEF_ACCT] = value;
                OnPropertyChanged(nameof(DefaultAcct));
            }
        }

        /// <summary>
        /// 默认金额
        /// </summary>
        public double DefaultAmount
        {
            get
            {
                var param = GlobalHelper.GetInstance().GlobalSystemParam;
                if (!param.ContainsKey(KEY_DEF_AMOUNT))
                {
                    // Held as a double, so a fractional amount survives the round trip through the
                    // store.
                    return 100000; // 默认值
                }
                return double.Parse(param[KEY_DEF_AMOUNT]);
            }
            set
            {
                GlobalHelper.GetInstance().GlobalSystemParam[KEY_DEF_AMOUNT] = value.ToString();
                OnPropertyChanged(nameof(DefaultAmount));
            }
        }

        /// <summary>
        /// 默认委托数量
        /// </summary>
        public int DefaultOrderAccQty
        {
            get
            {
                var param = GlobalHelper.GetInstance().GlobalSystemParam;
                if (!param.ContainsKey(KEY_DEF_ORDER_ACC_QTY))
                {
                    // Same 100000 default as DefaultAmount, but typed int. int.Parse throws
                    // FormatException on stored text with a decimal part, and OverflowException on
                    // a number outside the int range.
                    return 100000; // 默认值
                }
                return int.Parse(param[KEY_DEF_ORDER_ACC_QTY]);
            }
            set
            {
                GlobalHelper.GetInstance().GlobalSystemParam[KEY_DEF_ORDER_ACC_QTY] = value.ToString();
                OnPropertyChanged(nameof(DefaultOrderAccQty));
            }
        }

        /// <summary>
        /// 默认有效分钟数
        /// </summary>
        public double DefaultValidMinutes
        {
            get
            {
                var param = GlobalHelper.GetInstance().GlobalSystemParam;
                if (!param.ContainsKey(KEY_DEF_VALID_MINS))
                {
                    // Minutes are a double, so fractional values such as 1.5 are accepted and
                    // stored as "1.5" under a dot-decimal culture.
                    return 3.0; // 默认值
                }
                return double.Parse(param[KEY_DEF_VALID_MINS]);
            }
            set
            {
                GlobalHelper.GetInstance().GlobalSystemParam[KEY_DEF_VALID_MINS] = value.ToString();
                OnPropertyChanged(nameof(DefaultValidMinutes));
            }
        }

        /// <summary>
        /// 默认报联系数
        /// </summary>
        public double DefaultNotifyRatio
        {
            get
            {
                var param = GlobalHelper.GetInstance().GlobalSystemParam;
                if (!param.ContainsKey(KEY_DEF_NOTIFY_RATIO))
                {
                    // The notify default, 0.8, lies above the cancel default, 0.6; nothing in this
                    // class keeps that order once either is set.
                    return 0.8; // 默认值
                }
                return double.Parse(param[KEY_DEF_NOTIFY_RATIO]);
            }
            set
            {
                GlobalHelper.GetInstance().GlobalSystemParam[KEY_DEF_NOTIFY_RATIO] = value.ToString();
                OnPropertyChanged(nameof(DefaultNotifyRatio));
            }
        }

        /// <summary>
        /// 默认取消联系数
        /// </summary>
        public double DefaultCancelRatio
        {
            get
            {
                var param = GlobalHelper.GetInstance().GlobalSystemParam;
                if (!param.ContainsKey(KEY_DEF_CANCEL_RATIO))
                {
                    return 0.6; // 默认值
                }
                return double.Parse(param[KEY_DEF_CANCEL_RATIO]);
            }
            set
            {
                GlobalHelper.GetInstance().GlobalSystemParam[KEY_DEF_CANCEL_RATIO] = value.ToString();
                OnPropertyChanged(nameof(DefaultCancelRatio));
            }
        }

        /// <summary>
        /// 特征数量
        /// </summary>
        public int FeatureNumber
        {
            get
            {
                var param = GlobalHelper.GetInstance().GlobalSystemParam;
                if (!param.ContainsKey(KEY_DEF_FEATURE_NUM))
                {
                    // Parsed with int.Parse like DefaultOrderAccQty, so the same exceptions apply
                    // to bad stored text.
                    return 100; // 默认值
                }
                return int.Parse(param[KEY_DEF_FEATURE_NUM]);
            }
            set
            {
                GlobalHelper.GetInstance().GlobalSystemParam[KEY_DEF_FEATURE_NUM] = value.ToString();
                OnPropertyChanged(nameof(FeatureNumber));
            }
        }

        #endregion

        #region Tab标题属性

        /// <summary>
        /// Tab titles are plain fields rather than store entries. They are not saved with the
        /// settings, and each new instance starts with them empty.
        /// </summary>
        private string _tab1Title = string.Empty;
        private string _tab2Title = string.Empty;
        private string _tab3Title = string.Empty;

        /// <summary>
        /// 标签1标题
        /// </summary>
        public string Tab1Title
        {
            get { return _tab1Title; }
            set
            {
                // Unlike the store-backed setters, this raises PropertyChanged only on an actual
                // change. String != compares contents, so assigning an equal string does not
                // notify.
                if (_tab1Title != value)
                {
                    _tab1Title = value;
                    OnPropertyChanged(nameof(Tab1Title));
                }
            }
        }

        /// <summary>
        /// 标签2标题
        /// </summary>
        public string Tab2Title
        {
            get { return _tab2Title; }
            set
            {
                if (_tab2Title != value)
                {
                    _tab2Title = value;
                    OnPropertyChanged(nameof(Tab2Title));
                }
            }
        }

        /// <summary>
        /// 标签3标题
        /// </summary>
        public string Tab3Title
        {
            get { return _tab3Title; }
            set
            {
                if (_tab3Title != value)
                {
                    _tab3Title = value;
                    OnPropertyChanged(nameof(Tab3Title));
                }
            }
        }

        #endregion
    }
}
