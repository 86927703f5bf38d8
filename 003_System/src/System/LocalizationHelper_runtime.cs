/*
 * Resolves a requested language name to one of the supported cultures and looks up strings across
 * the resource managers. Initialize(string) sets Lang to the resolved culture, falling back to En
 * when resolution fails. GetString searches each entry of Res in order with the given or current
 * culture.
 */
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace System
{
    public partial class LocalizationHelper : INotifyPropertyChanged
    {

        public void Initialize(string language)
        {
            var lan = GetCompatibleCultureInfo(language);
            Lang = lan ?? En;
        }
        /// <summary>
        /// Example: "en-GB" has the ancestors en-GB and en, so it matches neither en-US nor
        /// zh-Hans; Chs.Parent does not match either, but En.Parent "en" does, giving En. Every
        /// other valid name also ends at En. A null or unknown name makes GetCultureInfo throw, and
        /// the catch returns null instead.
        /// </summary>
        private CultureInfo GetCompatibleCultureInfo(string language)
        {
            try
            {
                var ci = CultureInfo.GetCultureInfo(language);
                var lang = _Langs.FirstOrDefault(p => EqualsParent(p, ci));

                if(lang is null)
                {
                    if(EqualsParent(Chs.Parent, ci))
                    {
                        lang = Chs;
                    }
                    else if(EqualsParent(En.Parent, ci))
                    {
                        lang = En;
                    }
                    else
                    {
                        lang = En;
                    }
                }
                return lang;
            }
            catch(Exception)
            {
            }
            return null;
        }
        /// <summary>
        /// Walks from ci up the Parent chain, ci itself included, and stops at the invariant
        /// culture; it is true when any name on the chain equals parent's name. When ci is the
        /// invariant culture, the loop never runs and the result is false.
        /// </summary>
        private static bool EqualsParent(CultureInfo parent, CultureInfo ci)
        {
            for(var curr = ci; curr.Name != CultureInfo.InvariantCulture.Name; curr = curr.Parent)
            {
                if(curr.Name == parent.Name)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// A null culture means the current Lang. The first non-null string wins, and UiStrings is
        /// searched before UiExtended.
        /// </summary>
        internal string GetString(string resourceName, CultureInfo c = null)
        {
            if(resourceName is null)
            {
                return null;
            }
            foreach(var item in Res)
            {
                string s = item.GetResourceManagerFunc.GetString(resourceName, c ?? Lang);
                if(s is not null)
                {
                    return s;
                }
            }
            return null;
        }
        public void SetCultureInfo()
        {
            ResourcesHelper.SetCultureInfo(this.Lang);
        }
    }
}
