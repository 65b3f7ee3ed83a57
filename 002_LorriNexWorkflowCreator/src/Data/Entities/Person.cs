/*
 * Maps a People row: a workflow participant with contact details, the action and cell they handle,
 * and a many-to-one link to their Workflow. Two tag-field lists are stored as JSON text columns
 * and exposed through unmapped properties that convert on every access.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;
using LorriNex.Core.APIModels;
using LorriNex.Core.Signing.Models;
using LorriNex.Translations;
using LorriNex.Core.Models;

namespace LorriNex.WorkflowCreator.Data.Entities;

[Table("People")]
public class Person
{
    // defining the keys
    [Key]
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    [JsonIgnore]
    public int Id { get; set; }

    public int ActionField { get; set; }          // corresponds to CellAction

    public string? CellField { get; set; }       // corresponds to SignCell

    public int DocIDField { get; set; }

    public string? EmailField { get; set; }      // cooresponds to Email

    public string? FirstNameField { get; set; }  // corresponds to FirsName

    public string? LastNameField { get; set; }    // corresponds to LastName

    public int ProxyAllowedField { get; set; }

    [NotMapped]
    public Token? TokenField { get; set; }       // corresponds to Token of the person to perform action

    /// <summary>
    /// Backing text for DocumentTagFieldInformation, kept out of the person's JSON.
    /// </summary>
    [JsonIgnore]
    public string? DocumentTagFieldInfoJson { get; set; }

    [JsonIgnore]
    [NotMapped]
    public List<DocumentTagFieldInformation>? DocumentTagFieldInformation 
    { 
        // Each read deserializes a new list, so edits to it are lost unless the list is assigned
        // back. A null column throws inside the try and, like malformed JSON, yields an empty
        // list.
        get
        {
            try
            {
                return JsonConvert.DeserializeObject<List<DocumentTagFieldInformation>>(DocumentTagFieldInfoJson ?? throw new ArgumentNullException());
            }
            catch
            {
                return new List<DocumentTagFieldInformation>();
            }
        }
        set
        {
            DocumentTagFieldInfoJson = JsonConvert.SerializeObject(value);
        }
    }

    [JsonIgnore]
    public string? DocumentTagTextFieldInfoJson { get; set; }

    [JsonIgnore]
    [NotMapped]
    public List<DocumentTagTextFieldInformation>? DocumentTagTextFieldInformation
    {
        // Same behaviour as DocumentTagFieldInformation: a new list per read, and an empty list on
        // a null column or bad JSON.
        get
        {
            try
            {
                return JsonConvert.DeserializeObject<List<DocumentTagTextFieldInformation>>(DocumentTagTextFieldInfoJson ?? throw new ArgumentNullException());
            }
            catch
            {
                return new List<DocumentTagTextFieldInformation>();
            }
        }
        set
        {
            DocumentTagTextFieldInfoJson = JsonConvert.SerializeObject(value);
        }
    }

    /// <summary>
    /// Virtual so the lazy-loading proxies can load it on first access; its foreign key WorkflowId
    /// has no property here.
    /// </summary>
    [JsonIgnore]
    public virtual Workflow Workflow { get; set; }   // correponds to the workflow to process this person's information against

    [JsonIgnore]
    public string TagName { get; set; } // used to hold the view's data

    [JsonIgnore]
    [NotMapped]
    public string RemoveTranslated => LanguageUtils.Translated("Msg_ClickToRemove", "Click to remove");

    /// <summary>
    /// Null name parts concatenate as empty, so a person with neither name yields a single space.
    /// </summary>
    [JsonIgnore]
    public string FullName => FirstNameField + " " + LastNameField;
}
