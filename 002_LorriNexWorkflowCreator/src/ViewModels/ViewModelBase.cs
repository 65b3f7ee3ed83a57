/*
 * Common base for view models, giving them ReactiveUI's ReactiveObject change notification.
 */
using ReactiveUI;

namespace LorriNex.WorkflowCreator.ViewModels;

public class ViewModelBase : ReactiveObject
{
}
