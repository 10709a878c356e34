/*
 * Maps a row of the MELDADEX_POSProfile table onto a CommonModel-derived entity through data
 * annotations. The constructor sets Id to zero and every string column to an empty string, so a
 * new instance holds no null in those columns. It also creates the RegisterExts set, so callers
 * can add to it without first checking for null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MELDADEX.Store.Core.EntityFramework.Models.ExtModels;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    /// <summary>MELDADEX_POSProfile named POSProfileModel</summary>
    [Table("MELDADEX_POSProfile")]
    public class POSProfileModel : CommonModel
    {
        /// <summary>POSProfileModel ctor</summary>
        public POSProfileModel()
        {
            this.RegisterExts = new HashSet<RegisterExtModel>();
            this.Id = 0;
            this.Code = "";
            this.Description = "";
            this.Profile = "";
        }

        /// <summary>Returns the POSProfile.Id</summary>
        [Key]
        [Column("ID", TypeName = "identity")]
        public int Id { get; set; }

        /// <summary>Gets and Sets the POSProfileModel.Code</summary>
        [Column("Code")]
        public string Code { get; set; }

        /// <summary>Gets and Sets the POSProfileModel.Description</summary>
        [Column("Description")]
        public string Description { get; set; }

        /// <summary>Gets and Sets the POSProfileModel.Profile</summary>
        [Column("Profile")]
        public string Profile { get; set; }

        /// <summary>
        /// Marked obsolete, so other code that references it gets a compiler warning carrying this
        /// message.
        /// </summary>
        [Obsolete("To be replaced with collection of RegisterModels")]
        public ICollection<RegisterExtModel> RegisterExts { get; set; }
    }
}
