/*
 * Summarizes one document: its ID, file name and number of steps.
 */
namespace LorriNex.WorkflowCreator.Models;

public class OverView
{
    public int DocID { get; set; }
    public string DocFileName { get; set; }
    public int StepCount { get; set; }
}
