/*
 * Element type of the list that RequestUpdateDetails sends.
 */
namespace LorriNex.Core.APIModels
{
    public class UpdateRequest
    {
    }
}
