/*
 * Maps a row of the Register table onto an extendable entity: device settings for one register,
 * printer options, receipt and taskpad links, and the owning store. The constructor is the only
 * logic. It assigns a starting value to almost every column, mostly zero, false, empty string or
 * the first-listed enum choice, with a few set otherwise. A group of columns is kept mapped but
 * marked obsolete. RegisterExts and Store are navigations rather than columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Models.ExtModels;
using MELDADEX.Store.Core.EntityFramework.Contracts;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Table("Register")]
    public class RegisterModel : BaseExtendableModel<IRegisterExtModel>
    {
        /// <summary>
        /// Printer1Type and Printer2Name are not assigned here, so they keep the language defaults:
        /// the zero value of PrinterType and null.
        /// </summary>
        public RegisterModel()
        {
            // Created up front so callers can add extension rows without a null check.
            this.RegisterExts = new HashSet<RegisterExtModel>();
            this.Description = "";
            this.PoleDisplayEnabled = false;
            this.Receipt2Id = 0;
            this.ScaleEnabled = false;
            this.ScaleTimeout = 0;
            this.ScannerEnabled = false;
            this.ZZBatchNumber = 0;
            this.Number = 0;
            this.CurrentBatchNumber = 0;
            this.Receipt1Id = 0;
            this.PoleDisplayMessageId = 0;
            this.Printer1Name = "";
            // Both receipt printers and both gift options start at DoNotPrintReceipt, so a freshly
            // built register prints nothing until these are changed.
            this.Printer1Options = PrinterOptions.DoNotPrintReceipt;
            this.Printer2Options = PrinterOptions.DoNotPrintReceipt;
            this.ChannelId = 0;
            this.NetDisplayEnabled = false;
            this.DefaultPriceLevel = PriceLevel.Standard;
            this.PoleDisplayName = "";
            this.ScaleName = "";
            this.ScannerName = "";
            // Only the second printer's type is set explicitly.
            this.Printer2Type = PrinterType.OPOS;
            this.CashDrawer1Name = "";
            this.CashDrawer1Enabled = false;
            this.CashDrawer1WaitForClose = false;
            this.CashDrawer1OpenTimeout = 0;
            this.CashDrawer2Name = "";
            this.CashDrawer2Enabled = false;
            this.CashDrawer2OpenTimeout = 0;
            this.CashDrawer2WaitForClose = false;
            this.StoreId = 0;
            this.MICRName = "";
            this.MICREnabled = false;
            this.MICRTimeout = 0;
            this.MSRName = "";
            this.MSREnabled = false;
            this.SignatureCaptureEnabled = false;
            this.SignatureCaptureFormName = "";
            this.TouchScreenEnabled = false;
            this.KeyboardId = 0;
            this.DefaultServiceId = 0;
            this.PINPadEnabled = false;
            this.PINPadName = "";
            // The only string given a non-empty default; its value is taken as is.
            this.PINPadSystem = "DUKPT";
            // TransactionHost, RealTimeSigCap and POSTaskpad are the non-zero defaults, set to 1,
            // true and 2; every other numeric or flag default here is zero or false.
            this.TransactionHost = 1;
            this.RealTimeSigCap = true;
            this.Printer1GiftOptions = PrinterOptions.DoNotPrintReceipt;
            this.Printer2GiftOptions = PrinterOptions.DoNotPrintReceipt;
            this.POSTaskpad = 2;
            this.SignatureCaptureName = "";
        }

        [Key]
        [Column("ID", TypeName = "identity")]
        public int Id { get; set; }
        [Column("Description")]
        public string Description { get; set; }
        [Column("PoleDisplayEnabled")]
        public bool PoleDisplayEnabled { get; set; }
        /// <summary>
        /// Receipt1Id and Receipt2Id both carry a ForeignKey attribute naming ReceiptModel.ID and
        /// start at zero.
        /// </summary>
        [ForeignKey("ReceiptModel.ID")]
        [Column("Receipt2ID")]
        public int Receipt2Id { get; set; }
        [Column("ScaleEnabled")]
        public bool ScaleEnabled { get; set; }
        /// <summary>
        /// Scale and MICR timeouts are doubles, while the cash drawer open timeouts are ints.
        /// </summary>
        [Column("ScaleTimeout")]
        public double ScaleTimeout { get; set; }
        [Column("ScannerEnabled")]
        public bool ScannerEnabled { get; set; }
        [Column("ZZBatchNumber")]
        public int ZZBatchNumber { get; set; }
        /// <summary>
        /// Int16, so the register number must fit in -32768 to 32767.
        /// </summary>
        [Column("Number")]
        public Int16 Number { get; set; }
        [Column("CurrentBatchNumber")]
        public int CurrentBatchNumber { get; set; }
        [ForeignKey("ReceiptModel.ID")]
        [Column("Receipt1ID")]
        public int Receipt1Id { get; set; }
        [ForeignKey("POleDisplayMessageModel.ID")]
        [Column("PoleDisplayMessageID")]
        public int PoleDisplayMessageId { get; set; }
        [Column("Printer1Name")]
        public string Printer1Name { get; set; }
        /// <summary>
        /// Stored through the PrinterOptions enum; the column holds the enum's underlying number,
        /// so renumbering enum members changes the meaning of saved rows.
        /// </summary>
        [Column("Printer1Options")]
        public PrinterOptions Printer1Options { get; set; }
        [Column("Printer2Name")]
        public string Printer2Name { get; set; }
        [Column("Printer2Options")]
        public PrinterOptions Printer2Options { get; set; }
        [Column("ChannelID")]
        public int ChannelId { get; set; }
        [Column("NetDisplayEnabled")]
        public bool NetDisplayEnabled { get; set; }
        [Column("DefaultPriceLevel")]
        public PriceLevel DefaultPriceLevel { get; set; }
        [Column("PoleDisplayName")]
        public string PoleDisplayName { get; set; }
        [Column("ScaleName")]
        public string ScaleName { get; set; }
        [Column("ScannerName")]
        public string ScannerName { get; set; }
        [Column("Printer1Type")]
        public PrinterType Printer1Type { get; set; }
        [Column("Printer2Type")]
        public PrinterType Printer2Type { get; set; }
        [Column("CashDrawer1Name")]
        public string CashDrawer1Name { get; set; }
        [Column("CashDrawer1Enabled")]
        public bool CashDrawer1Enabled { get; set; }
        [Column("CashDrawer1WaitForClose")]
        public bool CashDrawer1WaitForClose { get; set; }
        [Column("CashDrawer1OpenTimeout")]
        public int CashDrawer1OpenTimeout { get; set; }
        [Column("CashDrawer2Name")]
        public string CashDrawer2Name { get; set; }
        [Column("CashDrawer2Enabled")]
        public bool CashDrawer2Enabled { get; set; }
        [Column("CashDrawer2WaitForClose")]
        public bool CashDrawer2WaitForClose { get; set; }
        [Column("CashDrawer2OpenTimeout")]
        public int CashDrawer2OpenTimeout { get; set; }
        /// <summary>
        /// Plain int; the Store navigation below is the object it refers to, and EF's naming
        /// convention can pair the two by their names.
        /// </summary>
        [Column("StoreID")]
        public int StoreId { get; set; }

        #region obsolete

        /// <summary>
        /// Columns in this region stay mapped and the constructor still fills them, so inserts
        /// write the defaults; the Obsolete attribute only makes other code that reads or writes
        /// them get a compiler warning.
        /// </summary>
        [Column("MICRName")]
        [Obsolete("not used")]
        public string MICRName { get; set; }
        [Column("MICREnabled")]
        [Obsolete("not used")]
        public bool MICREnabled { get; set; }
        [Column("MICRTimeout")]
        [Obsolete("not used")]
        public double MICRTimeout { get; set; }
        [Column("MSRName")]
        [Obsolete("not used")]
        public string MSRName { get; set; }
        [Column("MSREnabled")]
        [Obsolete("not used")]
        public bool MSREnabled { get; set; }
        [Column("SignatureCaptureName")]
        [Obsolete("not used")]
        public string SignatureCaptureName { get; set; }
        [Column("SignatureCaptureEnabled")]
        [Obsolete("not used")]
        public bool SignatureCaptureEnabled { get; set; }
        [Column("SignatureCaptureFormName")]
        [Obsolete("not used")]
        public string SignatureCaptureFormName { get; set; }
        [Column("TouchScreenEnabled")]
        [Obsolete("not used")]
        public bool TouchScreenEnabled { get; set; }
        [Column("KeyboardID")]
        [Obsolete("not used")]
        public int KeyboardId { get; set; }
        [Column("DefaultServiceID")]
        [Obsolete("not used")]
        public int DefaultServiceId { get; set; }
        [Column("PINPadEnabled")]
        [Obsolete("not used")]
        public bool PINPadEnabled { get; set; }
        [Column("PINPadName")]
        [Obsolete("not used")]
        public string PINPadName { get; set; }
        [Column("PINPadSystem")]
        [Obsolete("not used")]
        public string PINPadSystem { get; set; }
        [Column("TransactionHost")]
        [Obsolete("not used")]
        public int TransactionHost { get; set; }
        [Column("RealTimeSigCap")]
        [Obsolete("not used")]
        public bool RealTimeSigCap { get; set; }
        #endregion
        /// <summary>
        /// Gift receipt options are separate from the regular Printer1Options and Printer2Options.
        /// </summary>
        [Column("Printer1GiftOptions")]
        public PrinterOptions Printer1GiftOptions { get; set; }
        [Column("Printer2GiftOptions")]
        public PrinterOptions Printer2GiftOptions { get; set; }
        /// <summary>
        /// Taskpad link carried as a bare int with a ForeignKey attribute naming TaskPadModel.ID.
        /// </summary>
        [ForeignKey("TaskPadModel.ID")]
        [Column("POSTaskpad")]
        public int POSTaskpad { get; set; }

        /// <summary>
        /// Left null by the constructor; it is filled only when the store is loaded or assigned.
        /// </summary>
        public StoreModel Store { get; set; }

        /// <summary>
        /// Obsolete, so referencing it from other code raises a compiler warning with this message.
        /// </summary>
        [Obsolete( "To be replaced with a collection of extended CashierModel" )]
        public ICollection<RegisterExtModel> RegisterExts { get; set; }
    }
}
