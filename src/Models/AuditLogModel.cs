/*
 * Entity for one row of the AuditLog table, holding a user id, an operation code, the affected
 * record id and free text, with a link to a cashier. The constructor zeroes the numbers, empties
 * the text, stamps the current local time and gives each instance a fresh SyncGuid.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Table("AuditLog")]
    public class AuditLogModel : BaseModel
    {
        public AuditLogModel()
        {
            UserId = 0;
            Operation = 0;
            RecordId = 0;
            AdditionalInfo = "";
            // DateTime.Now is local machine time taken at construction; setting DBDateTime
            // afterwards replaces it.
            DBDateTime = DateTime.Now;
            SyncGuid = Guid.NewGuid();
        }

        [Key]
        [Column("ID", TypeName = "identity")]
        public int Id { get; set; }

        [Column("UserID")]
        public int UserId { get; set; }

        [Column("Operation")]
        public int Operation { get; set; }

        [Column("RecordID")]
        public int RecordId { get; set; }

        [Column("AdditionalInfo")]
        public string AdditionalInfo { get; set; }

        [Column("DBDateTime")]
        public DateTime DBDateTime { get; set; }

        [Column("SyncGuid")]
        public Guid SyncGuid { get; set; }

        public CashierModel Cashier { get; set; }
    }
}
