/*
 * Wraps the Splat service locator as the process-wide registry from which code such as ApiHelper
 * and AppListUtils resolves LorriNexConfig. Registrations must happen before the first Resolve of
 * a type.
 */
using System;
using Splat;

namespace LorriNex.Core.Functions;

public static class Bootstrapper
{
    /// <summary>
    ///     Initializes the bootstrapper.
    /// </summary>
    /// <param name="action">The action to run on the mutable dependency resolver.</param>
    public static void Init(Action<IMutableDependencyResolver> action)
    {
        action(Locator.CurrentMutable);
    }

    /// <summary>
    ///     Resolves the specified type from the current locator.
    /// </summary>
    /// <typeparam name="T">The type to resolve.</typeparam>
    /// <returns>The resolved instance of type T.</returns>
    public static T Resolve<T>()
    {
        return Locator.Current.GetService<T>();
    }

    public static void Register<T>(T instance)
    {
        // Registers a factory that always returns the same captured instance, so every resolve
        // yields that one object, much like RegisterConstant below.
        Locator.CurrentMutable.Register(() => instance);
    }

    public static void RegisterConstant<T>(T instance)
    {
        Locator.CurrentMutable.RegisterConstant(instance);
    }
}
