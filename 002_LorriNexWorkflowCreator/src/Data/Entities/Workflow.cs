/*
 * Maps a Workflows row: the document, message, due date, priority and similar settings of a
 * workflow, plus local state such as the stored file path, completion and template use. Its People
 * collection is the one side of the Person relationship and, like the local state, is left out of
 * JSON.
 */
using Newtonsoft.Json;
using LorriNex.Core.APIModels;
using LorriNex.Core.Models;
using LorriNex.Translations;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using LorriNex.Core.Signing.Models;

namespace LorriNex.WorkflowCreator.Data.Entities;

[Table("Workflows")]
public class Workflow
{
    // defining the keys
    [Key]
    [JsonIgnore]
    public int Id { get; set; }

    public int AutoRemindField { get; set; }

    public string DocNameField { get; set; }     // corresponds to DocumentName
    public string DocField { get; set; }        // corresponds to Document

    public DateTime? DueDateField { get; set; }   // corresponds to DueDate

    public int ExtensionField { get; set; }       // corresponds to Extension

    public string MessageField { get; set; }

    public int PriorityField { get; set; }        // corresponds to Priority

    /// <summary>
    /// In JSON the name is SLAField, while the property and column are SlaField.
    /// </summary>
    [JsonProperty("SLAField")]
    public int SlaField { get; set; }             // corresponds to SLA

    /// <summary>
    /// Not stored in the database, but still written to JSON.
    /// </summary>
    [NotMapped]
    public Token? TokenField { get; set; }       // corresponds to Token

    // Associations
    // https://www.entityframeworktutorial.net/code-first/foreignkey-dataannotations-attributes-in-code-first.aspx
    [JsonIgnore]
    public virtual ICollection<Person> People { get; set; }

    [JsonIgnore]
    public string SignReason { get; set; }

    [JsonIgnore]
    public int AutoSignWherePossible { get; set; }

    [JsonIgnore]
    public string FilePath { get; set; }

    [JsonIgnore]
    public bool Completed { get; set; }

    [JsonIgnore]
    public bool UsesTemplate { get; set; }

    [JsonIgnore]
    public int TemplateId { get; set; }

    [JsonIgnore]
    [NotMapped]
    public string EditTranslated => LanguageUtils.Translated("EditWorkflowHeader", "Edit");

    /// <summary>
    /// A null date or any year up to 2000, including the default year 1, gives an empty string;
    /// otherwise the pattern gives the year, the full month name in the current culture and a
    /// two-digit day.
    /// </summary>
    [JsonIgnore]
    [NotMapped]
    public string DueDateFieldProcessed => DueDateField is { Year: > 2000 } ? $"{DueDateField:yyyy MMMM dd}" : "";

}
