/*
 * Twenty-three privilege names with explicit values 0 to 22, each one more than the last and with
 * no gaps.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum UserPrivileges
    {
        /// <summary>
        /// Values are sequential, not powers of two, so OR-ing two privileges can equal a third,
        /// e.g. AllowedToReviewPrintedJournals 1 OR AllowedToExitPOS 2 gives 3, which is
        /// AllowedToViewSalesGraphs.
        /// </summary>
        AllowedToViewCostInformation = 0,
        AllowedToReviewPrintedJournals = 1,
        AllowedToExitPOS = 2,
        AllowedToViewSalesGraphs = 3,
        AllowedToGenerateXReports = 4,
        AllowedToEditTimeClockEntries = 5,
        AllowedToViewOthersTimeClockEntries = 6,
        AllowedToEnterOpeningAmounts = 7,
        AllowedToEnterClosingAmounts = 8,
        ManagerRights = 9,
        AllowedToAccessPricing = 10,
        AllowedToChangeTaxStatus = 11,
        AllowedToPerformNoSales = 12,
        AllowedToPerformDropsAndPayouts = 13,
        AllowedToPutTransactionOnHold = 14,
        AllowedToPerformCloseouts = 15,
        AdministratorRights = 16,
        AllowedToGenerateZAndZZReports = 17,
        AllowedToDeleteEntriesFromTransactions = 18,
        AllowedToViewAndEditAllCustomer = 19,
        AllowedToPostEmptyTransactions = 20,
        AllowedToSellToEmployeesWithDiscounts = 21,
        AllowedToAbortTransactions = 22
    };
}
