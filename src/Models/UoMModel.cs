using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MELDADEX.Store.Core.EntityFramework.Common;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    /// <summary>POA_UOM named UoMModel</summary>
    [Table("POA_UOM")]
    public class UoMModel : SynchronizableModel
    {
        /// <summary>UoMModel ctor</summary>
        public UoMModel()
        {
            // The strings start as "" so a new unit never carries nulls. Inactive and HQId are set
            // explicitly to their type defaults.
            this.Code = "";
            this.ExtCode = "";
            this.Name = "";
            this.Inactive = false;
            this.HQId = 0;
        }

        /// <summary>Returns the UoMModel.Id</summary>
        [Key]
        [Column("ID", TypeName = "identity")]
        public int Id { get; set; }

        /// <summary>Gets and Sets the UoMModel.Code</summary>
        [Column("Code")]
        public string Code { get; set; }

        /// <summary>Gets and Sets the UoMModel.ExtCode</summary>
        [Column("ExtCode")]
        public string ExtCode { get; set; }

        /// <summary>Gets and Sets the UoMModel.Name</summary>
        [Column("Name")]
        public string Name { get; set; }

        /// <summary>Gets and Sets the UoMModel.Inactive</summary>
        [Column("Inactive")]
        public bool Inactive { get; set; }

        /// <summary>Gets and Sets the UoMModel.HQId</summary>
        [Column("HQId")]
        public int HQId { get; set; }

        /// <summary>
        /// Subscribers receive CancelEventArgs and can set Cancel to true to ask for the save to be
        /// stopped.
        /// </summary>
        public event CancelEventHandler UoMEvent_Saving;

        public event UoMEventSavedHandler UoMEvent_Saved;
    }
}
