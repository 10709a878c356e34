/*
 * Builds and runs insert, update and delete statements for model types through commands from the
 * shared data context. It also has a few read helpers that hand off to query methods elsewhere in
 * the class. Each write method gets SQL, and usually parameters, from SqlBuilder, copies them onto
 * a new command, executes it and disposes the command. Range variants reuse one command per call,
 * clearing parameters between models. They either collect scalar results or sum affected-row
 * counts. Sync and async methods mirror each other step for step.
 */
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
	public partial class BaseService
	{
		/// <summary>
		/// Returns the first column of the first row produced by the insert statement. When
		/// IsNullOrEmpty reports the model as null or empty, it returns a boxed 0 without creating
		/// a command.
		/// </summary>
		protected virtual async Task<object> AddAsync<TModel>(TModel model) where TModel : new()
		{
			if (model.IsNullOrEmpty())
			{
				return 0;
			}

			using (var command = _dataContext.CreateCommand())
			{
				var clause = SqlBuilder.Insert(model);
				command.CommandType = CommandType.Text;
				command.CommandText = clause.Sql;
				// Null parameters means the statement carries no placeholders, so AddRange is
				// skipped rather than called with nothing.
				if (clause.Parameters != null)
					command.Parameters.AddRange(clause.Parameters.ToArray());
				return await command.ExecuteScalarAsync();
			}
		}

		/// <summary>
		/// Inserts models in the collection's order and returns their scalars in that same order;
		/// two models give a two-element list. Null or empty input returns null, not an empty list,
		/// while the int-returning range methods return 0 in that case.
		/// </summary>
		protected virtual IList<object> AddRange<TModel>(ICollection<TModel> models) where TModel : new()
		{
			if (models.IsNullOrEmpty())
			{
				return null;
			}

			using (var command = _dataContext.CreateCommand())
			{
				IList<object> result = new List<object>();
				foreach (var model in models)
				{
					var clause = SqlBuilder.Insert(model);
					command.CommandType = CommandType.Text;
					command.CommandText = clause.Sql;
					if (clause.Parameters != null)
						command.Parameters.AddRange(clause.Parameters.ToArray());
					result.Add(command.ExecuteScalar());
					// The command is reused on each pass, so clearing here keeps this model's
					// parameters from being added to the next model's statement alongside its own.
					command.Parameters.Clear();
				}
				return result;
			}
		}

		protected virtual async Task<IList<object>> AddRangeAsync<TModel>(ICollection<TModel> models) where TModel : new()
		{
			if (models.IsNullOrEmpty())
			{
				return null;
			}

			using (var command = _dataContext.CreateCommand())
			{
				IList<object> result = new List<object>();
				foreach (var model in models)
				{
					var clause = SqlBuilder.Insert(model);
					command.CommandType = CommandType.Text;
					command.CommandText = clause.Sql;
					if (clause.Parameters != null)
						command.Parameters.AddRange(clause.Parameters.ToArray());
					// Each insert is awaited before the next begins, so statements on the shared
					// command run one after another, never concurrently.
					result.Add(await command.ExecuteScalarAsync());
					command.Parameters.Clear();
				}
				return result;
			}
		}

		/// <summary>
		/// Returns the affected-row count reported for the update, or 0 when the model is skipped
		/// as null or empty.
		/// </summary>
		protected virtual int Modify<TModel>(TModel model) where TModel : new()
		{
			if (model.IsNullOrEmpty())
			{
				return 0;
			}

			using (var command = _dataContext.CreateCommand())
			{
				var clause = SqlBuilder.Update(model);
				command.CommandType = CommandType.Text;
				command.CommandText = clause.Sql;
				if (clause.Parameters != null)
					command.Parameters.AddRange(clause.Parameters.ToArray());
				return command.ExecuteNonQuery();
			}
		}

		protected virtual async Task<int> ModifyAsync<TModel>(TModel model) where TModel : new()
		{
			if (model.IsNullOrEmpty())
			{
				return 0;
			}

			using (var command = _dataContext.CreateCommand())
			{
				var clause = SqlBuilder.Update(model);
				command.CommandType = CommandType.Text;
				command.CommandText = clause.Sql;
				if (clause.Parameters != null)
					command.Parameters.AddRange(clause.Parameters.ToArray());
				return await command.ExecuteNonQueryAsync();
			}
		}

		/// <summary>
		/// Sums affected rows over all models; three models that update 1, 1 and 0 rows give 2.
		/// </summary>
		protected virtual int ModifyRange<TModel>(ICollection<TModel> models) where TModel : new()
		{
			if (models.IsNullOrEmpty())
			{
				return 0;
			}

			using (var command = _dataContext.CreateCommand())
			{
				var result = 0;
				foreach (var model in models)
				{
					var clause = SqlBuilder.Update(model);
					command.CommandType = CommandType.Text;
					command.CommandText = clause.Sql;
					if (clause.Parameters != null)
						command.Parameters.AddRange(clause.Parameters.ToArray());
					result += command.ExecuteNonQuery();
					command.Parameters.Clear();
				}
				return result;
			}
		}

		protected virtual async Task<int> ModifyRangeAsync<TModel>(ICollection<TModel> models) where TModel : new()
		{
			if (models.IsNullOrEmpty())
			{
				return 0;
			}

			using (var command = _dataContext.CreateCommand())
			{
				var result = 0;
				foreach (var model in models)
				{
					var clause = SqlBuilder.Update(model);
					command.CommandType = CommandType.Text;
					command.CommandText = clause.Sql;
					if (clause.Parameters != null)
						command.Parameters.AddRange(clause.Parameters.ToArray());
					result += await command.ExecuteNonQueryAsync();
					command.Parameters.Clear();
				}
				return result;
			}
		}

		/// <summary>
		/// No null-or-empty check runs here: the model goes straight to SqlBuilder.Delete, and the
		/// reported row count is returned.
		/// </summary>
		protected virtual int Remove<TModel>(TModel model) where TModel : new()
		{
			using (var command = _dataContext.CreateCommand())
			{
				var clause = SqlBuilder.Delete(model);
				command.CommandType = CommandType.Text;
				command.CommandText = clause.Sql;
				if (clause.Parameters != null)
					command.Parameters.AddRange(clause.Parameters.ToArray());
				return command.ExecuteNonQuery();
			}
		}

		protected virtual async Task<int> RemoveAsync<TModel>(TModel model) where TModel : new()
		{
			using (var command = _dataContext.CreateCommand())
			{
				var clause = SqlBuilder.Delete(model);
				command.CommandType = CommandType.Text;
				command.CommandText = clause.Sql;
				if (clause.Parameters != null)
					command.Parameters.AddRange(clause.Parameters.ToArray());
				return await command.ExecuteNonQueryAsync();
			}
		}

		/// <summary>
		/// An empty collection runs no statement and returns 0. Each delete's row count is added to
		/// the total, as in ModifyRange.
		/// </summary>
		protected virtual int RemoveRange<TModel>(ICollection<TModel> models) where TModel : new()
		{
			using (var command = _dataContext.CreateCommand())
			{
				var result = 0;
				foreach (var model in models)
				{
					var clause = SqlBuilder.Delete(model);
					command.CommandType = CommandType.Text;
					command.CommandText = clause.Sql;
					if (clause.Parameters != null)
						command.Parameters.AddRange(clause.Parameters.ToArray());
					result += command.ExecuteNonQuery();
					command.Parameters.Clear();
				}
				return result;
			}
		}

		protected virtual async Task<int> RemoveRangeAsync<TModel>(ICollection<TModel> models) where TModel : new()
		{
			using (var command = _dataContext.CreateCommand())
			{
				var result = 0;
				foreach (var model in models)
				{
					var clause = SqlBuilder.Delete(model);
					command.CommandType = CommandType.Text;
					command.CommandText = clause.Sql;
					if (clause.Parameters != null)
						command.Parameters.AddRange(clause.Parameters.ToArray());
					result += await command.ExecuteNonQueryAsync();
					command.Parameters.Clear();
				}
				return result;
			}
		}

		/// <summary>
		/// Deletes TModel rows by id. Only CommandText is set, because
		/// SqlBuilder.Delete&lt;TModel&gt;(ids) returns the whole statement as a string with no
		/// separate parameter list, and the command type stays as created.
		/// </summary>
		protected virtual int Remove<TModel>(params int[] ids) where TModel : new()
		{
			using (var command = _dataContext.CreateCommand())
			{
				command.CommandText = SqlBuilder.Delete<TModel>(ids);
				return command.ExecuteNonQuery();
			}
		}

		protected virtual async Task<int> RemoveAsync<TModel>(params int[] ids) where TModel : new()
		{
			using (var command = _dataContext.CreateCommand())
			{
				command.CommandText = SqlBuilder.Delete<TModel>(ids);
				return await command.ExecuteNonQueryAsync();
			}
		}

		/// <summary>
		/// SqlBuilder.Delete&lt;TModel&gt; combines deleteCriteria with TModel's delete statement;
		/// the result is the number of rows affected.
		/// </summary>
		protected virtual int Remove<TModel>(string deleteCriteria) where TModel : new()
		{
			using (var command = _dataContext.CreateCommand())
			{
				command.CommandText = SqlBuilder.Delete<TModel>(deleteCriteria);
				return command.ExecuteNonQuery();
			}
		}

		protected virtual async Task<int> RemoveAsync<TModel>(string deleteCriteria) where TModel : new()
		{
			using (var command = _dataContext.CreateCommand())
			{
				command.CommandText = SqlBuilder.Delete<TModel>(deleteCriteria);
				return await command.ExecuteNonQueryAsync();
			}
		}

		/// <summary>
		/// Runs caller-written SQL, or a stored procedure when commandType says so. Because
		/// parameters is dynamic, the call to SqlBuilder.GetSqlParameters is bound at runtime to
		/// whatever object is passed.
		/// </summary>
		public virtual int Remove<TModel>(string sql, dynamic parameters = null,
			CommandType commandType = CommandType.Text) where TModel : new()
		{
			using (var command = _dataContext.CreateCommand())
			{
				command.CommandType = commandType;
				command.CommandText = sql;
				// Without parameters the SQL is sent as written, with no parameter collection
				// added.
				if (parameters != null)
					command.Parameters.AddRange(SqlBuilder.GetSqlParameters(parameters));
				return command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Async twin of the method above, with the same command type handling and parameter
		/// conversion.
		/// </summary>
		public virtual async Task<int> RemoveAsync<TModel>(string sql, dynamic parameters = null,
			CommandType commandType = CommandType.Text) where TModel : new()
		{
			using (var command = _dataContext.CreateCommand())
			{
				command.CommandType = commandType;
				command.CommandText = sql;
				if (parameters != null)
					command.Parameters.AddRange(SqlBuilder.GetSqlParameters(parameters));
				return await command.ExecuteNonQueryAsync();
			}
		}

		/// <summary>
		/// Builds a SELECT for TModel with filterCommand applied through SqlBuilder.SelectCommand,
		/// then lets GetBy run it with the given values.
		/// </summary>
		public virtual IList<TModel> FindBy<TModel>(string filterCommand, dynamic prarameterValues) where TModel : new()
		{
			string sqlCommand = SqlBuilder.SelectCommand<TModel>(filterCommand);

			return this.GetBy<TModel>(sqlCommand, prarameterValues);
		}

		/// <summary>
		/// Passes caller-written SQL straight to GetBy. A call with a string and an anonymous
		/// object binds here; a string alone or with a CommandType binds to the overload below.
		/// </summary>
		public virtual IList<TModel> QueryBy<TModel>(string sqlCommand, dynamic prarameterValues) where TModel : new()
		{
			return this.GetBy<TModel>(sqlCommand, prarameterValues);
		}

		/// <summary>
		/// Routes explicit SqlParameter arrays and a command type to ExecuteReader, which maps the
		/// rows to TModel instances.
		/// </summary>
		public virtual IList<TModel> QueryBy<TModel>(string sqlCommand, CommandType commandType = CommandType.Text,
			System.Data.SqlClient.SqlParameter[] sqlParams = null) where TModel : new()
		{
			return this.ExecuteReader<TModel>(sqlCommand, commandType, sqlParams);
		}
	}
}
