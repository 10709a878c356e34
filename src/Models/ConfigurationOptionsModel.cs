/*
 * Wraps a ConfigurationModel and presents its integer option fields Options to Options4 as named
 * boolean flags. Each flag property passes a fixed pair to the private helpers: which field (1 to
 * 4) and a bit position counted from 1 at the least significant end. Reads turn the field into a
 * base-2 string and test one character. Writes turn it into a string, pad it when it is too short,
 * change one character and parse it back into the same field. Configuration is held by reference,
 * so every setter changes the wrapped object directly, and it must be non-null before any flag is
 * used.
 */
using System;
using System.Text;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
	public class ConfigurationOptionsModel : BaseModel
	{
		#region Constructors

		/// <summary>
		/// Keeps the given object as it is; nothing checks for null, and every flag access
		/// dereferences it.
		/// </summary>
		public ConfigurationOptionsModel(ConfigurationModel configuration)
		{
			Configuration = configuration;
		}

		#endregion

		/// <summary>
		/// Convert.ToString(int, 2) writes the digits without leading zeros: 5 gives "101" and 0
		/// gives "0". A negative value gives all 32 two's-complement digits, starting with '1'.
		/// </summary>
		private string GetOptionsValueAsByte(int options)
		{
			var convertToBinary = Convert.ToString(options, 2);

			return convertToBinary;
		}

		/// <summary>
		/// Gets the configuration option value.
		/// </summary>
		/// <param name="optionsType">Type of the options.</param>
		/// <param name="bytePosition">The byte position.</param>
		/// <returns></returns>
		private bool GetConfigurationOption(int optionsType, int bytePosition)
		{
			//get the appropriate options set (options1-4)
			var optionsNumber = 0;

			// An optionsType outside 1 to 4 leaves optionsNumber at 0, whose string "0" makes
			// every position read false.
			switch (optionsType)
			{
				case 1:
					optionsNumber = Configuration.Options;
					break;
				case 2:
					optionsNumber = Configuration.Options2;
					break;
				case 3:
					optionsNumber = Configuration.Options3;
					break;
				case 4:
					optionsNumber = Configuration.Options4;
					break;
			}

			//get the options in their byte form
			var optionsByte = GetOptionsValueAsByte(optionsNumber);

			if (!string.IsNullOrEmpty(optionsByte))
			{
				// Positions above the highest written digit are implicit leading zeros. For
				// example, options 5 ("101") with position 4 returns false.
				if (bytePosition > optionsByte.Length)
				{
					return false;
				}

				// Counting from the right, "101" at position 1 reads index 2 ('1'), at position 2
				// reads index 1 ('0') and at position 3 reads index 0 ('1'). bytePosition must be
				// at least 1, or the index passes the end of the string.
				var option = optionsByte.Substring(optionsByte.Length - bytePosition, 1); 

				return option == "1";
			}

			return false;
		}

		/// <summary>
		/// Chooses the field the same way the getter does, computes the new value with
		/// UpdateOptions and writes it back into Configuration. An optionsType outside 1 to 4
		/// changes nothing.
		/// </summary>
		private void SetConfigurationOption(int optionsType, int bytePosition, bool value)
		{
			switch (optionsType)
			{
				case 1:
					var optionsOne = UpdateOptions(Configuration.Options, bytePosition, value);

					Configuration.Options = optionsOne;
					break;
				case 2:
					var optionsTwo = UpdateOptions(Configuration.Options2, bytePosition, value);

					Configuration.Options2 = optionsTwo;
					break;
				case 3:
					var optionsThree = UpdateOptions(Configuration.Options3, bytePosition, value);

					Configuration.Options3 = optionsThree;
					break;
				case 4:
					var optionsFour = UpdateOptions(Configuration.Options4, bytePosition, value);

					Configuration.Options4 = optionsFour;
					break;
			}
		}

		/// <summary>
		/// Returns options with the bit at the 1-based position from the right set or cleared,
		/// leaving every other bit as it was. For example, options 5 ("101") at position 2 with
		/// true gives "111", which is 7.
		/// </summary>
		private int UpdateOptions(int options, int bytePosition, bool value)
		{
			var optionsByte = GetOptionsValueAsByte(options);
			var result = optionsByte.Length - bytePosition;

			// When the position lies past the existing digits, the string is left-padded to
			// exactly bytePosition characters so the target becomes index 0. For example, 5 at
			// position 5 with true turns "101" into "00101", then "10101", which is 21.
			if (result < 0)
			{
				result = 0;
				optionsByte = optionsByte.PadLeft(bytePosition, '0');
			}

			var stringBuilder = new StringBuilder(optionsByte);

			stringBuilder[result] = value ? '1' : '0';

			// Convert.ToInt32(string, 2) reads a 32-digit string with a leading '1' as negative.
			// Setting position 32 on 0 therefore yields int.MinValue rather than overflowing, and
			// a string longer than 32 digits would throw.
			return Convert.ToInt32(stringBuilder.ToString(), 2);
		}

		/// <summary>
		/// Backing object for every flag; assigning a different instance sends later reads and
		/// writes to that instance.
		/// </summary>
		public ConfigurationModel Configuration { get; set; }

		#region Customer

		/// <summary>
		/// Field 1, position 1 is the lowest bit of Options, so this flag is true exactly when
		/// Options is odd. Across all properties, each of the 32 positions of Options is used by
		/// exactly one flag.
		/// </summary>
		public bool Customer_AllowNewCustomerInPOS 
		{
			get
			{
				return GetConfigurationOption(1, 1);
			}

			set
			{
				SetConfigurationOption(1, 1, value);
			}
		}
		/// <summary>
		/// Position n stands for the value 1 &lt;&lt; (n - 1), so this flag is bit value 4 of
		/// Options2.
		/// </summary>
		public bool Customer_AlwaysDisplayFindWindowsForCustomer 
		{
			get
			{
				return GetConfigurationOption(2, 3);
			}

			set
			{
				SetConfigurationOption(2, 3, value);
			}
		}

		/// <summary>
		/// Options3 carries only positions 1 to 5 across all properties, and no property here uses
		/// Options4.
		/// </summary>
		public bool Customer_ConnectToHQToGetACustomerOpenARS 
		{
			get
			{
				return GetConfigurationOption(3, 1);
			}

			set
			{
				SetConfigurationOption(3, 1, value);
			}
		}

		public bool Customer_EnableGlobalCustomersForMultistore 
		{
			get
			{
				return GetConfigurationOption(1, 6);
			}

			set
			{
				SetConfigurationOption(1, 6, value);
			}
		}

		public bool Customer_NewCustomersDefaultAsGlobalCustomers 
		{
			get
			{
				return GetConfigurationOption(1, 3);
			}

			set
			{
				SetConfigurationOption(1, 3, value);
			}
		}

		public bool Customer_PromptForCustomerSelection 
		{
			get
			{
				return GetConfigurationOption(1, 12);
			}

			set
			{
				SetConfigurationOption(1, 12, value);
			}
		}

		public bool Customer_RequireCustomerSelectionForOrders 
		{
			get
			{
				return GetConfigurationOption(1, 18);
			}

			set
			{
				SetConfigurationOption(1, 18, value);
			}
		}

		public bool Customer_RequireCustomerSelectionForQuotes 
		{
			get
			{
				return GetConfigurationOption(1, 19);
			}

			set
			{
				SetConfigurationOption(1, 19, value);
			}
		}

		public bool Customer_RequireCustomerSelectionForSales 
		{
			get
			{
				return GetConfigurationOption(1, 17);
			}

			set
			{
				SetConfigurationOption(1, 17, value);
			}
		}

		#endregion

		#region General

		/// <summary>
		/// Options2 positions are used by exactly one flag each, except position 20, which no
		/// property maps.
		/// </summary>
		public bool General_DoNotRememberListSorts 
		{
			get
			{
				return GetConfigurationOption(2, 28);
			}

			set
			{
				SetConfigurationOption(2, 28, value);
			}
		}

		public bool General_EnableRMSNetworkService 
		{
			get
			{
				return GetConfigurationOption(2, 19);
			}

			set
			{
				SetConfigurationOption(2, 19, value);
			}
		}

		public bool General_ForceOpenCloseAmounts 
		{
			get
			{
				return GetConfigurationOption(1, 9);
			}

			set
			{
				SetConfigurationOption(1, 9, value);
			}
		}

		/// <summary>
		/// Position 32 is the sign bit of Options, so turning this flag on makes Options negative
		/// and turning it off makes it non-negative.
		/// </summary>
		public bool General_MarkJournalReceiptsAsDuplicate 
		{
			get
			{
				return GetConfigurationOption(1, 32);
			}

			set
			{
				SetConfigurationOption(1, 32, value);
			}
		}

		public bool General_RequireDecimalEntry 
		{
			get
			{
				return GetConfigurationOption(1, 20);
			}

			set
			{
				SetConfigurationOption(1, 20, value);
			}
		}

		public bool General_SuppressBackupReminder 
		{
			get
			{
				return GetConfigurationOption(1, 25);
			}

			set
			{
				SetConfigurationOption(1, 25, value);
			}
		}

		public bool General_UseBlankReceiptInJournal 
		{
			get
			{
				return GetConfigurationOption(3, 3);
			}

			set
			{
				SetConfigurationOption(3, 3, value);
			}
		}

		/// <summary>
		/// Similar in name to General_DoNotRememberListSorts, but this flag reads position 31
		/// rather than 28, so the two are independent bits of Options2.
		/// </summary>
		public bool General_DontRememberListSorts 
		{
			get
			{
				return GetConfigurationOption(2, 31);
			}

			set
			{
				SetConfigurationOption(2, 31, value);
			}
		}

		#endregion

		#region Item

		/// <summary>
		/// Position 2 of Options2 is bit value 2.
		/// </summary>
		public bool Item_AlwaysDisplayFindWindowForItems 
		{
			get
			{
				return GetConfigurationOption(2, 2);
			}

			set
			{
				SetConfigurationOption(2, 2, value);
			}
		}

		public bool Item_CalculateCostOfKits 
		{
			get
			{
				return GetConfigurationOption(1, 2);
			}

			set
			{
				SetConfigurationOption(1, 2, value);
			}
		}

		public bool Item_DisplayOutOfStock 
		{
			get
			{
				return GetConfigurationOption(1, 4);
			}

			set
			{
				SetConfigurationOption(1, 4, value);
			}
		}

		/// <summary>
		/// Position 23 of Options is bit value 4194304 (1 &lt;&lt; 22).
		/// </summary>
		public bool Item_DisplayUnknownItemScreen 
		{
			get
			{
				return GetConfigurationOption(1, 23);
			}

			set
			{
				SetConfigurationOption(1, 23, value);
			}
		}

		public bool Item_DoNotAllowSaleOfItemsWhenOutOfStock 
		{
			get
			{
				return GetConfigurationOption(1, 24);
			}

			set
			{
				SetConfigurationOption(1, 24, value);
			}
		}

		public bool Item_LookUpUnknownItems 
		{
			get
			{
				return GetConfigurationOption(1, 10);
			}

			set
			{
				SetConfigurationOption(1, 10, value);
			}
		}

		public bool Item_ShowItemExtendedDescription 
		{
			get
			{
				return GetConfigurationOption(2, 16);
			}

			set
			{
				SetConfigurationOption(2, 16, value);
			}
		}

		public bool Item_ShowItemNotes 
		{
			get
			{
				return GetConfigurationOption(2, 17);
			}

			set
			{
				SetConfigurationOption(2, 17, value);
			}
		}

		public bool Item_ShowItemSubDescriptions 
		{
			get
			{
				return GetConfigurationOption(2, 15);
			}

			set
			{
				SetConfigurationOption(2, 15, value);
			}
		}

		public bool Item_ShowPreviouslyDefinedItemSubDescriptions 
		{
			get
			{
				return GetConfigurationOption(2, 24);
			}

			set
			{
				SetConfigurationOption(2, 24, value);
			}
		}

		#endregion

		#region POS

		/// <summary>
		/// Position 29 of Options is bit value 268435456 (1 &lt;&lt; 28).
		/// </summary>
		public bool POS_AutomaticShipping 
		{
			get
			{
				return GetConfigurationOption(1, 29);
			}

			set
			{
				SetConfigurationOption(1, 29, value);
			}
		}

		public bool POS_AutomaticallyCloseChangeScreen 
		{
			get
			{
				return GetConfigurationOption(3, 2);
			}

			set
			{
				SetConfigurationOption(3, 2, value);
			}
		}

		public bool POS_DoNotRoundFoodStamps 
		{
			get
			{
				return GetConfigurationOption(2, 27);
			}

			set
			{
				SetConfigurationOption(2, 27, value);
			}
		}

		public bool POS_EnableBackOrders 
		{
			get
			{
				return GetConfigurationOption(1, 5);
			}

			set
			{
				SetConfigurationOption(1, 5, value);
			}
		}

		public bool POS_ForceLogonEachSale 
		{
			get
			{
				return GetConfigurationOption(1, 8);
			}

			set
			{
				SetConfigurationOption(1, 8, value);
			}
		}

		/// <summary>
		/// Position 5 of Options3 is bit value 16, the highest Options3 bit any property uses.
		/// </summary>
		public bool POS_PreventSaleOfInactiveItems 
		{
			get
			{
				return GetConfigurationOption(3, 5);
			}

			set
			{
				SetConfigurationOption(3, 5, value);
			}
		}

		public bool POS_PrintNoSaleReceipt 
		{
			get
			{
				return GetConfigurationOption(1, 11);
			}

			set
			{
				SetConfigurationOption(1, 11, value);
			}
		}

		public bool POS_PromptForDetailsOnTransactions 
		{
			get
			{
				return GetConfigurationOption(1, 15);
			}

			set
			{
				SetConfigurationOption(1, 15, value);
			}
		}

		public bool POS_PromptForSalesRepresentative 
		{
			get
			{
				return GetConfigurationOption(1, 13);
			}

			set
			{
				SetConfigurationOption(1, 13, value);
			}
		}

		public bool POS_RecordItemComments 
		{
			get
			{
				return GetConfigurationOption(1, 16);
			}

			set
			{
				SetConfigurationOption(1, 16, value);
			}
		}

		/// <summary>
		/// Position 30 of Options is bit value 536870912 (1 &lt;&lt; 29).
		/// </summary>
		public bool POS_RequireSalesRepresentative 
		{
			get
			{
				return GetConfigurationOption(1, 30);
			}

			set
			{
				SetConfigurationOption(1, 30, value);
			}
		}

		public bool POS_ReturnLocalCurrency 
		{
			get
			{
				return GetConfigurationOption(1, 22);
			}

			set
			{
				SetConfigurationOption(1, 22, value);
			}
		}

		public bool POS_SaveTenderInformationWithQuotes 
		{
			get
			{
				return GetConfigurationOption(2, 25);
			}

			set
			{
				SetConfigurationOption(2, 25, value);
			}
		}

		public bool POS_ShareTheOPOSPrinterWithOtherApplications 
		{
			get
			{
				return GetConfigurationOption(2, 18);
			}

			set
			{
				SetConfigurationOption(2, 18, value);
			}
		}

		public bool POS_ShowBinLocationOnPoleDisplay 
		{
			get
			{
				return GetConfigurationOption(2, 22);
			}

			set
			{
				SetConfigurationOption(2, 22, value);
			}
		}

		public bool POS_UseChangeCalculator 
		{
			get
			{
				return GetConfigurationOption(1, 26);
			}

			set
			{
				SetConfigurationOption(1, 26, value);
			}
		}

		public bool POS_UtilizeRandomWeightEANCodes 
		{
			get
			{
				return GetConfigurationOption(2, 21);
			}

			set
			{
				SetConfigurationOption(2, 21, value);
			}
		}

		public bool POS_UtilizeRandomWeightUPCCodes 
		{
			get
			{
				return GetConfigurationOption(1, 28);
			}

			set
			{
				SetConfigurationOption(1, 28, value);
			}
		}

		#endregion

		#region Purchase Order

		/// <summary>
		/// Position 32 is the sign bit of Options2, so enabling this flag makes Options2 negative.
		/// </summary>
		public bool PurchaseOrder_AllowEditOfClosedPurchaseOrders 
		{
			get
			{
				return GetConfigurationOption(2, 32);
			}

			set
			{
				SetConfigurationOption(2, 32, value);
			}
		}

		public bool PurchaseOrder_HideDetailsByDefault 
		{
			get
			{
				return GetConfigurationOption(3, 4);
			}

			set
			{
				SetConfigurationOption(3, 4, value);
			}
		}

		public bool PurchaseOrder_UpdateSupplierCostAndTaxRateFromPurchaseOrder 
		{
			get
			{
				return GetConfigurationOption(1, 14);
			}

			set
			{
				SetConfigurationOption(1, 14, value);
			}
		}

		#endregion

		#region ReasonCode

		public bool ReasonCode_PromptForReasonCodeOnAccountAdjustments 
		{
			get
			{
				return GetConfigurationOption(2, 13);
			}

			set
			{
				SetConfigurationOption(2, 13, value);
			}
		}

		public bool ReasonCode_PromptForReasonCodeOnDiscounts 
		{
			get
			{
				return GetConfigurationOption(2, 8);
			}

			set
			{
				SetConfigurationOption(2, 8, value);
			}
		}

		/// <summary>
		/// Position 1 of Options2 is its lowest bit, so this flag is true exactly when Options2 is
		/// odd.
		/// </summary>
		public bool ReasonCode_PromptForReasonCodeOnManualInventoryAdjustment 
		{
			get
			{
				return GetConfigurationOption(2, 1);
			}

			set
			{
				SetConfigurationOption(2, 1, value);
			}
		}

		public bool ReasonCode_PromptForReasonCodeOnNoSales 
		{
			get
			{
				return GetConfigurationOption(2, 10);
			}

			set
			{
				SetConfigurationOption(2, 10, value);
			}
		}

		public bool ReasonCode_PromptForReasonCodeOnReturns 
		{
			get
			{
				return GetConfigurationOption(2, 7);
			}

			set
			{
				SetConfigurationOption(2, 7, value);
			}
		}

		public bool ReasonCode_PromptForReasonCodeOnTaxChanges 
		{
			get
			{
				return GetConfigurationOption(2, 11);
			}

			set
			{
				SetConfigurationOption(2, 11, value);
			}
		}

		public bool ReasonCode_ReasonCodeRequiredOnAccountAdjustments 
		{
			get
			{
				return GetConfigurationOption(2, 14);
			}

			set
			{
				SetConfigurationOption(2, 14, value);
			}
		}

		public bool ReasonCode_ReasonCodeRequiredOnDiscounts 
		{
			get
			{
				return GetConfigurationOption(2, 5);
			}

			set
			{
				SetConfigurationOption(2, 5, value);
			}
		}

		public bool ReasonCode_ReasonCodeRequiredOnDrops 
		{
			get
			{
				return GetConfigurationOption(2, 29);
			}

			set
			{
				SetConfigurationOption(2, 29, value);
			}
		}

		public bool ReasonCode_ReasonCodeRequiredOnManualInventoryAdjustments 
		{
			get
			{
				return GetConfigurationOption(2, 6);
			}

			set
			{
				SetConfigurationOption(2, 6, value);
			}
		}

		public bool ReasonCode_ReasonCodeRequiredOnNoSales 
		{
			get
			{
				return GetConfigurationOption(2, 9);
			}

			set
			{
				SetConfigurationOption(2, 9, value);
			}
		}

		/// <summary>
		/// Position 30 of Options2 is bit value 536870912 (1 &lt;&lt; 29).
		/// </summary>
		public bool ReasonCode_ReasonCodeRequiredOnPayouts 
		{
			get
			{
				return GetConfigurationOption(2, 30);
			}

			set
			{
				SetConfigurationOption(2, 30, value);
			}
		}

		public bool ReasonCode_ReasonCodeRequiredOnPhysicalInventoryCountAdjustment 
		{
			get
			{
				return GetConfigurationOption(2, 26);
			}

			set
			{
				SetConfigurationOption(2, 26, value);
			}
		}

		public bool ReasonCode_ReasonCodeRequiredOnReturns 
		{
			get
			{
				return GetConfigurationOption(2, 4);
			}

			set
			{
				SetConfigurationOption(2, 4, value);
			}
		}

		public bool ReasonCode_ReasonCodeRequiredOnTaxChanges 
		{
			get
			{
				return GetConfigurationOption(2, 12);
			}

			set
			{
				SetConfigurationOption(2, 12, value);
			}
		}

		#endregion

		#region SerialNumber

		public bool SerialNumber_AllowPOSSerialNumberCreation 
		{
			get
			{
				return GetConfigurationOption(1, 27);
			}

			set
			{
				SetConfigurationOption(1, 27, value);
			}
		}

		public bool SerialNumber_EnforceUniqueSerialNumbers 
		{
			get
			{
				return GetConfigurationOption(1, 7);
			}

			set
			{
				SetConfigurationOption(1, 7, value);
			}
		}

		public bool SerialNumber_RequireSerialNumberAtThePOS 
		{
			get
			{
				return GetConfigurationOption(1, 21);
			}

			set
			{
				SetConfigurationOption(1, 21, value);
			}
		}

		public bool SerialNumber_RequireSerialNumberWhenReceivingInventory 
		{
			get
			{
				return GetConfigurationOption(2, 23);
			}

			set
			{
				SetConfigurationOption(2, 23, value);
			}
		}

		/// <summary>
		/// Position 31 of Options is bit value 1073741824 (1 &lt;&lt; 30), the highest non-sign
		/// bit.
		/// </summary>
		public bool SerialNumber_SynchronizeQuantityWithSerialNumbers 
		{
			get
			{
				return GetConfigurationOption(1, 31);
			}

			set
			{
				SetConfigurationOption(1, 31, value);
			}
		}

		#endregion
	}
}
