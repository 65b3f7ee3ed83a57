/*
 * Describes loading state: the message, whether progress is indeterminate, and the lower and upper
 * progress values.
 */
using LorriNex.Translations;

namespace LorriNex.WorkflowCreator.ViewModels;

public class LoadingMessageInfo
{
    /// <summary>
    /// Defaults to the translated "Msg_Busy" text, with "Please Wait..." as the fallback.
    /// </summary>
    public string LoadingMessage { get; set; } =
        LanguageUtils.Translated("Msg_Busy", "Please Wait...");

    public bool Indeterminate { get; set; } = true;

    public bool IsLoading { get; set; }

    public int ProgressLower { get; set; }

    public int ProgressUpper { get; set; }
}
