/*
 * Finds a view for any ViewModelBase by replacing every "ViewModel" in its full type name. For
 * example, ViewModels.MainViewModel becomes Views.MainView. When no such type exists, a "Not
 * Found" text block is shown instead.
 */
using Avalonia.Controls;
using Avalonia.Controls.Templates;

namespace LorriNex.WorkflowCreator;

public class ViewLocator : IDataTemplate
{
    public Control? Build(object? data)
    {
        var viewName = data!.GetType().FullName!.Replace("ViewModel", "View");
        var type = System.Type.GetType(viewName);

        if (type != null)
        {
            return (Control) System.Activator.CreateInstance(type)!;
        }

        return new TextBlock {Text = "Not Found: " + viewName};
    }

    public bool Match(object? data)
    {
        return data is LorriNex.WorkflowCreator.ViewModels.ViewModelBase;
    }
}
