/*
 * Lets XAML name a translation key with a fallback text, and passes both to
 * LanguageUtils.Translated when the XAML loader asks the extension for its value.
 */
using Avalonia.Markup.Xaml;

namespace LorriNex.Translations;

/// <summary>
/// XAML markup extension: {extensions:Translate Key, 'Fallback'}.
/// </summary>
public class TranslateExtension : MarkupExtension
{
    public TranslateExtension(string key, string fallback)
    {
        Key = key;
        Fallback = fallback;
    }

    public string Key { get; }

    public string Fallback { get; }

    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        return LanguageUtils.Translated(Key, Fallback);
    }
}
