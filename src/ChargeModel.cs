/*
 * Maps one row of the POA_Charge table to an entity model built on SynchronizableModel, with each
 * column bound by attribute and a navigation reference to an item tax record, and exposes saving
 * and saved events that callers can subscribe to.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MELDADEX.Store.Core.EntityFramework.Models;
using System.ComponentModel;
using System;
using MELDADEX.Store.Core.EntityFramework.Common;

namespace MELDADEX.Store.Core.EntityFramework
{
    [Table("POA_Charge")]
    public class ChargeModel : SynchronizableModel
    {
        public ChargeModel() { }

        public event CancelEventHandler ChargeEvent_Saving;
        public event ChargeEventSavedHandler ChargeEvent_Saved;

        [Key]
        [Column("ID", TypeName = "identity")]
        public Int32 Id { get; set; }

        [Column("TaxGroupID")]
        public Int32 TaxGroupID { get; set; }

        [Column("Code")]
        public String Code { get; set; } = "";

        [Column("ExtCode")]
        public String ExtCode { get; set; } = "";

        [Column("Description")]
        public String Description { get; set; } = "";

        [Column("Priority")]
        public Int32 Priority { get; set; }

        [Column("Assignment")]
        public Int32 Assignment { get; set; }

        [Column("Inactive")]
        public Boolean Inactive { get; set; } = false;

        [Column("HQId")]
        public Int32 HQId { get; set; }

        // Navigation properties

        public ItemTaxModel ItemTax { get; set; }
    }
}
