using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace LorriNex.WorkflowCreator.Data.Entities;

[Table("DocSign")]
public class DocSign
{
    // defining the keys
    [Key]
    public int Id { get; set; }
    /// <summary>
    /// DocId is a plain integer with no relationship configured in the model.
    /// </summary>
    public int DocId { get; set; }
    public string? SignReason { get; set; }

    // record the template used to produce the final document
    public int Template { get; set; } = 0;
}
