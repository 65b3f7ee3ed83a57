/*
 * One key-value string pair from the signing settings list.
 */
namespace LorriNex.Core.APIModels
{
    public class SigningDictionary
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }
}
