/*
 * Maps the POA_PayTerm table of payment terms, each with a code, an external code, a name, an
 * inactive flag and an HQId. The string properties start as empty strings, and the class declares
 * a cancellable saving event and a saved event for subscribers.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MELDADEX.Store.Core.EntityFramework.Common;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Table("POA_PayTerm")]
    public class PaymentTermModel : SynchronizableModel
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

        [Column("Inactive")]
        public bool Inactive { get; set; }

        [Column("HQId")]
        public int HQId { get; set; }

        public event CancelEventHandler PaymentTermEvent_Saving;
        public event PaymentTermEventSavedHandler PaymentTermEvent_Saved;
    }

}
