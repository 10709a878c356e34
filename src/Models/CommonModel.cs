/*
 * Abstract model base that adds a row-version byte array, which Entity Framework uses as an
 * optimistic concurrency token for the row.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    public abstract class CommonModel : BaseModel
    {
        [Timestamp()]
        [Column(@"DBTimeStamp", TypeName = "timestamp")]
        public byte[] DBTimeStamp { get; set; }
    }//CommonModel class
}//MELDADEX.Store.Core.EntityFramework.Models namespace
