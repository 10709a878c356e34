using MELDADEX.Store.Core.EntityFramework.Contracts;
using MELDADEX.Store.Core.EntityFramework.Models;
using MELDADEX.Store.Core.EntityFramework.Models.ExtModels;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models.ExtModels
{
    /// <summary>
    /// Declares no members; anything this table maps comes from BaseExtModel.
    /// </summary>
    [Table("ConfigurationExt")]
    public class ConfigurationExtModel : BaseExtModel, IConfigurationExtModel
    {
        public ConfigurationExtModel()
        {
        }
    }
}
