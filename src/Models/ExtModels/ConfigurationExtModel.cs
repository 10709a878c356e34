/*
 * Maps the ConfigurationExt table and implements IConfigurationExtModel so configuration extension
 * data can be handled through that contract. The empty constructor leaves every property at its
 * CLR default, so Id is 0 on a new instance.
 */
using MELDADEX.Store.Core.EntityFramework.Contracts;
using MELDADEX.Store.Core.EntityFramework.Models;
using MELDADEX.Store.Core.EntityFramework.Models.ExtModels;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models.ExtModels
{
    /// <summary>
    /// Declares only its key; the other columns come from BaseExtModel.
    /// </summary>
    [Table("ConfigurationExt")]
    public class ConfigurationExtModel : BaseExtModel, IConfigurationExtModel
    {
        public ConfigurationExtModel()
        {
        }

        [Key]
        [Column("ID", TypeName = "identity")]
        public int Id { get; set; }
    }
}
