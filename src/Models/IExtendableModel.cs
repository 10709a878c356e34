using System.Collections.Generic;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    /// <summary>
    /// HasExtendedProperty has no setter, so each implementer decides its value itself.
    /// </summary>
    public interface IExtendableModel
    {
        Dictionary<string, string> ExtendedPropertyCollection { get; set; }
        bool HasExtendedProperty { get; }
    }

    /// <summary>
    /// An extendable model whose extended properties are kept in an extension model of type T.
    /// </summary>
    public interface IExtendableModel<T> : IExtendableModel
        where T : IExtModel
    {
    }
}
