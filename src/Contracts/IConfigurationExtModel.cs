using MELDADEX.Store.Core.EntityFramework.Models;

namespace MELDADEX.Store.Core.EntityFramework.Contracts
{
    /// <summary>
    /// Store configuration extension holding the configuration's extended properties as XML.
    /// </summary>
    public interface IConfigurationExtModel : IExtModel
    {
    }
}
