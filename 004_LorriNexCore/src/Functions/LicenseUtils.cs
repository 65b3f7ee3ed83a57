/*
 * Wraps three server calls around the stored config: a licence check for one app, a sign-in that
 * refreshes the stored token, and a check of the licence type against an allowed list. Each method
 * reads the config afresh through ConfigManager, and only Login writes it back.
 */
using System.Reflection;
using LorriNex.Core.APIModels;
using LorriNex.Core.Models.Configs;

namespace LorriNex.Core.Functions;

/// <summary>
/// Licence questions are answered by the server alone: without a stored, unexpired token the
/// answer is LoginRequired and nothing is sent.
/// </summary>
public static class LicenseUtils
{
    public static async Task<ValidateApplicationLicenseResponse> ValidateApplicationLicense(string appName, string version)
    {
        var config = ConfigManager.GetConfigData(new LorriNexConfig());
        // An expiry equal to the current local time already counts as expired.
        if (config.UserInfo == null || config.UserInfo.Token.IsNullOrWhiteSpace() || config.UserInfo.TokenExpiry <= DateTime.Now)
        {
            return new ValidateApplicationLicenseResponse { Authorized = false, Result = "LoginRequired" };
        }

        // The version is sent twice: inside the request, and again as the sfVersion argument.
        // sfClient is the entry assembly's name, or an empty string when it has none.
        return await ApiHelper.GetLorriNexInternalApi().ValidateApplicationLicense(new ValidateApplicationLicenseRequest
        {
            ApplicationNameField = appName,
            ApplicationVersionField = version,
            TokenField = config.UserInfo.TokenField
        }, Assembly.GetEntryAssembly()?.GetName().Name ?? "", version);
    }

    /// <summary>
    /// Signs in with the stored email and password and stores the new token.
    /// </summary>
    public static async Task<LoginResponse> Login()
    {
        var config = ConfigManager.GetConfigData(new LorriNexConfig());
        // Without a stored email and password, nothing is sent and the reply reads "failed".
        if (config.UserInfo == null || config.UserInfo.Email.IsNullOrWhiteSpace() || config.UserInfo.Password.IsNullOrEmpty())
        {
            return new LoginResponse { ResultField = "failed" };
        }

        var response = await ApiHelper.GetLorriNexApi().Login(new LoginRequest
        {
            UserNameField = config.UserInfo.Email,
            PasswordField = CryptoUtils.DecryptSfText(config.UserInfo.Password)
        }, Assembly.GetEntryAssembly()?.GetName().Name ?? "",
            Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "", config.InstallId);

        // The comparison ignores case, so "Success" also counts. A null ResultField leaves the
        // stored token untouched.
        if (response.ResultField?.ToLowerInvariant() == "success")
        {
            config.UserInfo.Token = response.TokenField.TokenField;
            config.UserInfo.TokenExpiry = response.TokenField.TokenExpiryField;
            // The config is saved only on success, so a failed sign-in never overwrites the last
            // good token.
            await ConfigManager.UpdateConfig(config);
        }

        return response;
    }

    /// <summary>
    /// Answers "AllowUsage" only when the account's licence type is one of the allowed ones.
    /// </summary>
    public static async Task<string> ValidateLorrinexLicense(string[] allowedLicenseTypes)
    {
        var config = ConfigManager.GetConfigData(new LorriNexConfig());
        var serverUrl = config.SettingsInformation.ServerUrl ?? "";
        // Exactly one trailing slash is removed, so a ServerUrl that ends in two slashes is sent
        // ending in one. A null ServerUrl is sent as an empty string.
        var response = await ApiHelper.GetLorriNexApi().GetLicenseValidateValues(new GetLicenseValidateValuesRequest
        {
            SFURLField = serverUrl.EndsWith('/') ? serverUrl[..^1] : serverUrl,
            UserEmailField = config.UserInfo.Email,
            TokenField = config.UserInfo.TokenField,
            isHybridField = true
        }, Assembly.GetEntryAssembly()?.GetName().Name ?? "",
            Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "", config.InstallId);

        // The match is exact and case-sensitive. A null LicenseTypeField matches only if the
        // allowed list itself contains null.
        return allowedLicenseTypes.Contains(response.LicenseTypeField) ? "AllowUsage" : "DenyUsage";
    }
}
