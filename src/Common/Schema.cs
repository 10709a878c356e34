/*
 * Describes a table by name and its columns, each with property name, type name, column name, CLR
 * type and a nullable, three-state Key flag.
 */
using System.Collections.Generic;

namespace MELDADEX.Store.Core.EntityFramework.Common
{
	internal class Schema
	{
		public string TableName { get; set; }
		public List<Column> Columns { get; set; }
	}

	internal class Column
	{
		public string PropertyName { get; set; }
		public string TypeName { get; set; }
		public string Name { get; set; }
		public System.Type Type { get; set; }
		public bool? Key { get; set; }
	}
}
