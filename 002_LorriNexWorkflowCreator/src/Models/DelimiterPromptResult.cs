/*
 * Carries the user's choice from a delimiter prompt: whether it was accepted and which single
 * character to split on.
 */
namespace LorriNex.WorkflowCreator.Models;

public class DelimiterPromptResult
{
    public bool Accept { get; set; }
    public char Delimiter { get; set; }
}
