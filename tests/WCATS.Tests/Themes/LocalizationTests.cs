using System.ComponentModel;
using System.Globalization;

namespace WCATS.Tests.Themes;

// The language is process-wide (LocalizationHelper.Singleton and the default thread cultures):
// the tests that switch it run one after the other and put the cultures back.
[CollectionDefinition("ThemesLanguage", DisableParallelization = true)]
public class ThemesLanguageCollection { }

[Collection("ThemesLanguage")]
public class LocalizationTests : IDisposable
{
    private readonly CultureInfo _culture = CultureInfo.CurrentCulture;
    private readonly CultureInfo _uiCulture = CultureInfo.CurrentUICulture;
    private readonly CultureInfo _defaultCulture = CultureInfo.DefaultThreadCurrentCulture;
    private readonly CultureInfo _defaultUiCulture = CultureInfo.DefaultThreadCurrentUICulture;

    public void Dispose()
    {
        CultureInfo.CurrentCulture = _culture;
        CultureInfo.CurrentUICulture = _uiCulture;
        CultureInfo.DefaultThreadCurrentCulture = _defaultCulture;
        CultureInfo.DefaultThreadCurrentUICulture = _defaultUiCulture;
    }

    [Fact]
    public void KeysOfEveryStringClassResolveToTheirTextInBothLanguages()
    {
        var lh = LocalizationHelper.Singleton;
        lh.Lang = LocalizationHelper.En;

        lh.Lang = LocalizationHelper.Chs;
        // System.UiStrings (the class LocalizationHelper searches)
        Assert.Equal("正向委托", "Res_Forward".GetResource());
        Assert.Equal("正向委托", System.UiStrings.Res_Forward);
        // the global UiStrings and System.Ui_zh_Hans, read through the same resources in the
        // thread's language
        Assert.Equal("TLD交易", "Res_TLDTrade".GetResource());
        Assert.Equal("TLD交易", global::UiStrings.Res_TLDTrade);
        Assert.Equal("单笔金额（万）", ResourcesHelper.GetResource("Res_SingleAmount10000Yuan"));
        Assert.Equal("单笔金额（万）", Ui_zh_Hans.Res_SingleAmount10000Yuan);

        lh.NextLang();
        Assert.Same(LocalizationHelper.En, lh.Lang);
        Assert.Equal("Forward", "Res_Forward".GetResource());
        Assert.Equal("Forward", System.UiStrings.Res_Forward);
        // an explicit culture wins over the current language
        Assert.Equal("正向委托", "Res_Forward".GetResource(LocalizationHelper.Chs));
        // a key no class holds comes back as itself
        Assert.Equal("Res_NoSuchKey", "Res_NoSuchKey".GetResource());
        Assert.Null(((object)null).GetResource());
        Assert.Equal(5, ((object)5).GetResource());
    }

    [Fact]
    public void SwitchingTheLanguageRefreshesTheBoundTextsAndTheThreadCulture()
    {
        var lh = LocalizationHelper.Singleton;
        lh.Lang = LocalizationHelper.En;
        var proxy = lh.UiResModel.ProxyVm;
        var raised = new List<string>();
        PropertyChangedEventHandler handler = (s, e) => raised.Add(e.PropertyName);
        proxy.PropertyChanged += handler;
        try
        {
            lh.Initialize("zh-Hans-CN");
            Assert.Same(LocalizationHelper.Chs, lh.Lang);
            Assert.Equal(1, lh.LangIndex);
            Assert.Equal(new[] { string.Empty }, raised);
            Assert.Equal("zh-Hans", CultureInfo.CurrentUICulture.Name);
            // the proxy view model gives each key for the converter to look up
            Assert.Equal("Res_Forward", proxy.GetType().GetProperty("Res_Forward").GetValue(proxy));

            // setting the same language again does nothing
            lh.Lang = LocalizationHelper.Chs;
            Assert.Single(raised);

            lh.Initialize("zh-Hant");
            Assert.Same(LocalizationHelper.Chs, lh.Lang);
            lh.Initialize("fr-FR");
            Assert.Same(LocalizationHelper.En, lh.Lang);
            lh.Lang = LocalizationHelper.Chs;
            lh.Initialize("no such culture");
            Assert.Same(LocalizationHelper.En, lh.Lang);
            Assert.Equal("en-US", CultureInfo.CurrentCulture.Name);
        }
        finally
        {
            proxy.PropertyChanged -= handler;
        }
    }

    [Fact]
    public void WordsTypeAddsTheSuffixOfTheLanguageAndShapesEnglishText()
    {
        var lh = LocalizationHelper.Singleton;
        lh.Lang = LocalizationHelper.En;
        Assert.Equal("Forward: ", "Res_Forward".GetResource(WordsType.Colon | WordsType.Space));
        Assert.Equal("Forward: ", "Res_Forward".GetResource((WordsType)514));
        Assert.Equal("Forward?", "Res_Forward".GetResource(WordsType.QuestionMark));
        Assert.Equal(" forward ", "Res_Forward".GetResource(WordsType.SpaceBefore | WordsType.SpaceAfter | WordsType.LowerCase));
        Assert.Equal("FORWARD", "Res_Forward".GetResource(WordsType.Upper));
        Assert.Equal("Forward Contract", "forward contract".GetWords(WordsType.Capitalize));
        Assert.Equal("forward contract", "Forward contract".GetWords(WordsType.LowerFirst));
        // acronyms keep their case
        Assert.Equal("USB", "USB".GetWords(WordsType.Lower));
        Assert.Equal("USB port", "USB port".GetWords(WordsType.LowerFirst));
        Assert.Equal("x", "X".GetWords(WordsType.Lower));
        // kinds of text change nothing
        Assert.Equal("Forward", "Res_Forward".GetResource(WordsType.Phrase));
        // an empty text gets the suffix alone, or null once it has formatting flags
        Assert.Equal(":", "".GetWords(WordsType.Colon));
        Assert.Null("".GetWords(WordsType.Colon | WordsType.Space));
        Assert.Equal("a 1", ResourcesHelper.Concat("a", 1));

        lh.Lang = LocalizationHelper.Chs;
        // Chinese text takes the full-width suffix and no spaces
        Assert.Equal("正向委托：", "Res_Forward".GetResource(WordsType.Colon | WordsType.Space));
        Assert.Equal("正向委托？", "Res_Forward".GetResource(WordsType.SuffixSpace | WordsType.QuestionMark));
        Assert.Equal("a1", ResourcesHelper.Concat("a", 1));
    }
}
