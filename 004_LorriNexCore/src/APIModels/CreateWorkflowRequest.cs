/*
 * Request body for starting a workflow: the DocField and DocNameField strings, an optional due
 * date, a message, the priority, reminder, extension and SLA numbers, and the session token.
 */
using System;

namespace LorriNex.Core.APIModels
{
    public class CreateWorkflowRequest
    {
        public int AutoRemindField { get; set; }

        public string DocField { get; set; }

        public string DocNameField { get; set; }

        public DateTime? DueDateField { get; set; }

        public int ExtensionField { get; set; }

        public string MessageField { get; set; }

        public int PriorityField { get; set; }

        public int SLAField { get; set; }

        public Token TokenField { get; set; }
    }
}
