/*
 * Byte enums of related names for tenders and their denominations, both numbered from 1, plus an
 * int enum of tender kinds.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum RelatedTender : byte
    {
        TenderDenominationsList=1,
        Items,
        Currency
    }

    public enum RelatedTenderDenominations : byte
    {
        Tender=1
    }

    public enum TenderType
    {
        Other = 0,
        Cash = 1,
        Check = 2,
        CreditCard = 3,
        Account = 4,
        /// <summary>
        /// FoodStamp is 6, so no tender kind has value 5.
        /// </summary>
        FoodStamp = 6,
        ECCashCard = 7,
        Voucher = 8,
        DebitCard = 9
    };
}
