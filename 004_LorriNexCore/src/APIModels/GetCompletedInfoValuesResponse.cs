/*
 * Holds the list of completed-document entries together with the service's result text.
 */
using System.Collections.Generic;

namespace LorriNex.Core.APIModels
{
    public class GetCompletedInfoValuesResponse
    {
        public List<CompletedInfo> CompletedInfoFieldsField { get; set; }

        public string ResultField { get; set; }
    }
}
