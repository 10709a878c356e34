using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    /// <summary>
    /// Customer finance charge settings for accounts receivable
    /// </summary>
    [Table("AR_FinanceCharge")]
    public class ARFinanceChargeModel : SynchronizableModel
    {
        #region Columns

        /// <summary>
        /// The internal identification of the finance charge
        /// </summary>
        [Key]
        [Column("ID", TypeName = "identity")]
        public int ID { get; set; }

        /// <summary>
        /// The code of the finance charge
        /// </summary>
        [Column("Code")]
        public String Code { get; set; } = "";

        /// <summary>
        /// The finance charges common known display name
        /// </summary>
        [Column("Name")]
        public String Name { get; set; } = "";

        /// <summary>
        /// The reference external unique identifier to this finace charge, used when this POS system is not the master sourcing data record.
        /// </summary>
        [Column("ExtCode")]
        public String ExtCode { get; set; } = "";

        /// <summary>
        /// If the finance charge is inactive
        /// </summary>
        [Column("Inactive")]
        public Boolean Inactive { get; set; }

        /// <summary>
        /// Markup value for alternatively named translation settings if available
        /// </summary>
        [Column("MLText")]
        public String MLText { get; set; }

        /// <summary>
        /// The lowest value the calculated finance charge must be
        /// </summary>
        [Column("MinimumCharge")]
        public Decimal MinimumCharge { get; set; }

        /// <summary>
        /// The annual interest rate of the finance charge
        /// </summary>
        [Column("AnnualInterestRate")]
        public Double AnnualInterestRate { get; set; }

        /// <summary>
        /// should the finance charge document become a outstanding debt filter for this AR setting?
        /// </summary>
        [Column("ApplyToFinCharge")]
        public Boolean ApplyToFinCharge { get; set; }

        #endregion Columns
    }
}
