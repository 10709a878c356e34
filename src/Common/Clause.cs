/*
 * Pairs an SQL text fragment with the SqlParameter objects that go with it.
 */
using System.Collections.Generic;
using System.Data.SqlClient;

namespace MELDADEX.Store.Core.EntityFramework.Common
{
	public class Clause
	{
		public string Sql { get; set; }
		public IList<SqlParameter> Parameters { get; set; }
	}
}
