/*
 * Holds what an information window shows: a logo path, a title, body lines, a bottom line and its
 * buttons. Each property has a default, so a model with nothing set still shows a titled window
 * with one Close button.
 */
using LorriNex.Translations;
using System;
using System.Collections.Generic;

namespace LorriNex.Core.UI.Models
{
    public class InformationWindowDataModel : BaseTranslatedViewModel
    {
        public string LogoImage { get; set; } = "/Assets/SFLogo.png";

        public string TitleText { get; set; } = "LorriNex";

        public string BottomText { get; set; } = "Made with ❤️ by the LorriNex Development Team";
        
        public IEnumerable<string> MainTextData { get; set; } = [];

        public IEnumerable<ButtonInfo> Buttons { get; set; } = new List<ButtonInfo>()
        {
            DefaultCloseButton
        };

        /// <summary>
        /// This is expression-bodied, so every read builds a new ButtonInfo. The default Buttons
        /// list and every caller get separate instances.
        /// </summary>
        public static ButtonInfo DefaultCloseButton => new() { Title = "Close", ButtonType = ButtonType.Cancel };
    }

    public class ButtonInfo
    {
        public string Title { get; set; }
        public ButtonType ButtonType { get; set; }
        public Action? ButtonAction { get; set; }
    }
}
