/*
 * Byte enum of seven related names, implicitly numbered from Customer 0 to ARAuditEnties 6.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum RelatedARTransaction : byte
    {
        Customer = 0,
        Account,
        Cashier,
        Tender,
        ARLedgerEnties,
        ARLedgerEntryDetails,
        ARAuditEnties
    }
}
