/*
 * One app's update details from the ICdnApi calls: name, version, update URL, target platform, and
 * the IconB64 and IconDisabledB64 strings.
 */
using LorriNex.Core.Enums;

namespace LorriNex.Core.APIModels
{
    public class UpdateResponse
    {
        public string AppName { get; set; }

        public string Version { get; set; }

        public string UpdateUrl { get; set; }

        public CommonEnums.PlatformType PlatformType { get; set; }

        public string IconB64 { get; set; }

        public string IconDisabledB64 { get; set; }
    }
}
