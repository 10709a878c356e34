/*
 * Entity for the TransactionEntryExt table that ties BaseExtModel data to a transaction entry by
 * EntryID, which is the only column it declares.
 */
using MELDADEX.Store.Core.EntityFramework.Models;
using MELDADEX.Store.Core.EntityFramework.Contracts;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models.ExtModels
{
    [Table("TransactionEntryExt")]
    public class TransactionEntryExtModel : BaseExtModel, ITransactionEntryExtModel
    {
        [Column("EntryID")]
        public int EntryID { get; set; }

        public TransactionEntryExtModel()
        {
        }
    }
}
