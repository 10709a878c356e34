/*
 * Extra audit codes that start at 70 + 93 = 163, one above LockedCashierLoginAttemptInSOPOS (162);
 * the others follow as 164 to 166.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum AuditLogOperationExtended
    {
        ItemChanged = ((int)AuditLogOperation.FailedLogin_SOManager + 93),
        AliasChanged,
        CustomerChanged,
        CustomerAliasChanged
    }
}
