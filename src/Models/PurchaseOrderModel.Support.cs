using System.Linq;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using MELDADEX.Store.Core.EntityFramework.Enums;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    public partial class PurchaseOrderModel
    {
        /// <summary>
        /// Gets Purchase Order Item Entries
        /// </summary>
        /// <returns></returns>
        public ICollection<PurchaseOrderEntryModel> PurchaseOrderItemEntries
            => this.PurchaseOrderEntries.Where(e => e.EntryType == OrderEntryType.Item).ToList();


        /// <summary>
        /// Gets Purchase Order Charge Entries
        /// </summary>
        /// <returns></returns>
        public ICollection<PurchaseOrderEntryModel> PurchaseOrderChargeEntries
            => this.PurchaseOrderEntries.Where(e => e.EntryType == OrderEntryType.Charge).ToList();
    }
}
