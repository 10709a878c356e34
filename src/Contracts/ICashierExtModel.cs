/*
 * Extension record for a cashier holding a password, update and attempt timestamps, a failed login
 * counter, a lockout flag and a password change date.
 */
using System;
using MELDADEX.Store.Core.EntityFramework.Models;

namespace MELDADEX.Store.Core.EntityFramework.Contracts
{
    public interface ICashierExtModel : IExtModel
    {
        int Id { get; set; }
        int CashierId { get; set; }
        string Password { get; set; }
        DateTime LastUpdated { get; set; }
        int FailedLoginCounter { get; set; }
        DateTime LastAttempt { get; set; }
        bool Lockout { get; set; }
        DateTime PasswordChangedDate { get; set; }
    }
}
