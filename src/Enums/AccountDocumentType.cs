/*
 * Account document types, where the numbering skips 2.
 */
using System.ComponentModel;

namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum AccountDocumentType
    {
        Adjustment,
        Payment,
        /// <summary>
        /// The explicit 3 leaves 2 unused, so Order is 4 and Statement is 5.
        /// </summary>
        [Description("None")]
        Transaction = 3,
        Order,
        Statement
    }
}
