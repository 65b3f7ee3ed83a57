using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using LorriNex.Core.Repository;
using LorriNex.WorkflowCreator.ViewModels.Tabs;
using LorriNex.WorkflowCreator.Views.Windows;

namespace LorriNex.WorkflowCreator.Views.Tabs
{
    public partial class OverviewTab : UserControl
    {
        public OverviewTab()
        {
            // Loads the XAML, whose template supplies the white rounded border around the content.
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }
    }
}
