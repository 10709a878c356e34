/*
 * Holds a SQL Server query template that lists the column name and default-constraint definition
 * for each default constraint on a named table.
 */
namespace MELDADEX.Store.Core.EntityFramework.Common
{
    public class MELDADEXStoreSqlCommandText
    {
        /// <summary>
        /// The {0} placeholder is filled by string.Format inside a quoted literal, so callers must
        /// double any single quotes first, as GetDefaultConstrains does.
        /// </summary>
        public const string SQLCOMMANDTEXT_DEFAULT_CONSTRAINTS = @"SELECT col.[name] AS ColumnName, con.[Definition]
            FROM sys.default_constraints con
                LEFT OUTER JOIN sys.objects t ON con.parent_object_id = t.object_id
                LEFT OUTER JOIN sys.all_columns col ON con.parent_column_id = col.column_id AND con.parent_object_id = col.object_id
            WHERE t.name = '{0}'";
    }
}
