/*
 * Holds an integer Id alongside a string Code.
 */
namespace MELDADEX.Store.Core.EntityFramework.Common
{
    public class UniqueConstraintModel
    {
        public int Id { get; set; }
        public string Code { get; set; }
    }
}
