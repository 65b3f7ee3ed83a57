/*
 * Config file contract whose file name and default data are left out of JSON serialization.
 */
using Newtonsoft.Json;

namespace LorriNex.Core.Interfaces
{
    public interface IConfigFile
    {
        [JsonIgnore]
        string FileName { get; }
        [JsonIgnore]
        IConfigFile DefaultData { get; }
    }
}
