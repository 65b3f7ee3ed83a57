using System.Threading.Tasks;
using Refit;
using LorriNex.Core.APIModels;

namespace LorriNex.Core.Interfaces;

/// <summary>
/// Separate contract for the internal licensing service at a different .svc path.
/// </summary>
public interface ILorriNexInternalAPI
{
    /// <summary>
    /// This call sends only lorriNexClient and clientVersion, with no clientInstallGuid.
    /// </summary>
    [Post("/API/LorriNexInternalAPIService.svc/ValidateApplicationLicense")]
    [Headers("Cache-Control: No-Cache")]
    public Task<ValidateApplicationLicenseResponse> ValidateApplicationLicense(
        ValidateApplicationLicenseRequest request,
        [Header("lorriNexClient")] string sfClient,
        [Header("clientVersion")] string sfVersion);
}
