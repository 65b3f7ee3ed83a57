/*
 * Holds one row of workflow settings as plain strings, one property per column. These include an
 * SLA field, which CsvContainer does not parse. Nullable checks are turned off, so unset
 * properties are null.
 */
namespace LorriNex.WorkflowCreator.Models;

#nullable disable
internal class GridInfo
{
    public string WorkFlowId { get; set; }
    public string filePath { get; set; }
    public string DueDateField { get; set; }
    public string PriorityField { get; set; }
    public string SLAField { get; set; }
    public string AutoRemindField { get; set; }
    public string FirstNameField { get; set; }
    public string LastNameField { get; set; }
    public string EmailField { get; set; }
    public string CellField { get; set; }
    public string ActionField { get; set; }
    public string TagName { get; set; }
    public string ProxyAllowedField { get; set; }
    public string MessageField { get; set; }
    public string SignWherePossible { get; set; }
    public string SignReason { get; set; }
}
#nullable enable
