/*
 * Searches a control's visual tree for the first descendant of type T, optionally with a matching
 * Name. The result is null when nothing matches or the tree is empty.
 */
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.VisualTree;
using LorriNex.Core.Models;

namespace LorriNex.Core.Functions;
#nullable enable
public static class UiExtensions
{
    /// <summary>
    /// The type filter runs before the name check, so a control with the right name but the wrong
    /// type is skipped and the search continues.
    /// </summary>
    public static T? GetVisualDescendant<T>(this Control control, string name) where T : class
    {
        return control
            .GetVisualDescendants()
            .Where(visual => visual is T)
            .FirstOrDefault(visual => (visual as Control)?.Name == name) as T;
    }
    
    public static T? GetVisualDescendant<T>(this Control control) where T : class
    {
        return control
            .GetVisualDescendants()
            .FirstOrDefault(visual => visual is T) as T;
    }
}
