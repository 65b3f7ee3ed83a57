/*
 * Gathers the signed-in user's remaining document count, license values, templates and contacts.
 * The two Clean methods remove duplicates from the lists in place.
 */
using LorriNex.Core.APIModels;
using LorriNex.Core.Functions;

namespace LorriNex.WorkflowCreator.Models;

#nullable disable
public class LoggedInUserInfo
{
    public LoggedInUserInfo()
    {
        DocsRemaining = 0;
        Contacts = new List<ContactInfo>();
        Templates = new List<PrepperTemplateInformation>();
    }

    public int? DocsRemaining { get; set; }
    public List<PrepperTemplateInformation> Templates { get; }
    public List<ContactInfo> Contacts { get; }

    public GetLicenseValidateValuesResponse LicenseInfo { get; set; }

    /// <summary>
    /// The list property has only a getter, so duplicates are removed by clearing and refilling the
    /// same instance. Any code already holding a reference to the list sees the result. Two
    /// templates count as duplicates when they share PrepperTemplateIDField.
    /// </summary>
    public void CleanTemplates()
    {
        var temp = Templates
            .DistinctByFunc(info => info.PrepperTemplateIDField)
            .ToList();

        Templates.Clear();
        Templates.AddRange(temp);
    }

    /// <summary>
    /// Contacts with the same UserEmailField count as duplicates. The comparison depends on
    /// DistinctByFunc, so emails that differ only in case may both remain.
    /// </summary>
    public void CleanContacts()
    {
        var temp = Contacts
            .DistinctByFunc(info => info.UserEmailField)
            .ToList();

        Contacts.Clear();
        Contacts.AddRange(temp);
    }
}
#nullable enable
