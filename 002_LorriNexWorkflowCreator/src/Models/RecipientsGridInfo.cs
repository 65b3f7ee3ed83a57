/*
 * Holds a recipient's first name, action and email as display strings.
 */
namespace LorriNex.WorkflowCreator.Models;

#nullable disable
public class RecipientsGridInfo
{
    public string FirstName { get; set; }
    public string Action { get; set; }
    public string Email { get; set; }
}
#nullable enable
