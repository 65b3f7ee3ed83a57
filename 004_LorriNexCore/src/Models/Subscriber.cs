namespace LorriNex.Core.Models;

/// <summary>
/// Holds a subscriber's id, name, email, phone number and the groups the subscriber belongs to.
/// </summary>
public class Subscriber
{
    public string? SubscriberId { get; set; }
    public string? SubscriberFirstName { get; set; }
    public string? SubscriberLastName { get; set; }
    public string? SubscriberEmail { get; set; }
    public string? SubscriberPhoneNumber { get; set; }
    public List<SubscriberGroup>? SubscriberGroups { get; set; }

}
