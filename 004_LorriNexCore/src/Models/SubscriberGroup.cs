namespace LorriNex.Core.Models;

/// <summary>
/// Holds a subscriber group's id, name and two extra string fields.
/// </summary>
public class SubscriberGroup
{
    public string? SubscriberGroupID { get; set; }
    public string? SubscriberGroupName { get; set; }
    public string? SubscriberGroupSomething { get; set; }
    public string? SubscriberGroupExtraOU { get; set; }

}
