/*
 * Holds a column name together with its default constraint definition text.
 */
namespace MELDADEX.Store.Core.EntityFramework.Common
{
    public class DefaultConstraintsModel
    {
        public string ColumnName { get; set; }
        public string Definition { get; set; }
    }
}
