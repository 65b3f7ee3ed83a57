namespace LorriNex.Core.UI.Models
{
    /// <summary>
    /// Enum to determine which buttons to show in the message box.
    /// </summary>
    public enum MessageBoxButtons
    {
        /// <summary>
        /// Ok is the default button set.
        /// </summary>
        Ok,
        OkCancel,
        Cancel,
        YesNo,
        YesNoCancel,
        YesCancel
    }

    /// <summary>
    /// Enum to represent the result of the message box.
    /// </summary>
    public enum MessageBoxResult
    {
        /// <summary>
        /// Ok is the zero value, so a default MessageBoxResult reads as Ok.
        /// </summary>
        Ok,
        Cancel,
        Yes,
        No
    }
}
