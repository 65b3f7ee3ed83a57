/*
 * Shows a translated beta warning once per assembly name and keeps the user's answer in a marker
 * file under CommonVars.DataDir/beta. ShowBetaDisclaimerIfNeeded reads that marker, calls
 * ShowBetaDisclaimer only when the marker lacks the assembly name followed by ": Ok", and then
 * writes the new answer back.
 */
using LorriNex.Core.Models;
using LorriNex.Core.UI.Models;
using LorriNex.Translations;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;

namespace LorriNex.Core.UI.Functions;

public class UiFunctions
{
    public static async void ShowBetaDisclaimerIfNeeded(Assembly assembly)
    {
        // A null assembly or an assembly with no name returns before any folder or file is
        // touched.
        if(assembly == null || assembly.GetName().Name == null)
        {
            return;
        }

        var name = assembly.GetName().Name;

        var betaDir = CommonVars.DataDir + "/beta";
        Directory.CreateDirectory(betaDir);
        // For an assembly named Tool the marker path is DataDir/beta/Tool.accept. CreateDirectory
        // above does nothing when the folder already exists.
        var path = betaDir + "/" + name + ".accept";

        if (File.Exists(path) && (await File.ReadAllTextAsync(path)).Contains(name + ": Ok"))
        {
            return;
        }

        var result = await ShowBetaDisclaimer();
        // CreateText replaces any earlier marker, so each answer overwrites the last. The dialog
        // comes back on later calls until the stored text holds the name followed by ": Ok".
        await using StreamWriter stream = File.CreateText(path);
        await stream.WriteAsync(name + ": " + result);
    }

    public static async Task<MessageBoxResult> ShowBetaDisclaimer()
    {
        string msg =
            "Please note that this software is in beta, and is provided on an \"as is\" basis. Some features may be missing, broken, or otherwise not work as intended.\n\nLorriNex is not responsible for any losses, direct or indirect, suffered as a result of using this software.\n\nShould you encounter any bugs, glitches, lack of functionality or other problems when using this software, please report this to support@vendor.example. Your help in this regard is greatly appreciated.";
        return await MessageBox.Show(null, LanguageUtils.Translated("Msg_BetaWarning", msg),
            LanguageUtils.Translated("Msg_GenericWarning", "Warning"), MessageBoxButtons.Ok, 1.4f, 1.4f);
    }
}
