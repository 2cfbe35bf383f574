/*
 * Says what kind of name ImpersonateUserContext.Identifier holds.
 */
namespace TorveNor.ServiceLayer.Utilities
{
    public enum UserIdentifierType
    {
        AccountId,
        GROUP_DISTRIBUTION_NAME
    }
}
