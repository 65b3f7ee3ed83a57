namespace LorriNex.Core.Signing.Models;

/// <summary>
/// A text-field tag: its place, the field's width and the field type sent to the server.
/// </summary>
public class DocumentTagTextFieldInformation : DocumentTagFieldInformation
{
    public int TextFieldLength { get; set; }
    public string TextFieldType { get; set; }
}
