using System.Runtime.CompilerServices;
using LorriNex.Core.Functions;
using LorriNex.Core.Models.Configs;
using Splat;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace LorriNex.Tests;

/// <summary>
/// Points HOME at a temporary folder before any test, so the config, logs and database land there,
/// and registers the config the way the program does.
/// </summary>
public static class TestEnvironment
{
    public static string Home { get; private set; } = "";

    [ModuleInitializer]
    internal static void Init()
    {
        Home = Directory.CreateTempSubdirectory("lorrinex-tests-").FullName;
        Directory.CreateDirectory(Home + "/Desktop");
        Environment.SetEnvironmentVariable("HOME", Home);
        Bootstrapper.Init(resolver => resolver.Register(() => ConfigManager.GetConfigData(new LorriNexConfig())));
    }

    /// <summary>
    /// Removes the stored config, so the next read starts from the default.
    /// </summary>
    public static void ResetConfig()
    {
        if (!Directory.Exists(Home + "/.SFConfig"))
            return;
        foreach (var file in Directory.GetFiles(Home + "/.SFConfig", ".*"))
            File.Delete(file);
    }
}
