using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    /// <summary>ReasonCode named ReasonCodeModel</summary>
    [Table("ReasonCode")]
    public class ReasonCodeModel : CommonModel
    {
        /// <summary>ReasonCodeModel ctor</summary>
        public ReasonCodeModel()
        {
            // StartDate and EndDate are not set here. Because they are not nullable, a new reason
            // code holds DateTime.MinValue for both until a caller assigns real dates.
            this.HQID = 0;
            this.Code = "";
            this.Description = "";
            // Type starts at 0. HQID is obsolete but still mapped to a column, so it is given 0
            // and written with the row.
            this.Type = 0;
        }

        /// <summary>Returns the ReasonCodeModel.Id</summary>
        [Key]
        [Column("ID", TypeName = "identity")]
        public int Id { get; set; }

        /// <summary>Gets and Sets the ReasonCodeModel.Code</summary>
        [Column("Code")]
        public string Code { get; set; }

        /// <summary>Gets and Sets the ReasonCodeModel.Description</summary>
        [Column("Description")]
        public string Description { get; set; }

        /// <summary>Gets and Sets the ReasonCodeModel.StartDate</summary>
        [Column("StartDate")]
        public DateTime StartDate { get; set; }

        /// <summary>Gets and Sets the ReasonCodeModel.EndDate</summary>
        [Column("EndDate")]
        public DateTime EndDate { get; set; }

        /// <summary>Gets and Sets the ReasonCodeModel.Type</summary>
        [Column("Type")]
        public int Type { get; set; }


        /// <summary>Gets and Sets the ReasonCodeModel.HQId</summary>
        [Column("HQID")]
        [Obsolete("not used")]
        public int HQID { get; set; }
    }
}
