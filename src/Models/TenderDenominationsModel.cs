/*
 * Maps a row of the TenderDenominations table to an entity that gives a denomination's description
 * and decimal value and ties it to a TenderModel through TenderId and the Tender navigation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MELDADEX.Store.Core.EntityFramework.Enums;


namespace MELDADEX.Store.Core.EntityFramework.Models
	{
	/// <summary>
	/// With no constructor, Description starts null on a new instance, unlike the string members of
	/// the other models.
	/// </summary>
	[Table("TenderDenominations")]
	public class TenderDenominationsModel : CommonModel
		{
		[Key]
		[Column("ID", TypeName = "identity")]
		public int Id { get; set; }


		[Column("Description")]
		public string Description { get; set; }


		[Column("Value")]
		public decimal Value { get; set; }


		[ForeignKey("TenderMode.ID")]
		[Column("TenderID")]
		public int TenderId { get; set; }


		public TenderModel Tender { get; set; }
		}
	}
