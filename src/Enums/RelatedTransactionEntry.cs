/*
 * Byte enum whose only member, TransactionEntryExt, is 0 rather than 1.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum RelatedTransactionEntry : byte
    {
        TransactionEntryExt=0
    }
}
