/*
 * Turns one parsed CSV row into a checked set of workflow settings. The constructor reads the
 * columns by fixed index and clamps each coded integer to its enum range, falling back to the
 * enum's zero value. It then checks the input file and the message length and parses the optional
 * key;value replacement column. ValidationPass and ValidationReason report the result: the first
 * failed check sets the reason and stops parsing, so properties after that point keep their
 * defaults.
 */
using LorriNex.Core.Functions;
using LorriNex.Translations;

namespace LorriNex.WorkflowCreator.Models;

#nullable disable
public class CsvContainer
{
    public CsvContainer()
    {
    }

    public CsvContainer(IReadOnlyList<string> csvData)
    {
        // Columns 0 to 17 are required. Column 18, the replacement data, is optional and is read
        // only when present.
        if (csvData.Count < 18)
        {
            ValidationPass = false;
            ValidationReason = "Not all fields present, check input data length";
            return;
        }

        // Set to true before the checks, so a row that passes every check stays valid. A return at
        // any later check leaves it false.
        ValidationPass = true;

        // A blank or non-numeric first column fails validation.
        if (!int.TryParse(csvData[0], out var workflowId))
        {
            ValidationPass = false;
            ValidationReason = "Workflow ID (" + csvData[0] + ") is not a number";
            return;
        }
        WorkflowID = workflowId;

        // If the column does not parse, the value stays 0, which is No. Values outside 0 to 1 are
        // reset to No as well, so "5" gives No and "1" gives Yes.
        int.TryParse(csvData[13], out var autoSign);
        if (autoSign == 0)
            AutoSign = (int)ApiEnums.AutoSignWherePossible.No;
        else
        {
            AutoSign = autoSign;
            if (AutoSign > 1 || AutoSign < 0)
                AutoSign = (int)ApiEnums.AutoSignWherePossible.No;
        }

        // A template is used only when column 16 is exactly 1 and column 17 parses. For example
        // "1","abc" gives HasTemplate false, and TemplateID stays 0.
        int.TryParse(csvData[16], out var hasTemplate);
        HasTemplate = hasTemplate == 1;

        if (int.TryParse(csvData[17], out var templateId))
            TemplateID = templateId;
        else
            HasTemplate = false;

        int.TryParse(csvData[4], out var autoRemind);
        if (autoRemind == 0)
            AutoRemind = (int)ApiEnums.AutoRemind.No;
        else
        {
            AutoRemind = autoRemind;
            if (AutoRemind > 1 || AutoRemind < 0)
                AutoRemind = (int)ApiEnums.AutoRemind.No;
        }

        // Priority keeps 1 or 2, so "2" gives High. A blank value, a non-numeric value or one
        // outside 0 to 2, such as "7", gives Low.
        int.TryParse(csvData[3], out var priority);
        if (priority == 0)
            Priority = (int)ApiEnums.Priority.Low;
        else
        {
            Priority = priority;
            if (Priority > 2 || Priority < 0)
                Priority = (int)ApiEnums.Priority.Low;
        }

        SigningReason = csvData[14] == "" ? LanguageUtils.Translated("DefaultReason", "I Accept This Document") : csvData[14];

        try
        {
            // DateTime.Parse follows the current culture. Any text that does not parse, blank
            // included, leaves the row with no expiry instead of failing validation.
            ExpiryDate = DateTime.Parse(csvData[2]);
        }
        catch (Exception)
        {
            ExpiryDate = null;
        }

        FilePath = csvData[1];

        // The file checks come after the earlier fields are filled, so a row that fails here still
        // carries its ID, priority and other coded values.
        if (!File.Exists(FilePath))
        {
            ValidationPass = false;
            ValidationReason = "Input File Path (" + FilePath + ") does not exist";
            return;
        }

        if (FileUtils.IsLocked(new FileInfo(FilePath)))
        {
            ValidationPass = false;
            ValidationReason = "Input File (" + FilePath + ") is currently locked by another application";
            return;
        }

        WorkFlowFileName = csvData[15];

        if (WorkFlowFileName == "") WorkFlowFileName = Path.GetFileName(FilePath);

        // A literal backslash-n in the CSV text becomes a real newline before the length check, so
        // each one counts as a single character toward the 4000 limit.
        Message = csvData[5].Replace("\\n", "\n");

        if (Message.Length > 4000)
        {
            ValidationPass = false;
            ValidationReason = "Custom Message is too long. Maximum length is 4000 characters";
            return;
        }

        int.TryParse(csvData[10], out var action);
        if (action == 0)
            Action = (int)ApiEnums.ActionRequired.Sign;
        else
        {
            Action = action;
            if (Action > 2 || Action < 0)
                Action = (int)ApiEnums.ActionRequired.Sign;
        }

        int.TryParse(csvData[12], out var proxy);
        if (proxy == 0)
            AllowProxy = (int)ApiEnums.ProxyAllowed.No;
        else
        {
            AllowProxy = proxy;
            if (AllowProxy > 1 || AllowProxy < 0)
                AllowProxy = (int)ApiEnums.ProxyAllowed.No;
        }

        PhoneNumber = csvData[9].SanitizePhoneNumber();
        Email = csvData[8].SanitizeEmail();
        FirstName = csvData[6];
        LastName = csvData[7];
        TagName = csvData[11];

        ReplacementData = [];
        // Expected form is "{k1;v1}{k2;v2}". Splitting on "}{" gives "{k1;v1" and "k2;v2}", and
        // the outer braces are then trimmed. A blank column returns here with validation still
        // passing and an empty dictionary.
        if (csvData.Count >= 19)
        {
            if (csvData[18] == "") return;
            var data = csvData[18].Split("}{");
            if (data[0][0] == '{') data[0] = data[0][1..];
            if (data[^1][^1] == '}') data[^1] = data[^1][..^1];

            foreach (var pair in data)
            {
                // Only the first two parts are used, so "k;v;x" maps k to v.
                var splitPair = pair.Split(";");

                // A pair without a semicolon or a repeated key fails validation.
                if (splitPair.Length < 2 || !ReplacementData.TryAdd(splitPair[0], splitPair[1]))
                {
                    ValidationPass = false;
                    ValidationReason = "Replacement data (" + pair + ") is not a key;value pair with a unique key";
                    return;
                }
            }
        }
    }

    public int WorkflowID { get; set; }
    public string? FilePath { get; set; }

    public DateTime? ExpiryDate { get; set; }

    public int Priority { get; set; }

    public int AutoRemind { get; set; }

    public string? Message { get; set; }

    public string? FirstName { get; set; }

    public string? LastName { get; set; }

    public string? Email { get; set; }

    public string? PhoneNumber { get; set; }

    public int Action { get; set; }
    public string? TagName { get; set; }
    public int AllowProxy { get; set; }
    public int AutoSign { get; set; }

    public string? SigningReason { get; set; }

    public string? WorkFlowFileName { get; set; }

    public bool HasTemplate { get; set; }

    public int TemplateID { get; set; }

    public Dictionary<string, string>? ReplacementData { get; set; }

    public string? ReplacementDataRaw { get; set; }

    public bool ValidationPass { get; set; }
    public string? ValidationReason { get; set; }
}
#nullable enable
