/*
 * Two generic abstract bases stacked on a non-generic BaseExtendableModel. The one-parameter form
 * keeps an extension model; the two-parameter form adds a policy model and a string-to-string
 * dictionary of policy properties.
 */
using System.Collections.Generic;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    public abstract class BaseExtendableModel<TExtModel, TPolicyModel> : BaseExtendableModel<TExtModel>, IExtendableModel<TExtModel>
        where TExtModel : IExtModel
        where TPolicyModel : IExtModel
    {
        // Extended Properties
        public Dictionary<string, string> PolicyExtendedPropertyCollection { get; set; }

        // Models
        public TPolicyModel PolicyModel { get; set; }
    }

    public abstract class BaseExtendableModel<TExtModel> : BaseExtendableModel, IExtendableModel<TExtModel>, IExtendableModel
        where TExtModel : IExtModel
    {
        // Models
        internal TExtModel ExtModel { get; set; }
    }
}
