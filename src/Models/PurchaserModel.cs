/*
 * Maps the POA_Purchaser table of purchasers, each with a code, an external code, a name, an email
 * address, a telephone number, an inactive flag and an HQId. Property initializers give every
 * string an empty value and stamp LastUpdated with the local time when the object is built. The
 * class also declares a cancellable saving event and a saved event.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MELDADEX.Store.Core.EntityFramework.Common;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Table("POA_Purchaser")]
    public class PurchaserModel : SynchronizableModel
    {
        [Key]
        [Column("ID", TypeName = "identity")]
        public int Id { get; set; }

        [Column("Code")]
        public string Code { get; set; } = "";

        [Column("ExtCode")]
        public string ExtCode { get; set; } = "";

        [Column("Name")]
        public string Name { get; set; } = "";

        [Column("EmailAddress")]
        public string EmailAddress { get; set; } = "";

        [Column("Telephone")]
        public string Telephone { get; set; } = "";

        [Column("LastUpdated")]
        public DateTime LastUpdated { get; set; } = DateTime.Now;

        [Column("Inactive")]
        public bool Inactive { get; set; }

        [Column("HQId")]
        public int HQId { get; set; }

        public event CancelEventHandler PurchaserEvent_Saving;
        public event PurchaserEventSavedHandler PurchaserEvent_Saved;
    }
}
