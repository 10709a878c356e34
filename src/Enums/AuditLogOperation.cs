/*
 * Audited operation codes with explicit values in decimal and hex, so the numbering has gaps.
 */
using System.ComponentModel.DataAnnotations;

namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum AuditLogOperation
    {
        CashierCreated = 0,
        CashierDeleted,
        CashierSecurityLevelChanged,
        BatchSettlement,
        TransactionViewedinSOManager,
        JournalViewed,
        JournalPrinted,
        /// <summary>
        /// Jumps to 70 and 71, then the next member resets to 8, leaving 7 unused; Display gives
        /// the first a hyphenated name.
        /// </summary>
        [Display(Name="FailedLogin-SOManager")]
        FailedLogin_SOManager = 70,
        Failedlogin_SOPOS = 71,
        UnsettledTransactionsViewed = 8,
        /// <summary>
        /// 0x9 to 0xd are 9 to 13, which continues the run up to 14.
        /// </summary>
        CashierUserIDupdated = 0x9,
        CashierrightsUpdated = 0xa,
        AllTransactionsDeleted = 0xb,
        BatchViewedFromSettlementWindow = 0xc,
        CashierPasswordChanged = 0xd,
        UnauthorizedCashierLoginAttemptInSOManager = 14,
        /// <summary>
        /// 0x97 and 0x98 are 151 and 152; 0xa1 and 0xa2 are 161 and 162.
        /// </summary>
        InvalidLoginAttemptInSOManager = 0x97,
        InvalidLoginAttemptInSOPOS = 0x98,
        LockedCashierLoginAttemptInSOManager = 0xa1,
        LockedCashierLoginAttemptInSOPOS = 0xa2
    }
}
