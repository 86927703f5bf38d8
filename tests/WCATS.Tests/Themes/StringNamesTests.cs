using System.Globalization;

namespace WCATS.Tests.Themes;

// The terminal reads the theme library's strings under other names (Res, Ui, Sr.Resource,
// Common.Lang.ResourcesHelper, LanguageMgr, UiKey, ResourceStr...): each gives the text of the key
// in the current language, as ResourcesHelper.GetResource does.
[Collection("ThemesLanguage")]
public class StringNamesTests : IDisposable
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
    public void EveryNameOfTheStringsGivesTheTextOfTheKeyInTheCurrentLanguage()
    {
        var lh = LocalizationHelper.Singleton;
        foreach (var lang in new[] { LocalizationHelper.Chs, LocalizationHelper.En })
        {
            lh.Lang = lang;
            var text = "Res_SingleAmount10000Yuan".GetResource();
            Assert.Equal(text, WCATSWPF.Res.Res_SingleAmount10000Yuan);
            Assert.Equal(text, WCATSWPF.Ui.Res_SingleAmount10000Yuan);
            Assert.Equal(text, WCATSWPF.Sr.Resource.Res_SingleAmount10000Yuan);
            Assert.Equal(text, WCATSWPF.Res.GetResource("Res_SingleAmount10000Yuan"));
            Assert.Equal(text, WCATSWPF.LanguageMgr.GetWords("Res_SingleAmount10000Yuan"));
            Assert.Equal(text, WCATSWPF.Common.Lang.ResourcesHelper.GetResource("Res_SingleAmount10000Yuan", null));
            Assert.Equal($"[{text}]", "[{0}]".ResourceStr("Res_SingleAmount10000Yuan"));
            // a key only the global UiStrings held, read through Ui_zh_Hans's names
            Assert.Equal("Res_Account".GetResource(), WCATSWPF.Res.Res_Account);
            // key constants are the keys themselves
            Assert.Equal("Res_FuturesRollover", UiKey.Res_FuturesRollover);
            Assert.Equal("Res_FuturesRollover".GetResource(), WCATSWPF.Res.Lang.Res_FuturesRollover.GetResource());
        }
        Assert.Equal("单笔金额（万）", "Res_SingleAmount10000Yuan".GetResource(LocalizationHelper.Chs));
        // the sentence-start and -end kinds space English text on the side the next words go
        Assert.Equal("Forward ", "Res_Forward".GetResource(WordsType.句首));
        Assert.Equal(" Forward", "Res_Forward".GetResource(WordsType.句尾));
    }
}
