/*
 * One participant step for AddWorkflowStepV2. Its fields match the People table's columns, with
 * the session Token added.
 */
namespace LorriNex.Core.APIModels
{
    public class WorkflowStepRequest
    {
        public int ActionField { get; set; }

        public string CellField { get; set; }

        public int DocIDField { get; set; }

        public string EmailField { get; set; }

        public string FirstNameField { get; set; }

        public string LastNameField { get; set; }

        public int ProxyAllowedField { get; set; }

        public Token TokenField { get; set; }
    }
}
