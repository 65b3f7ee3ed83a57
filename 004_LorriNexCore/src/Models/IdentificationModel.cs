/*
 * Holds one identification document as a type, a number and an Avalonia bitmap image.
 */
using Avalonia.Media.Imaging;

namespace LorriNex.Core.Models
{
    public class IdentificationModel
    {
        public string? IdentificationType { get; set; }
        public string? IdentificationNumber { get; set; }
        public Bitmap? IdentificationBitmap { get; set; }
    }
}
