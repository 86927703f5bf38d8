using System;
using System.Globalization;

namespace WCATSWPF
{
    // The names under which the terminal's files read the theme library's localized strings. Each
    // text class is System.Ui_zh_Hans under another name: its Res_X properties give the text of key
    // Res_X in the current language. The key classes are System.UiKey. A type of the namespace wins
    // over a file's alias of the same name: in the files that say "using Res = System.ResourcesHelper"
    // or "using Ui = System.Ui_zh_Hans", Res and Ui are these classes, which give the same.

    /// <summary>Res.Res_Remind (the text), Res.GetResource("Res_Remind"), nameof(Res.Reses.Res_X), Res.Lang.Res_X (the key).</summary>
    public class Res : Ui_zh_Hans
    {
        public static string GetResource(string resourceName) => ResourcesHelper.GetResource(resourceName);
        public static string GetResource(string resourceName, WordsType type) => ResourcesHelper.GetResource(resourceName, type);
        public static object GetResource(object resourceName) => ResourcesHelper.GetResource(resourceName);

        public class Reses : Ui_zh_Hans { }

        public class Lang : UiKey { }
    }

    /// <summary>Ui.Res_X.</summary>
    public class Ui : Ui_zh_Hans { }

    /// <summary>Resources.Res_X, Resources.Strings.Res_X.</summary>
    public class Resources : Ui_zh_Hans
    {
        public class Strings : Ui_zh_Hans { }
    }

    /// <summary>Sr.Resource.Res_X.</summary>
    public static class Sr
    {
        public class Resource : Ui_zh_Hans { }
    }

    /// <summary>LanguageMgr.GetWords("Res_X"): the text of the key.</summary>
    public static class LanguageMgr
    {
        public static string GetWords(string resourceName) => ResourcesHelper.GetResource(resourceName);
    }
}

namespace WCATSWPF.Common.Lang
{
    /// <summary>Common.Lang.ResourcesHelper.GetResource(key, culture): the theme library's.</summary>
    public static class ResourcesHelper
    {
        public static string GetResource(string resourceName, CultureInfo c) => System.ResourcesHelper.GetResource(resourceName, c);
    }
}
