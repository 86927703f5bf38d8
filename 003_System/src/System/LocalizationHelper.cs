/*
 * Holds one shared localization state: a lazily created single instance that owns the list of
 * supported cultures and the current culture, and links two resource classes to it. The
 * constructor wraps each resource class in a ResModel, builds a ViewModelBase proxy for each from
 * one shared module builder, and seeds the list with English and then simplified Chinese. Setting
 * Lang pushes the culture into ResourcesHelper and each resource class, then raises change
 * notifications for Lang, LangIndex and every proxy property. NextLang cycles through the list,
 * and _Lang stays null until a language is first assigned.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection.Emit;
using System.Resources;
using System.Runtime.CompilerServices;
using DordeRo;
using XamlNamespace;
using WCATSWPF.Common;

namespace System
{
    public partial class UiKey
    {
        #pragma warning disable format

        #pragma warning restore format
    }

    /// <summary>
    /// Each constant's value is its own identifier, so resource keys can be passed around as
    /// strings without repeating literals.
    /// </summary>
    public class UiExtendedKey
    {
        #pragma warning disable format

        public const string Colon = nameof(Colon);
        public const string EQDAccount = nameof(EQDAccount);
        public const string ExclamatoryMark = nameof(ExclamatoryMark);
        public const string FullStop = nameof(FullStop);
        public const string QuestionMark = nameof(QuestionMark);
        public const string Comma = nameof(Comma);
        public const string Ellipsis = nameof(Ellipsis);
        public const string Don = nameof(Don);
        public const string yyyyMMdd = nameof(yyyyMMdd);
        #pragma warning restore format
    }

    public partial class LocalizationHelper : INotifyPropertyChanged
    {
        #pragma warning disable format

        #region 屏蔽资产命名警告

        #pragma warning disable IDE1006 // 屏蔽编码方式不规范警告

        #endregion


        /// <summary>
        /// Matches the two cultures the constructor puts into _Langs.
        /// </summary>
        public const int LangCount = 2;
        public const string zhHans = "zh-Hans";
        public const string enUs = "en-Us";
        /// <summary>
        /// CultureInfo has no == overload, so the comparisons in Lang, IsEn and IsChs compare
        /// references; Lang needs to be set to these exact instances for those checks to match.
        /// </summary>
        public static readonly CultureInfo Chs = CultureInfo.GetCultureInfo(zhHans); //zh简体中文
        public static readonly CultureInfo En = CultureInfo.GetCultureInfo(enUs);//en英语
        /// <summary>
        /// 单一实例
        /// </summary>
        private static LocalizationHelper _singleton = null;
        private static readonly Object CreationLock = new Object();
        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once the instance exists, and
        /// the inner test stops two threads that both saw null from each creating an instance.
        /// </summary>
        public static LocalizationHelper Singleton
        {
            get
            {
                if(_singleton is null)
                {
                    lock(CreationLock)
                    {
                        if(_singleton is null)
                        {
                            _singleton = new LocalizationHelper();
                        }
                    }
                }
                return _singleton;
            }
        }

        /// <summary>
        /// A new value is generated once per process when the class is first initialized.
        /// </summary>
        public readonly static Guid Token = Guid.NewGuid();

        public void Initialize()
        {
        }

        public ResModel[] Res { get; private set; }

        #region ctor

        /// <summary>
        /// One module builder is shared by both Init calls. Res must be filled before Lang is ever
        /// set, because the Lang setter iterates Res and dereferences each ProxyVm.
        /// </summary>
        private LocalizationHelper()
        {
            var builder = TypeHelper.CreateBuilder();
            UiResModel = new ResModel(typeof(UiStrings)) 
            { 
                GetResourceManagerFunc = UiStrings.ResourceManager, 
                SetCultureAction = new Action<CultureInfo>(p => { UiStrings.Culture = p; }) 
            };
            UiExtendedResModel = new ResModel(typeof(UiExtended)) 
            { 
                GetResourceManagerFunc = UiExtended.ResourceManager, 
                SetCultureAction = new Action<CultureInfo>(p => { UiExtended.Culture = p; }) 
            };
            Res = [UiResModel, UiExtendedResModel];
            foreach(var item in Res)
            {
                item.Init(builder);
            }
            _Langs = [En, Chs];
        }
        #endregion

        #region 方法
        /// <summary>
        /// Example: with Langs = [En, Chs] and Lang = Chs at index 1, (1 + 1) % 2 = 0, so Lang
        /// becomes En; the modulo wraps the last entry back to the first.
        /// </summary>
        public void NextLang()
        {
            var i = (Langs.IndexOfEx(Lang) + 1) % Langs.Length;
            Lang = Langs[i];
        }
        #endregion


        #region // INotifyPropertyChanged

        /// <summary>
        /// The field: target puts the attribute on the compiler-generated backing field of the
        /// event.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the delegate to a local keeps the null check and the invocation on the same
            // value, even if a handler is removed on another thread in between.
            PropertyChangedEventHandler eventHandler = PropertyChanged;
            if(eventHandler is not null)
            {
                eventHandler(this, new(propertyName));
            }
        }

        /// <summary>
        /// Raises one event per name, in array order; a null array throws, but a null element is
        /// passed on as a null property name.
        /// </summary>
        protected void OnPropertyChanged(params string[] propertyNames)
        {
            if(propertyNames is null)
            {
                throw new ArgumentNullException(nameof(propertyNames));
            }
            foreach(string item in propertyNames)
            {
                OnPropertyChanged(item);
            }
        }
        #endregion


        // INPC
        protected CultureInfo[] _Langs;
        // INPC
        protected CultureInfo _Lang;

        #region // 语言

        #region 语言列表
        /// <summary>语言列表</summary>
        public CultureInfo[] Langs
        {
            get => _Langs;
            set
            {
                // This is a reference comparison, so reassigning the same array instance raises
                // nothing even if its contents changed.
                if(_Langs != value)
                {
                    _Langs = value;
                    OnPropertyChanged(nameof(Langs));
                }
            }
        }
        #endregion

        #region 当前语言
        public CultureInfo Lang
        {
            get => _Lang;
            set
            {
                // The order matters: the field is stored first, and every resource class gets the
                // new culture before any notification, so handlers that re-read strings already
                // see the new language. LangIndex is notified as well because it is derived from
                // Lang.
                if(_Lang != value)
                {
                    _Lang = value;

                    ResourcesHelper.SetCultureInfo(value);
                    foreach(var item in Res)
                    {
                        item.SetCultureAction(value);
                    }

                    OnPropertyChanged(nameof(Lang));
                    OnPropertyChanged(nameof(LangIndex));

                    foreach(var item in Res)
                    {
                        // Every property of each proxy is re-raised, so anything bound to the
                        // proxies re-reads its text in the new culture.
                        item.ProxyVm.RaiseAllPropertyChanged();
                    }
                }
            }
        }
        #endregion

        #region 属性
        /// <summary>
        /// Recomputed on every read from the current list and language.
        /// </summary>
        public int LangIndex => Langs.IndexOfEx(Lang);

        public bool IsEn => _Lang == En;
        public bool IsChs => _Lang == Chs;
        /// <summary>
        /// Same check as IsChs.
        /// </summary>
        public bool IsZh => _Lang == Chs;

        #endregion

        #endregion

        #region 自定义资源名 Res

        public ResModel UiResModel { get; private set; }
        public ResModel UiExtendedResModel { get; private set; }

        /// <summary>
        /// Ties a resource class to its ResourceManager, a delegate that sets that class's culture,
        /// and a dynamically built proxy view model.
        /// </summary>
        public class ResModel
        {
            private Type type;
            internal void Init(ModuleBuilder builder)
            {
                // The local type shadows the field; this.type is the resource class passed to the
                // builder. ProxyVm stays null until Init runs.
                Type type = TypeHelper.CreatePoco(builder, this.type, typeof(ViewModelBase));
                ProxyVm = (ViewModelBase)Activator.CreateInstance(type);
            }

            public ResModel(Type type)
            {
                this.type = type;
            }

            /// <summary>
            /// Despite its name, this holds a ResourceManager instance, not a function.
            /// </summary>
            public ResourceManager GetResourceManagerFunc { get; internal set; }

            public ViewModelBase ProxyVm { get; internal set; }
            public Action<CultureInfo> SetCultureAction { get; internal set; }
        }
        #endregion

        /// <summary>
        /// Returns a new list each time, so changing it leaves Langs untouched. List.Remove uses
        /// CultureInfo.Equals and drops only the first match; for example, [En, Chs] gives [Chs].
        /// </summary>
        public List<CultureInfo> ExceptDefaultLangs
        {
            get
            {
                var list = Langs.ToList();
                list.Remove(En);
                return list;
            }
        }
    }
}
