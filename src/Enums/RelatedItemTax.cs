/*
 * Byte enum of ten sale tax slots, SaleTax01 as 1 through SaleTax10 as 10, so each suffix equals
 * its value.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum RelatedItemTax : byte
    {
        SaleTax01=1,
        SaleTax02,
        SaleTax03,
        SaleTax04,
        SaleTax05,
        SaleTax06,
        SaleTax07,
        SaleTax08,
        SaleTax09,
        SaleTax10
    };
}
