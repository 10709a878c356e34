using System;
using MELDADEX.Store.Core.EntityFramework.Models;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models.ExtModels
{
    /// <summary>
    /// Use this model to extend data 
    /// for registers stored in the Register table.
    /// </summary>
    /// <seealso cref="MELDADEX.Store.Core.EntityFramework.Models.RegisterModel"/>
    [Obsolete("To be merged into Register Model")]
    [Table("RegisterExt")]
    public class RegisterExtModel : BaseExtModel<RegisterModel>, Contracts.IRegisterExtModel
    {
        /// <summary>
        /// Zeroed IDs mark a record with no register or POS profile assigned and no database
        /// identity yet.
        /// </summary>
        public RegisterExtModel()
        {
            Id = 0;
            POSProfileId = 0;
            RegisterId = 0;
        }

        [Key]
        [Column("ID", TypeName = "identity")]
        public int Id { get; set; }

        /// <summary>
        /// The ID of the POS Profile
        /// </summary>
        [Column("POSProfileID")]
        public int POSProfileId { get; set; }

        /// <summary>
        /// The ID of the register
        /// </summary>
        [Column("RegisterID")]
        public int RegisterId { get; set; }

        /// <summary>
        /// XML serialized extended data.
        /// </summary>
        /// <remarks>
        /// COLUMN: ExtendedData
        /// </remarks>
        [Column("ExtendedData")]
        public string XmlData { get; set; }

        public RegisterModel Register { get; set; }
        public POSProfileModel POSProfile { get; set; }

    }
}
