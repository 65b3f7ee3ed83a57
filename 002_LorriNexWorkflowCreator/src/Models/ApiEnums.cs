/*
 * Enum values give the integer codes that CsvContainer stores in its int properties: Priority,
 * AutoRemind, Action, AllowProxy and AutoSign. Each enum numbers its members explicitly from zero,
 * so the casts to int used there give fixed values. TextFieldTypes maps short text labels onto
 * FieldType members.
 */
namespace LorriNex.WorkflowCreator.Models;

public class ApiEnums
{
    public enum TemplateFolderType
    {
        All = 0,
        Personal = 1,
        Team = 2,
        Department = 3,
        Business = 4
    }

    public enum DocExtension
    {
        Pdf = 0,
        Xls = 1,
        Txt = 2,
        Xlsx = 3,
        Docx = 4,
        Doc = 5,
        Xml = 6,
        Png = 7,
        Jpg = 8,
        Gif = 9
    }

    public enum FieldType
    {
        Signature = 0,
        NameText = 1,
        DateText = 2,
        EmailAddressText = 3,
        ContactNumberText = 4,
        PlainText = 5,
        PlainTextOptional = 6,
        FaceToFace = 7,
        Initial = 8,
        CheckBox = 9,
        F2FInitial = 10,
        AddressText = 11,
        CompanyNameText = 12
    }

    /// <summary>
    /// Written with =&gt; rather than an initializer, so every read builds a fresh dictionary, and
    /// changes made by a caller are not seen by the next read. Lookups are case-sensitive: "Email"
    /// gives EmailAddressText, while "email" is not found.
    /// </summary>
    public static Dictionary<string, FieldType> TextFieldTypes => new()
    {
        { "Text", FieldType.PlainText },
        { "Name", FieldType.NameText },
        { "Date", FieldType.DateText },
        { "Email", FieldType.EmailAddressText },
        { "Phone", FieldType.ContactNumberText }
    };

    public enum ActionRequired
    {
        Sign = 0,
        View = 1,
        Approve = 2
    }

    public enum Priority
    {
        Low = 0,
        Normal = 1,
        High = 2
    }
    public enum AutoRemind
    {
        No = 0,
        Yes = 1
    }

    public enum AutoSignWherePossible
    {
        No = 0,
        Yes = 1
    }

    public enum ProxyAllowed
    {
        No = 0,
        Yes = 1
    }
}
