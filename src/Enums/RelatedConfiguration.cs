using System;

namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    /// <summary>
    /// Numbering starts at 1, so a zero value names no configuration relation.
    /// </summary>
    public enum RelatedConfiguration : byte
    {
        Store = 1,
        ItemTax = 2,
        Tender = 3,
        ConfigurationExt = 4 
    }

    /// <summary>
    /// PrintAfterAsking is 3, with both other bits set, so HasFlag(PrintReceipt) is true for it.
    /// Test for PrintAfterAsking first.
    /// </summary>
    [Flags]
    public enum PrinterOptions
    {
        /// <summary>
        /// The do not print receipt
        /// </summary>
        DoNotPrintReceipt = 1,

        /// <summary>
        /// The print receipt
        /// </summary>
        PrintReceipt = 2,

        /// <summary>
        /// The print after asking
        /// </summary>
        PrintAfterAsking = PrintReceipt + DoNotPrintReceipt
    };

    public enum PrinterType
    {
        /// <summary>
        /// The opos
        /// </summary>
        OPOS,

        /// <summary>
        /// The windows
        /// </summary>
        Windows
    };

    public enum TaxBasis
    {
        /// <summary>
        /// The tax schedule on a per item basis
        /// </summary>
        TaxScheduleOnAPerItemBasis = 0,

        /// <summary>
        /// The tax schedule on a per customer basis
        /// </summary>
        TaxScheduleOnAPerCustomerBasis = 1
    };

    /// <summary>
    /// No member is 0, so default(TaxSystem) is undefined. ValueAddedTax takes 2 implicitly.
    /// </summary>
    public enum TaxSystem
    {
        /// <summary>
        /// The tax exclusive
        /// </summary>
        TaxExclusive = 1,

        /// <summary>
        /// The value added tax
        /// </summary>
        ValueAddedTax
    };

    public enum RelatedCurrency : byte
    {
        Tenders=1
    }
}
