/*
 * Maps a row of the Currency table with its exchange rate, description, code and locale, and holds
 * the tenders linked to it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MELDADEX.Store.Core.EntityFramework.Enums;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    /// <summary>
    /// Design Database Type
    /// </summary>
    [Table("Currency")]
    public class CurrencyModel : CommonModel
    {
        /// <summary>
        /// ExchangeRate is not assigned here, so a new currency has a rate of 0.0. LocaleId = 0
        /// compiles because the literal 0 converts to any enum type.
        /// </summary>
        public CurrencyModel()
        {
            HQID = 0;
            Description = "";
            Code = "";
            LocaleId = 0;
            // Tenders starts as an empty HashSet, so it is never null on a new instance; whether
            // two tenders count as duplicates depends on TenderModel's equality.
            Tenders = new HashSet<TenderModel>();
        }

        [Key]
        [Column("ID", TypeName = "identity")]
        public int Id { get; set; }

        [Column("ExchangeRate")]
        public double ExchangeRate { get; set; }

        [Column("Description")]
        public string Description { get; set; }

        [Obsolete("not used")]
        [Column("HQID")]
        public int HQID { get; set; }

        [Column("Code")]
        public string Code { get; set; }

        [Column("LocaleID")]
        public Locale LocaleId { get; set; }

        public ICollection<TenderModel> Tenders { get; set; } 
    }
}
