/*
 * Chooses whose credit limit is checked: the account's, the customer's, or both, each with display
 * text.
 */
using System.ComponentModel;

namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum AccountCreditLimitCheck
    {
        [Description("Account's")]
        Account,
        [Description("Customer's")]
        Customer,
        [Description("Account's and Customer's")]
        Both
    }
}
