/*
 * Asks the LorriNex API for the signing settings of the configured user token. On success it
 * copies the signing type and settings list into the bulk-signer config and saves it.
 */
using LorriNex.Core.APIModels;
using LorriNex.Core.Enums;
using LorriNex.Core.Functions;
using LorriNex.Core.Models.Configs;
using LorriNex.Core.Signing.Models;
using System;
using System.Reflection;
using System.Threading.Tasks;

namespace LorriNex.Core.Signing.Functions
{
    public class SigningFunctions
    {
        public async static Task<SigningType> GetSignatureSettings(LorriNexConfig sfConfig, BulkSignerConfig bsConfig)
        {
            var api = ApiHelper.GetLorriNexApi();

            var gss = new GetSigningSettingsRequest()
            {
                TokenField = sfConfig.UserInfo.TokenField
            };

            // Sends the entry assembly name and version, or "" when either is unavailable.
            GetSigningSettingsResponse apiResponse = await api.GetSigningSettings(gss, Assembly.GetEntryAssembly()?.GetName().Name ?? "", Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "", sfConfig.InstallId);

            // Comparison ignores case, so "Success" also counts. Any other result returns Unknown
            // and leaves bsConfig unchanged.
            if (apiResponse.ResultField.ToLowerInvariant().Equals("success"))
            {
                bsConfig.SigningType = apiResponse.SigningTypeField;
                bsConfig.SettingsList = apiResponse.SettingsListField;
                // The config is saved before the type is returned.
                await ConfigManager.UpdateConfig(bsConfig);
                return apiResponse.SigningTypeField;
            }
            return SigningType.Unknown;
        }
    }
}
