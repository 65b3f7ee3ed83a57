/*
 * Holds the dashboard's per-status document counts and a result string as returned by the service.
 * MyDocuments is a computed total that is never serialised.
 */
using Newtonsoft.Json;

namespace LorriNex.Core.APIModels
{
    public class GetDashBoardValuesResponse
    {
        public int CancelledField { get; set; }

        public int CirculatingField { get; set; }

        public int CompletedField { get; set; }

        public int DocCountField { get; set; }

        public int DraftsField { get; set; }

        public int PADocsField { get; set; }

        public int PendingField { get; set; }

        public int RejectedField { get; set; }

        public string ResultField { get; set; }

        public int SharedWithMeField { get; set; }

        public int TeamDocsField { get; set; }

        /// <summary>
        /// Adds only the cancelled, circulating, completed, draft and rejected counts and leaves
        /// out pending, PADocs, shared, team and DocCount. For example, 1, 2, 3, 4 and 5 give 15.
        /// </summary>
        [JsonIgnore]
        public int MyDocuments => 0 + CancelledField + CirculatingField + CompletedField + DraftsField + RejectedField;
    }
}
