namespace LorriNex.Translations;

/// <summary>
/// Base of the view models whose texts come from LanguageUtils.
/// </summary>
public abstract class BaseTranslatedViewModel
{
}
