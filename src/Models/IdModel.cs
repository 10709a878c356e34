/*
 * Internal class, visible only inside this assembly, that holds a single integer ID.
 */
namespace MELDADEX.Store.Core.EntityFramework.Models
{
    class IdModel
    {
        public int ID { get; set; }
    }
}
