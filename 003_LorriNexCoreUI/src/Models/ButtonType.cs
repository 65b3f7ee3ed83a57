using Avalonia.Controls;

namespace LorriNex.Core.UI.Models
{
    /// <summary>
    /// Enum to represent the button types.
    /// </summary>
    public enum ButtonType
    {
        /// <summary>
        /// Accept is the zero value and default.
        /// </summary>
        Accept,
        Cancel,
        /// <summary>
        /// Acts without closing the dialog.
        /// </summary>
        NoDismiss
    }
}
