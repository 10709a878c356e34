/*
 * Maps the ItemTax table: one tax group that can reference up to ten sales tax rows through
 * numbered slots. Each slot pairs a TaxID column with a ShowOnReceipt flag and a SaleTax
 * navigation property of the same number, so slot 03 uses TaxID03, ShowOnReceipt03 and SaleTax03.
 * The constructor only clears Code and Description, and the database supplies the identity ID and
 * the row version.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Table(@"ItemTax")]
    public class ItemTaxModel : CommonModel
    {
        public ItemTaxModel()
        {
            Code = "";
            Description = "";

            //ID
            //DBTimeStamp
        }

        [Key]
        [Column(@"ID", TypeName = "identity")]
        public int Id { get; set; }
        /// <summary>
        /// Maps the column to the ItemTaxOptions enum, which Entity Framework stores as its
        /// underlying numeric value.
        /// </summary>
        [Column(@"Options")]
        public Enums.ItemTaxOptions Options { get; set; }
        /// <summary>
        /// Obsolete only warns at compile time; the HQID column still maps.
        /// </summary>
        [Obsolete("not used")]
        [Column(@"HQID")]
        public int HQID { get; set; }
        [Column(@"Description")]
        public string Description { get; set; }
        [Column(@"Code")]
        public string Code { get; set; }
        /// <summary>
        /// Each TaxID slot is a separate property that starts at 0, so any subset of the ten slots
        /// may be filled.
        /// </summary>
        [Column(@"TaxID01")]
        [ForeignKey("SaleTaxModel.ID")]
        public int TaxID01 { get; set; }
        /// <summary>
        /// The flag is stored per slot and does not depend on whether TaxID01 is set.
        /// </summary>
        [Column(@"ShowOnReceipt01")]
        public bool ShowOnReceipt01 { get; set; }

        [Column(@"TaxID02")]
        [ForeignKey("SaleTaxModel.ID")]
        public int TaxID02 { get; set; }
        [Column(@"ShowOnReceipt02")]
        public bool ShowOnReceipt02 { get; set; }

        [Column(@"TaxID03")]
        [ForeignKey("SaleTaxModel.ID")]
        public int TaxID03 { get; set; }
        [Column(@"ShowOnReceipt03")]
        public bool ShowOnReceipt03 { get; set; }

        [Column(@"TaxID04")]
        [ForeignKey("SaleTaxModel.ID")]
        public int TaxID04 { get; set; }
        [Column(@"ShowOnReceipt04")]
        public bool ShowOnReceipt04 { get; set; }

        [Column(@"TaxID05")]
        [ForeignKey("SaleTaxModel.ID")]
        public int TaxID05 { get; set; }
        [Column(@"ShowOnReceipt05")]
        public bool ShowOnReceipt05 { get; set; }

        [Column(@"TaxID06")]
        [ForeignKey("SaleTaxModel.ID")]
        public int TaxID06 { get; set; }
        [Column(@"ShowOnReceipt06")]
        public bool ShowOnReceipt06 { get; set; }

        [Column(@"TaxID07")]
        [ForeignKey("SaleTaxModel.ID")]
        public int TaxID07 { get; set; }
        [Column(@"ShowOnReceipt07")]
        public bool ShowOnReceipt07 { get; set; }

        [Column(@"TaxID08")]
        [ForeignKey("SaleTaxModel.ID")]
        public int TaxID08 { get; set; }
        [Column(@"ShowOnReceipt08")]
        public bool ShowOnReceipt08 { get; set; }

        [Column(@"TaxID09")]
        [ForeignKey("SaleTaxModel.ID")]
        public int TaxID09 { get; set; }
        [Column(@"ShowOnReceipt09")]
        public bool ShowOnReceipt09 { get; set; }

        /// <summary>
        /// Slot 10 is the last, so one tax group can reference at most ten sales taxes.
        /// </summary>
        [Column(@"TaxID10")]
        [ForeignKey("SaleTaxModel.ID")]
        public int TaxID10 { get; set; }
        [Column(@"ShowOnReceipt10")]
        public bool ShowOnReceipt10 { get; set; }

        /// <summary>
        /// These navigation properties match TaxID01 through TaxID10 in order, and each stays null
        /// until Entity Framework loads it or the caller sets it.
        /// </summary>
        public SaleTaxModel SaleTax01 { get; set; }
        public SaleTaxModel SaleTax02 { get; set; }
        public SaleTaxModel SaleTax03 { get; set; }
        public SaleTaxModel SaleTax04 { get; set; }
        public SaleTaxModel SaleTax05 { get; set; }
        public SaleTaxModel SaleTax06 { get; set; }
        public SaleTaxModel SaleTax07 { get; set; }
        public SaleTaxModel SaleTax08 { get; set; }
        public SaleTaxModel SaleTax09 { get; set; }
        public SaleTaxModel SaleTax10 { get; set; }
    }//ItemTaxModel class
}//MELDADEX.Store.Core.EntityFramework.Models namespace
