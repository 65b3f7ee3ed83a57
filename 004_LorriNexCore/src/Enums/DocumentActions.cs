/*
 * Document actions numbered implicitly from Sign at 0 to NotApplicable at 3.
 */
namespace LorriNex.Core.Enums
{
    public enum DocumentActions
    {
        Sign=0,
        Approve,
        View,
        NotApplicable
    };
}
