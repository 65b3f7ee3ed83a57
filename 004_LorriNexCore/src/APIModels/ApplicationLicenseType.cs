/*
 * License tiers run 0 to 6; Expired and Invalid sit apart at 98 and 99.
 */
namespace LorriNex.Core.APIModels
{
    public enum ApplicationLicenseType
    {
        Trial = 0,
		Lite = 1,
		Pro = 2,
        WorkflowCreator = 3,
        Community = 4,
        Support = 5,
        Complete = 6,
        Expired = 98,
        Invalid = 99
	}
}
