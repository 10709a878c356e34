/*
 * Entity for POA_ShipVia rows, holding code, name, external code, an HQId number and an inactive
 * flag; the text fields start empty rather than null.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    /// <summary>
    /// Store run shipping carrier model
    /// </summary>
    [Table("POA_ShipVia")]
    public class ShipViaModel : CommonModel
    {
        /// <summary>
        /// Key carries its full namespace because only the Schema namespace is imported.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Key]
        [Column("ID", TypeName = "identity")]
        public int ID { get; set; }

        [Column("Code")]
        public string Code { get; set; } = "";

        [Column("Name")]
        public string Name { get; set; } = "";

        [Column("Inactive")]
        public bool Inactive { get; set; }

        [Column("ExtCode")]
        public string ExtCode { get; set; } = "";

        [Column("HQId")]
        public int HQId { get; set; }
    }
}
