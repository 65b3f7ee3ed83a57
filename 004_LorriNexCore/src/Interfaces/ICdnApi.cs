/*
 * Refit generates the HTTP client from this interface, posting each argument, serialized, as the
 * request body to its route for update details, app lists and files.
 */
using Refit;
using LorriNex.Core.APIModels;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorriNex.Core.Interfaces
{
    public interface ICdnApi
    {
        /// <summary>
        /// Each method sends Cache-Control: No-Cache, asking caches along the way not to answer
        /// from a stored copy.
        /// </summary>
        [Headers("Cache-Control: No-Cache")]
        [Post("/Toolset/RequestUpdateDetails")] Task<List<UpdateResponse>> RequestUpdateDetails([Body(BodySerializationMethod.Serialized)] List<UpdateRequest> requests);

        [Headers("Cache-Control: No-Cache")]
        [Post("/Toolset/RequestAllApps")] Task<List<UpdateResponse>> RequestAllApps([Body(BodySerializationMethod.Serialized)] string lorriNexVersion);

        [Headers("Cache-Control: No-Cache")]
        [Post("/Files/GetFiles")] Task<GetFileResponse> GetFiles([Body(BodySerializationMethod.Serialized)] List<GetFileRequest> requests);

    }
}
