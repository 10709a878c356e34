/*
 * Maps a row of AR_AccountManager on top of SynchronizableModel: a manager's code, name parts,
 * phone numbers, e-mail, an inactive flag and an optional LoginID.
 */
using MELDADEX.Store.Core.EntityFramework.Attributes;
using MELDADEX.Store.Core.EntityFramework.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Table("AR_AccountManager")]
    public class ARAccountManagerModel : SynchronizableModel
    {
        /// <summary>
        /// Every string column in this class starts as an empty string, so a new manager never
        /// holds null in them.
        /// </summary>
        [Column("Code")]
        public string Code { get; set; } = "";

        [Column("Name")]
        public string Name { get; set; } = "";

        [Column("ExtCode")]
        public string ExtCode { get; set; } = "";

        [Column("Title")]
        public string Title { get; set; } = "";

        [Column("FirstName")]
        public string FirstName { get; set; } = "";

        [Column("MiddleName")]
        public string MiddleName { get; set; } = "";

        [Column("LastName")]
        public string LastName { get; set; } = "";

        [Column("Suffix")]
        public string Suffix { get; set; } = "";

        [Column("PhoneNumber")]
        public string PhoneNumber { get; set; } = "";

        [Column("MobileNumber")]
        public string MobileNumber { get; set; } = "";

        /// <summary>
        /// The property is spelled Email while the column is EMail, and the Column attribute keeps
        /// the table's spelling.
        /// </summary>
        [Column("EMail")]
        public string Email { get; set; } = "";
        public ARAccountManagerModel()
        {

        }

        [Key]
        [Column("ID", TypeName = "identity")]
        public int ID { get; set; }

        [Column("Inactive")]
        public bool Inactive { get; set; }

        /// <summary>
        /// Nullable, unlike the other integers here, so a manager row can carry no LoginID value at
        /// all.
        /// </summary>
        [Column("LoginID")]
        public int? LoginID { get; set; }
    }
}
