/*
 * Result of reading a CSV: parsed rows keyed by integer, a success flag and a log path.
 */
namespace LorriNex.WorkflowCreator.ViewModels;

internal class CsvInterpretationResult
{
    public List<Dictionary<int, Models.CsvContainer>>? CsvData { get; set; }
    public bool Success { get; set; }
    public string? LogPath { get; set; }
}
