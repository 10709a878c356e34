/*
 * Entity for the CashierExt table that keeps login state beside a cashier record: the stored
 * password, the failed-login count, the lockout flag, and the times of the last update, the last
 * attempt and the last password change. CashierId links it to its cashier through the Cashier
 * navigation.
 */
using System;
using MELDADEX.Store.Core.EntityFramework.Models;
using MELDADEX.Store.Core.EntityFramework.Contracts;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models.ExtModels
{
    [Obsolete("Do not use, to be merged into the Cashier model")]
    [Table("CashierExt")]
    public class CashierExtModel : BaseExtModel, ICashierExtModel
    {
        public CashierExtModel()
        {
            // A new record starts unlocked with zero failures and an empty password, and each
            // timestamp is set to the local clock at construction (DateTime.Now, not UTC).
            LastUpdated = System.DateTime.Now;
            LastAttempt = System.DateTime.Now;
            CashierId = 0;
            Password = "";
            FailedLoginCounter = 0;
            Lockout = false;
            PasswordChangedDate = System.DateTime.Now;
        }

        #region columns

        [Key]
        [Column("ID",TypeName ="identity")]
        public int Id { get; set; }

        [Column("CashierId")]
        public int CashierId { get; set; }

        [Column("Password")]
        public string Password { get; set; }

        [Column("LastUpdated")]
        public System.DateTime LastUpdated { get; set; }

        [Column("FailedLoginCounter")]
        public int FailedLoginCounter { get; set; }

        [Column("LastAttempt")]
        public System.DateTime LastAttempt { get; set; }

        [Column("Lockout")]
        public bool Lockout { get; set; }

        [Column("PasswordChangedDate")]
        public System.DateTime PasswordChangedDate { get; set; }

        #endregion

        #region associations

        public CashierModel Cashier { get; set; }

        #endregion
    }
}
