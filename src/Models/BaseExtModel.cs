/*
 * Abstract entity bases: BaseExtModel adds to BaseModel an XML string column of extended
 * properties and a SyncGUID column, and the generic subclass also carries a reference to a model
 * of type T that implements IExtendableModel.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    public abstract class BaseExtModel<T> : BaseExtModel where T : IExtendableModel
    {
        public T BaseExtendableModel2 { get; set; }
    }

    public abstract class BaseExtModel : BaseModel, IExtModel
    {


        /// <summary>
        /// Extended Properties in XML
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.Column("XmlData")]
        public string XmlData { get; set; }

        [System.ComponentModel.DataAnnotations.Schema.Column("SyncGUID")]
        public Guid SyncGUID { get; set; }
    }
}
