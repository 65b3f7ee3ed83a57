/*
 * Maps a ConvertedFiles row that pairs a source file path with the path of its converted output.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace LorriNex.WorkflowCreator.Data.Entities;

[Table("ConvertedFiles")]
public class ConvertedFiles
{
    // defining the keys
    [Key]
    public int Id { get; set; }
    public string? OriginalFilePath { get; set; }
    public string? ConvertedFilePath { get; set; }
}
