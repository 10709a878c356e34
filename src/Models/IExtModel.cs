/*
 * Contract for an extension record holding XML data and a sync GUID.
 */
using System;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    public interface IExtModel
    {
        string XmlData { get; set; }
        Guid SyncGUID { get; set; }
    }
}
