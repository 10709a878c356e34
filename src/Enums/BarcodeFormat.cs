/*
 * Barcode symbologies numbered from None = 0, with Description attributes supplying display names
 * for some members.
 */
using System.ComponentModel;

namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum BarcodeFormat
    {
        None = 0,
        TwoOfFive,
        [Description("Interleaved 2 of 5")]
        InterleavedTwoOfFive,
        [Description("3 of 9")]
        ThreeOfNine,
        /// <summary>
        /// This member displays as plain Codabar.
        /// </summary>
        [Description("Codabar")]
        CodabarRationalized,
        [Description("3 of 9 Extended")]
        ThreeOfNineExtended,
        [Description("Code 128 Set A")]
        Code128A,
        [Description("Code 128 Set B")]
        Code128B,
        [Description("Code 128 Set C")]
        Code128C,
        UPCA,
        MSI,
        Code93,
        ExtendedCode93,
        EAN13,
        EAN8,
        PostNet,
        /// <summary>
        /// After PostNet at 15, None1 through None8 take values 16 to 23.
        /// </summary>
        None1,
        None2,
        None3,
        None4,
        None5,
        None6,
        None7,
        None8
    }
}
