/*
 * Reports whether the database defines a view named GetSyncGuidView by counting matching rows in
 * INFORMATION_SCHEMA.VIEWS.
 */
using System.Data;
using System.Data.SqlClient;
using MELDADEX.Store.Core.EntityFramework.Extensions;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
	public class ConfigurationExtService : BaseService
	{
		const string CheckGetSyncGuidViewExistenceQuery =
			"SELECT COUNT(*) " +
			"FROM INFORMATION_SCHEMA.VIEWS WHERE TABLE_NAME = 'GetSyncGuidView'";
		
		public ConfigurationExtService()
			: base()
		{
		}

		public ConfigurationExtService(string connectionString)
			: base(connectionString)
		{
		}

		/// <summary>
		/// True only when the count is exactly 1; any exception returns false.
		/// </summary>
		public bool IsCentralAware()
		{
			try
			{
				return (ExecuteScalar(CheckGetSyncGuidViewExistenceQuery, CommandType.Text)
					.ToInt() == 1);
			}
			catch
			{
				return false;
			}
		}
	}
}
