/*
 * Builds the tab's layout at construction by loading its Avalonia XAML markup into this control.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;

namespace LorriNex.WorkflowCreator.Views.Tabs
{
    public partial class OverviewTab : UserControl
    {
        public OverviewTab()
        {
            InitializeComponent();
        }

        /// <summary>
        /// AvaloniaXamlLoader finds this control's compiled XAML and populates it in place.
        /// </summary>
        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }
    }
}
