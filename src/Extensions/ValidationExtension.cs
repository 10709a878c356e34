/*
 * Extension helpers that format notification errors and test strings, objects and collections for
 * null or empty.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace MELDADEX.Store.Core.EntityFramework.Extensions
{
	public static class ValidationExtension
	{
		#region NotificationCollection

		public static string GetErrors(this Common.NotificationCollection notifications)
		{
			var error = new StringBuilder();

			// The header ends with a newline, so two notifications produce the header line
			// followed by one line for each notification's ToString().
			error.AppendFormat("These are some errors: {0}", Environment.NewLine);

			foreach (var notification in notifications)
			{
				error.AppendFormat("{0}", notification.ToString());
				error.AppendLine();
			}

			return error.ToString();
		}

		#endregion

		#region IsNullOrEmpty

		public static bool IsNullOrEmpty(this string value)
		{
			return String.IsNullOrEmpty(value);
		}

		/// <summary>
		/// Counts any object whose ToString() returns null or empty as empty.
		/// </summary>
		public static bool IsNullOrEmpty(this object value)
		{
			if (value == null)
			{
				return true;
			}

			return String.IsNullOrEmpty(value.ToString());
		}

		/// <summary>
		/// Only null counts here; ToString is never consulted.
		/// </summary>
		public static bool IsNullOrEmpty<TModel>(this TModel model)
		{
			if (model == null)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Chosen only when the static type is ICollection&lt;TModel&gt;; a List&lt;T&gt; variable
		/// binds to the generic overload above by exact match.
		/// </summary>
		public static bool IsNullOrEmpty<TModel>(this ICollection<TModel> models)
		{
			if (models == null || models.Count == 0)
				return true;
			else
				return false;
		}

		#endregion
	}
}
