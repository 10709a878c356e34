/*
 * Serves as the shared base for order services. It holds the SQL text subclasses run against
 * PurchaseOrder and its POD_ companion tables, generates document numbers from a stored mask, and
 * fills an order model's address and lookup text fields. Numbering runs through GetNewOrderNumber,
 * which uses FindLength and Getsqlmask to find where the sequence digits sit and to match existing
 * numbers, then builds candidates with GetNewMaskOrder. Field filling enters at PopulateFieldData
 * and dispatches through the overridable OnPopulateFieldData to the Set methods. Both paths read
 * the lazily cached Configuration for the store ID and store address.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using MELDADEX.Store.Core.EntityFramework.Contracts;
using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Models;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    public abstract class OrderBaseService : BaseService
    {
        /// <summary>
        /// The constant 0 AS Split column sits between the PurchaseOrder columns and the POD_Order
        /// columns so a row can be split into its two parts. The LEFT JOIN leaves the POD_Order
        /// half null when no companion row exists.
        /// </summary>
        protected const string GetOrderQuery = @"SELECT PurchaseOrder.*, 0 AS Split, POD_Order.* 
                                               FROM PurchaseOrder 
                                               LEFT JOIN POD_Order ON PurchaseOrder.ID = POD_Order.RmsID       
                                               WHERE PurchaseOrder.ID = @ID";

        protected const string GetUoMQuery = @"SELECT POA_UOM.* 
                                            FROM POD_Order 
                                            INNER JOIN POD_OrderEntry ON POD_OrderEntry.OrderID = POD_Order.ID
                                            INNER JOIN POA_UOM ON POA_UOM.ID = POD_OrderEntry.UOMID
                                            WHERE POD_Order.RmsID = @ID";

        protected const string GetOrderReceiptQuery = @"SELECT POD_Receipt.* 
                                                    FROM POD_Order 
                                                    INNER JOIN POD_Receipt ON POD_Receipt.OrderID = POD_Order.ID
                                                    WHERE POD_Order.RmsID = @ID";

        protected const string GetOrderInvoiceQuery = @"SELECT POD_Invoice.* 
                                                    FROM POD_Order 
                                                    INNER JOIN POD_Invoice ON POD_Invoice.OrderID = POD_Order.ID
                                                    WHERE POD_Order.RmsID = @ID";

        /// <summary>
        /// Unlike the order query, the INNER JOIN drops PurchaseOrderEntry rows that have no
        /// POD_OrderEntry companion.
        /// </summary>
        protected const string GetOrderEntriesQuery = @"SELECT PurchaseOrderEntry.*, 0 AS Split, POD_OrderEntry.* 
                                                    FROM PurchaseOrderEntry 
                                                    INNER JOIN POD_OrderEntry ON POD_OrderEntry.RmsID = PurchaseOrderEntry.ID
                                                    WHERE PurchaseOrderEntry.PurchaseOrderID = @PurchaseOrderID";

        protected const string GetOrderEntriesQueryByNumber = @"
            SELECT PurchaseOrderEntry.*, 0 AS split, POD_OrderEntry.*
            FROM PurchaseOrder 
            LEFT JOIN PurchaseOrderEntry ON PurchaseOrderEntry.PurchaseOrderID = PurchaseOrder.ID
            INNER JOIN POD_OrderEntry ON POD_OrderEntry.RmsID = PurchaseOrderEntry.ID
            WHERE PurchaseOrder.PONumber LIKE @PONumber AND PurchaseOrder.POType IN ({0})";

        protected const string GetOrderEntryDetailsQuery = @"
            SELECT PurchaseOrderEntryDetail.* 
            FROM PurchaseOrderEntry 
            INNER JOIN PurchaseOrderEntryDetail ON PurchaseOrderEntryDetail.PurchaseOrderEntryID = PurchaseOrderEntry.ID
            WHERE PurchaseOrderEntry.PurchaseOrderID = @PurchaseOrderID";

        protected const string GetOrderReceiptEntriesQuery = @"
            SELECT POD_ReceiptEntry.* 
            FROM POD_Order 
            INNER JOIN POD_Receipt ON POD_Receipt.OrderID = POD_Order.ID
            INNER JOIN POD_ReceiptEntry ON POD_ReceiptEntry.ReceiptID = POD_Receipt.ID
            WHERE POD_Order.RmsID = @RmsID";

        protected const string GetOrderInvoiceEntriesQuery = @"
            SELECT POD_InvoiceEntry.* 
            FROM POD_Order 
            INNER JOIN POD_Invoice ON POD_Invoice.OrderID = POD_Order.ID
            INNER JOIN POD_InvoiceEntry ON POD_InvoiceEntry.InvoiceID = POD_Invoice.ID
            WHERE POD_Order.RmsID = @RmsID";

        /// <summary>
        /// POA_Charge is joined on POD_OrderEntry.EntryID, so only entries whose EntryID equals a
        /// charge ID yield rows.
        /// </summary>
        protected const string GetChargesQuery = @"
            SELECT POA_Charge.* 
            FROM POD_Order 
            INNER JOIN POD_OrderEntry ON POD_OrderEntry.OrderID = POD_Order.ID
            INNER JOIN POA_Charge ON POA_Charge.ID = POD_OrderEntry.EntryID
            WHERE POD_Order.RmsID = @RmsID";

        protected const string GetOrderByPONumberQuery = @"
            SELECT PurchaseOrder.*, 0 AS Split, POD_Order.* 
            FROM PurchaseOrder 
            INNER JOIN POD_Order ON POD_Order.RmsID = PurchaseOrder.ID 
            WHERE PurchaseOrder.PONumber LIKE @PONumber AND PurchaseOrder.POType IN ({0})";

        protected const string GetStoreByOrderNumberQuery = @"
            SELECT Store.* 
            FROM Store 
            INNER JOIN PurchaseOrder ON PurchaseOrder.StoreID = Store.ID 
            WHERE PurchaseOrder.PONumber LIKE @PONumber AND PurchaseOrder.POType IN ({0})";

        protected const string GetSupplierByOrderNumberQuery = @"
            SELECT Supplier.* 
            FROM Supplier 
            INNER JOIN PurchaseOrder ON PurchaseOrder.SupplierID = Supplier.ID 
            WHERE PurchaseOrder.PONumber LIKE @PONumber AND PurchaseOrder.POType IN ({0})";

        protected const string GetCurrencyByOrderNumberQuery = @"
            SELECT Currency.* 
            FROM Currency 
            INNER JOIN PurchaseOrder ON PurchaseOrder.CurrencyID = Currency.ID 
            WHERE PurchaseOrder.PONumber LIKE @PONumber AND PurchaseOrder.POType IN ({0})";

        /// <summary>
        /// SQL LIKE character classes matching a fixed count of digits: six for a DA or TI token,
        /// three for SI and eight for SN. These are the same widths GetNewMaskOrder pads those
        /// tokens to.
        /// </summary>
        private const string cKeyDateTimeFormat = "[0-9][0-9][0-9][0-9][0-9][0-9]";
        private const string cKeyStoreID = "[0-9][0-9][0-9]";
        private const string cKeySeqNo = "[0-9][0-9][0-9][0-9][0-9][0-9][0-9][0-9]";

        /// <summary>
        /// Cached by the Configuration getter; null means not loaded yet.
        /// </summary>
        private ConfigurationModel configuration = null;
        private readonly MELDADEXStoreEntityFramework storeEntityFramework = MELDADEXStoreEntityFramework.Initialize();

        public OrderBaseService() { }
        public OrderBaseService(string connectionString) : base(connectionString) { }

        public ConfigurationModel Configuration
        {
            // Loads the first configuration record on first read, or a default ConfigurationModel
            // when there is none, so the getter does not hand back null. The cached value is
            // reused until the setter replaces it; setting null makes the next read load again.
            get
            {
                if (configuration == null)
                {
                    configuration = storeEntityFramework.ConfigurationService.GetAll().FirstOrDefault();
                    configuration = configuration ?? new ConfigurationModel();
                }
                return configuration;
            }
            set { configuration = value; }
        }
       
        /// <summary>
        /// The work is done in the virtual OnPopulateFieldData so subclasses can change which
        /// fields are filled.
        /// </summary>
        public void PopulateFieldData(IOrderBaseModel model, params PopulatedOrderField[] populatedFields)
        {
            OnPopulateFieldData(model, populatedFields);
        }

        /// <summary>
        /// Finds the highest existing number that fits the mask and takes the digits at the
        /// sequence position. It adds one, then steps forward until no row in POD_Order, or
        /// POD_Invoice for invoices, already has the built number.
        /// </summary>
        public string GetNewOrderNumber(MaskOrderType objType, bool isInvoice = false)
        {
            MaskModel mask = FindBy<MaskModel>("Type = @Type", new { Type = (int)objType }).FirstOrDefault();
            bool hasSeperator = false;
            string maskWithoutSeperator = mask.Mask;
            // Mask tokens are two characters long, so separators are removed before the prefix and
            // suffix lengths are measured.
            if (mask.Seperator.Trim().Length > 0)
            {
                maskWithoutSeperator = maskWithoutSeperator.Replace(mask.Seperator, "");
                hasSeperator = true;
            }
            // PreLength counts the characters ahead of the SN token and SuffLength those after it.
            // Example: mask C1-SN with separator - and Constant1 PO becomes C1SN. C1 adds 2 and
            // the following separator adds 1, so PreLength is 3; with nothing after SN, SuffLength
            // is 0.
            mask.PreLength = FindLength(maskWithoutSeperator, hasSeperator, mask);
            mask.SuffLength = FindLength(maskWithoutSeperator.Substring(maskWithoutSeperator.IndexOf("SN") + 2), hasSeperator, mask);
            // SQLFormat turns the mask into a LIKE pattern; the example above gives PO- followed
            // by eight [0-9] classes.
            mask.SQLFormat = Getsqlmask(mask, hasSeperator);

            string strQuery = "SELECT Max(Number) FROM POD_Order WHERE [DocType]=@DocType AND Number LIKE @Format";

            // Invoice numbers are searched in POD_Invoice instead; the DocType filter stays the
            // same.
            if (isInvoice)
            {
                strQuery = strQuery.Replace("POD_Order", "POD_Invoice");
            }
            // Falls back to the plain eight-digit sequence pattern when the built pattern is just
            // %.
            if (mask.SQLFormat == "%")
            {
                mask.SQLFormat = cKeySeqNo;
            }
            string strFormat = mask.SQLFormat;
            // Wrapping in % lets the pattern match numbers with extra characters on either side.
            if (!strFormat.StartsWith("%")) strFormat = "%" + strFormat;
            if (!strFormat.EndsWith("%")) strFormat += "%";

            string strMaxNumber = ExecuteScalar(strQuery, System.Data.CommandType.Text, new[] {
                new SqlParameter("@DocType", Convert.ToInt16(objType)),
                new SqlParameter("@Format", strFormat) }).ToString();
            int seqNumber = 0;
            // An empty result means no existing number fit the pattern.
            if (strMaxNumber.Trim().Length > 0)
            {
                // Strips the suffix, then the prefix, leaving the sequence digits. In the example,
                // PO-00000041 loses 0 trailing and 3 leading characters, giving 00000041, which
                // parses to 41 and becomes 42.
                strMaxNumber = strMaxNumber.Remove(strMaxNumber.Length - mask.SuffLength, mask.SuffLength);
                strMaxNumber = strMaxNumber.Remove(0, mask.PreLength);
                
                if (mask.Seperator != "")
                {
                    strMaxNumber = strMaxNumber.Replace(mask.Seperator, "");
                }
                // If the digits do not parse, seqNumber stays 0 and becomes 1 below; StartNumber
                // then acts as a floor.
                int.TryParse(strMaxNumber, out seqNumber);
                seqNumber += 1;
                if (seqNumber < mask.StartNumber)
                {
                    seqNumber = mask.StartNumber;
                }
            }
            else
            {
                // No existing number, so numbering starts at StartNumber, with 0 treated as 1.
                seqNumber = mask.StartNumber;
                if (seqNumber == 0) seqNumber += 1;
            }

            bool noDupFound = false;
            // The duplicate check matches on Number only, across every doc type in the chosen
            // table.
            string strCountQuery = string.Format("SELECT Count([ID]) FROM {0} WHERE [NUMBER]=@Number", isInvoice == true ? "POD_Invoice" : "POD_Order");
            string strNewNumber = string.Empty;
            // Each pass builds a candidate and counts rows with that exact number. seqNumber is
            // advanced after every pass, so on exit it is one past the number returned.
            while (!noDupFound)
            {
                strNewNumber = GetNewMaskOrder(mask.Mask, mask.Seperator, mask.Constant1, mask.Constant2, mask.Constant3, seqNumber);
                noDupFound = ExecuteScalar(strCountQuery, System.Data.CommandType.Text, new[] { new SqlParameter("@Number", strNewNumber) }).ToInt() == 0;
                seqNumber++;
            }
            // The next unused sequence is assigned here only on the loaded mask object.
            mask.StartNumber = seqNumber;
            return strNewNumber;
        }

        /// <summary>
        /// Reads the mask as consecutive two-character tokens and appends each token's value. The
        /// separator goes before a token once something has been written. SN is zero-padded to
        /// eight digits and SI to three, and longer values keep all their digits. DA and TI use the
        /// current local date and time. For mask C1-SN with Constant1 PO and seqNumber 42 the
        /// result is PO-00000042.
        /// </summary>
        public string GetNewMaskOrder(string mask, string seperator, string constant1, string constant2, string constant3, long seqNumber)
        {
            StringBuilder strNewNumber = new StringBuilder();
            if (seperator.Trim().Length > 0)
            {
                mask = mask.Replace(seperator, "");
            }
            while (mask.Length > 0)
            {
                // The builder length check means no separator is written ahead of the first
                // non-empty piece, including when leading constants are empty.
                if (seperator.Trim().Length > 0 && strNewNumber.Length > 0)
                {
                    strNewNumber.Append(seperator);
                }
                switch (mask.Substring(0, 2))
                {
                    case "C1":
                        strNewNumber.Append(constant1);
                        break;
                    case "C2":
                        strNewNumber.Append(constant2);
                        break;
                    case "C3":
                        strNewNumber.Append(constant3);
                        break;
                    case "SN":
                        strNewNumber.Append(seqNumber.ToString(new string(Convert.ToChar("0"), 8)));
                        break;
                    case "SI":
                        strNewNumber.Append(Configuration.StoreId.ToString(new string(Convert.ToChar("0"), 3)));
                        break;
                    case "DA":
                        strNewNumber.Append(DateTime.Now.ToString("ddMMyy"));
                        break;
                    case "TI":
                        strNewNumber.Append(DateTime.Now.ToString("HHmmss"));
                        break;
                    default: break;
                }

                mask = mask.Remove(0, 2);
            }
            return strNewNumber.ToString();
        }

        /// <summary>
        /// Returns the character count ahead of the first SN token in strMask, or the full length
        /// when there is no SN. Widths mirror GetNewMaskOrder: constants count their length, SI at
        /// least three and DA and TI six. One is added per separator between tokens when
        /// hasSeperator is true.
        /// </summary>
        public int FindLength(string strMask, bool hasSeperator, MaskModel mask)
        {
            int intTotal = 0;

            while (strMask.Length > 0)
            {
                switch (strMask.Substring(0, 2))
                {
                    case "C1":
                        intTotal += mask.Constant1.Length;
                        break;
                    case "C2":
                        intTotal += mask.Constant2.Length;
                        break;
                    case "C3":
                        intTotal += mask.Constant3.Length;
                        break;
                    case "SN":
                        return intTotal;
                    case "SI":
                        int intTotalSI = Configuration.StoreId.ToString().Length;
                        // Matches the three-digit padding used for SI, so store ID 7 counts 3 and
                        // ID 1234 counts 4.
                        intTotal += intTotalSI > 3 ? intTotalSI : 3;
                        break;
                    case "DA":
                        intTotal += 6;
                        break;
                    case "TI":
                        intTotal += 6;
                        break;
                    default: break;
                }

                strMask = strMask.Remove(0, 2);
                // A separator is counted after each token except the last.
                if (hasSeperator & strMask.Length > 0)
                {
                    intTotal++;
                }
            }

            return intTotal;
        }

        /// <summary>
        /// Constants and separators are kept literally, and SN, SI, DA and TI become digit classes
        /// of their padded widths. The pattern therefore matches numbers shaped like the ones
        /// GetNewMaskOrder builds.
        /// </summary>
        public string Getsqlmask(MaskModel mask, bool hasSeperator)
        {
            //Function to substitute fixed length documents with
            //SQL wild card symbols.
            string strMask = mask.Mask;
            string strNewMask = "";

            if (hasSeperator)
            {
                strMask = strMask.Replace(mask.Seperator, "");
            }

            while (strMask.Length > 0)
            {
                switch (strMask.Substring(0, 2))
                {
                    case "C1":
                        strNewMask = strNewMask + mask.Constant1;
                        break;
                    case "C2":
                        strNewMask = strNewMask + mask.Constant2;
                        break;
                    case "C3":
                        strNewMask = strNewMask + mask.Constant3;
                        break;
                    case "SN":
                        strNewMask = strNewMask + cKeySeqNo;
                        break;
                    case "SI":
                        strNewMask = strNewMask + cKeyStoreID;
                        break;
                    case "DA":
                        strNewMask = strNewMask + cKeyDateTimeFormat;
                        break;
                    case "TI":
                        strNewMask = strNewMask + cKeyDateTimeFormat;
                        break;
                    default: break;
                }

                strMask = strMask.Remove(0, 2);
                if (hasSeperator & strMask.Length > 0)
                {
                    strNewMask = strNewMask + mask.Seperator;
                }
            }

            return strNewMask;
        }

        /// <summary>
        /// The store ID is always stamped first. When All is requested every setter runs once and
        /// the list is not examined further. Otherwise each requested field runs its setter in list
        /// order; AddrTo and To share one setter, so asking for both runs it twice.
        /// </summary>
        protected virtual void OnPopulateFieldData(IOrderBaseModel model, params PopulatedOrderField[] populatedFields)
        {
            model.StoreId = Configuration.StoreId;
            if (populatedFields.Contains(PopulatedOrderField.All))
            {
                SetAllFields(model);
                return;
            }

            foreach (PopulatedOrderField populatedField in populatedFields)
            {
                switch (populatedField)
                {
                    case PopulatedOrderField.AddrTo:
                    case PopulatedOrderField.To: SetAddrToAndTo(model); break;
                    case PopulatedOrderField.ShipTo: SetShipTo(model); break;
                    case PopulatedOrderField.ShipViaName: SetShipVia(model); break;
                    case PopulatedOrderField.ConfirmingTo: SetConfirmingTo(model); break;
                    case PopulatedOrderField.Terms: SetTerms(model); break;
                    default: break;
                }
            }
        }

        protected void SetAllFields(IOrderBaseModel model)
        {
            SetAddrToAndTo(model);
            SetShipTo(model);
            SetShipVia(model);
            SetConfirmingTo(model);
            SetTerms(model);
        }

        /// <summary>
        /// The three checks run in sequence and later matches overwrite earlier ones. A store
        /// TransferOut takes the configured store address, and any non-TransferOut document with a
        /// found supplier takes the supplier address. A TransferIn with a found other store takes
        /// that store's address, so it wins over a supplier. Zero IDs and lookups returning null
        /// leave the fields unchanged.
        /// </summary>
        protected void SetAddrToAndTo(IOrderBaseModel model)
        {
            string storeAddress = Configuration.StoreName.Address(null, new AddressModel(Configuration));
            #region Store Outtype
            if (model.LocationType == OrderLocationType.Store && model.DocType == OrderType.TransferOut)
            {
                model.AddrTo = model.To = storeAddress;
            }
            #endregion

            #region Supplier and Other Store
            if (model.SupplierId != 0)
            {
                SupplierModel supplier = storeEntityFramework.SupplierService.Get(model.SupplierId);
                if (supplier != null)
                {
                    string supplierAddress = supplier.SupplierName.Address(supplier.ContactName, new AddressModel(supplier));
                    #region Receipt (in)
                    if (model.DocType != OrderType.TransferOut)
                    {
                        model.AddrTo = model.To = supplierAddress;
                    }
                    #endregion
                }
            }
            if (model.OtherStoreId != 0)
            {
                StoreModel otherStore = storeEntityFramework.StoreService.Get(model.OtherStoreId);
                if (otherStore != null)
                {
                    string otherStoreAddress = otherStore.Name.Address(null, new AddressModel(otherStore));
                    #region Transfer In
                    if (model.DocType == OrderType.TransferIn)
                    {
                        model.AddrTo = model.To = otherStoreAddress;
                    }
                    #endregion
                }
            }
            #endregion
        }

        /// <summary>
        /// Uses the same last-wins pattern as SetAddrToAndTo. A store location that is not
        /// TransferOut ships to the configured store, and a TransferOut ships to a found supplier.
        /// A non-zero LocationID ships to that customer for any doc type. A TransferOut with a
        /// found other store ships there last.
        /// </summary>
        protected void SetShipTo(IOrderBaseModel model)
        {
            #region Store Intype
            if (model.LocationType == OrderLocationType.Store && model.DocType != OrderType.TransferOut)
            {
                string storeAddress = Configuration.StoreName.Address(null, new AddressModel(Configuration));
                model.ShipTo = storeAddress;
            }
            #endregion

            #region Supplier, Customer, Store Outtype
            if (model.SupplierId != 0)
            {
                SupplierModel supplier = storeEntityFramework.SupplierService.Get(model.SupplierId);
                if (supplier != null)
                {
                    string supplierAddress = supplier.SupplierName.Address(supplier.ContactName, new AddressModel(supplier));
                    #region Transfer Out
                    if (model.DocType == OrderType.TransferOut)
                    {
                        model.ShipTo = supplierAddress;
                    }
                    #endregion
                }
            }
            if (model.LocationID != 0)
            {
                // LocationID is used as the customer ID here.
                CustomerModel customer = storeEntityFramework.CustomerService.Get(model.LocationID);
                if (customer != null)
                {
                    string customerAddress = (customer.FirstName + " " + customer.LastName).Address(null, new AddressModel(customer));
                    model.ShipTo = customerAddress;
                }
            }
            if (model.OtherStoreId != 0)
            {
                StoreModel otherStore = storeEntityFramework.StoreService.Get(model.OtherStoreId);
                if (otherStore != null)
                {
                    string otherStoreAddress = otherStore.Name.Address(null, new AddressModel(otherStore));
                    #region Transfer Out
                    if (model.DocType == OrderType.TransferOut)
                    {
                        model.ShipTo = otherStoreAddress;
                    }
                    #endregion
                }
            }
            #endregion
        }

        /// <summary>
        /// ID 0 or a missing record leaves ShipVia as it was.
        /// </summary>
        protected void SetShipVia(IOrderBaseModel model)
        {
            if (model.ShipViaID != 0)
            {
                ShipViaModel shipVia = storeEntityFramework.PurchaseOrderService.GetById<ShipViaModel>(model.ShipViaID);
                if (shipVia != null)
                {
                    model.ShipVia = shipVia.Name;
                }
            }
        }

        /// <summary>
        /// Stores the purchaser's Code, not a name; ID 0 or a missing record leaves ConfirmingTo as
        /// it was.
        /// </summary>
        protected void SetConfirmingTo(IOrderBaseModel model)
        {
            if (model.PurchaserID != 0)
            {
                PurchaserModel toBuyer = storeEntityFramework.PurchaseOrderService.GetById<PurchaserModel>(model.PurchaserID);
                if (toBuyer != null)
                {
                    model.ConfirmingTo = toBuyer.Code;
                }
            }
        }

        /// <summary>
        /// Same rule as SetShipVia, using the payment term's name.
        /// </summary>
        protected void SetTerms(IOrderBaseModel model)
        {
            if (model.PayTermID != 0)
            {
                PaymentTermModel paymentTerm = storeEntityFramework.PurchaseOrderService.GetById<PaymentTermModel>(model.PayTermID);
                if (paymentTerm != null)
                {
                    model.Terms = paymentTerm.Name;
                }
            }
        }
    }
}
