/*
 * Has the same fields as CreateWorkflowRequest, except that DueDateField is a non-nullable
 * DateTime. A value is therefore always present, and it is DateTime.MinValue when nothing was set.
 */
using System;

namespace LorriNex.Core.APIModels
{
    public class DocRequest
    {
        public int AutoRemindField { get; set; }

        public string DocField { get; set; }

        public string DocNameField { get; set; }

        public DateTime DueDateField { get; set; }

        public int ExtensionField { get; set; }

        public string MessageField { get; set; }

        public int PriorityField { get; set; }

        public int SLAField { get; set; }

        public Token TokenField { get; set; }
    }
}
