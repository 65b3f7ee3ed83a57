using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Media;

namespace LorriNex.WorkflowCreator.Views.Tabs
{
    public partial class CreateWorkflowTab : UserControl
    {
        /// <summary>
        /// Code version of the rounded, padded border template, applied by InitializeComponent. The presenter must keep the name
        /// PART_ContentPresenter and be registered in the template's name scope, or ContentControl
        /// will not find it and the content will not show. Padding and content alignment pass
        /// through as template bindings, so values set on the tab reach the presenter. Border sets
        /// no background, unlike the overview tab's white one.
        /// </summary>
        private static readonly FuncControlTemplate<ContentControl> ContentBorderTemplate =
            new FuncControlTemplate<ContentControl>((control, scope) => new Border
            {
                Margin = new Thickness(4),
                CornerRadius = new CornerRadius(4),
                Child = new ContentPresenter
                {
                    Name = "PART_ContentPresenter",
                    Margin = new Thickness(4),
                    Background = Brush.Parse("Transparent"),
                    BorderBrush = Brush.Parse("Transparent"),
                    CornerRadius = new CornerRadius(4),
                    BorderThickness = new Thickness(0),
                    [!ContentPresenter.ContentTemplateProperty] = new TemplateBinding(ContentControl.ContentTemplateProperty),
                    [!ContentPresenter.ContentProperty] = new TemplateBinding(ContentControl.ContentProperty),
                    [!ContentPresenter.PaddingProperty] = new TemplateBinding(TemplatedControl.PaddingProperty),
                    [!ContentPresenter.VerticalContentAlignmentProperty] = new TemplateBinding(ContentControl.VerticalContentAlignmentProperty),
                    [!ContentPresenter.HorizontalContentAlignmentProperty] = new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty)
                }.RegisterInNameScope(scope)
            });

        /// <summary>
        /// Builds the tab in code; it must run before any named child is used.
        /// </summary>
        private void InitializeComponent()
        {
            Template = ContentBorderTemplate;
            PopulateLayout(this);
        }
    }
}
