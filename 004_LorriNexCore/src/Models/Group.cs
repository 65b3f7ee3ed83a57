/*
 * Holds a group's id and name as nullable strings.
 */
namespace LorriNex.Core.Models;

public class Group
{
    public string? GroupId { get; set; }
    
    public string? GroupName { get; set; }

}
