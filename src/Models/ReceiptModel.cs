/*
 * Maps a row of the Receipt table: a description, a title, one template string for each of cancel,
 * drop, layaway, payment, payout, quote, sale, work order and report, and the owning store id. It
 * derives from CommonModel.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Table("Receipt")]
    public class ReceiptModel : CommonModel
    {
        /// <summary>
        /// Each template starts as an empty string rather than null, so code reading a new instance
        /// always gets a string; StoreId starts at 0 and Store stays null until assigned.
        /// </summary>
        public ReceiptModel()
        {
            Description = "";
            Title = "";
            TemplateCancel = "";
            TemplateDrop = "";
            TemplateLayaway = "";
            TemplatePayment = "";
            TemplatePayout = "";
            TemplateQuote = "";
            TemplateSale = "";
            TemplateWorkOrder = "";
            TemplateReport = "";
            StoreId = 0;
        }

        [Key]
        [Column("ID", TypeName = "identity")]
        public int Id { get; set; }

        [Column("Description")]
        public string Description { get; set; }

        [Column("Title")]
        public string Title { get; set; }

        [Column("TemplateCancel")]
        public string TemplateCancel { get; set; }

        [Column("TemplateDrop")]
        public string TemplateDrop { get; set; }

        [Column("TemplateLayaway")]
        public string TemplateLayaway { get; set; }

        [Column("TemplatePayment")]
        public string TemplatePayment { get; set; }

        [Column("TemplatePayout")]
        public string TemplatePayout { get; set; }

        [Column("TemplateQuote")]
        public string TemplateQuote { get; set; }

        [Column("TemplateSale")]
        public string TemplateSale { get; set; }

        [Column("TemplateWorkOrder")]
        public string TemplateWorkOrder { get; set; }

        [Column("TemplateReport")]
        public string TemplateReport { get; set; }

        [ForeignKey("StoreModel.ID")]
        [Column("StoreID")]
        public int StoreId { get; set; }

        public StoreModel Store { get; set; }
    }
}
