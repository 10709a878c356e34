/*
 * Maps a row of POP_Mask: a mask string, a MaskOrderType, a separator, three constants and a start
 * number, each property mapped to the column of the same name.
 */
using MELDADEX.Store.Core.EntityFramework.Enums;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Table("POP_Mask")]
    public class MaskModel
    {
        private string mask = "";
        private string seperator = "";
        private string constant1 = "";
        private string constant2 = "";
        private string constant3 = "";
        private int type;
        private string sqlFormat = "";



        private long startNo;
        private int preLength;
        private int suffLength;
        /// <summary>
        /// PreLength, SuffLength and SQLFormat are plain public fields without Column attributes,
        /// separate both from the private fields above and from the mapped properties below.
        /// </summary>
        public int PreLength;
        public int SuffLength;

        public string SQLFormat = "";

        /// <summary>
        /// Mask through Constant3 start as empty strings, while Type and StartNumber start at their
        /// zero value.
        /// </summary>
        [Column("Mask")]
        public string Mask { get; set; } = "";

        [Column("Type")]
        public MaskOrderType Type { get; set; }

        [Column("Seperator")]
        public string Seperator { get; set; } = "";

        [Column("Constant1")]
        public string Constant1 { get; set; } = "";

        [Column("Constant2")]
        public string Constant2 { get; set; } = "";

        [Column("Constant3")]
        public string Constant3 { get; set; } = "";

        [Column("StartNumber")]
        public int StartNumber { get; set; }
    }
}
