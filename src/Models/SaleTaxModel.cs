/*
 * Maps one row of the Tax table to an Entity Framework entity that holds a sale tax's settings: a
 * fixed amount, a percentage, an item minimum and maximum, several flags, and two runs of bracket
 * columns. The class has no logic of its own. The constructor only gives the string and collection
 * members non-null starting values. Every other member is either a mapped column or a navigation
 * collection that links the tax to ItemModel and CompositeItemModel entities.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
	{
	[Table("Tax")]
	public class SaleTaxModel : CommonModel
		{
		/// <summary>
		/// Code and Description start as empty strings and both collections as empty HashSets, so a
		/// new tax never has null in these members and items can be added before it is saved; the
		/// numeric columns keep their default of zero and the booleans stay false.
		/// </summary>
		public SaleTaxModel()
			{
			Code        = "";
			Description = "";
			Items       = new HashSet<ItemModel>();
			ItemClasses = new HashSet<CompositeItemModel>();
			}


		/// <summary>
		/// Primary key: the table column is named ID and its store type name is given as identity.
		/// </summary>
		[Key]
		[Column("ID", TypeName = "identity")]
		public int Id { get; set; }


		[Column("FixedAmount")]
		public decimal FixedAmount { get; set; }


		/// <summary>
		/// Obsolete only makes the compiler warn when code uses this property; the attribute does
		/// not unmap it, so HQID is still read and written with the row.
		/// </summary>
		[Obsolete("not used")]
		[Column("HQID")]
		public int HQID { get; set; }


		[Column("Description")]
		public string Description { get; set; }


		/// <summary>
		/// Percentage is a double while the amounts around it are decimal, so combining it with
		/// FixedAmount or ItemMaximum in C# needs an explicit conversion.
		/// </summary>
		[Column("Percentage")]
		public double Percentage { get; set; }


		[Column("UsePartialDollar")]
		public bool UsePartialDollar { get; set; }


		[Column("ItemMaximum")]
		public decimal ItemMaximum { get; set; }


		[Column("IncludePreviousTax")]
		public bool IncludePreviousTax { get; set; }


		/// <summary>
		/// Bracket00 through Bracket30 are 31 separate decimal columns rather than a collection, so
		/// code that walks them must name each property, and the run starts at 00.
		/// </summary>
		[Column("Bracket00")]
		public decimal Bracket00 { get; set; }


		[Column("Bracket01")]
		public decimal Bracket01 { get; set; }


		[Column("Bracket02")]
		public decimal Bracket02 { get; set; }


		[Column("Bracket03")]
		public decimal Bracket03 { get; set; }


		[Column("Bracket04")]
		public decimal Bracket04 { get; set; }


		[Column("Bracket05")]
		public decimal Bracket05 { get; set; }


		[Column("Bracket06")]
		public decimal Bracket06 { get; set; }


		[Column("Bracket07")]
		public decimal Bracket07 { get; set; }


		[Column("Bracket08")]
		public decimal Bracket08 { get; set; }


		[Column("Bracket09")]
		public decimal Bracket09 { get; set; }


		[Column("Bracket10")]
		public decimal Bracket10 { get; set; }


		[Column("Bracket11")]
		public decimal Bracket11 { get; set; }


		[Column("Bracket12")]
		public decimal Bracket12 { get; set; }


		[Column("Bracket13")]
		public decimal Bracket13 { get; set; }


		[Column("Bracket14")]
		public decimal Bracket14 { get; set; }


		[Column("Bracket15")]
		public decimal Bracket15 { get; set; }


		[Column("Bracket16")]
		public decimal Bracket16 { get; set; }


		[Column("Bracket17")]
		public decimal Bracket17 { get; set; }


		[Column("Bracket18")]
		public decimal Bracket18 { get; set; }


		[Column("Bracket19")]
		public decimal Bracket19 { get; set; }


		[Column("Bracket20")]
		public decimal Bracket20 { get; set; }


		[Column("Bracket21")]
		public decimal Bracket21 { get; set; }


		[Column("Bracket22")]
		public decimal Bracket22 { get; set; }


		[Column("Bracket23")]
		public decimal Bracket23 { get; set; }


		[Column("Bracket24")]
		public decimal Bracket24 { get; set; }


		[Column("Bracket25")]
		public decimal Bracket25 { get; set; }


		[Column("Bracket26")]
		public decimal Bracket26 { get; set; }


		[Column("Bracket27")]
		public decimal Bracket27 { get; set; }


		[Column("Bracket28")]
		public decimal Bracket28 { get; set; }


		[Column("Bracket29")]
		public decimal Bracket29 { get; set; }


		[Column("Bracket30")]
		public decimal Bracket30 { get; set; }


		[Column("Code")]
		public string Code { get; set; }


		[Column("ItemMinimum")]
		public decimal ItemMinimum { get; set; }


		[Column("ApplyOverMinimum")]
		public bool ApplyOverMinimum { get; set; }


		/// <summary>
		/// BracketValue01 through BracketValue30 are 30 columns that start at 01, so there is no
		/// BracketValue00; pairing the two runs by number leaves Bracket00 without a partner.
		/// </summary>
		[Column("BracketValue01")]
		public decimal BracketValue01 { get; set; }


		[Column("BracketValue02")]
		public decimal BracketValue02 { get; set; }


		[Column("BracketValue03")]
		public decimal BracketValue03 { get; set; }


		[Column("BracketValue04")]
		public decimal BracketValue04 { get; set; }


		[Column("BracketValue05")]
		public decimal BracketValue05 { get; set; }


		[Column("BracketValue06")]
		public decimal BracketValue06 { get; set; }


		[Column("BracketValue07")]
		public decimal BracketValue07 { get; set; }


		[Column("BracketValue08")]
		public decimal BracketValue08 { get; set; }


		[Column("BracketValue09")]
		public decimal BracketValue09 { get; set; }


		[Column("BracketValue10")]
		public decimal BracketValue10 { get; set; }


		[Column("BracketValue11")]
		public decimal BracketValue11 { get; set; }


		[Column("BracketValue12")]
		public decimal BracketValue12 { get; set; }


		[Column("BracketValue13")]
		public decimal BracketValue13 { get; set; }


		[Column("BracketValue14")]
		public decimal BracketValue14 { get; set; }


		[Column("BracketValue15")]
		public decimal BracketValue15 { get; set; }


		[Column("BracketValue16")]
		public decimal BracketValue16 { get; set; }


		[Column("BracketValue17")]
		public decimal BracketValue17 { get; set; }


		[Column("BracketValue18")]
		public decimal BracketValue18 { get; set; }


		[Column("BracketValue19")]
		public decimal BracketValue19 { get; set; }


		[Column("BracketValue20")]
		public decimal BracketValue20 { get; set; }


		[Column("BracketValue21")]
		public decimal BracketValue21 { get; set; }


		[Column("BracketValue22")]
		public decimal BracketValue22 { get; set; }


		[Column("BracketValue23")]
		public decimal BracketValue23 { get; set; }


		[Column("BracketValue24")]
		public decimal BracketValue24 { get; set; }


		[Column("BracketValue25")]
		public decimal BracketValue25 { get; set; }


		[Column("BracketValue26")]
		public decimal BracketValue26 { get; set; }


		[Column("BracketValue27")]
		public decimal BracketValue27 { get; set; }


		[Column("BracketValue28")]
		public decimal BracketValue28 { get; set; }


		[Column("BracketValue29")]
		public decimal BracketValue29 { get; set; }


		[Column("BracketValue30")]
		public decimal BracketValue30 { get; set; }


		/// <summary>
		/// Navigation collection of ItemModel entities linked to this tax; it starts empty from the
		/// constructor, not null.
		/// </summary>
		public ICollection<ItemModel> Items { get; set; }

		/// <summary>
		/// Holds CompositeItemModel entities and, like Items, is non-null from construction.
		/// </summary>
		public ICollection<CompositeItemModel> ItemClasses { get; set; }
		}
	}
