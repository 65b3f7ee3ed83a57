/*
 * Checks that, under the English UI culture, LanguageUtils.Translated returns a resource value
 * ahead of the given fallback, then the fallback, then the bare key, and that English is among the
 * supported languages.
 */
using System.Globalization;
using LorriNex.Translations;
using Xunit;

namespace LorriNex.Tests.Core;

public class TranslationTests
{
    [Fact]
    public void TranslatedPrefersResourceThenFallbackThenKey()
    {
        CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo("en");
        Assert.Equal("Workflow ID", LanguageUtils.Translated("WorkflowIDHeader", "ignored"));
        Assert.Equal("Help", LanguageUtils.Translated("Btn_Help_Missing", "Help"));
        Assert.Equal("Btn_Help_Missing", LanguageUtils.Translated("Btn_Help_Missing"));
        Assert.Contains(LanguageUtils.GetSupportedToolsetLanguages(), culture => culture.Name == "en");
    }
}
