-- Store database schema used by MELDADEX.Store.Core.EntityFramework: the tables of the model classes,
-- the tables named only in the library's SQL text, and the A/R functions and views that ARService reads.
-- Run it batch by batch, splitting on the lines that hold only GO.
-- The view GetSyncGuidView is not part of it: it marks a Central-aware database.

-- Tables of the model classes ([Table] in src/Models and src/ChargeModel.cs).
CREATE TABLE [dbo].[Alias] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Alias] nvarchar(255) NOT NULL CONSTRAINT [DF_Alias_Alias] DEFAULT (''),
    [ItemID] int NOT NULL CONSTRAINT [DF_Alias_ItemID] DEFAULT ((0)),
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_Alias_SyncGuid] DEFAULT (newid()),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_Alias] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[AR_Account] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [LastUpdated] datetime NOT NULL CONSTRAINT [DF_AR_Account_LastUpdated] DEFAULT (getdate()),
    [Number] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_Account_Number] DEFAULT (''),
    [Name] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_Account_Name] DEFAULT (''),
    [ExtCode] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_Account_ExtCode] DEFAULT (''),
    [Title] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_Account_Title] DEFAULT (''),
    [FirstName] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_Account_FirstName] DEFAULT (''),
    [MiddleName] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_Account_MiddleName] DEFAULT (''),
    [LastName] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_Account_LastName] DEFAULT (''),
    [Suffix] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_Account_Suffix] DEFAULT (''),
    [Company] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_Account_Company] DEFAULT (''),
    [JobTitle] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_Account_JobTitle] DEFAULT (''),
    [Address1] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_Account_Address1] DEFAULT (''),
    [Address2] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_Account_Address2] DEFAULT (''),
    [City] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_Account_City] DEFAULT (''),
    [State] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_Account_State] DEFAULT (''),
    [Zip] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_Account_Zip] DEFAULT (''),
    [Country] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_Account_Country] DEFAULT (''),
    [PhoneNumber] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_Account_PhoneNumber] DEFAULT (''),
    [MobileNumber] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_Account_MobileNumber] DEFAULT (''),
    [FaxNumber] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_Account_FaxNumber] DEFAULT (''),
    [EMail] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_Account_EMail] DEFAULT (''),
    [HomePage] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_Account_HomePage] DEFAULT (''),
    [IMAddress] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_Account_IMAddress] DEFAULT (''),
    [StatementAddress] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_Account_StatementAddress] DEFAULT (''),
    [CustomText1] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_Account_CustomText1] DEFAULT (''),
    [CustomText2] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_Account_CustomText2] DEFAULT (''),
    [CustomText3] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_Account_CustomText3] DEFAULT (''),
    [CustomText4] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_Account_CustomText4] DEFAULT (''),
    [CustomText5] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_Account_CustomText5] DEFAULT (''),
    [DateOpened] datetime NOT NULL CONSTRAINT [DF_AR_Account_DateOpened] DEFAULT (getdate()),
    [Type] tinyint NOT NULL CONSTRAINT [DF_AR_Account_Type] DEFAULT ((0)),
    [Status] tinyint NOT NULL CONSTRAINT [DF_AR_Account_Status] DEFAULT ((0)),
    [BillingAccount] int NOT NULL CONSTRAINT [DF_AR_Account_BillingAccount] DEFAULT ((0)),
    [GroupID] int NOT NULL CONSTRAINT [DF_AR_Account_GroupID] DEFAULT ((0)),
    [PayTermsID] int NOT NULL CONSTRAINT [DF_AR_Account_PayTermsID] DEFAULT ((0)),
    [FinChargeID] int NOT NULL CONSTRAINT [DF_AR_Account_FinChargeID] DEFAULT ((0)),
    [CurrencyID] int NOT NULL CONSTRAINT [DF_AR_Account_CurrencyID] DEFAULT ((0)),
    [ManagerID] int NOT NULL CONSTRAINT [DF_AR_Account_ManagerID] DEFAULT ((0)),
    [CountryID] int NOT NULL CONSTRAINT [DF_AR_Account_CountryID] DEFAULT ((0)),
    [RegionID] int NOT NULL CONSTRAINT [DF_AR_Account_RegionID] DEFAULT ((0)),
    [LocationID] int NOT NULL CONSTRAINT [DF_AR_Account_LocationID] DEFAULT ((0)),
    [CreditLimit] money NOT NULL CONSTRAINT [DF_AR_Account_CreditLimit] DEFAULT ((0)),
    [CreditLimitCheck] int NOT NULL CONSTRAINT [DF_AR_Account_CreditLimitCheck] DEFAULT ((0)),
    [StatementType] int NOT NULL CONSTRAINT [DF_AR_Account_StatementType] DEFAULT ((0)),
    [StatementDelivery] tinyint NOT NULL CONSTRAINT [DF_AR_Account_StatementDelivery] DEFAULT ((0)),
    [ApplicationMethod] tinyint NOT NULL CONSTRAINT [DF_AR_Account_ApplicationMethod] DEFAULT ((0)),
    [ClosingDate] datetime NULL,
    [ClosingBalance] money NOT NULL CONSTRAINT [DF_AR_Account_ClosingBalance] DEFAULT ((0)),
    [LastStatement] int NOT NULL CONSTRAINT [DF_AR_Account_LastStatement] DEFAULT ((0)),
    [CustomCode1] int NOT NULL CONSTRAINT [DF_AR_Account_CustomCode1] DEFAULT ((0)),
    [CustomCode2] int NOT NULL CONSTRAINT [DF_AR_Account_CustomCode2] DEFAULT ((0)),
    [CustomCode3] int NOT NULL CONSTRAINT [DF_AR_Account_CustomCode3] DEFAULT ((0)),
    [CustomCode4] int NOT NULL CONSTRAINT [DF_AR_Account_CustomCode4] DEFAULT ((0)),
    [CustomCode5] int NOT NULL CONSTRAINT [DF_AR_Account_CustomCode5] DEFAULT ((0)),
    [CustomNumber1] float NOT NULL CONSTRAINT [DF_AR_Account_CustomNumber1] DEFAULT ((0)),
    [CustomNumber2] float NOT NULL CONSTRAINT [DF_AR_Account_CustomNumber2] DEFAULT ((0)),
    [CustomNumber3] float NOT NULL CONSTRAINT [DF_AR_Account_CustomNumber3] DEFAULT ((0)),
    [CustomNumber4] float NOT NULL CONSTRAINT [DF_AR_Account_CustomNumber4] DEFAULT ((0)),
    [CustomNumber5] float NOT NULL CONSTRAINT [DF_AR_Account_CustomNumber5] DEFAULT ((0)),
    [CustomDate1] datetime NULL,
    [CustomDate2] datetime NULL,
    [CustomDate3] datetime NULL,
    [CustomDate4] datetime NULL,
    [CustomDate5] datetime NULL,
    [Notes] nvarchar(max) NOT NULL CONSTRAINT [DF_AR_Account_Notes] DEFAULT (''),
    [ExtData] nvarchar(max) NOT NULL CONSTRAINT [DF_AR_Account_ExtData] DEFAULT (''),
    [LastActivity] datetime NULL,
    [StoreID] int NOT NULL CONSTRAINT [DF_AR_Account_StoreID] DEFAULT ((0)),
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_AR_Account_SyncGuid] DEFAULT (newid()),
    CONSTRAINT [PK_AR_Account] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[AR_AccountGroup] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Code] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_AccountGroup_Code] DEFAULT (''),
    [Name] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_AccountGroup_Name] DEFAULT (''),
    [ExtCode] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_AccountGroup_ExtCode] DEFAULT (''),
    [Inactive] bit NOT NULL CONSTRAINT [DF_AR_AccountGroup_Inactive] DEFAULT ((0)),
    [MLText] nvarchar(max) NOT NULL CONSTRAINT [DF_AR_AccountGroup_MLText] DEFAULT (''),
    [PayTermsID] int NOT NULL CONSTRAINT [DF_AR_AccountGroup_PayTermsID] DEFAULT ((0)),
    [FinChargeID] int NOT NULL CONSTRAINT [DF_AR_AccountGroup_FinChargeID] DEFAULT ((0)),
    [CurrencyID] int NOT NULL CONSTRAINT [DF_AR_AccountGroup_CurrencyID] DEFAULT ((0)),
    [ManagerID] int NOT NULL CONSTRAINT [DF_AR_AccountGroup_ManagerID] DEFAULT ((0)),
    [CountryID] int NOT NULL CONSTRAINT [DF_AR_AccountGroup_CountryID] DEFAULT ((0)),
    [RegionID] int NOT NULL CONSTRAINT [DF_AR_AccountGroup_RegionID] DEFAULT ((0)),
    [LocationID] int NOT NULL CONSTRAINT [DF_AR_AccountGroup_LocationID] DEFAULT ((0)),
    [CreditLimit] money NOT NULL CONSTRAINT [DF_AR_AccountGroup_CreditLimit] DEFAULT ((0)),
    [CreditLimitCheck] int NOT NULL CONSTRAINT [DF_AR_AccountGroup_CreditLimitCheck] DEFAULT ((0)),
    [StatementType] int NOT NULL CONSTRAINT [DF_AR_AccountGroup_StatementType] DEFAULT ((0)),
    [ApplicationMethod] int NOT NULL CONSTRAINT [DF_AR_AccountGroup_ApplicationMethod] DEFAULT ((0)),
    [NumberSeries] int NOT NULL CONSTRAINT [DF_AR_AccountGroup_NumberSeries] DEFAULT ((0)),
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_AR_AccountGroup_SyncGuid] DEFAULT (newid()),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_AR_AccountGroup] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[AR_AccountLink] (
    [LinkID] int NOT NULL,
    [LinkType] int NOT NULL CONSTRAINT [DF_AR_AccountLink_LinkType] DEFAULT ((0)),
    [AccountID] int NOT NULL CONSTRAINT [DF_AR_AccountLink_AccountID] DEFAULT ((0)),
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_AR_AccountLink_SyncGuid] DEFAULT (newid()),
    CONSTRAINT [PK_AR_AccountLink] PRIMARY KEY ([LinkID])
)
GO

CREATE TABLE [dbo].[AR_AccountManager] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Code] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_AccountManager_Code] DEFAULT (''),
    [Name] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_AccountManager_Name] DEFAULT (''),
    [ExtCode] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_AccountManager_ExtCode] DEFAULT (''),
    [Title] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_AccountManager_Title] DEFAULT (''),
    [FirstName] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_AccountManager_FirstName] DEFAULT (''),
    [MiddleName] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_AccountManager_MiddleName] DEFAULT (''),
    [LastName] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_AccountManager_LastName] DEFAULT (''),
    [Suffix] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_AccountManager_Suffix] DEFAULT (''),
    [PhoneNumber] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_AccountManager_PhoneNumber] DEFAULT (''),
    [MobileNumber] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_AccountManager_MobileNumber] DEFAULT (''),
    [EMail] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_AccountManager_EMail] DEFAULT (''),
    [Inactive] bit NOT NULL CONSTRAINT [DF_AR_AccountManager_Inactive] DEFAULT ((0)),
    [LoginID] int NULL,
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_AR_AccountManager_SyncGuid] DEFAULT (newid()),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_AR_AccountManager] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[AR_AuditEntry] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [UserID] int NOT NULL CONSTRAINT [DF_AR_AuditEntry_UserID] DEFAULT ((0)),
    [StoreID] int NOT NULL CONSTRAINT [DF_AR_AuditEntry_StoreID] DEFAULT ((0)),
    [StoreUserID] int NOT NULL CONSTRAINT [DF_AR_AuditEntry_StoreUserID] DEFAULT ((0)),
    [TimeStamp] datetime NOT NULL CONSTRAINT [DF_AR_AuditEntry_TimeStamp] DEFAULT (getdate()),
    CONSTRAINT [PK_AR_AuditEntry] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[AR_FinanceCharge] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Code] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_FinanceCharge_Code] DEFAULT (''),
    [Name] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_FinanceCharge_Name] DEFAULT (''),
    [ExtCode] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_FinanceCharge_ExtCode] DEFAULT (''),
    [Inactive] bit NOT NULL CONSTRAINT [DF_AR_FinanceCharge_Inactive] DEFAULT ((0)),
    [MLText] nvarchar(max) NOT NULL CONSTRAINT [DF_AR_FinanceCharge_MLText] DEFAULT (''),
    [MinimumCharge] money NOT NULL CONSTRAINT [DF_AR_FinanceCharge_MinimumCharge] DEFAULT ((0)),
    [AnnualInterestRate] float NOT NULL CONSTRAINT [DF_AR_FinanceCharge_AnnualInterestRate] DEFAULT ((0)),
    [ApplyToFinCharge] bit NOT NULL CONSTRAINT [DF_AR_FinanceCharge_ApplyToFinCharge] DEFAULT ((0)),
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_AR_FinanceCharge_SyncGuid] DEFAULT (newid()),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_AR_FinanceCharge] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[AR_LedgerEntry] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [LastUpdated] datetime NOT NULL CONSTRAINT [DF_AR_LedgerEntry_LastUpdated] DEFAULT (getdate()),
    [PostingDate] datetime NOT NULL CONSTRAINT [DF_AR_LedgerEntry_PostingDate] DEFAULT (getdate()),
    [DueDate] datetime NOT NULL CONSTRAINT [DF_AR_LedgerEntry_DueDate] DEFAULT (getdate()),
    [Reference] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_LedgerEntry_Reference] DEFAULT (''),
    [Description] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_LedgerEntry_Description] DEFAULT (''),
    [ExtReference] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_LedgerEntry_ExtReference] DEFAULT (''),
    [Comment] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_LedgerEntry_Comment] DEFAULT (''),
    [AccountID] int NOT NULL CONSTRAINT [DF_AR_LedgerEntry_AccountID] DEFAULT ((0)),
    [CustomerID] int NOT NULL CONSTRAINT [DF_AR_LedgerEntry_CustomerID] DEFAULT ((0)),
    [StoreID] int NOT NULL CONSTRAINT [DF_AR_LedgerEntry_StoreID] DEFAULT ((0)),
    [LinkType] int NOT NULL CONSTRAINT [DF_AR_LedgerEntry_LinkType] DEFAULT ((0)),
    [LinkID] int NOT NULL CONSTRAINT [DF_AR_LedgerEntry_LinkID] DEFAULT ((0)),
    [AuditEntryID] int NOT NULL CONSTRAINT [DF_AR_LedgerEntry_AuditEntryID] DEFAULT ((0)),
    [DocumentType] int NOT NULL CONSTRAINT [DF_AR_LedgerEntry_DocumentType] DEFAULT ((0)),
    [DocumentID] int NOT NULL CONSTRAINT [DF_AR_LedgerEntry_DocumentID] DEFAULT ((0)),
    [LedgerType] int NOT NULL CONSTRAINT [DF_AR_LedgerEntry_LedgerType] DEFAULT ((0)),
    [CurrencyID] int NOT NULL CONSTRAINT [DF_AR_LedgerEntry_CurrencyID] DEFAULT ((0)),
    [CurrencyFactor] float NOT NULL CONSTRAINT [DF_AR_LedgerEntry_CurrencyFactor] DEFAULT ((0)),
    [Positive] bit NOT NULL CONSTRAINT [DF_AR_LedgerEntry_Positive] DEFAULT ((0)),
    [ClosingDate] datetime NULL,
    [ReasonID] int NOT NULL CONSTRAINT [DF_AR_LedgerEntry_ReasonID] DEFAULT ((0)),
    [HoldReasonID] int NOT NULL CONSTRAINT [DF_AR_LedgerEntry_HoldReasonID] DEFAULT ((0)),
    [UndoReasonID] int NOT NULL CONSTRAINT [DF_AR_LedgerEntry_UndoReasonID] DEFAULT ((0)),
    [PayMethodID] int NOT NULL CONSTRAINT [DF_AR_LedgerEntry_PayMethodID] DEFAULT ((0)),
    [TransactionID] int NOT NULL CONSTRAINT [DF_AR_LedgerEntry_TransactionID] DEFAULT ((0)),
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_AR_LedgerEntry_SyncGuid] DEFAULT (newid()),
    CONSTRAINT [PK_AR_LedgerEntry] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[AR_LedgerEntryDetail] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [LedgerEntryID] int NOT NULL CONSTRAINT [DF_AR_LedgerEntryDetail_LedgerEntryID] DEFAULT ((0)),
    [AccountID] int NOT NULL CONSTRAINT [DF_AR_LedgerEntryDetail_AccountID] DEFAULT ((0)),
    [LedgerType] int NOT NULL CONSTRAINT [DF_AR_LedgerEntryDetail_LedgerType] DEFAULT ((0)),
    [DetailType] int NOT NULL CONSTRAINT [DF_AR_LedgerEntryDetail_DetailType] DEFAULT ((0)),
    [Amount] money NOT NULL CONSTRAINT [DF_AR_LedgerEntryDetail_Amount] DEFAULT ((0)),
    [AmountLCY] money NOT NULL CONSTRAINT [DF_AR_LedgerEntryDetail_AmountLCY] DEFAULT ((0)),
    [AmountACY] money NOT NULL CONSTRAINT [DF_AR_LedgerEntryDetail_AmountACY] DEFAULT ((0)),
    [AuditEntryID] int NOT NULL CONSTRAINT [DF_AR_LedgerEntryDetail_AuditEntryID] DEFAULT ((0)),
    [AppliedEntryID] int NOT NULL CONSTRAINT [DF_AR_LedgerEntryDetail_AppliedEntryID] DEFAULT ((0)),
    [AppliedAmount] money NOT NULL CONSTRAINT [DF_AR_LedgerEntryDetail_AppliedAmount] DEFAULT ((0)),
    [DueDate] datetime NOT NULL CONSTRAINT [DF_AR_LedgerEntryDetail_DueDate] DEFAULT (getdate()),
    [PostingDate] datetime NOT NULL CONSTRAINT [DF_AR_LedgerEntryDetail_PostingDate] DEFAULT (getdate()),
    [Reference] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_LedgerEntryDetail_Reference] DEFAULT (''),
    [UnapplyEntryID] int NOT NULL CONSTRAINT [DF_AR_LedgerEntryDetail_UnapplyEntryID] DEFAULT ((0)),
    [UnapplyReasonID] int NOT NULL CONSTRAINT [DF_AR_LedgerEntryDetail_UnapplyReasonID] DEFAULT ((0)),
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_AR_LedgerEntryDetail_SyncGuid] DEFAULT (newid()),
    CONSTRAINT [PK_AR_LedgerEntryDetail] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[AR_PaymentTerms] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Code] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_PaymentTerms_Code] DEFAULT (''),
    [Name] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_PaymentTerms_Name] DEFAULT (''),
    [ExtCode] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_PaymentTerms_ExtCode] DEFAULT (''),
    [Inactive] bit NOT NULL CONSTRAINT [DF_AR_PaymentTerms_Inactive] DEFAULT ((0)),
    [MLText] nvarchar(max) NOT NULL CONSTRAINT [DF_AR_PaymentTerms_MLText] DEFAULT (''),
    [DateDueType] int NOT NULL CONSTRAINT [DF_AR_PaymentTerms_DateDueType] DEFAULT ((0)),
    [GracePeriod] int NOT NULL CONSTRAINT [DF_AR_PaymentTerms_GracePeriod] DEFAULT ((0)),
    [MinimumPayment] money NOT NULL CONSTRAINT [DF_AR_PaymentTerms_MinimumPayment] DEFAULT ((0)),
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_AR_PaymentTerms_SyncGuid] DEFAULT (newid()),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_AR_PaymentTerms] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[AR_Transaction] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [UserID] int NOT NULL CONSTRAINT [DF_AR_Transaction_UserID] DEFAULT ((0)),
    [CustomerID] int NOT NULL CONSTRAINT [DF_AR_Transaction_CustomerID] DEFAULT ((0)),
    [OrderID] int NOT NULL CONSTRAINT [DF_AR_Transaction_OrderID] DEFAULT ((0)),
    [DocumentType] int NOT NULL CONSTRAINT [DF_AR_Transaction_DocumentType] DEFAULT ((0)),
    [DocumentID] int NOT NULL CONSTRAINT [DF_AR_Transaction_DocumentID] DEFAULT ((0)),
    [Amount] money NOT NULL CONSTRAINT [DF_AR_Transaction_Amount] DEFAULT ((0)),
    [Balance] money NOT NULL CONSTRAINT [DF_AR_Transaction_Balance] DEFAULT ((0)),
    [BatchNumber] int NOT NULL CONSTRAINT [DF_AR_Transaction_BatchNumber] DEFAULT ((0)),
    [CashierID] int NOT NULL CONSTRAINT [DF_AR_Transaction_CashierID] DEFAULT ((0)),
    [TenderID] int NOT NULL CONSTRAINT [DF_AR_Transaction_TenderID] DEFAULT ((0)),
    [ReceivableID] int NOT NULL CONSTRAINT [DF_AR_Transaction_ReceivableID] DEFAULT ((0)),
    [Reference] nvarchar(255) NOT NULL CONSTRAINT [DF_AR_Transaction_Reference] DEFAULT (''),
    [Status] int NOT NULL CONSTRAINT [DF_AR_Transaction_Status] DEFAULT ((0)),
    [PostedDate] datetime NULL,
    [PostingDate] datetime NOT NULL CONSTRAINT [DF_AR_Transaction_PostingDate] DEFAULT (getdate()),
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_AR_Transaction_SyncGuid] DEFAULT (newid()),
    CONSTRAINT [PK_AR_Transaction] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[AuditLog] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [UserID] int NOT NULL CONSTRAINT [DF_AuditLog_UserID] DEFAULT ((0)),
    [Operation] int NOT NULL CONSTRAINT [DF_AuditLog_Operation] DEFAULT ((0)),
    [RecordID] int NOT NULL CONSTRAINT [DF_AuditLog_RecordID] DEFAULT ((0)),
    [AdditionalInfo] nvarchar(max) NOT NULL CONSTRAINT [DF_AuditLog_AdditionalInfo] DEFAULT (''),
    [DBDateTime] datetime NOT NULL CONSTRAINT [DF_AuditLog_DBDateTime] DEFAULT (getdate()),
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_AuditLog_SyncGuid] DEFAULT (newid()),
    CONSTRAINT [PK_AuditLog] PRIMARY KEY ([ID])
)
GO

-- Cashier: SyncGuid is not in the model; SyncGuidHelpers reads it.
CREATE TABLE [dbo].[Cashier] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Number] nvarchar(255) NOT NULL CONSTRAINT [DF_Cashier_Number] DEFAULT (''),
    [Name] nvarchar(255) NOT NULL CONSTRAINT [DF_Cashier_Name] DEFAULT (''),
    [StoreID] int NOT NULL CONSTRAINT [DF_Cashier_StoreID] DEFAULT ((0)),
    [DBTimeStamp] rowversion NOT NULL,
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_Cashier_SyncGuid] DEFAULT (newid()),
    CONSTRAINT [PK_Cashier] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[CashierExt] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [CashierId] int NOT NULL CONSTRAINT [DF_CashierExt_CashierId] DEFAULT ((0)),
    [Password] nvarchar(255) NOT NULL CONSTRAINT [DF_CashierExt_Password] DEFAULT (''),
    [LastUpdated] datetime NOT NULL CONSTRAINT [DF_CashierExt_LastUpdated] DEFAULT (getdate()),
    [FailedLoginCounter] int NOT NULL CONSTRAINT [DF_CashierExt_FailedLoginCounter] DEFAULT ((0)),
    [LastAttempt] datetime NOT NULL CONSTRAINT [DF_CashierExt_LastAttempt] DEFAULT (getdate()),
    [Lockout] bit NOT NULL CONSTRAINT [DF_CashierExt_Lockout] DEFAULT ((0)),
    [PasswordChangedDate] datetime NOT NULL CONSTRAINT [DF_CashierExt_PasswordChangedDate] DEFAULT (getdate()),
    [XmlData] nvarchar(max) NOT NULL CONSTRAINT [DF_CashierExt_XmlData] DEFAULT (''),
    [SyncGUID] uniqueidentifier NOT NULL CONSTRAINT [DF_CashierExt_SyncGUID] DEFAULT (newid()),
    CONSTRAINT [PK_CashierExt] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[Category] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Name] nvarchar(255) NOT NULL CONSTRAINT [DF_Category_Name] DEFAULT (''),
    [Code] nvarchar(255) NOT NULL CONSTRAINT [DF_Category_Code] DEFAULT (''),
    [DepartmentID] int NOT NULL CONSTRAINT [DF_Category_DepartmentID] DEFAULT ((0)),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_Category] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[Configuration] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [AccountDefaultID] int NOT NULL CONSTRAINT [DF_Configuration_AccountDefaultID] DEFAULT ((0)),
    [AccountMonthlyClosingDay] smallint NOT NULL CONSTRAINT [DF_Configuration_AccountMonthlyClosingDay] DEFAULT ((0)),
    [CostUpdateMethod] int NOT NULL CONSTRAINT [DF_Configuration_CostUpdateMethod] DEFAULT ((0)),
    [HQCreationDate] datetime NULL,
    [LastBackupMessage] datetime NULL,
    [LastUpdated] datetime NOT NULL CONSTRAINT [DF_Configuration_LastUpdated] DEFAULT (getdate()),
    [LayawayDeposit] float NOT NULL CONSTRAINT [DF_Configuration_LayawayDeposit] DEFAULT ((0)),
    [LimitItem] float NOT NULL CONSTRAINT [DF_Configuration_LimitItem] DEFAULT ((0)),
    [LimitPurchase] money NOT NULL CONSTRAINT [DF_Configuration_LimitPurchase] DEFAULT ((0)),
    [LimitTimeFrame] int NOT NULL CONSTRAINT [DF_Configuration_LimitTimeFrame] DEFAULT ((0)),
    [LimitType] int NOT NULL CONSTRAINT [DF_Configuration_LimitType] DEFAULT ((0)),
    [SerialNumber] nvarchar(255) NOT NULL CONSTRAINT [DF_Configuration_SerialNumber] DEFAULT (''),
    [StoreCountry] nvarchar(255) NOT NULL CONSTRAINT [DF_Configuration_StoreCountry] DEFAULT (''),
    [StoreID] int NOT NULL CONSTRAINT [DF_Configuration_StoreID] DEFAULT ((0)),
    [StoreState] nvarchar(255) NOT NULL CONSTRAINT [DF_Configuration_StoreState] DEFAULT (''),
    [SyncID] int NOT NULL CONSTRAINT [DF_Configuration_SyncID] DEFAULT ((0)),
    [TaxSystem] int NOT NULL CONSTRAINT [DF_Configuration_TaxSystem] DEFAULT ((0)),
    [VATRegistrationNumber] nvarchar(255) NOT NULL CONSTRAINT [DF_Configuration_VATRegistrationNumber] DEFAULT (''),
    [StoreName] nvarchar(255) NOT NULL CONSTRAINT [DF_Configuration_StoreName] DEFAULT (''),
    [StoreAddress1] nvarchar(255) NOT NULL CONSTRAINT [DF_Configuration_StoreAddress1] DEFAULT (''),
    [StoreAddress2] nvarchar(255) NOT NULL CONSTRAINT [DF_Configuration_StoreAddress2] DEFAULT (''),
    [StoreCity] nvarchar(255) NOT NULL CONSTRAINT [DF_Configuration_StoreCity] DEFAULT (''),
    [StoreZip] nvarchar(255) NOT NULL CONSTRAINT [DF_Configuration_StoreZip] DEFAULT (''),
    [StorePhone] nvarchar(255) NOT NULL CONSTRAINT [DF_Configuration_StorePhone] DEFAULT (''),
    [StoreFax] nvarchar(255) NOT NULL CONSTRAINT [DF_Configuration_StoreFax] DEFAULT (''),
    [QuoteExpirationDays] smallint NOT NULL CONSTRAINT [DF_Configuration_QuoteExpirationDays] DEFAULT ((0)),
    [BackOrderExpirationDays] smallint NOT NULL CONSTRAINT [DF_Configuration_BackOrderExpirationDays] DEFAULT ((0)),
    [LayawayExpirationDays] smallint NOT NULL CONSTRAINT [DF_Configuration_LayawayExpirationDays] DEFAULT ((0)),
    [WorkOrderDueDays] smallint NOT NULL CONSTRAINT [DF_Configuration_WorkOrderDueDays] DEFAULT ((0)),
    [LayawayFee] money NOT NULL CONSTRAINT [DF_Configuration_LayawayFee] DEFAULT ((0)),
    [ReceiptCount] int NOT NULL CONSTRAINT [DF_Configuration_ReceiptCount] DEFAULT ((0)),
    [ReceiptCount2] int NOT NULL CONSTRAINT [DF_Configuration_ReceiptCount2] DEFAULT ((0)),
    [EDCTimeout] int NOT NULL CONSTRAINT [DF_Configuration_EDCTimeout] DEFAULT ((0)),
    [WorkOrderDeposit] float NOT NULL CONSTRAINT [DF_Configuration_WorkOrderDeposit] DEFAULT ((0)),
    [PriceCalculationRule] int NOT NULL CONSTRAINT [DF_Configuration_PriceCalculationRule] DEFAULT ((0)),
    [Options] int NOT NULL CONSTRAINT [DF_Configuration_Options] DEFAULT ((0)),
    [StoreEmail] nvarchar(255) NOT NULL CONSTRAINT [DF_Configuration_StoreEmail] DEFAULT (''),
    [TaxBasis] int NOT NULL CONSTRAINT [DF_Configuration_TaxBasis] DEFAULT ((0)),
    [TaxField] int NOT NULL CONSTRAINT [DF_Configuration_TaxField] DEFAULT ((0)),
    [ItemTaxID] int NOT NULL CONSTRAINT [DF_Configuration_ItemTaxID] DEFAULT ((0)),
    [DefaultTenderID] int NOT NULL CONSTRAINT [DF_Configuration_DefaultTenderID] DEFAULT ((0)),
    [Options2] int NOT NULL CONSTRAINT [DF_Configuration_Options2] DEFAULT ((0)),
    [VoucherExpirationDays] int NOT NULL CONSTRAINT [DF_Configuration_VoucherExpirationDays] DEFAULT ((0)),
    [EnableGlobalCustomers] bit NOT NULL CONSTRAINT [DF_Configuration_EnableGlobalCustomers] DEFAULT ((0)),
    [DefaultGlobalCustomer] bit NOT NULL CONSTRAINT [DF_Configuration_DefaultGlobalCustomer] DEFAULT ((0)),
    [SoftwareValidation1] nvarchar(255) NOT NULL CONSTRAINT [DF_Configuration_SoftwareValidation1] DEFAULT (''),
    [SoftwareValidation2] nvarchar(255) NOT NULL CONSTRAINT [DF_Configuration_SoftwareValidation2] DEFAULT (''),
    [SoftwareValidation3] nvarchar(255) NOT NULL CONSTRAINT [DF_Configuration_SoftwareValidation3] DEFAULT (''),
    [SoftwareValidation4] nvarchar(255) NOT NULL CONSTRAINT [DF_Configuration_SoftwareValidation4] DEFAULT (''),
    [SoftwareValidation5] nvarchar(255) NOT NULL CONSTRAINT [DF_Configuration_SoftwareValidation5] DEFAULT (''),
    [VATDetailID] nvarchar(255) NOT NULL CONSTRAINT [DF_Configuration_VATDetailID] DEFAULT (''),
    [Options3] int NOT NULL CONSTRAINT [DF_Configuration_Options3] DEFAULT ((0)),
    [Options4] int NOT NULL CONSTRAINT [DF_Configuration_Options4] DEFAULT ((0)),
    [NextAutoAccountNumber] int NOT NULL CONSTRAINT [DF_Configuration_NextAutoAccountNumber] DEFAULT ((0)),
    [AccountingInterface] int NOT NULL CONSTRAINT [DF_Configuration_AccountingInterface] DEFAULT ((0)),
    [BillPostingAccount] nvarchar(255) NOT NULL CONSTRAINT [DF_Configuration_BillPostingAccount] DEFAULT (''),
    [AccountingFilename] nvarchar(255) NOT NULL CONSTRAINT [DF_Configuration_AccountingFilename] DEFAULT (''),
    [AccountingCompany] nvarchar(255) NOT NULL CONSTRAINT [DF_Configuration_AccountingCompany] DEFAULT (''),
    [PasswordExpireCheck] bit NOT NULL CONSTRAINT [DF_Configuration_PasswordExpireCheck] DEFAULT ((0)),
    [PasswordWillExpire] int NOT NULL CONSTRAINT [DF_Configuration_PasswordWillExpire] DEFAULT ((0)),
    [ReminderPeriod] int NOT NULL CONSTRAINT [DF_Configuration_ReminderPeriod] DEFAULT ((0)),
    [KeepPasswordHistory] int NOT NULL CONSTRAINT [DF_Configuration_KeepPasswordHistory] DEFAULT ((0)),
    [AccountLockedCheck] bit NOT NULL CONSTRAINT [DF_Configuration_AccountLockedCheck] DEFAULT ((0)),
    [LockOutAttempts] int NOT NULL CONSTRAINT [DF_Configuration_LockOutAttempts] DEFAULT ((0)),
    [LockOutPeriod] int NOT NULL CONSTRAINT [DF_Configuration_LockOutPeriod] DEFAULT ((0)),
    [ComplexityRequired] bit NOT NULL CONSTRAINT [DF_Configuration_ComplexityRequired] DEFAULT ((0)),
    [PasswordLength] int NOT NULL CONSTRAINT [DF_Configuration_PasswordLength] DEFAULT ((0)),
    [NoOfUpperCase] int NOT NULL CONSTRAINT [DF_Configuration_NoOfUpperCase] DEFAULT ((0)),
    [NoOfNumeric] int NOT NULL CONSTRAINT [DF_Configuration_NoOfNumeric] DEFAULT ((0)),
    [NoOfSpecialChar] int NOT NULL CONSTRAINT [DF_Configuration_NoOfSpecialChar] DEFAULT ((0)),
    [DefaultDistributionMethod] int NOT NULL CONSTRAINT [DF_Configuration_DefaultDistributionMethod] DEFAULT ((0)),
    [UseLandedCost] bit NOT NULL CONSTRAINT [DF_Configuration_UseLandedCost] DEFAULT ((0)),
    [BackorderDeposit] float NOT NULL CONSTRAINT [DF_Configuration_BackorderDeposit] DEFAULT ((0)),
    [NumberFormat] nvarchar(255) NOT NULL CONSTRAINT [DF_Configuration_NumberFormat] DEFAULT (''),
    [NextNumber] nvarchar(255) NOT NULL CONSTRAINT [DF_Configuration_NextNumber] DEFAULT (''),
    [useAutonumberConfig] bit NOT NULL CONSTRAINT [DF_Configuration_useAutonumberConfig] DEFAULT ((0)),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_Configuration] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[ConfigurationExt] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [XmlData] nvarchar(max) NOT NULL CONSTRAINT [DF_ConfigurationExt_XmlData] DEFAULT (''),
    [SyncGUID] uniqueidentifier NOT NULL CONSTRAINT [DF_ConfigurationExt_SyncGUID] DEFAULT (newid()),
    CONSTRAINT [PK_ConfigurationExt] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[Coupon] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [AccountNumber] nvarchar(255) NOT NULL CONSTRAINT [DF_Coupon_AccountNumber] DEFAULT (''),
    [CouponNumber] nvarchar(255) NOT NULL CONSTRAINT [DF_Coupon_CouponNumber] DEFAULT (''),
    [TransactionNumber] int NOT NULL CONSTRAINT [DF_Coupon_TransactionNumber] DEFAULT ((0)),
    [CouponValue] money NOT NULL CONSTRAINT [DF_Coupon_CouponValue] DEFAULT ((0)),
    [DiscountType] int NOT NULL CONSTRAINT [DF_Coupon_DiscountType] DEFAULT ((0)),
    [IssuedOn] datetime NULL,
    [IssuedAtStoreID] int NOT NULL CONSTRAINT [DF_Coupon_IssuedAtStoreID] DEFAULT ((0)),
    [ValidFrom] datetime NULL,
    [ValidThrough] datetime NULL,
    [MultiUse] bit NOT NULL CONSTRAINT [DF_Coupon_MultiUse] DEFAULT ((0)),
    [IsRedeemed] bit NOT NULL CONSTRAINT [DF_Coupon_IsRedeemed] DEFAULT ((0)),
    [RedeemedOn] datetime NULL,
    [RedeemedAtStoreID] int NOT NULL CONSTRAINT [DF_Coupon_RedeemedAtStoreID] DEFAULT ((0)),
    [RedeemedTransactionNumber] int NOT NULL CONSTRAINT [DF_Coupon_RedeemedTransactionNumber] DEFAULT ((0)),
    [ApplicationMethod] int NOT NULL CONSTRAINT [DF_Coupon_ApplicationMethod] DEFAULT ((0)),
    [ApplicationScope] int NOT NULL CONSTRAINT [DF_Coupon_ApplicationScope] DEFAULT ((0)),
    [ApplicationCode] nvarchar(255) NOT NULL CONSTRAINT [DF_Coupon_ApplicationCode] DEFAULT (''),
    [MaxCount] int NOT NULL CONSTRAINT [DF_Coupon_MaxCount] DEFAULT ((0)),
    [LastUpdate] datetime NULL,
    CONSTRAINT [PK_Coupon] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[Currency] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [ExchangeRate] float NOT NULL CONSTRAINT [DF_Currency_ExchangeRate] DEFAULT ((0)),
    [Description] nvarchar(255) NOT NULL CONSTRAINT [DF_Currency_Description] DEFAULT (''),
    [HQID] int NOT NULL CONSTRAINT [DF_Currency_HQID] DEFAULT ((0)),
    [Code] nvarchar(255) NOT NULL CONSTRAINT [DF_Currency_Code] DEFAULT (''),
    [LocaleID] int NOT NULL CONSTRAINT [DF_Currency_LocaleID] DEFAULT ((0)),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_Currency] PRIMARY KEY ([ID])
)
GO

-- Customer: SyncGuid is not in the model; SyncGuidHelpers reads it.
CREATE TABLE [dbo].[Customer] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [AccountNumber] nvarchar(255) NOT NULL CONSTRAINT [DF_Customer_AccountNumber] DEFAULT (''),
    [AccountTypeID] int NOT NULL CONSTRAINT [DF_Customer_AccountTypeID] DEFAULT ((0)),
    [Address2] nvarchar(255) NOT NULL CONSTRAINT [DF_Customer_Address2] DEFAULT (''),
    [AssessFinanceCharges] bit NOT NULL CONSTRAINT [DF_Customer_AssessFinanceCharges] DEFAULT ((0)),
    [Company] nvarchar(255) NOT NULL CONSTRAINT [DF_Customer_Company] DEFAULT (''),
    [Country] nvarchar(255) NOT NULL CONSTRAINT [DF_Customer_Country] DEFAULT (''),
    [CustomDate1] datetime NULL,
    [CustomDate2] datetime NULL,
    [CustomDate3] datetime NULL,
    [CustomDate4] datetime NULL,
    [CustomDate5] datetime NULL,
    [CustomNumber1] float NOT NULL CONSTRAINT [DF_Customer_CustomNumber1] DEFAULT ((0)),
    [CustomNumber2] float NOT NULL CONSTRAINT [DF_Customer_CustomNumber2] DEFAULT ((0)),
    [CustomNumber3] float NOT NULL CONSTRAINT [DF_Customer_CustomNumber3] DEFAULT ((0)),
    [CustomNumber4] float NOT NULL CONSTRAINT [DF_Customer_CustomNumber4] DEFAULT ((0)),
    [CustomNumber5] float NOT NULL CONSTRAINT [DF_Customer_CustomNumber5] DEFAULT ((0)),
    [CustomText1] nvarchar(255) NOT NULL CONSTRAINT [DF_Customer_CustomText1] DEFAULT (''),
    [CustomText2] nvarchar(255) NOT NULL CONSTRAINT [DF_Customer_CustomText2] DEFAULT (''),
    [CustomText3] nvarchar(255) NOT NULL CONSTRAINT [DF_Customer_CustomText3] DEFAULT (''),
    [CustomText4] nvarchar(255) NOT NULL CONSTRAINT [DF_Customer_CustomText4] DEFAULT (''),
    [CustomText5] nvarchar(255) NOT NULL CONSTRAINT [DF_Customer_CustomText5] DEFAULT (''),
    [GlobalCustomer] bit NOT NULL CONSTRAINT [DF_Customer_GlobalCustomer] DEFAULT ((0)),
    [HQID] int NOT NULL CONSTRAINT [DF_Customer_HQID] DEFAULT ((0)),
    [LastStartingDate] datetime NULL,
    [LastClosingDate] datetime NULL,
    [LastUpdated] datetime NOT NULL CONSTRAINT [DF_Customer_LastUpdated] DEFAULT (getdate()),
    [LimitPurchase] bit NOT NULL CONSTRAINT [DF_Customer_LimitPurchase] DEFAULT ((0)),
    [LastClosingBalance] money NOT NULL CONSTRAINT [DF_Customer_LastClosingBalance] DEFAULT ((0)),
    [PrimaryShipToID] int NOT NULL CONSTRAINT [DF_Customer_PrimaryShipToID] DEFAULT ((0)),
    [State] nvarchar(255) NOT NULL CONSTRAINT [DF_Customer_State] DEFAULT (''),
    [StoreID] int NOT NULL CONSTRAINT [DF_Customer_StoreID] DEFAULT ((0)),
    [LayawayCustomer] bit NOT NULL CONSTRAINT [DF_Customer_LayawayCustomer] DEFAULT ((0)),
    [Employee] bit NOT NULL CONSTRAINT [DF_Customer_Employee] DEFAULT ((0)),
    [FirstName] nvarchar(255) NOT NULL CONSTRAINT [DF_Customer_FirstName] DEFAULT (''),
    [LastName] nvarchar(255) NOT NULL CONSTRAINT [DF_Customer_LastName] DEFAULT (''),
    [Address] nvarchar(255) NOT NULL CONSTRAINT [DF_Customer_Address] DEFAULT (''),
    [City] nvarchar(255) NOT NULL CONSTRAINT [DF_Customer_City] DEFAULT (''),
    [Zip] nvarchar(255) NOT NULL CONSTRAINT [DF_Customer_Zip] DEFAULT (''),
    [AccountBalance] money NOT NULL CONSTRAINT [DF_Customer_AccountBalance] DEFAULT ((0)),
    [CreditLimit] money NOT NULL CONSTRAINT [DF_Customer_CreditLimit] DEFAULT ((0)),
    [TotalSales] money NOT NULL CONSTRAINT [DF_Customer_TotalSales] DEFAULT ((0)),
    [AccountOpened] datetime NOT NULL CONSTRAINT [DF_Customer_AccountOpened] DEFAULT (getdate()),
    [LastVisit] datetime NOT NULL CONSTRAINT [DF_Customer_LastVisit] DEFAULT (getdate()),
    [TotalVisits] int NOT NULL CONSTRAINT [DF_Customer_TotalVisits] DEFAULT ((0)),
    [TotalSavings] money NOT NULL CONSTRAINT [DF_Customer_TotalSavings] DEFAULT ((0)),
    [CurrentDiscount] float NOT NULL CONSTRAINT [DF_Customer_CurrentDiscount] DEFAULT ((0)),
    [PriceLevel] smallint NOT NULL CONSTRAINT [DF_Customer_PriceLevel] DEFAULT ((0)),
    [Notes] nvarchar(max) NOT NULL CONSTRAINT [DF_Customer_Notes] DEFAULT (''),
    [Title] nvarchar(255) NOT NULL CONSTRAINT [DF_Customer_Title] DEFAULT (''),
    [EmailAddress] nvarchar(255) NOT NULL CONSTRAINT [DF_Customer_EmailAddress] DEFAULT (''),
    [TaxNumber] nvarchar(255) NOT NULL CONSTRAINT [DF_Customer_TaxNumber] DEFAULT (''),
    [PictureName] nvarchar(255) NOT NULL CONSTRAINT [DF_Customer_PictureName] DEFAULT (''),
    [DefaultShippingServiceID] int NOT NULL CONSTRAINT [DF_Customer_DefaultShippingServiceID] DEFAULT ((0)),
    [PhoneNumber] nvarchar(255) NOT NULL CONSTRAINT [DF_Customer_PhoneNumber] DEFAULT (''),
    [FaxNumber] nvarchar(255) NOT NULL CONSTRAINT [DF_Customer_FaxNumber] DEFAULT (''),
    [CashierID] int NOT NULL CONSTRAINT [DF_Customer_CashierID] DEFAULT ((0)),
    [SalesRepID] int NOT NULL CONSTRAINT [DF_Customer_SalesRepID] DEFAULT ((0)),
    [Vouchers] money NOT NULL CONSTRAINT [DF_Customer_Vouchers] DEFAULT ((0)),
    [DBTimeStamp] rowversion NOT NULL,
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_Customer_SyncGuid] DEFAULT (newid()),
    CONSTRAINT [PK_Customer] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[CustomerAlias] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [SyncGUID] uniqueidentifier NOT NULL CONSTRAINT [DF_CustomerAlias_SyncGUID] DEFAULT (newid()),
    [AccountNumber] nvarchar(255) NOT NULL CONSTRAINT [DF_CustomerAlias_AccountNumber] DEFAULT (''),
    [AccountAlias] nvarchar(255) NOT NULL CONSTRAINT [DF_CustomerAlias_AccountAlias] DEFAULT (''),
    CONSTRAINT [PK_CustomerAlias] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[CustomerExt] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [CustomerId] int NOT NULL CONSTRAINT [DF_CustomerExt_CustomerId] DEFAULT ((0)),
    [XmlData] nvarchar(max) NOT NULL CONSTRAINT [DF_CustomerExt_XmlData] DEFAULT (''),
    [SyncGUID] uniqueidentifier NOT NULL CONSTRAINT [DF_CustomerExt_SyncGUID] DEFAULT (newid()),
    CONSTRAINT [PK_CustomerExt] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[CustomerPolicy] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [XmlData] nvarchar(max) NOT NULL CONSTRAINT [DF_CustomerPolicy_XmlData] DEFAULT (''),
    [SyncGUID] uniqueidentifier NOT NULL CONSTRAINT [DF_CustomerPolicy_SyncGUID] DEFAULT (newid()),
    CONSTRAINT [PK_CustomerPolicy] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[Department] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Name] nvarchar(255) NOT NULL CONSTRAINT [DF_Department_Name] DEFAULT (''),
    [code] nvarchar(255) NOT NULL CONSTRAINT [DF_Department_code] DEFAULT (''),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_Department] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[Dimension] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [DimensionName] nvarchar(255) NOT NULL CONSTRAINT [DF_Dimension_DimensionName] DEFAULT (''),
    [Description] nvarchar(255) NOT NULL CONSTRAINT [DF_Dimension_Description] DEFAULT (''),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_Dimension] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[DimensionAttribute] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Attribute] nvarchar(255) NOT NULL CONSTRAINT [DF_DimensionAttribute_Attribute] DEFAULT (''),
    [Code] nvarchar(255) NOT NULL CONSTRAINT [DF_DimensionAttribute_Code] DEFAULT (''),
    [DisplayOrder] nvarchar(255) NOT NULL CONSTRAINT [DF_DimensionAttribute_DisplayOrder] DEFAULT (''),
    [DimensionId] int NOT NULL CONSTRAINT [DF_DimensionAttribute_DimensionId] DEFAULT ((0)),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_DimensionAttribute] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[InventoryTransferLog] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [ItemID] int NOT NULL CONSTRAINT [DF_InventoryTransferLog_ItemID] DEFAULT ((0)),
    [DetailID] int NOT NULL CONSTRAINT [DF_InventoryTransferLog_DetailID] DEFAULT ((0)),
    [StoreID] int NOT NULL CONSTRAINT [DF_InventoryTransferLog_StoreID] DEFAULT ((0)),
    [ReferenceID] int NOT NULL CONSTRAINT [DF_InventoryTransferLog_ReferenceID] DEFAULT ((0)),
    [ReasonCodeID] int NOT NULL CONSTRAINT [DF_InventoryTransferLog_ReasonCodeID] DEFAULT ((0)),
    [CashierID] int NOT NULL CONSTRAINT [DF_InventoryTransferLog_CashierID] DEFAULT ((0)),
    [ReferenceEntryID] int NOT NULL CONSTRAINT [DF_InventoryTransferLog_ReferenceEntryID] DEFAULT ((0)),
    [Quantity] float NOT NULL CONSTRAINT [DF_InventoryTransferLog_Quantity] DEFAULT ((0)),
    [DateTransferred] datetime NOT NULL CONSTRAINT [DF_InventoryTransferLog_DateTransferred] DEFAULT (getdate()),
    [Type] int NOT NULL CONSTRAINT [DF_InventoryTransferLog_Type] DEFAULT ((0)),
    [Cost] money NOT NULL CONSTRAINT [DF_InventoryTransferLog_Cost] DEFAULT ((0)),
    [BatchNumber] int NOT NULL CONSTRAINT [DF_InventoryTransferLog_BatchNumber] DEFAULT ((0)),
    [ComputedQuantity] float NOT NULL CONSTRAINT [DF_InventoryTransferLog_ComputedQuantity] DEFAULT ((0)),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_InventoryTransferLog] PRIMARY KEY ([ID])
)
GO

-- Item: SyncGuid is not in the model; SyncGuidHelpers reads it.
CREATE TABLE [dbo].[Item] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [BinLocation] nvarchar(255) NOT NULL CONSTRAINT [DF_Item_BinLocation] DEFAULT (''),
    [BuydownPrice] money NOT NULL CONSTRAINT [DF_Item_BuydownPrice] DEFAULT ((0)),
    [BuydownQuantity] float NOT NULL CONSTRAINT [DF_Item_BuydownQuantity] DEFAULT ((0)),
    [CommissionAmount] money NOT NULL CONSTRAINT [DF_Item_CommissionAmount] DEFAULT ((0)),
    [CommissionMaximum] money NOT NULL CONSTRAINT [DF_Item_CommissionMaximum] DEFAULT ((0)),
    [CommissionMode] int NOT NULL CONSTRAINT [DF_Item_CommissionMode] DEFAULT ((0)),
    [CommissionPercentProfit] real NOT NULL CONSTRAINT [DF_Item_CommissionPercentProfit] DEFAULT ((0)),
    [CommissionPercentSale] real NOT NULL CONSTRAINT [DF_Item_CommissionPercentSale] DEFAULT ((0)),
    [Description] nvarchar(255) NOT NULL CONSTRAINT [DF_Item_Description] DEFAULT (''),
    [FoodStampable] bit NOT NULL CONSTRAINT [DF_Item_FoodStampable] DEFAULT ((0)),
    [HQID] int NOT NULL CONSTRAINT [DF_Item_HQID] DEFAULT ((0)),
    [ItemLookupCode] nvarchar(255) NOT NULL CONSTRAINT [DF_Item_ItemLookupCode] DEFAULT (''),
    [ItemNotDiscountable] bit NOT NULL CONSTRAINT [DF_Item_ItemNotDiscountable] DEFAULT ((0)),
    [LastReceived] datetime NULL,
    [LastUpdated] datetime NOT NULL CONSTRAINT [DF_Item_LastUpdated] DEFAULT (getdate()),
    [Notes] nvarchar(max) NOT NULL CONSTRAINT [DF_Item_Notes] DEFAULT (''),
    [QuantityCommitted] float NOT NULL CONSTRAINT [DF_Item_QuantityCommitted] DEFAULT ((0)),
    [SerialNumberCount] int NOT NULL CONSTRAINT [DF_Item_SerialNumberCount] DEFAULT ((0)),
    [TareWeightPercent] float NOT NULL CONSTRAINT [DF_Item_TareWeightPercent] DEFAULT ((0)),
    [DepartmentID] int NOT NULL CONSTRAINT [DF_Item_DepartmentID] DEFAULT ((0)),
    [CategoryID] int NOT NULL CONSTRAINT [DF_Item_CategoryID] DEFAULT ((0)),
    [MessageID] int NOT NULL CONSTRAINT [DF_Item_MessageID] DEFAULT ((0)),
    [Price] money NOT NULL CONSTRAINT [DF_Item_Price] DEFAULT ((0)),
    [PriceA] money NOT NULL CONSTRAINT [DF_Item_PriceA] DEFAULT ((0)),
    [PriceB] money NOT NULL CONSTRAINT [DF_Item_PriceB] DEFAULT ((0)),
    [PriceC] money NOT NULL CONSTRAINT [DF_Item_PriceC] DEFAULT ((0)),
    [SalePrice] money NOT NULL CONSTRAINT [DF_Item_SalePrice] DEFAULT ((0)),
    [SaleStartDate] datetime NULL,
    [SaleEndDate] datetime NULL,
    [QuantityDiscountID] int NOT NULL CONSTRAINT [DF_Item_QuantityDiscountID] DEFAULT ((0)),
    [TaxID] int NOT NULL CONSTRAINT [DF_Item_TaxID] DEFAULT ((0)),
    [ItemType] int NOT NULL CONSTRAINT [DF_Item_ItemType] DEFAULT ((0)),
    [Cost] money NOT NULL CONSTRAINT [DF_Item_Cost] DEFAULT ((0)),
    [Quantity] float NOT NULL CONSTRAINT [DF_Item_Quantity] DEFAULT ((0)),
    [ReorderPoint] float NOT NULL CONSTRAINT [DF_Item_ReorderPoint] DEFAULT ((0)),
    [RestockLevel] float NOT NULL CONSTRAINT [DF_Item_RestockLevel] DEFAULT ((0)),
    [TareWeight] float NOT NULL CONSTRAINT [DF_Item_TareWeight] DEFAULT ((0)),
    [SupplierID] int NOT NULL CONSTRAINT [DF_Item_SupplierID] DEFAULT ((0)),
    [TagAlongItem] int NOT NULL CONSTRAINT [DF_Item_TagAlongItem] DEFAULT ((0)),
    [TagAlongQuantity] float NOT NULL CONSTRAINT [DF_Item_TagAlongQuantity] DEFAULT ((0)),
    [ParentItem] int NOT NULL CONSTRAINT [DF_Item_ParentItem] DEFAULT ((0)),
    [ParentQuantity] float NOT NULL CONSTRAINT [DF_Item_ParentQuantity] DEFAULT ((0)),
    [BarcodeFormat] int NOT NULL CONSTRAINT [DF_Item_BarcodeFormat] DEFAULT ((0)),
    [PriceLowerBound] money NOT NULL CONSTRAINT [DF_Item_PriceLowerBound] DEFAULT ((0)),
    [PriceUpperBound] money NOT NULL CONSTRAINT [DF_Item_PriceUpperBound] DEFAULT ((0)),
    [PictureName] nvarchar(255) NOT NULL CONSTRAINT [DF_Item_PictureName] DEFAULT (''),
    [LastSold] datetime NULL,
    [ExtendedDescription] nvarchar(max) NOT NULL CONSTRAINT [DF_Item_ExtendedDescription] DEFAULT (''),
    [SubDescription1] nvarchar(255) NOT NULL CONSTRAINT [DF_Item_SubDescription1] DEFAULT (''),
    [SubDescription2] nvarchar(255) NOT NULL CONSTRAINT [DF_Item_SubDescription2] DEFAULT (''),
    [SubDescription3] nvarchar(255) NOT NULL CONSTRAINT [DF_Item_SubDescription3] DEFAULT (''),
    [UnitOfMeasure] nvarchar(255) NOT NULL CONSTRAINT [DF_Item_UnitOfMeasure] DEFAULT (''),
    [SubCategoryID] int NOT NULL CONSTRAINT [DF_Item_SubCategoryID] DEFAULT ((0)),
    [QuantityEntryNotAllowed] bit NOT NULL CONSTRAINT [DF_Item_QuantityEntryNotAllowed] DEFAULT ((0)),
    [PriceMustBeEntered] bit NOT NULL CONSTRAINT [DF_Item_PriceMustBeEntered] DEFAULT ((0)),
    [BlockSalesReason] nvarchar(255) NOT NULL CONSTRAINT [DF_Item_BlockSalesReason] DEFAULT (''),
    [BlockSalesAfterDate] datetime NULL,
    [Weight] float NOT NULL CONSTRAINT [DF_Item_Weight] DEFAULT ((0)),
    [Taxable] bit NOT NULL CONSTRAINT [DF_Item_Taxable] DEFAULT ((0)),
    [BlockSalesBeforeDate] datetime NULL,
    [LastCost] money NOT NULL CONSTRAINT [DF_Item_LastCost] DEFAULT ((0)),
    [ReplacementCost] money NOT NULL CONSTRAINT [DF_Item_ReplacementCost] DEFAULT ((0)),
    [WebItem] bit NOT NULL CONSTRAINT [DF_Item_WebItem] DEFAULT ((0)),
    [BlockSalesType] int NOT NULL CONSTRAINT [DF_Item_BlockSalesType] DEFAULT ((0)),
    [BlockSalesScheduleID] int NOT NULL CONSTRAINT [DF_Item_BlockSalesScheduleID] DEFAULT ((0)),
    [SaleType] int NOT NULL CONSTRAINT [DF_Item_SaleType] DEFAULT ((0)),
    [SaleScheduleID] int NOT NULL CONSTRAINT [DF_Item_SaleScheduleID] DEFAULT ((0)),
    [Consignment] bit NOT NULL CONSTRAINT [DF_Item_Consignment] DEFAULT ((0)),
    [Inactive] bit NOT NULL CONSTRAINT [DF_Item_Inactive] DEFAULT ((0)),
    [LastCounted] datetime NULL,
    [DoNotOrder] bit NOT NULL CONSTRAINT [DF_Item_DoNotOrder] DEFAULT ((0)),
    [MSRP] money NOT NULL CONSTRAINT [DF_Item_MSRP] DEFAULT ((0)),
    [DateCreated] datetime NOT NULL CONSTRAINT [DF_Item_DateCreated] DEFAULT (getdate()),
    [Content] nvarchar(max) NOT NULL CONSTRAINT [DF_Item_Content] DEFAULT (''),
    [UsuallyShip] nvarchar(255) NOT NULL CONSTRAINT [DF_Item_UsuallyShip] DEFAULT (''),
    [NumberFormat] nvarchar(255) NOT NULL CONSTRAINT [DF_Item_NumberFormat] DEFAULT (''),
    [ItemCannotBeRet] bit NOT NULL CONSTRAINT [DF_Item_ItemCannotBeRet] DEFAULT ((0)),
    [ItemCannotBeSold] bit NOT NULL CONSTRAINT [DF_Item_ItemCannotBeSold] DEFAULT ((0)),
    [IsAutogenerated] bit NOT NULL CONSTRAINT [DF_Item_IsAutogenerated] DEFAULT ((0)),
    [IsGlobalvoucher] bit NOT NULL CONSTRAINT [DF_Item_IsGlobalvoucher] DEFAULT ((0)),
    [DeleteZeroBalanceEntry] bit NOT NULL CONSTRAINT [DF_Item_DeleteZeroBalanceEntry] DEFAULT ((0)),
    [TenderID] int NOT NULL CONSTRAINT [DF_Item_TenderID] DEFAULT ((0)),
    [DBTimeStamp] rowversion NOT NULL,
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_Item_SyncGuid] DEFAULT (newid()),
    CONSTRAINT [PK_Item] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[ItemClass] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Description] nvarchar(255) NOT NULL CONSTRAINT [DF_ItemClass_Description] DEFAULT (''),
    [Dimensions] smallint NOT NULL CONSTRAINT [DF_ItemClass_Dimensions] DEFAULT ((0)),
    [Title1] nvarchar(255) NOT NULL CONSTRAINT [DF_ItemClass_Title1] DEFAULT (''),
    [Title2] nvarchar(255) NOT NULL CONSTRAINT [DF_ItemClass_Title2] DEFAULT (''),
    [Title3] nvarchar(255) NOT NULL CONSTRAINT [DF_ItemClass_Title3] DEFAULT (''),
    [ClassType] int NOT NULL CONSTRAINT [DF_ItemClass_ClassType] DEFAULT ((0)),
    [Notes] nvarchar(max) NOT NULL CONSTRAINT [DF_ItemClass_Notes] DEFAULT (''),
    [UseComponentPrice] bit NOT NULL CONSTRAINT [DF_ItemClass_UseComponentPrice] DEFAULT ((0)),
    [ItemLookupCode] nvarchar(255) NOT NULL CONSTRAINT [DF_ItemClass_ItemLookupCode] DEFAULT (''),
    [DepartmentID] int NOT NULL CONSTRAINT [DF_ItemClass_DepartmentID] DEFAULT ((0)),
    [CategoryID] int NOT NULL CONSTRAINT [DF_ItemClass_CategoryID] DEFAULT ((0)),
    [Price] money NOT NULL CONSTRAINT [DF_ItemClass_Price] DEFAULT ((0)),
    [Cost] money NOT NULL CONSTRAINT [DF_ItemClass_Cost] DEFAULT ((0)),
    [SupplierID] int NOT NULL CONSTRAINT [DF_ItemClass_SupplierID] DEFAULT ((0)),
    [BarcodeFormat] int NOT NULL CONSTRAINT [DF_ItemClass_BarcodeFormat] DEFAULT ((0)),
    [SubDescription1] nvarchar(255) NOT NULL CONSTRAINT [DF_ItemClass_SubDescription1] DEFAULT (''),
    [SubDescription2] nvarchar(255) NOT NULL CONSTRAINT [DF_ItemClass_SubDescription2] DEFAULT (''),
    [SubDescription3] nvarchar(255) NOT NULL CONSTRAINT [DF_ItemClass_SubDescription3] DEFAULT (''),
    [TaxID] int NOT NULL CONSTRAINT [DF_ItemClass_TaxID] DEFAULT ((0)),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_ItemClass] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[ItemClassComponent] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [ItemClassID] int NOT NULL CONSTRAINT [DF_ItemClassComponent_ItemClassID] DEFAULT ((0)),
    [ItemID] int NOT NULL CONSTRAINT [DF_ItemClassComponent_ItemID] DEFAULT ((0)),
    [Quantity] float NOT NULL CONSTRAINT [DF_ItemClassComponent_Quantity] DEFAULT ((0)),
    [Detail1] nvarchar(255) NOT NULL CONSTRAINT [DF_ItemClassComponent_Detail1] DEFAULT (''),
    [Detail2] nvarchar(255) NOT NULL CONSTRAINT [DF_ItemClassComponent_Detail2] DEFAULT (''),
    [Detail3] nvarchar(255) NOT NULL CONSTRAINT [DF_ItemClassComponent_Detail3] DEFAULT (''),
    [LastUpdated] datetime NULL,
    [Price] money NOT NULL CONSTRAINT [DF_ItemClassComponent_Price] DEFAULT ((0)),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_ItemClassComponent] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[ItemExt] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [ItemID] int NOT NULL CONSTRAINT [DF_ItemExt_ItemID] DEFAULT ((0)),
    [ItemCustomPropertyXmlData] nvarchar(max) NOT NULL CONSTRAINT [DF_ItemExt_ItemCustomPropertyXmlData] DEFAULT (''),
    [XmlData] nvarchar(max) NOT NULL CONSTRAINT [DF_ItemExt_XmlData] DEFAULT (''),
    [SyncGUID] uniqueidentifier NOT NULL CONSTRAINT [DF_ItemExt_SyncGUID] DEFAULT (newid()),
    CONSTRAINT [PK_ItemExt] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[ItemMessage] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [HQID] int NOT NULL CONSTRAINT [DF_ItemMessage_HQID] DEFAULT ((0)),
    [Title] nvarchar(255) NOT NULL CONSTRAINT [DF_ItemMessage_Title] DEFAULT (''),
    [AgeLimit] int NOT NULL CONSTRAINT [DF_ItemMessage_AgeLimit] DEFAULT ((0)),
    [Message] nvarchar(255) NOT NULL CONSTRAINT [DF_ItemMessage_Message] DEFAULT (''),
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_ItemMessage_SyncGuid] DEFAULT (newid()),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_ItemMessage] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[ItemTax] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Options] int NOT NULL CONSTRAINT [DF_ItemTax_Options] DEFAULT ((0)),
    [HQID] int NOT NULL CONSTRAINT [DF_ItemTax_HQID] DEFAULT ((0)),
    [Description] nvarchar(255) NOT NULL CONSTRAINT [DF_ItemTax_Description] DEFAULT (''),
    [Code] nvarchar(255) NOT NULL CONSTRAINT [DF_ItemTax_Code] DEFAULT (''),
    [TaxID01] int NOT NULL CONSTRAINT [DF_ItemTax_TaxID01] DEFAULT ((0)),
    [ShowOnReceipt01] bit NOT NULL CONSTRAINT [DF_ItemTax_ShowOnReceipt01] DEFAULT ((0)),
    [TaxID02] int NOT NULL CONSTRAINT [DF_ItemTax_TaxID02] DEFAULT ((0)),
    [ShowOnReceipt02] bit NOT NULL CONSTRAINT [DF_ItemTax_ShowOnReceipt02] DEFAULT ((0)),
    [TaxID03] int NOT NULL CONSTRAINT [DF_ItemTax_TaxID03] DEFAULT ((0)),
    [ShowOnReceipt03] bit NOT NULL CONSTRAINT [DF_ItemTax_ShowOnReceipt03] DEFAULT ((0)),
    [TaxID04] int NOT NULL CONSTRAINT [DF_ItemTax_TaxID04] DEFAULT ((0)),
    [ShowOnReceipt04] bit NOT NULL CONSTRAINT [DF_ItemTax_ShowOnReceipt04] DEFAULT ((0)),
    [TaxID05] int NOT NULL CONSTRAINT [DF_ItemTax_TaxID05] DEFAULT ((0)),
    [ShowOnReceipt05] bit NOT NULL CONSTRAINT [DF_ItemTax_ShowOnReceipt05] DEFAULT ((0)),
    [TaxID06] int NOT NULL CONSTRAINT [DF_ItemTax_TaxID06] DEFAULT ((0)),
    [ShowOnReceipt06] bit NOT NULL CONSTRAINT [DF_ItemTax_ShowOnReceipt06] DEFAULT ((0)),
    [TaxID07] int NOT NULL CONSTRAINT [DF_ItemTax_TaxID07] DEFAULT ((0)),
    [ShowOnReceipt07] bit NOT NULL CONSTRAINT [DF_ItemTax_ShowOnReceipt07] DEFAULT ((0)),
    [TaxID08] int NOT NULL CONSTRAINT [DF_ItemTax_TaxID08] DEFAULT ((0)),
    [ShowOnReceipt08] bit NOT NULL CONSTRAINT [DF_ItemTax_ShowOnReceipt08] DEFAULT ((0)),
    [TaxID09] int NOT NULL CONSTRAINT [DF_ItemTax_TaxID09] DEFAULT ((0)),
    [ShowOnReceipt09] bit NOT NULL CONSTRAINT [DF_ItemTax_ShowOnReceipt09] DEFAULT ((0)),
    [TaxID10] int NOT NULL CONSTRAINT [DF_ItemTax_TaxID10] DEFAULT ((0)),
    [ShowOnReceipt10] bit NOT NULL CONSTRAINT [DF_ItemTax_ShowOnReceipt10] DEFAULT ((0)),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_ItemTax] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[ItemValueLog] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [ItemID] int NOT NULL CONSTRAINT [DF_ItemValueLog_ItemID] DEFAULT ((0)),
    [OldAmount] float NOT NULL CONSTRAINT [DF_ItemValueLog_OldAmount] DEFAULT ((0)),
    [NewAmount] float NOT NULL CONSTRAINT [DF_ItemValueLog_NewAmount] DEFAULT ((0)),
    [AmountType] nvarchar(255) NOT NULL CONSTRAINT [DF_ItemValueLog_AmountType] DEFAULT (''),
    [LastUpdated] datetime NOT NULL CONSTRAINT [DF_ItemValueLog_LastUpdated] DEFAULT (getdate()),
    [StoreID] int NOT NULL CONSTRAINT [DF_ItemValueLog_StoreID] DEFAULT ((0)),
    [SyncGUID] uniqueidentifier NOT NULL CONSTRAINT [DF_ItemValueLog_SyncGUID] DEFAULT (newid()),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_ItemValueLog] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[Kit] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [KitItemID] int NOT NULL CONSTRAINT [DF_Kit_KitItemID] DEFAULT ((0)),
    [ComponentItemID] int NOT NULL CONSTRAINT [DF_Kit_ComponentItemID] DEFAULT ((0)),
    [Quantity] float NOT NULL CONSTRAINT [DF_Kit_Quantity] DEFAULT ((0)),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_Kit] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[MELDADEX_CentralUserPasswordHistory] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [HQUserID] int NOT NULL CONSTRAINT [DF_MELDADEX_CentralUserPasswordHistory_HQUserID] DEFAULT ((0)),
    [Password] nvarchar(255) NOT NULL CONSTRAINT [DF_MELDADEX_CentralUserPasswordHistory_Password] DEFAULT (''),
    [LastUpdated] datetime NOT NULL CONSTRAINT [DF_MELDADEX_CentralUserPasswordHistory_LastUpdated] DEFAULT (getdate()),
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_MELDADEX_CentralUserPasswordHistory_SyncGuid] DEFAULT (newid()),
    CONSTRAINT [PK_MELDADEX_CentralUserPasswordHistory] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[MELDADEX_POSProfile] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Code] nvarchar(255) NOT NULL CONSTRAINT [DF_MELDADEX_POSProfile_Code] DEFAULT (''),
    [Description] nvarchar(255) NOT NULL CONSTRAINT [DF_MELDADEX_POSProfile_Description] DEFAULT (''),
    [Profile] nvarchar(255) NOT NULL CONSTRAINT [DF_MELDADEX_POSProfile_Profile] DEFAULT (''),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_MELDADEX_POSProfile] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[MELDADEX_StoreUserPasswordHistory] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [CashierAutoID] int NOT NULL CONSTRAINT [DF_MELDADEX_StoreUserPasswordHistory_CashierAutoID] DEFAULT ((0)),
    [Password] nvarchar(255) NOT NULL CONSTRAINT [DF_MELDADEX_StoreUserPasswordHistory_Password] DEFAULT (''),
    [LastUpdated] datetime NOT NULL CONSTRAINT [DF_MELDADEX_StoreUserPasswordHistory_LastUpdated] DEFAULT (getdate()),
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_MELDADEX_StoreUserPasswordHistory_SyncGuid] DEFAULT (newid()),
    CONSTRAINT [PK_MELDADEX_StoreUserPasswordHistory] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[Message] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Title] nvarchar(255) NOT NULL CONSTRAINT [DF_Message_Title] DEFAULT (''),
    [StoreID] int NOT NULL CONSTRAINT [DF_Message_StoreID] DEFAULT ((0)),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_Message] PRIMARY KEY ([ID])
)
GO

-- PasswordHistory: several rows per ID (password history, read newest first), so the key is ID + LastUpdated.
CREATE TABLE [dbo].[PasswordHistory] (
    [ID] int NOT NULL,
    [LastUpdated] datetime NOT NULL,
    [Password] nvarchar(255) NOT NULL CONSTRAINT [DF_PasswordHistory_Password] DEFAULT (''),
    CONSTRAINT [PK_PasswordHistory] PRIMARY KEY ([ID], [LastUpdated])
)
GO

CREATE TABLE [dbo].[Payment] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [BatchNumber] int NOT NULL CONSTRAINT [DF_Payment_BatchNumber] DEFAULT ((0)),
    [CashierID] int NOT NULL CONSTRAINT [DF_Payment_CashierID] DEFAULT ((0)),
    [StoreID] int NOT NULL CONSTRAINT [DF_Payment_StoreID] DEFAULT ((0)),
    [CustomerID] int NOT NULL CONSTRAINT [DF_Payment_CustomerID] DEFAULT ((0)),
    [Time] datetime NOT NULL CONSTRAINT [DF_Payment_Time] DEFAULT (getdate()),
    [Amount] money NOT NULL CONSTRAINT [DF_Payment_Amount] DEFAULT ((0)),
    [Comment] nvarchar(255) NOT NULL CONSTRAINT [DF_Payment_Comment] DEFAULT (''),
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_Payment_SyncGuid] DEFAULT (newid()),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_Payment] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[PhysicalInventory] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [StoreID] int NOT NULL CONSTRAINT [DF_PhysicalInventory_StoreID] DEFAULT ((0)),
    [OpenTime] datetime NULL,
    [CloseTime] datetime NULL,
    [Status] int NOT NULL CONSTRAINT [DF_PhysicalInventory_Status] DEFAULT ((0)),
    [LastRefresh] datetime NULL,
    [Description] nvarchar(255) NOT NULL CONSTRAINT [DF_PhysicalInventory_Description] DEFAULT (''),
    [Code] nvarchar(255) NOT NULL CONSTRAINT [DF_PhysicalInventory_Code] DEFAULT (''),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_PhysicalInventory] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[PhysicalInventoryEntry] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [StoreID] int NOT NULL CONSTRAINT [DF_PhysicalInventoryEntry_StoreID] DEFAULT ((0)),
    [PhysicalInventoryID] int NOT NULL CONSTRAINT [DF_PhysicalInventoryEntry_PhysicalInventoryID] DEFAULT ((0)),
    [ReasonCodeID] int NOT NULL CONSTRAINT [DF_PhysicalInventoryEntry_ReasonCodeID] DEFAULT ((0)),
    [ItemID] int NOT NULL CONSTRAINT [DF_PhysicalInventoryEntry_ItemID] DEFAULT ((0)),
    [CountTime] datetime NULL,
    [BinLocation] nvarchar(255) NOT NULL CONSTRAINT [DF_PhysicalInventoryEntry_BinLocation] DEFAULT (''),
    [Price] money NOT NULL CONSTRAINT [DF_PhysicalInventoryEntry_Price] DEFAULT ((0)),
    [Cost] money NOT NULL CONSTRAINT [DF_PhysicalInventoryEntry_Cost] DEFAULT ((0)),
    [QuantityCounted] float NOT NULL CONSTRAINT [DF_PhysicalInventoryEntry_QuantityCounted] DEFAULT ((0)),
    [QuantitySold] float NOT NULL CONSTRAINT [DF_PhysicalInventoryEntry_QuantitySold] DEFAULT ((0)),
    [QuantityReturned] float NOT NULL CONSTRAINT [DF_PhysicalInventoryEntry_QuantityReturned] DEFAULT ((0)),
    [QuantityXferIn] float NOT NULL CONSTRAINT [DF_PhysicalInventoryEntry_QuantityXferIn] DEFAULT ((0)),
    [QuantityXferOut] float NOT NULL CONSTRAINT [DF_PhysicalInventoryEntry_QuantityXferOut] DEFAULT ((0)),
    [QuantityAdjusted] float NOT NULL CONSTRAINT [DF_PhysicalInventoryEntry_QuantityAdjusted] DEFAULT ((0)),
    [QuantityToOffline] float NOT NULL CONSTRAINT [DF_PhysicalInventoryEntry_QuantityToOffline] DEFAULT ((0)),
    [QuantityFromOffline] float NOT NULL CONSTRAINT [DF_PhysicalInventoryEntry_QuantityFromOffline] DEFAULT ((0)),
    [QuantityRefreshed] float NOT NULL CONSTRAINT [DF_PhysicalInventoryEntry_QuantityRefreshed] DEFAULT ((0)),
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_PhysicalInventoryEntry_SyncGuid] DEFAULT (newid()),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_PhysicalInventoryEntry] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[POA_Charge] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [TaxGroupID] int NOT NULL CONSTRAINT [DF_POA_Charge_TaxGroupID] DEFAULT ((0)),
    [Code] nvarchar(255) NOT NULL CONSTRAINT [DF_POA_Charge_Code] DEFAULT (''),
    [ExtCode] nvarchar(255) NOT NULL CONSTRAINT [DF_POA_Charge_ExtCode] DEFAULT (''),
    [Description] nvarchar(255) NOT NULL CONSTRAINT [DF_POA_Charge_Description] DEFAULT (''),
    [Priority] int NOT NULL CONSTRAINT [DF_POA_Charge_Priority] DEFAULT ((0)),
    [Assignment] int NOT NULL CONSTRAINT [DF_POA_Charge_Assignment] DEFAULT ((0)),
    [Inactive] bit NOT NULL CONSTRAINT [DF_POA_Charge_Inactive] DEFAULT ((0)),
    [HQId] int NOT NULL CONSTRAINT [DF_POA_Charge_HQId] DEFAULT ((0)),
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_POA_Charge_SyncGuid] DEFAULT (newid()),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_POA_Charge] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[POA_PayTerm] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Code] nvarchar(255) NOT NULL CONSTRAINT [DF_POA_PayTerm_Code] DEFAULT (''),
    [ExtCode] nvarchar(255) NOT NULL CONSTRAINT [DF_POA_PayTerm_ExtCode] DEFAULT (''),
    [Name] nvarchar(255) NOT NULL CONSTRAINT [DF_POA_PayTerm_Name] DEFAULT (''),
    [Inactive] bit NOT NULL CONSTRAINT [DF_POA_PayTerm_Inactive] DEFAULT ((0)),
    [HQId] int NOT NULL CONSTRAINT [DF_POA_PayTerm_HQId] DEFAULT ((0)),
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_POA_PayTerm_SyncGuid] DEFAULT (newid()),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_POA_PayTerm] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[POA_Purchaser] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Code] nvarchar(255) NOT NULL CONSTRAINT [DF_POA_Purchaser_Code] DEFAULT (''),
    [ExtCode] nvarchar(255) NOT NULL CONSTRAINT [DF_POA_Purchaser_ExtCode] DEFAULT (''),
    [Name] nvarchar(255) NOT NULL CONSTRAINT [DF_POA_Purchaser_Name] DEFAULT (''),
    [EmailAddress] nvarchar(255) NOT NULL CONSTRAINT [DF_POA_Purchaser_EmailAddress] DEFAULT (''),
    [Telephone] nvarchar(255) NOT NULL CONSTRAINT [DF_POA_Purchaser_Telephone] DEFAULT (''),
    [LastUpdated] datetime NOT NULL CONSTRAINT [DF_POA_Purchaser_LastUpdated] DEFAULT (getdate()),
    [Inactive] bit NOT NULL CONSTRAINT [DF_POA_Purchaser_Inactive] DEFAULT ((0)),
    [HQId] int NOT NULL CONSTRAINT [DF_POA_Purchaser_HQId] DEFAULT ((0)),
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_POA_Purchaser_SyncGuid] DEFAULT (newid()),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_POA_Purchaser] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[POA_ShipVia] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Code] nvarchar(255) NOT NULL CONSTRAINT [DF_POA_ShipVia_Code] DEFAULT (''),
    [Name] nvarchar(255) NOT NULL CONSTRAINT [DF_POA_ShipVia_Name] DEFAULT (''),
    [Inactive] bit NOT NULL CONSTRAINT [DF_POA_ShipVia_Inactive] DEFAULT ((0)),
    [ExtCode] nvarchar(255) NOT NULL CONSTRAINT [DF_POA_ShipVia_ExtCode] DEFAULT (''),
    [HQId] int NOT NULL CONSTRAINT [DF_POA_ShipVia_HQId] DEFAULT ((0)),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_POA_ShipVia] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[POA_UOM] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Code] nvarchar(255) NOT NULL CONSTRAINT [DF_POA_UOM_Code] DEFAULT (''),
    [ExtCode] nvarchar(255) NOT NULL CONSTRAINT [DF_POA_UOM_ExtCode] DEFAULT (''),
    [Name] nvarchar(255) NOT NULL CONSTRAINT [DF_POA_UOM_Name] DEFAULT (''),
    [Inactive] bit NOT NULL CONSTRAINT [DF_POA_UOM_Inactive] DEFAULT ((0)),
    [HQId] int NOT NULL CONSTRAINT [DF_POA_UOM_HQId] DEFAULT ((0)),
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_POA_UOM_SyncGuid] DEFAULT (newid()),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_POA_UOM] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[POC_SupplierDiscount] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [EntryID] int NOT NULL CONSTRAINT [DF_POC_SupplierDiscount_EntryID] DEFAULT ((0)),
    [EntryType] int NOT NULL CONSTRAINT [DF_POC_SupplierDiscount_EntryType] DEFAULT ((0)),
    [SupplierID] int NOT NULL CONSTRAINT [DF_POC_SupplierDiscount_SupplierID] DEFAULT ((0)),
    [StartingDate] datetime NULL,
    [EndingDate] datetime NULL,
    [UOMID] int NOT NULL CONSTRAINT [DF_POC_SupplierDiscount_UOMID] DEFAULT ((0)),
    [MinQuantity] float NOT NULL CONSTRAINT [DF_POC_SupplierDiscount_MinQuantity] DEFAULT ((0)),
    [Discount] float NOT NULL CONSTRAINT [DF_POC_SupplierDiscount_Discount] DEFAULT ((0)),
    [HQId] int NOT NULL CONSTRAINT [DF_POC_SupplierDiscount_HQId] DEFAULT ((0)),
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_POC_SupplierDiscount_SyncGuid] DEFAULT (newid()),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_POC_SupplierDiscount] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[POD_Invoice] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [LastUpdated] datetime NOT NULL CONSTRAINT [DF_POD_Invoice_LastUpdated] DEFAULT (getdate()),
    [Number] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_Invoice_Number] DEFAULT (''),
    [DateCreated] datetime NOT NULL CONSTRAINT [DF_POD_Invoice_DateCreated] DEFAULT (getdate()),
    [DatePosted] datetime NOT NULL CONSTRAINT [DF_POD_Invoice_DatePosted] DEFAULT (getdate()),
    [Reference] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_Invoice_Reference] DEFAULT (''),
    [AddrTo] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_Invoice_AddrTo] DEFAULT (''),
    [ShipTo] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_Invoice_ShipTo] DEFAULT (''),
    [ExternalDocNo] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_Invoice_ExternalDocNo] DEFAULT (''),
    [SupplierInvNo] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_Invoice_SupplierInvNo] DEFAULT (''),
    [SupplierInvDate] datetime NOT NULL CONSTRAINT [DF_POD_Invoice_SupplierInvDate] DEFAULT (getdate()),
    [Comment] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_Invoice_Comment] DEFAULT (''),
    [DocType] int NOT NULL CONSTRAINT [DF_POD_Invoice_DocType] DEFAULT ((0)),
    [DocOption] int NOT NULL CONSTRAINT [DF_POD_Invoice_DocOption] DEFAULT ((0)),
    [Status] int NOT NULL CONSTRAINT [DF_POD_Invoice_Status] DEFAULT ((0)),
    [OrderID] int NOT NULL CONSTRAINT [DF_POD_Invoice_OrderID] DEFAULT ((0)),
    [OrderNo] int NOT NULL CONSTRAINT [DF_POD_Invoice_OrderNo] DEFAULT ((0)),
    [SupplierID] int NOT NULL CONSTRAINT [DF_POD_Invoice_SupplierID] DEFAULT ((0)),
    [SupplierTaxID] int NOT NULL CONSTRAINT [DF_POD_Invoice_SupplierTaxID] DEFAULT ((0)),
    [UserID] int NOT NULL CONSTRAINT [DF_POD_Invoice_UserID] DEFAULT ((0)),
    [PurchaserID] int NOT NULL CONSTRAINT [DF_POD_Invoice_PurchaserID] DEFAULT ((0)),
    [PayTermID] int NOT NULL CONSTRAINT [DF_POD_Invoice_PayTermID] DEFAULT ((0)),
    [CurrencyID] int NOT NULL CONSTRAINT [DF_POD_Invoice_CurrencyID] DEFAULT ((0)),
    [ExchangeRate] float NOT NULL CONSTRAINT [DF_POD_Invoice_ExchangeRate] DEFAULT ((0)),
    [InvDiscMode] int NOT NULL CONSTRAINT [DF_POD_Invoice_InvDiscMode] DEFAULT ((0)),
    [InvDiscValue] float NOT NULL CONSTRAINT [DF_POD_Invoice_InvDiscValue] DEFAULT ((0)),
    [SupplierInvAmt] money NOT NULL CONSTRAINT [DF_POD_Invoice_SupplierInvAmt] DEFAULT ((0)),
    [TotalAmount] money NOT NULL CONSTRAINT [DF_POD_Invoice_TotalAmount] DEFAULT ((0)),
    [TotalTax] money NOT NULL CONSTRAINT [DF_POD_Invoice_TotalTax] DEFAULT ((0)),
    [StoreID] int NOT NULL CONSTRAINT [DF_POD_Invoice_StoreID] DEFAULT ((0)),
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_POD_Invoice_SyncGuid] DEFAULT (newid()),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_POD_Invoice] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[POD_InvoiceEntry] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [LastUpdated] datetime NOT NULL CONSTRAINT [DF_POD_InvoiceEntry_LastUpdated] DEFAULT (getdate()),
    [OrderNumber] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_InvoiceEntry_OrderNumber] DEFAULT (''),
    [Description] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_InvoiceEntry_Description] DEFAULT (''),
    [Comment] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_InvoiceEntry_Comment] DEFAULT (''),
    [InvoiceID] int NOT NULL CONSTRAINT [DF_POD_InvoiceEntry_InvoiceID] DEFAULT ((0)),
    [LineType] int NOT NULL CONSTRAINT [DF_POD_InvoiceEntry_LineType] DEFAULT ((0)),
    [LineNumber] int NOT NULL CONSTRAINT [DF_POD_InvoiceEntry_LineNumber] DEFAULT ((0)),
    [EntryType] int NOT NULL CONSTRAINT [DF_POD_InvoiceEntry_EntryType] DEFAULT ((0)),
    [EntryID] int NOT NULL CONSTRAINT [DF_POD_InvoiceEntry_EntryID] DEFAULT ((0)),
    [ItemTaxID] int NOT NULL CONSTRAINT [DF_POD_InvoiceEntry_ItemTaxID] DEFAULT ((0)),
    [UOMID] int NOT NULL CONSTRAINT [DF_POD_InvoiceEntry_UOMID] DEFAULT ((0)),
    [Quantity] float NOT NULL CONSTRAINT [DF_POD_InvoiceEntry_Quantity] DEFAULT ((0)),
    [QtyReceived] float NOT NULL CONSTRAINT [DF_POD_InvoiceEntry_QtyReceived] DEFAULT ((0)),
    [QtyPerUOM] float NOT NULL CONSTRAINT [DF_POD_InvoiceEntry_QtyPerUOM] DEFAULT ((0)),
    [UnitCost] money NOT NULL CONSTRAINT [DF_POD_InvoiceEntry_UnitCost] DEFAULT ((0)),
    [LineDiscRate] float NOT NULL CONSTRAINT [DF_POD_InvoiceEntry_LineDiscRate] DEFAULT ((0)),
    [UnitCharge] money NOT NULL CONSTRAINT [DF_POD_InvoiceEntry_UnitCharge] DEFAULT ((0)),
    [UnitCostRMS] money NOT NULL CONSTRAINT [DF_POD_InvoiceEntry_UnitCostRMS] DEFAULT ((0)),
    [UnitCostInv] money NOT NULL CONSTRAINT [DF_POD_InvoiceEntry_UnitCostInv] DEFAULT ((0)),
    [OrderType] int NOT NULL CONSTRAINT [DF_POD_InvoiceEntry_OrderType] DEFAULT ((0)),
    [OrderEntryID] int NOT NULL CONSTRAINT [DF_POD_InvoiceEntry_OrderEntryID] DEFAULT ((0)),
    [PurchaseOrderReceiptEntryID] int NOT NULL CONSTRAINT [DF_POD_InvoiceEntry_PurchaseOrderReceiptEntryID] DEFAULT ((0)),
    [InvoiceEntryID] int NOT NULL CONSTRAINT [DF_POD_InvoiceEntry_InvoiceEntryID] DEFAULT ((0)),
    [BIDPrice] int NOT NULL CONSTRAINT [DF_POD_InvoiceEntry_BIDPrice] DEFAULT ((0)),
    [StoreID] int NOT NULL CONSTRAINT [DF_POD_InvoiceEntry_StoreID] DEFAULT ((0)),
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_POD_InvoiceEntry_SyncGuid] DEFAULT (newid()),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_POD_InvoiceEntry] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[POD_LotNumber] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [LotNumber] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_LotNumber_LotNumber] DEFAULT (''),
    [LastUpdated] datetime NOT NULL CONSTRAINT [DF_POD_LotNumber_LastUpdated] DEFAULT (getdate()),
    [OrderNumber] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_LotNumber_OrderNumber] DEFAULT (''),
    [EntryID] int NOT NULL CONSTRAINT [DF_POD_LotNumber_EntryID] DEFAULT ((0)),
    [LotId] int NOT NULL CONSTRAINT [DF_POD_LotNumber_LotId] DEFAULT ((0)),
    [ItemId] int NOT NULL CONSTRAINT [DF_POD_LotNumber_ItemId] DEFAULT ((0)),
    [Quantity] float NOT NULL CONSTRAINT [DF_POD_LotNumber_Quantity] DEFAULT ((0)),
    [ExpiryDate] datetime NULL,
    [LotHistoryID] int NOT NULL CONSTRAINT [DF_POD_LotNumber_LotHistoryID] DEFAULT ((0)),
    [FromStoreID] int NOT NULL CONSTRAINT [DF_POD_LotNumber_FromStoreID] DEFAULT ((0)),
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_POD_LotNumber_SyncGuid] DEFAULT (newid()),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_POD_LotNumber] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[POD_Order] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [LastUpdated] datetime NOT NULL CONSTRAINT [DF_POD_Order_LastUpdated] DEFAULT (getdate()),
    [Number] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_Order_Number] DEFAULT (''),
    [DateCreated] datetime NOT NULL CONSTRAINT [DF_POD_Order_DateCreated] DEFAULT (getdate()),
    [OrderDate] datetime NOT NULL CONSTRAINT [DF_POD_Order_OrderDate] DEFAULT (getdate()),
    [RequiredDate] datetime NOT NULL CONSTRAINT [DF_POD_Order_RequiredDate] DEFAULT (getdate()),
    [Reference] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_Order_Reference] DEFAULT (''),
    [AddrTo] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_Order_AddrTo] DEFAULT (''),
    [ShipTo] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_Order_ShipTo] DEFAULT (''),
    [Requisitioner] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_Order_Requisitioner] DEFAULT (''),
    [FOBPoint] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_Order_FOBPoint] DEFAULT (''),
    [Freight] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_Order_Freight] DEFAULT (''),
    [Comment] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_Order_Comment] DEFAULT (''),
    [ExternalDocNo] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_Order_ExternalDocNo] DEFAULT (''),
    [SupplierDocNo] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_Order_SupplierDocNo] DEFAULT (''),
    [SupplierDelNo] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_Order_SupplierDelNo] DEFAULT (''),
    [SupplierInvNo] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_Order_SupplierInvNo] DEFAULT (''),
    [PostingComment] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_Order_PostingComment] DEFAULT (''),
    [StoreID] int NOT NULL CONSTRAINT [DF_POD_Order_StoreID] DEFAULT ((0)),
    [LinkID] int NOT NULL CONSTRAINT [DF_POD_Order_LinkID] DEFAULT ((0)),
    [RmsID] int NOT NULL CONSTRAINT [DF_POD_Order_RmsID] DEFAULT ((0)),
    [DocType] int NOT NULL CONSTRAINT [DF_POD_Order_DocType] DEFAULT ((0)),
    [DocSource] int NOT NULL CONSTRAINT [DF_POD_Order_DocSource] DEFAULT ((0)),
    [DocOption] int NOT NULL CONSTRAINT [DF_POD_Order_DocOption] DEFAULT ((0)),
    [Status] int NOT NULL CONSTRAINT [DF_POD_Order_Status] DEFAULT ((0)),
    [DelStatus] int NOT NULL CONSTRAINT [DF_POD_Order_DelStatus] DEFAULT ((0)),
    [InvStatus] int NOT NULL CONSTRAINT [DF_POD_Order_InvStatus] DEFAULT ((0)),
    [AllocationID] int NOT NULL CONSTRAINT [DF_POD_Order_AllocationID] DEFAULT ((0)),
    [SupplierID] int NOT NULL CONSTRAINT [DF_POD_Order_SupplierID] DEFAULT ((0)),
    [SupplierTaxID] int NOT NULL CONSTRAINT [DF_POD_Order_SupplierTaxID] DEFAULT ((0)),
    [DatePlaced] datetime NULL,
    [LocationType] int NOT NULL CONSTRAINT [DF_POD_Order_LocationType] DEFAULT ((0)),
    [LocationID] int NOT NULL CONSTRAINT [DF_POD_Order_LocationID] DEFAULT ((0)),
    [PurchaserID] int NOT NULL CONSTRAINT [DF_POD_Order_PurchaserID] DEFAULT ((0)),
    [ShipViaID] int NOT NULL CONSTRAINT [DF_POD_Order_ShipViaID] DEFAULT ((0)),
    [PayTermID] int NOT NULL CONSTRAINT [DF_POD_Order_PayTermID] DEFAULT ((0)),
    [CurrencyID] int NOT NULL CONSTRAINT [DF_POD_Order_CurrencyID] DEFAULT ((0)),
    [ExchangeRate] float NOT NULL CONSTRAINT [DF_POD_Order_ExchangeRate] DEFAULT ((0)),
    [InvDiscMode] int NOT NULL CONSTRAINT [DF_POD_Order_InvDiscMode] DEFAULT ((0)),
    [InvDiscValue] float NOT NULL CONSTRAINT [DF_POD_Order_InvDiscValue] DEFAULT ((0)),
    [SupplierDelDate] datetime NULL,
    [SupplierInvDate] datetime NULL,
    [SupplierInvAmt] money NOT NULL CONSTRAINT [DF_POD_Order_SupplierInvAmt] DEFAULT ((0)),
    [TotalAmount] money NOT NULL CONSTRAINT [DF_POD_Order_TotalAmount] DEFAULT ((0)),
    [TotalTax] money NOT NULL CONSTRAINT [DF_POD_Order_TotalTax] DEFAULT ((0)),
    [POType] int NOT NULL CONSTRAINT [DF_POD_Order_POType] DEFAULT ((0)),
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_POD_Order_SyncGuid] DEFAULT (newid()),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_POD_Order] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[POD_OrderEntry] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [LastUpdated] datetime NOT NULL CONSTRAINT [DF_POD_OrderEntry_LastUpdated] DEFAULT (getdate()),
    [OrderNumber] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_OrderEntry_OrderNumber] DEFAULT (''),
    [Description] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_OrderEntry_Description] DEFAULT (''),
    [Comment] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_OrderEntry_Comment] DEFAULT (''),
    [StoreID] int NOT NULL CONSTRAINT [DF_POD_OrderEntry_StoreID] DEFAULT ((0)),
    [LinkID] int NOT NULL CONSTRAINT [DF_POD_OrderEntry_LinkID] DEFAULT ((0)),
    [RmsID] int NOT NULL CONSTRAINT [DF_POD_OrderEntry_RmsID] DEFAULT ((0)),
    [OrderID] int NOT NULL CONSTRAINT [DF_POD_OrderEntry_OrderID] DEFAULT ((0)),
    [LineType] int NOT NULL CONSTRAINT [DF_POD_OrderEntry_LineType] DEFAULT ((0)),
    [LineNumber] int NOT NULL CONSTRAINT [DF_POD_OrderEntry_LineNumber] DEFAULT ((0)),
    [EntryType] int NOT NULL CONSTRAINT [DF_POD_OrderEntry_EntryType] DEFAULT ((0)),
    [EntryID] int NOT NULL CONSTRAINT [DF_POD_OrderEntry_EntryID] DEFAULT ((0)),
    [ItemTaxID] int NOT NULL CONSTRAINT [DF_POD_OrderEntry_ItemTaxID] DEFAULT ((0)),
    [UOMID] int NOT NULL CONSTRAINT [DF_POD_OrderEntry_UOMID] DEFAULT ((0)),
    [Quantity] float NOT NULL CONSTRAINT [DF_POD_OrderEntry_Quantity] DEFAULT ((0)),
    [QtyReceived] float NOT NULL CONSTRAINT [DF_POD_OrderEntry_QtyReceived] DEFAULT ((0)),
    [QtyToReceive] float NOT NULL CONSTRAINT [DF_POD_OrderEntry_QtyToReceive] DEFAULT ((0)),
    [QtyInvoiced] float NOT NULL CONSTRAINT [DF_POD_OrderEntry_QtyInvoiced] DEFAULT ((0)),
    [QtyToInvoice] float NOT NULL CONSTRAINT [DF_POD_OrderEntry_QtyToInvoice] DEFAULT ((0)),
    [QtyPerUOM] float NOT NULL CONSTRAINT [DF_POD_OrderEntry_QtyPerUOM] DEFAULT ((0)),
    [UnitCost] money NOT NULL CONSTRAINT [DF_POD_OrderEntry_UnitCost] DEFAULT ((0)),
    [LineDiscRate] float NOT NULL CONSTRAINT [DF_POD_OrderEntry_LineDiscRate] DEFAULT ((0)),
    [TaxRate] float NOT NULL CONSTRAINT [DF_POD_OrderEntry_TaxRate] DEFAULT ((0)),
    [LinkedEntryID] int NOT NULL CONSTRAINT [DF_POD_OrderEntry_LinkedEntryID] DEFAULT ((0)),
    [ParentEntryID] int NOT NULL CONSTRAINT [DF_POD_OrderEntry_ParentEntryID] DEFAULT ((0)),
    [InventoryOfflineID] int NOT NULL CONSTRAINT [DF_POD_OrderEntry_InventoryOfflineID] DEFAULT ((0)),
    [BIDPrice] bit NOT NULL CONSTRAINT [DF_POD_OrderEntry_BIDPrice] DEFAULT ((0)),
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_POD_OrderEntry_SyncGuid] DEFAULT (newid()),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_POD_OrderEntry] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[POD_Receipt] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [StoreID] int NOT NULL CONSTRAINT [DF_POD_Receipt_StoreID] DEFAULT ((0)),
    [LinkID] int NOT NULL CONSTRAINT [DF_POD_Receipt_LinkID] DEFAULT ((0)),
    [DocType] int NOT NULL CONSTRAINT [DF_POD_Receipt_DocType] DEFAULT ((0)),
    [DocOption] int NOT NULL CONSTRAINT [DF_POD_Receipt_DocOption] DEFAULT ((0)),
    [Number] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_Receipt_Number] DEFAULT (''),
    [Status] int NOT NULL CONSTRAINT [DF_POD_Receipt_Status] DEFAULT ((0)),
    [OrderID] int NOT NULL CONSTRAINT [DF_POD_Receipt_OrderID] DEFAULT ((0)),
    [OrderNo] int NOT NULL CONSTRAINT [DF_POD_Receipt_OrderNo] DEFAULT ((0)),
    [SupplierID] int NOT NULL CONSTRAINT [DF_POD_Receipt_SupplierID] DEFAULT ((0)),
    [UserID] int NOT NULL CONSTRAINT [DF_POD_Receipt_UserID] DEFAULT ((0)),
    [LocationType] int NOT NULL CONSTRAINT [DF_POD_Receipt_LocationType] DEFAULT ((0)),
    [LocationID] int NOT NULL CONSTRAINT [DF_POD_Receipt_LocationID] DEFAULT ((0)),
    [PurchaserID] int NOT NULL CONSTRAINT [DF_POD_Receipt_PurchaserID] DEFAULT ((0)),
    [ShipViaID] int NOT NULL CONSTRAINT [DF_POD_Receipt_ShipViaID] DEFAULT ((0)),
    [CurrencyID] int NOT NULL CONSTRAINT [DF_POD_Receipt_CurrencyID] DEFAULT ((0)),
    [DatePosted] datetime NOT NULL CONSTRAINT [DF_POD_Receipt_DatePosted] DEFAULT (getdate()),
    [OrderDate] datetime NOT NULL CONSTRAINT [DF_POD_Receipt_OrderDate] DEFAULT (getdate()),
    [RequiredDate] datetime NOT NULL CONSTRAINT [DF_POD_Receipt_RequiredDate] DEFAULT (getdate()),
    [Reference] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_Receipt_Reference] DEFAULT (''),
    [AddrTo] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_Receipt_AddrTo] DEFAULT (''),
    [ShipTo] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_Receipt_ShipTo] DEFAULT (''),
    [Requisitioner] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_Receipt_Requisitioner] DEFAULT (''),
    [FOBPoint] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_Receipt_FOBPoint] DEFAULT (''),
    [Freight] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_Receipt_Freight] DEFAULT (''),
    [ExternalDocNo] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_Receipt_ExternalDocNo] DEFAULT (''),
    [SupplierDocNo] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_Receipt_SupplierDocNo] DEFAULT (''),
    [ExchangeRate] float NOT NULL CONSTRAINT [DF_POD_Receipt_ExchangeRate] DEFAULT ((0)),
    [InvDiscValue] float NOT NULL CONSTRAINT [DF_POD_Receipt_InvDiscValue] DEFAULT ((0)),
    [SupplierDelNo] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_Receipt_SupplierDelNo] DEFAULT (''),
    [SupplierDelDate] datetime NULL,
    [TotalAmount] money NOT NULL CONSTRAINT [DF_POD_Receipt_TotalAmount] DEFAULT ((0)),
    [PostingComment] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_Receipt_PostingComment] DEFAULT (''),
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_POD_Receipt_SyncGuid] DEFAULT (newid()),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_POD_Receipt] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[POD_ReceiptEntry] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [OrderNumber] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_ReceiptEntry_OrderNumber] DEFAULT (''),
    [Description] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_ReceiptEntry_Description] DEFAULT (''),
    [Comment] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_ReceiptEntry_Comment] DEFAULT (''),
    [StoreID] int NOT NULL CONSTRAINT [DF_POD_ReceiptEntry_StoreID] DEFAULT ((0)),
    [LinkID] int NOT NULL CONSTRAINT [DF_POD_ReceiptEntry_LinkID] DEFAULT ((0)),
    [ReceiptID] int NOT NULL CONSTRAINT [DF_POD_ReceiptEntry_ReceiptID] DEFAULT ((0)),
    [LineNumber] int NOT NULL CONSTRAINT [DF_POD_ReceiptEntry_LineNumber] DEFAULT ((0)),
    [EntryType] int NOT NULL CONSTRAINT [DF_POD_ReceiptEntry_EntryType] DEFAULT ((0)),
    [EntryID] int NOT NULL CONSTRAINT [DF_POD_ReceiptEntry_EntryID] DEFAULT ((0)),
    [ItemTaxID] int NOT NULL CONSTRAINT [DF_POD_ReceiptEntry_ItemTaxID] DEFAULT ((0)),
    [UOMID] int NOT NULL CONSTRAINT [DF_POD_ReceiptEntry_UOMID] DEFAULT ((0)),
    [Quantity] float NOT NULL CONSTRAINT [DF_POD_ReceiptEntry_Quantity] DEFAULT ((0)),
    [QtyInvoiced] float NOT NULL CONSTRAINT [DF_POD_ReceiptEntry_QtyInvoiced] DEFAULT ((0)),
    [QtyPerUOM] float NOT NULL CONSTRAINT [DF_POD_ReceiptEntry_QtyPerUOM] DEFAULT ((0)),
    [UnitCost] money NOT NULL CONSTRAINT [DF_POD_ReceiptEntry_UnitCost] DEFAULT ((0)),
    [LineDiscRate] float NOT NULL CONSTRAINT [DF_POD_ReceiptEntry_LineDiscRate] DEFAULT ((0)),
    [UnitCostRMS] money NOT NULL CONSTRAINT [DF_POD_ReceiptEntry_UnitCostRMS] DEFAULT ((0)),
    [UnitCostInv] money NOT NULL CONSTRAINT [DF_POD_ReceiptEntry_UnitCostInv] DEFAULT ((0)),
    [OrderEntryID] int NOT NULL CONSTRAINT [DF_POD_ReceiptEntry_OrderEntryID] DEFAULT ((0)),
    [InventoryOfflineID] int NOT NULL CONSTRAINT [DF_POD_ReceiptEntry_InventoryOfflineID] DEFAULT ((0)),
    [Correction] bit NOT NULL CONSTRAINT [DF_POD_ReceiptEntry_Correction] DEFAULT ((0)),
    [BIDPrice] bit NOT NULL CONSTRAINT [DF_POD_ReceiptEntry_BIDPrice] DEFAULT ((0)),
    CONSTRAINT [PK_POD_ReceiptEntry] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[POD_SerialNumber] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Source] int NOT NULL CONSTRAINT [DF_POD_SerialNumber_Source] DEFAULT ((0)),
    [EntryID] int NOT NULL CONSTRAINT [DF_POD_SerialNumber_EntryID] DEFAULT ((0)),
    [SerialID] int NOT NULL CONSTRAINT [DF_POD_SerialNumber_SerialID] DEFAULT ((0)),
    [InventoryOfflineID] int NOT NULL CONSTRAINT [DF_POD_SerialNumber_InventoryOfflineID] DEFAULT ((0)),
    [DateCreated] datetime NOT NULL CONSTRAINT [DF_POD_SerialNumber_DateCreated] DEFAULT (getdate()),
    [Status] int NOT NULL CONSTRAINT [DF_POD_SerialNumber_Status] DEFAULT ((0)),
    [StoreId] int NOT NULL CONSTRAINT [DF_POD_SerialNumber_StoreId] DEFAULT ((0)),
    [SerialNumber1] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_SerialNumber_SerialNumber1] DEFAULT (''),
    [SerialNumber2] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_SerialNumber_SerialNumber2] DEFAULT (''),
    [SerialNumber3] nvarchar(255) NOT NULL CONSTRAINT [DF_POD_SerialNumber_SerialNumber3] DEFAULT (''),
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_POD_SerialNumber_SyncGuid] DEFAULT (newid()),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_POD_SerialNumber] PRIMARY KEY ([ID])
)
GO

-- POP_Mask: the model has no key; [ID] is added as primary key.
CREATE TABLE [dbo].[POP_Mask] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Mask] nvarchar(255) NOT NULL CONSTRAINT [DF_POP_Mask_Mask] DEFAULT (''),
    [Type] int NOT NULL CONSTRAINT [DF_POP_Mask_Type] DEFAULT ((0)),
    [Seperator] nvarchar(255) NOT NULL CONSTRAINT [DF_POP_Mask_Seperator] DEFAULT (''),
    [Constant1] nvarchar(255) NOT NULL CONSTRAINT [DF_POP_Mask_Constant1] DEFAULT (''),
    [Constant2] nvarchar(255) NOT NULL CONSTRAINT [DF_POP_Mask_Constant2] DEFAULT (''),
    [Constant3] nvarchar(255) NOT NULL CONSTRAINT [DF_POP_Mask_Constant3] DEFAULT (''),
    [StartNumber] int NOT NULL CONSTRAINT [DF_POP_Mask_StartNumber] DEFAULT ((0)),
    CONSTRAINT [PK_POP_Mask] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[PurchaseOrder] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [LastUpdated] datetime NOT NULL CONSTRAINT [DF_PurchaseOrder_LastUpdated] DEFAULT (getdate()),
    [POType] int NOT NULL CONSTRAINT [DF_PurchaseOrder_POType] DEFAULT ((0)),
    [StoreID] int NOT NULL CONSTRAINT [DF_PurchaseOrder_StoreID] DEFAULT ((0)),
    [WorksheetID] int NOT NULL CONSTRAINT [DF_PurchaseOrder_WorksheetID] DEFAULT ((0)),
    [PONumber] nvarchar(255) NOT NULL CONSTRAINT [DF_PurchaseOrder_PONumber] DEFAULT (''),
    [Status] int NOT NULL CONSTRAINT [DF_PurchaseOrder_Status] DEFAULT ((0)),
    [DateCreated] datetime NOT NULL CONSTRAINT [DF_PurchaseOrder_DateCreated] DEFAULT (getdate()),
    [ShipTo] nvarchar(255) NOT NULL CONSTRAINT [DF_PurchaseOrder_ShipTo] DEFAULT (''),
    [Requisitioner] nvarchar(255) NOT NULL CONSTRAINT [DF_PurchaseOrder_Requisitioner] DEFAULT (''),
    [FOBPoint] nvarchar(255) NOT NULL CONSTRAINT [DF_PurchaseOrder_FOBPoint] DEFAULT (''),
    [TaxRate] real NOT NULL CONSTRAINT [DF_PurchaseOrder_TaxRate] DEFAULT ((0)),
    [Shipping] money NOT NULL CONSTRAINT [DF_PurchaseOrder_Shipping] DEFAULT ((0)),
    [Freight] nvarchar(255) NOT NULL CONSTRAINT [DF_PurchaseOrder_Freight] DEFAULT (''),
    [RequiredDate] datetime NULL,
    [SupplierID] int NOT NULL CONSTRAINT [DF_PurchaseOrder_SupplierID] DEFAULT ((0)),
    [OtherStoreID] int NOT NULL CONSTRAINT [DF_PurchaseOrder_OtherStoreID] DEFAULT ((0)),
    [CurrencyID] int NOT NULL CONSTRAINT [DF_PurchaseOrder_CurrencyID] DEFAULT ((0)),
    [ExchangeRate] float NOT NULL CONSTRAINT [DF_PurchaseOrder_ExchangeRate] DEFAULT ((0)),
    [OtherPOID] int NOT NULL CONSTRAINT [DF_PurchaseOrder_OtherPOID] DEFAULT ((0)),
    [InventoryLocation] int NOT NULL CONSTRAINT [DF_PurchaseOrder_InventoryLocation] DEFAULT ((0)),
    [IsPlaced] bit NOT NULL CONSTRAINT [DF_PurchaseOrder_IsPlaced] DEFAULT ((0)),
    [DatePlaced] datetime NULL,
    [BatchNumber] int NOT NULL CONSTRAINT [DF_PurchaseOrder_BatchNumber] DEFAULT ((0)),
    [EstShipping] money NOT NULL CONSTRAINT [DF_PurchaseOrder_EstShipping] DEFAULT ((0)),
    [CurrentShipping] money NOT NULL CONSTRAINT [DF_PurchaseOrder_CurrentShipping] DEFAULT ((0)),
    [EstOtherFees] money NOT NULL CONSTRAINT [DF_PurchaseOrder_EstOtherFees] DEFAULT ((0)),
    [CurrentOtherFees] money NOT NULL CONSTRAINT [DF_PurchaseOrder_CurrentOtherFees] DEFAULT ((0)),
    [OtherFees] money NOT NULL CONSTRAINT [DF_PurchaseOrder_OtherFees] DEFAULT ((0)),
    [CostDistributionMethod] int NOT NULL CONSTRAINT [DF_PurchaseOrder_CostDistributionMethod] DEFAULT ((0)),
    [ParentPOId] int NOT NULL CONSTRAINT [DF_PurchaseOrder_ParentPOId] DEFAULT ((0)),
    [RootPOId] int NOT NULL CONSTRAINT [DF_PurchaseOrder_RootPOId] DEFAULT ((0)),
    [OriginPOId] int NOT NULL CONSTRAINT [DF_PurchaseOrder_OriginPOId] DEFAULT ((0)),
    [DiscrepancyStatus] int NOT NULL CONSTRAINT [DF_PurchaseOrder_DiscrepancyStatus] DEFAULT ((0)),
    [POTitle] nvarchar(255) NOT NULL CONSTRAINT [DF_PurchaseOrder_POTitle] DEFAULT (''),
    [To] nvarchar(255) NOT NULL CONSTRAINT [DF_PurchaseOrder_To] DEFAULT (''),
    [ShipVia] nvarchar(255) NOT NULL CONSTRAINT [DF_PurchaseOrder_ShipVia] DEFAULT (''),
    [Terms] nvarchar(255) NOT NULL CONSTRAINT [DF_PurchaseOrder_Terms] DEFAULT (''),
    [ConfirmingTo] nvarchar(255) NOT NULL CONSTRAINT [DF_PurchaseOrder_ConfirmingTo] DEFAULT (''),
    [Remarks] nvarchar(255) NOT NULL CONSTRAINT [DF_PurchaseOrder_Remarks] DEFAULT (''),
    [MasterPO] nvarchar(255) NOT NULL CONSTRAINT [DF_PurchaseOrder_MasterPO] DEFAULT (''),
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_PurchaseOrder_SyncGuid] DEFAULT (newid()),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_PurchaseOrder] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[PurchaseOrderEntry] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [StoreID] int NOT NULL CONSTRAINT [DF_PurchaseOrderEntry_StoreID] DEFAULT ((0)),
    [PurchaseOrderID] int NOT NULL CONSTRAINT [DF_PurchaseOrderEntry_PurchaseOrderID] DEFAULT ((0)),
    [ItemID] int NOT NULL CONSTRAINT [DF_PurchaseOrderEntry_ItemID] DEFAULT ((0)),
    [ItemDescription] nvarchar(255) NOT NULL CONSTRAINT [DF_PurchaseOrderEntry_ItemDescription] DEFAULT (''),
    [InventoryOfflineID] int NOT NULL CONSTRAINT [DF_PurchaseOrderEntry_InventoryOfflineID] DEFAULT ((0)),
    [LastUpdated] datetime NOT NULL CONSTRAINT [DF_PurchaseOrderEntry_LastUpdated] DEFAULT (getdate()),
    [LastReceivedDate] datetime NULL,
    [QuantityReceivedToDate] float NOT NULL CONSTRAINT [DF_PurchaseOrderEntry_QuantityReceivedToDate] DEFAULT ((0)),
    [QuantityOrdered] float NOT NULL CONSTRAINT [DF_PurchaseOrderEntry_QuantityOrdered] DEFAULT ((0)),
    [QuantityReceived] float NOT NULL CONSTRAINT [DF_PurchaseOrderEntry_QuantityReceived] DEFAULT ((0)),
    [OrderNumber] nvarchar(255) NOT NULL CONSTRAINT [DF_PurchaseOrderEntry_OrderNumber] DEFAULT (''),
    [Price] money NOT NULL CONSTRAINT [DF_PurchaseOrderEntry_Price] DEFAULT ((0)),
    [TaxRate] float NOT NULL CONSTRAINT [DF_PurchaseOrderEntry_TaxRate] DEFAULT ((0)),
    [ShippingPerItem] money NOT NULL CONSTRAINT [DF_PurchaseOrderEntry_ShippingPerItem] DEFAULT ((0)),
    [OtherFeesPerItem] money NOT NULL CONSTRAINT [DF_PurchaseOrderEntry_OtherFeesPerItem] DEFAULT ((0)),
    [LastQuantityReceived] float NOT NULL CONSTRAINT [DF_PurchaseOrderEntry_LastQuantityReceived] DEFAULT ((0)),
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_PurchaseOrderEntry_SyncGuid] DEFAULT (newid()),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_PurchaseOrderEntry] PRIMARY KEY ([ID])
)
GO

-- PurchaseOrderEntryDetail: column DBTimeStamp is the rowversion of CommonModel; the models' int InventoryOfflineID, also mapped to DBTimeStamp, has no column of its own.
CREATE TABLE [dbo].[PurchaseOrderEntryDetail] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [StoreID] int NOT NULL CONSTRAINT [DF_PurchaseOrderEntryDetail_StoreID] DEFAULT ((0)),
    [PurchaseOrderEntryID] int NOT NULL CONSTRAINT [DF_PurchaseOrderEntryDetail_PurchaseOrderEntryID] DEFAULT ((0)),
    [Status] int NOT NULL CONSTRAINT [DF_PurchaseOrderEntryDetail_Status] DEFAULT ((0)),
    [SerialID] int NOT NULL CONSTRAINT [DF_PurchaseOrderEntryDetail_SerialID] DEFAULT ((0)),
    [DBTimeStamp] rowversion NOT NULL,
    [Date] datetime NOT NULL CONSTRAINT [DF_PurchaseOrderEntryDetail_Date] DEFAULT (getdate()),
    [SerialNumber1] nvarchar(255) NOT NULL CONSTRAINT [DF_PurchaseOrderEntryDetail_SerialNumber1] DEFAULT (''),
    [SerialNumber2] nvarchar(255) NOT NULL CONSTRAINT [DF_PurchaseOrderEntryDetail_SerialNumber2] DEFAULT (''),
    [SerialNumber3] nvarchar(255) NOT NULL CONSTRAINT [DF_PurchaseOrderEntryDetail_SerialNumber3] DEFAULT (''),
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_PurchaseOrderEntryDetail_SyncGuid] DEFAULT (newid()),
    CONSTRAINT [PK_PurchaseOrderEntryDetail] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[QuantityDiscount] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Description] nvarchar(255) NOT NULL CONSTRAINT [DF_QuantityDiscount_Description] DEFAULT (''),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_QuantityDiscount] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[ReasonCode] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Code] nvarchar(255) NOT NULL CONSTRAINT [DF_ReasonCode_Code] DEFAULT (''),
    [Description] nvarchar(255) NOT NULL CONSTRAINT [DF_ReasonCode_Description] DEFAULT (''),
    [StartDate] datetime NOT NULL CONSTRAINT [DF_ReasonCode_StartDate] DEFAULT (getdate()),
    [EndDate] datetime NOT NULL CONSTRAINT [DF_ReasonCode_EndDate] DEFAULT (getdate()),
    [Type] int NOT NULL CONSTRAINT [DF_ReasonCode_Type] DEFAULT ((0)),
    [HQID] int NOT NULL CONSTRAINT [DF_ReasonCode_HQID] DEFAULT ((0)),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_ReasonCode] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[Receipt] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Description] nvarchar(255) NOT NULL CONSTRAINT [DF_Receipt_Description] DEFAULT (''),
    [Title] nvarchar(255) NOT NULL CONSTRAINT [DF_Receipt_Title] DEFAULT (''),
    [TemplateCancel] nvarchar(max) NOT NULL CONSTRAINT [DF_Receipt_TemplateCancel] DEFAULT (''),
    [TemplateDrop] nvarchar(max) NOT NULL CONSTRAINT [DF_Receipt_TemplateDrop] DEFAULT (''),
    [TemplateLayaway] nvarchar(max) NOT NULL CONSTRAINT [DF_Receipt_TemplateLayaway] DEFAULT (''),
    [TemplatePayment] nvarchar(max) NOT NULL CONSTRAINT [DF_Receipt_TemplatePayment] DEFAULT (''),
    [TemplatePayout] nvarchar(max) NOT NULL CONSTRAINT [DF_Receipt_TemplatePayout] DEFAULT (''),
    [TemplateQuote] nvarchar(max) NOT NULL CONSTRAINT [DF_Receipt_TemplateQuote] DEFAULT (''),
    [TemplateSale] nvarchar(max) NOT NULL CONSTRAINT [DF_Receipt_TemplateSale] DEFAULT (''),
    [TemplateWorkOrder] nvarchar(max) NOT NULL CONSTRAINT [DF_Receipt_TemplateWorkOrder] DEFAULT (''),
    [TemplateReport] nvarchar(max) NOT NULL CONSTRAINT [DF_Receipt_TemplateReport] DEFAULT (''),
    [StoreID] int NOT NULL CONSTRAINT [DF_Receipt_StoreID] DEFAULT ((0)),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_Receipt] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[Register] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Description] nvarchar(255) NOT NULL CONSTRAINT [DF_Register_Description] DEFAULT (''),
    [PoleDisplayEnabled] bit NOT NULL CONSTRAINT [DF_Register_PoleDisplayEnabled] DEFAULT ((0)),
    [Receipt2ID] int NOT NULL CONSTRAINT [DF_Register_Receipt2ID] DEFAULT ((0)),
    [ScaleEnabled] bit NOT NULL CONSTRAINT [DF_Register_ScaleEnabled] DEFAULT ((0)),
    [ScaleTimeout] float NOT NULL CONSTRAINT [DF_Register_ScaleTimeout] DEFAULT ((0)),
    [ScannerEnabled] bit NOT NULL CONSTRAINT [DF_Register_ScannerEnabled] DEFAULT ((0)),
    [ZZBatchNumber] int NOT NULL CONSTRAINT [DF_Register_ZZBatchNumber] DEFAULT ((0)),
    [Number] smallint NOT NULL CONSTRAINT [DF_Register_Number] DEFAULT ((0)),
    [CurrentBatchNumber] int NOT NULL CONSTRAINT [DF_Register_CurrentBatchNumber] DEFAULT ((0)),
    [Receipt1ID] int NOT NULL CONSTRAINT [DF_Register_Receipt1ID] DEFAULT ((0)),
    [PoleDisplayMessageID] int NOT NULL CONSTRAINT [DF_Register_PoleDisplayMessageID] DEFAULT ((0)),
    [Printer1Name] nvarchar(255) NOT NULL CONSTRAINT [DF_Register_Printer1Name] DEFAULT (''),
    [Printer1Options] int NOT NULL CONSTRAINT [DF_Register_Printer1Options] DEFAULT ((0)),
    [Printer2Name] nvarchar(255) NOT NULL CONSTRAINT [DF_Register_Printer2Name] DEFAULT (''),
    [Printer2Options] int NOT NULL CONSTRAINT [DF_Register_Printer2Options] DEFAULT ((0)),
    [ChannelID] int NOT NULL CONSTRAINT [DF_Register_ChannelID] DEFAULT ((0)),
    [NetDisplayEnabled] bit NOT NULL CONSTRAINT [DF_Register_NetDisplayEnabled] DEFAULT ((0)),
    [DefaultPriceLevel] int NOT NULL CONSTRAINT [DF_Register_DefaultPriceLevel] DEFAULT ((0)),
    [PoleDisplayName] nvarchar(255) NOT NULL CONSTRAINT [DF_Register_PoleDisplayName] DEFAULT (''),
    [ScaleName] nvarchar(255) NOT NULL CONSTRAINT [DF_Register_ScaleName] DEFAULT (''),
    [ScannerName] nvarchar(255) NOT NULL CONSTRAINT [DF_Register_ScannerName] DEFAULT (''),
    [Printer1Type] int NOT NULL CONSTRAINT [DF_Register_Printer1Type] DEFAULT ((0)),
    [Printer2Type] int NOT NULL CONSTRAINT [DF_Register_Printer2Type] DEFAULT ((0)),
    [CashDrawer1Name] nvarchar(255) NOT NULL CONSTRAINT [DF_Register_CashDrawer1Name] DEFAULT (''),
    [CashDrawer1Enabled] bit NOT NULL CONSTRAINT [DF_Register_CashDrawer1Enabled] DEFAULT ((0)),
    [CashDrawer1WaitForClose] bit NOT NULL CONSTRAINT [DF_Register_CashDrawer1WaitForClose] DEFAULT ((0)),
    [CashDrawer1OpenTimeout] int NOT NULL CONSTRAINT [DF_Register_CashDrawer1OpenTimeout] DEFAULT ((0)),
    [CashDrawer2Name] nvarchar(255) NOT NULL CONSTRAINT [DF_Register_CashDrawer2Name] DEFAULT (''),
    [CashDrawer2Enabled] bit NOT NULL CONSTRAINT [DF_Register_CashDrawer2Enabled] DEFAULT ((0)),
    [CashDrawer2WaitForClose] bit NOT NULL CONSTRAINT [DF_Register_CashDrawer2WaitForClose] DEFAULT ((0)),
    [CashDrawer2OpenTimeout] int NOT NULL CONSTRAINT [DF_Register_CashDrawer2OpenTimeout] DEFAULT ((0)),
    [StoreID] int NOT NULL CONSTRAINT [DF_Register_StoreID] DEFAULT ((0)),
    [MICRName] nvarchar(255) NOT NULL CONSTRAINT [DF_Register_MICRName] DEFAULT (''),
    [MICREnabled] bit NOT NULL CONSTRAINT [DF_Register_MICREnabled] DEFAULT ((0)),
    [MICRTimeout] float NOT NULL CONSTRAINT [DF_Register_MICRTimeout] DEFAULT ((0)),
    [MSRName] nvarchar(255) NOT NULL CONSTRAINT [DF_Register_MSRName] DEFAULT (''),
    [MSREnabled] bit NOT NULL CONSTRAINT [DF_Register_MSREnabled] DEFAULT ((0)),
    [SignatureCaptureName] nvarchar(255) NOT NULL CONSTRAINT [DF_Register_SignatureCaptureName] DEFAULT (''),
    [SignatureCaptureEnabled] bit NOT NULL CONSTRAINT [DF_Register_SignatureCaptureEnabled] DEFAULT ((0)),
    [SignatureCaptureFormName] nvarchar(255) NOT NULL CONSTRAINT [DF_Register_SignatureCaptureFormName] DEFAULT (''),
    [TouchScreenEnabled] bit NOT NULL CONSTRAINT [DF_Register_TouchScreenEnabled] DEFAULT ((0)),
    [KeyboardID] int NOT NULL CONSTRAINT [DF_Register_KeyboardID] DEFAULT ((0)),
    [DefaultServiceID] int NOT NULL CONSTRAINT [DF_Register_DefaultServiceID] DEFAULT ((0)),
    [PINPadEnabled] bit NOT NULL CONSTRAINT [DF_Register_PINPadEnabled] DEFAULT ((0)),
    [PINPadName] nvarchar(255) NOT NULL CONSTRAINT [DF_Register_PINPadName] DEFAULT (''),
    [PINPadSystem] nvarchar(255) NOT NULL CONSTRAINT [DF_Register_PINPadSystem] DEFAULT (''),
    [TransactionHost] int NOT NULL CONSTRAINT [DF_Register_TransactionHost] DEFAULT ((0)),
    [RealTimeSigCap] bit NOT NULL CONSTRAINT [DF_Register_RealTimeSigCap] DEFAULT ((0)),
    [Printer1GiftOptions] int NOT NULL CONSTRAINT [DF_Register_Printer1GiftOptions] DEFAULT ((0)),
    [Printer2GiftOptions] int NOT NULL CONSTRAINT [DF_Register_Printer2GiftOptions] DEFAULT ((0)),
    [POSTaskpad] int NOT NULL CONSTRAINT [DF_Register_POSTaskpad] DEFAULT ((0)),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_Register] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[RegisterExt] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [POSProfileID] int NOT NULL CONSTRAINT [DF_RegisterExt_POSProfileID] DEFAULT ((0)),
    [RegisterID] int NOT NULL CONSTRAINT [DF_RegisterExt_RegisterID] DEFAULT ((0)),
    [ExtendedData] nvarchar(max) NOT NULL CONSTRAINT [DF_RegisterExt_ExtendedData] DEFAULT (''),
    [SyncGUID] uniqueidentifier NOT NULL CONSTRAINT [DF_RegisterExt_SyncGUID] DEFAULT (newid()),
    CONSTRAINT [PK_RegisterExt] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[SalesRep] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Number] nvarchar(255) NOT NULL CONSTRAINT [DF_SalesRep_Number] DEFAULT (''),
    [Name] nvarchar(255) NOT NULL CONSTRAINT [DF_SalesRep_Name] DEFAULT (''),
    [StoreID] int NOT NULL CONSTRAINT [DF_SalesRep_StoreID] DEFAULT ((0)),
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_SalesRep_SyncGuid] DEFAULT (newid()),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_SalesRep] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[Schedule] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [HQID] int NOT NULL CONSTRAINT [DF_Schedule_HQID] DEFAULT ((0)),
    [Description] nvarchar(255) NOT NULL CONSTRAINT [DF_Schedule_Description] DEFAULT (''),
    [Increment] int NOT NULL CONSTRAINT [DF_Schedule_Increment] DEFAULT ((0)),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_Schedule] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[ScheduleSegment] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [ScheduleId] int NOT NULL CONSTRAINT [DF_ScheduleSegment_ScheduleId] DEFAULT ((0)),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_ScheduleSegment] PRIMARY KEY ([ID])
)
GO

-- Serial: SyncGuid is not in the model; SyncGuidHelpers reads it.
CREATE TABLE [dbo].[Serial] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [LastUpdated] datetime NOT NULL CONSTRAINT [DF_Serial_LastUpdated] DEFAULT (getdate()),
    [HQID] int NOT NULL CONSTRAINT [DF_Serial_HQID] DEFAULT ((0)),
    [SerialNumber] nvarchar(255) NOT NULL CONSTRAINT [DF_Serial_SerialNumber] DEFAULT (''),
    [SerialNumber2] nvarchar(255) NOT NULL CONSTRAINT [DF_Serial_SerialNumber2] DEFAULT (''),
    [SerialNumber3] nvarchar(255) NOT NULL CONSTRAINT [DF_Serial_SerialNumber3] DEFAULT (''),
    [StoreID] int NOT NULL CONSTRAINT [DF_Serial_StoreID] DEFAULT ((0)),
    [TransactionEntryID] int NOT NULL CONSTRAINT [DF_Serial_TransactionEntryID] DEFAULT ((0)),
    [ItemID] int NOT NULL CONSTRAINT [DF_Serial_ItemID] DEFAULT ((0)),
    [Status] int NOT NULL CONSTRAINT [DF_Serial_Status] DEFAULT ((0)),
    [DBTimeStamp] rowversion NOT NULL,
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_Serial_SyncGuid] DEFAULT (newid()),
    CONSTRAINT [PK_Serial] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[Shipping] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [TrackingNumber] nvarchar(255) NOT NULL CONSTRAINT [DF_Shipping_TrackingNumber] DEFAULT (''),
    [StoreID] int NOT NULL CONSTRAINT [DF_Shipping_StoreID] DEFAULT ((0)),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_Shipping] PRIMARY KEY ([ID])
)
GO

-- ShipTo: SyncGuid is not in the model; SyncGuidHelpers reads it.
CREATE TABLE [dbo].[ShipTo] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Address] nvarchar(255) NOT NULL CONSTRAINT [DF_ShipTo_Address] DEFAULT (''),
    [Address2] nvarchar(255) NOT NULL CONSTRAINT [DF_ShipTo_Address2] DEFAULT (''),
    [City] nvarchar(255) NOT NULL CONSTRAINT [DF_ShipTo_City] DEFAULT (''),
    [Company] nvarchar(255) NOT NULL CONSTRAINT [DF_ShipTo_Company] DEFAULT (''),
    [Country] nvarchar(255) NOT NULL CONSTRAINT [DF_ShipTo_Country] DEFAULT (''),
    [CustomerID] int NOT NULL CONSTRAINT [DF_ShipTo_CustomerID] DEFAULT ((0)),
    [HQID] int NOT NULL CONSTRAINT [DF_ShipTo_HQID] DEFAULT ((0)),
    [LastUpdated] datetime NOT NULL CONSTRAINT [DF_ShipTo_LastUpdated] DEFAULT (getdate()),
    [Name] nvarchar(255) NOT NULL CONSTRAINT [DF_ShipTo_Name] DEFAULT (''),
    [State] nvarchar(255) NOT NULL CONSTRAINT [DF_ShipTo_State] DEFAULT (''),
    [StoreID] int NOT NULL CONSTRAINT [DF_ShipTo_StoreID] DEFAULT ((0)),
    [Zip] nvarchar(255) NOT NULL CONSTRAINT [DF_ShipTo_Zip] DEFAULT (''),
    [EmailAddress] nvarchar(255) NOT NULL CONSTRAINT [DF_ShipTo_EmailAddress] DEFAULT (''),
    [PhoneNumber] nvarchar(255) NOT NULL CONSTRAINT [DF_ShipTo_PhoneNumber] DEFAULT (''),
    [FaxNumber] nvarchar(255) NOT NULL CONSTRAINT [DF_ShipTo_FaxNumber] DEFAULT (''),
    [DBTimeStamp] rowversion NOT NULL,
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_ShipTo_SyncGuid] DEFAULT (newid()),
    CONSTRAINT [PK_ShipTo] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[Store] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [StoreCode] nvarchar(255) NOT NULL CONSTRAINT [DF_Store_StoreCode] DEFAULT (''),
    [Name] nvarchar(255) NOT NULL CONSTRAINT [DF_Store_Name] DEFAULT (''),
    [Address1] nvarchar(255) NOT NULL CONSTRAINT [DF_Store_Address1] DEFAULT (''),
    [Address2] nvarchar(255) NOT NULL CONSTRAINT [DF_Store_Address2] DEFAULT (''),
    [City] nvarchar(255) NOT NULL CONSTRAINT [DF_Store_City] DEFAULT (''),
    [State] nvarchar(255) NOT NULL CONSTRAINT [DF_Store_State] DEFAULT (''),
    [Zip] nvarchar(255) NOT NULL CONSTRAINT [DF_Store_Zip] DEFAULT (''),
    [PhoneNumber] nvarchar(255) NOT NULL CONSTRAINT [DF_Store_PhoneNumber] DEFAULT (''),
    [FaxNumber] nvarchar(255) NOT NULL CONSTRAINT [DF_Store_FaxNumber] DEFAULT (''),
    [ParentStoreID] int NOT NULL CONSTRAINT [DF_Store_ParentStoreID] DEFAULT ((0)),
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_Store_SyncGuid] DEFAULT (newid()),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_Store] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[Substitute] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [SubstituteItemID] int NOT NULL CONSTRAINT [DF_Substitute_SubstituteItemID] DEFAULT ((0)),
    [ItemID] int NOT NULL CONSTRAINT [DF_Substitute_ItemID] DEFAULT ((0)),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_Substitute] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[Supplier] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Country] nvarchar(255) NOT NULL CONSTRAINT [DF_Supplier_Country] DEFAULT (''),
    [HQID] int NOT NULL CONSTRAINT [DF_Supplier_HQID] DEFAULT ((0)),
    [LastUpdated] datetime NOT NULL CONSTRAINT [DF_Supplier_LastUpdated] DEFAULT (getdate()),
    [State] nvarchar(255) NOT NULL CONSTRAINT [DF_Supplier_State] DEFAULT (''),
    [SupplierName] nvarchar(255) NOT NULL CONSTRAINT [DF_Supplier_SupplierName] DEFAULT (''),
    [ContactName] nvarchar(255) NOT NULL CONSTRAINT [DF_Supplier_ContactName] DEFAULT (''),
    [Address1] nvarchar(255) NOT NULL CONSTRAINT [DF_Supplier_Address1] DEFAULT (''),
    [Address2] nvarchar(255) NOT NULL CONSTRAINT [DF_Supplier_Address2] DEFAULT (''),
    [City] nvarchar(255) NOT NULL CONSTRAINT [DF_Supplier_City] DEFAULT (''),
    [Zip] nvarchar(255) NOT NULL CONSTRAINT [DF_Supplier_Zip] DEFAULT (''),
    [EmailAddress] nvarchar(255) NOT NULL CONSTRAINT [DF_Supplier_EmailAddress] DEFAULT (''),
    [WebPageAddress] nvarchar(255) NOT NULL CONSTRAINT [DF_Supplier_WebPageAddress] DEFAULT (''),
    [Code] nvarchar(255) NOT NULL CONSTRAINT [DF_Supplier_Code] DEFAULT (''),
    [AccountNumber] nvarchar(255) NOT NULL CONSTRAINT [DF_Supplier_AccountNumber] DEFAULT (''),
    [TaxNumber] nvarchar(255) NOT NULL CONSTRAINT [DF_Supplier_TaxNumber] DEFAULT (''),
    [CurrencyID] int NOT NULL CONSTRAINT [DF_Supplier_CurrencyID] DEFAULT ((0)),
    [PhoneNumber] nvarchar(255) NOT NULL CONSTRAINT [DF_Supplier_PhoneNumber] DEFAULT (''),
    [FaxNumber] nvarchar(255) NOT NULL CONSTRAINT [DF_Supplier_FaxNumber] DEFAULT (''),
    [CustomText1] nvarchar(255) NOT NULL CONSTRAINT [DF_Supplier_CustomText1] DEFAULT (''),
    [CustomText2] nvarchar(255) NOT NULL CONSTRAINT [DF_Supplier_CustomText2] DEFAULT (''),
    [CustomText3] nvarchar(255) NOT NULL CONSTRAINT [DF_Supplier_CustomText3] DEFAULT (''),
    [CustomText4] nvarchar(255) NOT NULL CONSTRAINT [DF_Supplier_CustomText4] DEFAULT (''),
    [CustomText5] nvarchar(255) NOT NULL CONSTRAINT [DF_Supplier_CustomText5] DEFAULT (''),
    [CustomNumber1] float NOT NULL CONSTRAINT [DF_Supplier_CustomNumber1] DEFAULT ((0)),
    [CustomNumber2] float NOT NULL CONSTRAINT [DF_Supplier_CustomNumber2] DEFAULT ((0)),
    [CustomNumber3] float NOT NULL CONSTRAINT [DF_Supplier_CustomNumber3] DEFAULT ((0)),
    [CustomNumber4] float NOT NULL CONSTRAINT [DF_Supplier_CustomNumber4] DEFAULT ((0)),
    [CustomNumber5] float NOT NULL CONSTRAINT [DF_Supplier_CustomNumber5] DEFAULT ((0)),
    [CustomDate1] datetime NOT NULL CONSTRAINT [DF_Supplier_CustomDate1] DEFAULT (getdate()),
    [CustomDate2] datetime NOT NULL CONSTRAINT [DF_Supplier_CustomDate2] DEFAULT (getdate()),
    [CustomDate3] datetime NOT NULL CONSTRAINT [DF_Supplier_CustomDate3] DEFAULT (getdate()),
    [CustomDate4] datetime NOT NULL CONSTRAINT [DF_Supplier_CustomDate4] DEFAULT (getdate()),
    [CustomDate5] datetime NOT NULL CONSTRAINT [DF_Supplier_CustomDate5] DEFAULT (getdate()),
    [Notes] nvarchar(max) NOT NULL CONSTRAINT [DF_Supplier_Notes] DEFAULT (''),
    [Terms] nvarchar(255) NOT NULL CONSTRAINT [DF_Supplier_Terms] DEFAULT (''),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_Supplier] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[SupplierList] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [MinimumOrder] float NOT NULL CONSTRAINT [DF_SupplierList_MinimumOrder] DEFAULT ((0)),
    [ItemID] int NOT NULL CONSTRAINT [DF_SupplierList_ItemID] DEFAULT ((0)),
    [SupplierID] int NOT NULL CONSTRAINT [DF_SupplierList_SupplierID] DEFAULT ((0)),
    [Cost] money NOT NULL CONSTRAINT [DF_SupplierList_Cost] DEFAULT ((0)),
    [ReorderNumber] nvarchar(255) NOT NULL CONSTRAINT [DF_SupplierList_ReorderNumber] DEFAULT (''),
    [MasterPackQuantity] int NOT NULL CONSTRAINT [DF_SupplierList_MasterPackQuantity] DEFAULT ((0)),
    [TaxRate] float NOT NULL CONSTRAINT [DF_SupplierList_TaxRate] DEFAULT ((0)),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_SupplierList] PRIMARY KEY ([ID])
)
GO

-- Tax: SyncGuid is not in the model; SyncGuidHelpers reads it.
CREATE TABLE [dbo].[Tax] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [FixedAmount] money NOT NULL CONSTRAINT [DF_Tax_FixedAmount] DEFAULT ((0)),
    [HQID] int NOT NULL CONSTRAINT [DF_Tax_HQID] DEFAULT ((0)),
    [Description] nvarchar(255) NOT NULL CONSTRAINT [DF_Tax_Description] DEFAULT (''),
    [Percentage] float NOT NULL CONSTRAINT [DF_Tax_Percentage] DEFAULT ((0)),
    [UsePartialDollar] bit NOT NULL CONSTRAINT [DF_Tax_UsePartialDollar] DEFAULT ((0)),
    [ItemMaximum] money NOT NULL CONSTRAINT [DF_Tax_ItemMaximum] DEFAULT ((0)),
    [IncludePreviousTax] bit NOT NULL CONSTRAINT [DF_Tax_IncludePreviousTax] DEFAULT ((0)),
    [Bracket00] money NOT NULL CONSTRAINT [DF_Tax_Bracket00] DEFAULT ((0)),
    [Bracket01] money NOT NULL CONSTRAINT [DF_Tax_Bracket01] DEFAULT ((0)),
    [Bracket02] money NOT NULL CONSTRAINT [DF_Tax_Bracket02] DEFAULT ((0)),
    [Bracket03] money NOT NULL CONSTRAINT [DF_Tax_Bracket03] DEFAULT ((0)),
    [Bracket04] money NOT NULL CONSTRAINT [DF_Tax_Bracket04] DEFAULT ((0)),
    [Bracket05] money NOT NULL CONSTRAINT [DF_Tax_Bracket05] DEFAULT ((0)),
    [Bracket06] money NOT NULL CONSTRAINT [DF_Tax_Bracket06] DEFAULT ((0)),
    [Bracket07] money NOT NULL CONSTRAINT [DF_Tax_Bracket07] DEFAULT ((0)),
    [Bracket08] money NOT NULL CONSTRAINT [DF_Tax_Bracket08] DEFAULT ((0)),
    [Bracket09] money NOT NULL CONSTRAINT [DF_Tax_Bracket09] DEFAULT ((0)),
    [Bracket10] money NOT NULL CONSTRAINT [DF_Tax_Bracket10] DEFAULT ((0)),
    [Bracket11] money NOT NULL CONSTRAINT [DF_Tax_Bracket11] DEFAULT ((0)),
    [Bracket12] money NOT NULL CONSTRAINT [DF_Tax_Bracket12] DEFAULT ((0)),
    [Bracket13] money NOT NULL CONSTRAINT [DF_Tax_Bracket13] DEFAULT ((0)),
    [Bracket14] money NOT NULL CONSTRAINT [DF_Tax_Bracket14] DEFAULT ((0)),
    [Bracket15] money NOT NULL CONSTRAINT [DF_Tax_Bracket15] DEFAULT ((0)),
    [Bracket16] money NOT NULL CONSTRAINT [DF_Tax_Bracket16] DEFAULT ((0)),
    [Bracket17] money NOT NULL CONSTRAINT [DF_Tax_Bracket17] DEFAULT ((0)),
    [Bracket18] money NOT NULL CONSTRAINT [DF_Tax_Bracket18] DEFAULT ((0)),
    [Bracket19] money NOT NULL CONSTRAINT [DF_Tax_Bracket19] DEFAULT ((0)),
    [Bracket20] money NOT NULL CONSTRAINT [DF_Tax_Bracket20] DEFAULT ((0)),
    [Bracket21] money NOT NULL CONSTRAINT [DF_Tax_Bracket21] DEFAULT ((0)),
    [Bracket22] money NOT NULL CONSTRAINT [DF_Tax_Bracket22] DEFAULT ((0)),
    [Bracket23] money NOT NULL CONSTRAINT [DF_Tax_Bracket23] DEFAULT ((0)),
    [Bracket24] money NOT NULL CONSTRAINT [DF_Tax_Bracket24] DEFAULT ((0)),
    [Bracket25] money NOT NULL CONSTRAINT [DF_Tax_Bracket25] DEFAULT ((0)),
    [Bracket26] money NOT NULL CONSTRAINT [DF_Tax_Bracket26] DEFAULT ((0)),
    [Bracket27] money NOT NULL CONSTRAINT [DF_Tax_Bracket27] DEFAULT ((0)),
    [Bracket28] money NOT NULL CONSTRAINT [DF_Tax_Bracket28] DEFAULT ((0)),
    [Bracket29] money NOT NULL CONSTRAINT [DF_Tax_Bracket29] DEFAULT ((0)),
    [Bracket30] money NOT NULL CONSTRAINT [DF_Tax_Bracket30] DEFAULT ((0)),
    [Code] nvarchar(255) NOT NULL CONSTRAINT [DF_Tax_Code] DEFAULT (''),
    [ItemMinimum] money NOT NULL CONSTRAINT [DF_Tax_ItemMinimum] DEFAULT ((0)),
    [ApplyOverMinimum] bit NOT NULL CONSTRAINT [DF_Tax_ApplyOverMinimum] DEFAULT ((0)),
    [BracketValue01] money NOT NULL CONSTRAINT [DF_Tax_BracketValue01] DEFAULT ((0)),
    [BracketValue02] money NOT NULL CONSTRAINT [DF_Tax_BracketValue02] DEFAULT ((0)),
    [BracketValue03] money NOT NULL CONSTRAINT [DF_Tax_BracketValue03] DEFAULT ((0)),
    [BracketValue04] money NOT NULL CONSTRAINT [DF_Tax_BracketValue04] DEFAULT ((0)),
    [BracketValue05] money NOT NULL CONSTRAINT [DF_Tax_BracketValue05] DEFAULT ((0)),
    [BracketValue06] money NOT NULL CONSTRAINT [DF_Tax_BracketValue06] DEFAULT ((0)),
    [BracketValue07] money NOT NULL CONSTRAINT [DF_Tax_BracketValue07] DEFAULT ((0)),
    [BracketValue08] money NOT NULL CONSTRAINT [DF_Tax_BracketValue08] DEFAULT ((0)),
    [BracketValue09] money NOT NULL CONSTRAINT [DF_Tax_BracketValue09] DEFAULT ((0)),
    [BracketValue10] money NOT NULL CONSTRAINT [DF_Tax_BracketValue10] DEFAULT ((0)),
    [BracketValue11] money NOT NULL CONSTRAINT [DF_Tax_BracketValue11] DEFAULT ((0)),
    [BracketValue12] money NOT NULL CONSTRAINT [DF_Tax_BracketValue12] DEFAULT ((0)),
    [BracketValue13] money NOT NULL CONSTRAINT [DF_Tax_BracketValue13] DEFAULT ((0)),
    [BracketValue14] money NOT NULL CONSTRAINT [DF_Tax_BracketValue14] DEFAULT ((0)),
    [BracketValue15] money NOT NULL CONSTRAINT [DF_Tax_BracketValue15] DEFAULT ((0)),
    [BracketValue16] money NOT NULL CONSTRAINT [DF_Tax_BracketValue16] DEFAULT ((0)),
    [BracketValue17] money NOT NULL CONSTRAINT [DF_Tax_BracketValue17] DEFAULT ((0)),
    [BracketValue18] money NOT NULL CONSTRAINT [DF_Tax_BracketValue18] DEFAULT ((0)),
    [BracketValue19] money NOT NULL CONSTRAINT [DF_Tax_BracketValue19] DEFAULT ((0)),
    [BracketValue20] money NOT NULL CONSTRAINT [DF_Tax_BracketValue20] DEFAULT ((0)),
    [BracketValue21] money NOT NULL CONSTRAINT [DF_Tax_BracketValue21] DEFAULT ((0)),
    [BracketValue22] money NOT NULL CONSTRAINT [DF_Tax_BracketValue22] DEFAULT ((0)),
    [BracketValue23] money NOT NULL CONSTRAINT [DF_Tax_BracketValue23] DEFAULT ((0)),
    [BracketValue24] money NOT NULL CONSTRAINT [DF_Tax_BracketValue24] DEFAULT ((0)),
    [BracketValue25] money NOT NULL CONSTRAINT [DF_Tax_BracketValue25] DEFAULT ((0)),
    [BracketValue26] money NOT NULL CONSTRAINT [DF_Tax_BracketValue26] DEFAULT ((0)),
    [BracketValue27] money NOT NULL CONSTRAINT [DF_Tax_BracketValue27] DEFAULT ((0)),
    [BracketValue28] money NOT NULL CONSTRAINT [DF_Tax_BracketValue28] DEFAULT ((0)),
    [BracketValue29] money NOT NULL CONSTRAINT [DF_Tax_BracketValue29] DEFAULT ((0)),
    [BracketValue30] money NOT NULL CONSTRAINT [DF_Tax_BracketValue30] DEFAULT ((0)),
    [DBTimeStamp] rowversion NOT NULL,
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_Tax_SyncGuid] DEFAULT (newid()),
    CONSTRAINT [PK_Tax] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[TaxEntry] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [StoreID] int NOT NULL CONSTRAINT [DF_TaxEntry_StoreID] DEFAULT ((0)),
    [TaxID] int NOT NULL CONSTRAINT [DF_TaxEntry_TaxID] DEFAULT ((0)),
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_TaxEntry_SyncGuid] DEFAULT (newid()),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_TaxEntry] PRIMARY KEY ([ID])
)
GO

-- Tender: SyncGuid is not in the model; SyncGuidHelpers reads it.
CREATE TABLE [dbo].[Tender] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [HQID] int NOT NULL CONSTRAINT [DF_Tender_HQID] DEFAULT ((0)),
    [PreventOverTendering] bit NOT NULL CONSTRAINT [DF_Tender_PreventOverTendering] DEFAULT ((0)),
    [VerificationType] int NOT NULL CONSTRAINT [DF_Tender_VerificationType] DEFAULT ((0)),
    [VerifyViaEDC] bit NOT NULL CONSTRAINT [DF_Tender_VerifyViaEDC] DEFAULT ((0)),
    [Description] nvarchar(255) NOT NULL CONSTRAINT [DF_Tender_Description] DEFAULT (''),
    [AdditionalDetailType] int NOT NULL CONSTRAINT [DF_Tender_AdditionalDetailType] DEFAULT ((0)),
    [PrinterValidation] bit NOT NULL CONSTRAINT [DF_Tender_PrinterValidation] DEFAULT ((0)),
    [ValidationLine1] nvarchar(255) NOT NULL CONSTRAINT [DF_Tender_ValidationLine1] DEFAULT (''),
    [ValidationLine2] nvarchar(255) NOT NULL CONSTRAINT [DF_Tender_ValidationLine2] DEFAULT (''),
    [ValidationLine3] nvarchar(255) NOT NULL CONSTRAINT [DF_Tender_ValidationLine3] DEFAULT (''),
    [GLAccount] nvarchar(255) NOT NULL CONSTRAINT [DF_Tender_GLAccount] DEFAULT (''),
    [ScanCode] int NOT NULL CONSTRAINT [DF_Tender_ScanCode] DEFAULT ((0)),
    [RoundToValue] money NOT NULL CONSTRAINT [DF_Tender_RoundToValue] DEFAULT ((0)),
    [Code] nvarchar(255) NOT NULL CONSTRAINT [DF_Tender_Code] DEFAULT (''),
    [MaximumAmount] money NOT NULL CONSTRAINT [DF_Tender_MaximumAmount] DEFAULT ((0)),
    [DoNotPopCashDrawer] bit NOT NULL CONSTRAINT [DF_Tender_DoNotPopCashDrawer] DEFAULT ((0)),
    [CurrencyID] int NOT NULL CONSTRAINT [DF_Tender_CurrencyID] DEFAULT ((0)),
    [DisplayOrder] int NOT NULL CONSTRAINT [DF_Tender_DisplayOrder] DEFAULT ((0)),
    [ValidationMask] nvarchar(255) NOT NULL CONSTRAINT [DF_Tender_ValidationMask] DEFAULT (''),
    [SignatureRequired] bit NOT NULL CONSTRAINT [DF_Tender_SignatureRequired] DEFAULT ((0)),
    [AllowMultipleEntries] bit NOT NULL CONSTRAINT [DF_Tender_AllowMultipleEntries] DEFAULT ((0)),
    [DebitSurcharge] money NOT NULL CONSTRAINT [DF_Tender_DebitSurcharge] DEFAULT ((0)),
    [SupportCashBack] bit NOT NULL CONSTRAINT [DF_Tender_SupportCashBack] DEFAULT ((0)),
    [CashBackLimit] money NOT NULL CONSTRAINT [DF_Tender_CashBackLimit] DEFAULT ((0)),
    [CashBackFee] money NOT NULL CONSTRAINT [DF_Tender_CashBackFee] DEFAULT ((0)),
    [Inactive] bit NOT NULL CONSTRAINT [DF_Tender_Inactive] DEFAULT ((0)),
    [DBTimeStamp] rowversion NOT NULL,
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_Tender_SyncGuid] DEFAULT (newid()),
    CONSTRAINT [PK_Tender] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[TenderDenominations] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Description] nvarchar(255) NOT NULL CONSTRAINT [DF_TenderDenominations_Description] DEFAULT (''),
    [Value] money NOT NULL CONSTRAINT [DF_TenderDenominations_Value] DEFAULT ((0)),
    [TenderID] int NOT NULL CONSTRAINT [DF_TenderDenominations_TenderID] DEFAULT ((0)),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_TenderDenominations] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[TimeCard] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [StoreID] int NOT NULL CONSTRAINT [DF_TimeCard_StoreID] DEFAULT ((0)),
    [CashierID] int NOT NULL CONSTRAINT [DF_TimeCard_CashierID] DEFAULT ((0)),
    [RegisterID] int NOT NULL CONSTRAINT [DF_TimeCard_RegisterID] DEFAULT ((0)),
    [TimeIn] datetime NOT NULL CONSTRAINT [DF_TimeCard_TimeIn] DEFAULT (getdate()),
    [TimeOut] datetime NOT NULL CONSTRAINT [DF_TimeCard_TimeOut] DEFAULT (getdate()),
    [Hours] float NOT NULL CONSTRAINT [DF_TimeCard_Hours] DEFAULT ((0)),
    [CashierProfile] nvarchar(255) NOT NULL CONSTRAINT [DF_TimeCard_CashierProfile] DEFAULT (''),
    [DBTimeStamp] rowversion NOT NULL,
    CONSTRAINT [PK_TimeCard] PRIMARY KEY ([ID])
)
GO

-- TransactionEntry: SyncGuid is not in the model; SyncGuidHelpers reads it.
CREATE TABLE [dbo].[TransactionEntry] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [StoreID] int NOT NULL CONSTRAINT [DF_TransactionEntry_StoreID] DEFAULT ((0)),
    [ItemID] int NOT NULL CONSTRAINT [DF_TransactionEntry_ItemID] DEFAULT ((0)),
    [SalesRepID] int NOT NULL CONSTRAINT [DF_TransactionEntry_SalesRepID] DEFAULT ((0)),
    [DetailID] int NOT NULL CONSTRAINT [DF_TransactionEntry_DetailID] DEFAULT ((0)),
    [DiscountReasonCodeID] int NOT NULL CONSTRAINT [DF_TransactionEntry_DiscountReasonCodeID] DEFAULT ((0)),
    [ReturnReasonCodeID] int NOT NULL CONSTRAINT [DF_TransactionEntry_ReturnReasonCodeID] DEFAULT ((0)),
    [TaxChangeReasonCodeID] int NOT NULL CONSTRAINT [DF_TransactionEntry_TaxChangeReasonCodeID] DEFAULT ((0)),
    [QuantityDiscountID] int NOT NULL CONSTRAINT [DF_TransactionEntry_QuantityDiscountID] DEFAULT ((0)),
    [VoucherID] int NOT NULL CONSTRAINT [DF_TransactionEntry_VoucherID] DEFAULT ((0)),
    [Commission] money NOT NULL CONSTRAINT [DF_TransactionEntry_Commission] DEFAULT ((0)),
    [Cost] money NOT NULL CONSTRAINT [DF_TransactionEntry_Cost] DEFAULT ((0)),
    [FullPrice] money NOT NULL CONSTRAINT [DF_TransactionEntry_FullPrice] DEFAULT ((0)),
    [TransactionNumber] int NOT NULL CONSTRAINT [DF_TransactionEntry_TransactionNumber] DEFAULT ((0)),
    [Price] money NOT NULL CONSTRAINT [DF_TransactionEntry_Price] DEFAULT ((0)),
    [PriceSource] int NOT NULL CONSTRAINT [DF_TransactionEntry_PriceSource] DEFAULT ((0)),
    [Quantity] float NOT NULL CONSTRAINT [DF_TransactionEntry_Quantity] DEFAULT ((0)),
    [Taxable] bit NOT NULL CONSTRAINT [DF_TransactionEntry_Taxable] DEFAULT ((0)),
    [Comment] nvarchar(255) NOT NULL CONSTRAINT [DF_TransactionEntry_Comment] DEFAULT (''),
    [SalesTax] money NOT NULL CONSTRAINT [DF_TransactionEntry_SalesTax] DEFAULT ((0)),
    [ItemType] int NOT NULL CONSTRAINT [DF_TransactionEntry_ItemType] DEFAULT ((0)),
    [ComputedQuantity] float NOT NULL CONSTRAINT [DF_TransactionEntry_ComputedQuantity] DEFAULT ((0)),
    [TransactionTime] datetime NULL,
    [IsAddMoney] bit NOT NULL CONSTRAINT [DF_TransactionEntry_IsAddMoney] DEFAULT ((0)),
    [DBTimeStamp] rowversion NOT NULL,
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_TransactionEntry_SyncGuid] DEFAULT (newid()),
    CONSTRAINT [PK_TransactionEntry] PRIMARY KEY ([ID])
)
GO

-- TransactionEntryExt: the model has no key; [ID] is added as primary key.
CREATE TABLE [dbo].[TransactionEntryExt] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [EntryID] int NOT NULL CONSTRAINT [DF_TransactionEntryExt_EntryID] DEFAULT ((0)),
    [XmlData] nvarchar(max) NOT NULL CONSTRAINT [DF_TransactionEntryExt_XmlData] DEFAULT (''),
    [SyncGUID] uniqueidentifier NOT NULL CONSTRAINT [DF_TransactionEntryExt_SyncGUID] DEFAULT (newid()),
    CONSTRAINT [PK_TransactionEntryExt] PRIMARY KEY ([ID])
)
GO

-- Voucher: SyncGuid is not in the model; SyncGuidHelpers reads it.
CREATE TABLE [dbo].[Voucher] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Number] nvarchar(255) NOT NULL CONSTRAINT [DF_Voucher_Number] DEFAULT (''),
    [ExpirationDate] datetime NULL,
    [StoreID] int NOT NULL CONSTRAINT [DF_Voucher_StoreID] DEFAULT ((0)),
    [voucheronlineID] int NOT NULL CONSTRAINT [DF_Voucher_voucheronlineID] DEFAULT ((0)),
    [ItemID] int NOT NULL CONSTRAINT [DF_Voucher_ItemID] DEFAULT ((0)),
    [Balance] money NOT NULL CONSTRAINT [DF_Voucher_Balance] DEFAULT ((0)),
    [DBTimeStamp] rowversion NOT NULL,
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_Voucher_SyncGuid] DEFAULT (newid()),
    CONSTRAINT [PK_Voucher] PRIMARY KEY ([ID])
)
GO

-- Tables without a model class, named only by SQL text in src/.
-- [Transaction]: ARService.GenerateNewTransactionNumber (TransactionNumber, Time) and SyncGuidHelpers (SyncGuid).
CREATE TABLE [dbo].[Transaction] (
    [TransactionNumber] int NOT NULL,
    [Time] datetime NOT NULL CONSTRAINT [DF_Transaction_Time] DEFAULT (getdate()),
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_Transaction_SyncGuid] DEFAULT (newid()),
    CONSTRAINT [PK_Transaction] PRIMARY KEY ([TransactionNumber])
)
GO

-- RR_APPDATA: A/R settings text read by ARService (rows 101100001 and 101100002).
CREATE TABLE [dbo].[RR_APPDATA] (
    [ID] int NOT NULL,
    [TEXT] nvarchar(max) NOT NULL CONSTRAINT [DF_RR_APPDATA_TEXT] DEFAULT (''),
    CONSTRAINT [PK_RR_APPDATA] PRIMARY KEY ([ID])
)
GO

-- The next eight tables are read only by SyncGuidHelpers.GetSyncGuidFromId (key column and SyncGuid).
CREATE TABLE [dbo].[AccountType] (
    [ID] int NOT NULL,
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_AccountType_SyncGuid] DEFAULT (newid()),
    CONSTRAINT [PK_AccountType] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[Batch] (
    [BatchNumber] int NOT NULL,
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_Batch_SyncGuid] DEFAULT (newid()),
    CONSTRAINT [PK_Batch] PRIMARY KEY ([BatchNumber])
)
GO

CREATE TABLE [dbo].[DropPayout] (
    [ID] int NOT NULL,
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_DropPayout_SyncGuid] DEFAULT (newid()),
    CONSTRAINT [PK_DropPayout] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[OrderHistory] (
    [ID] int NOT NULL,
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_OrderHistory_SyncGuid] DEFAULT (newid()),
    CONSTRAINT [PK_OrderHistory] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[TaxTotals] (
    [ID] int NOT NULL,
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_TaxTotals_SyncGuid] DEFAULT (newid()),
    CONSTRAINT [PK_TaxTotals] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[TenderEntry] (
    [ID] int NOT NULL,
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_TenderEntry_SyncGuid] DEFAULT (newid()),
    CONSTRAINT [PK_TenderEntry] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[TenderTotals] (
    [ID] int NOT NULL,
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_TenderTotals_SyncGuid] DEFAULT (newid()),
    CONSTRAINT [PK_TenderTotals] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[VoucherEntry] (
    [ID] int NOT NULL,
    [SyncGuid] uniqueidentifier NOT NULL CONSTRAINT [DF_VoucherEntry_SyncGuid] DEFAULT (newid()),
    CONSTRAINT [PK_VoucherEntry] PRIMARY KEY ([ID])
)
GO

-- A/R amounts. An entry's first detail row (AppliedEntryID = 0) holds its original amount; application
-- rows (AppliedEntryID = the other entry) are booked on the entry too, so the sum of all its rows is what is left.
-- fnAR_LedgerAmount: original amount of one ledger entry (its detail rows with AppliedEntryID = 0), posted up to @Date (NULL = all).
CREATE FUNCTION [dbo].[fnAR_LedgerAmount] (@LedgerEntryID int, @Date datetime) RETURNS TABLE AS RETURN (SELECT COALESCE(SUM(D.[Amount]), 0) AS [Amount], COALESCE(SUM(D.[AmountLCY]), 0) AS [AmountLCY], COALESCE(SUM(D.[AmountACY]), 0) AS [AmountACY]
    FROM [dbo].[AR_LedgerEntryDetail] AS D
    WHERE D.[LedgerEntryID] = @LedgerEntryID AND D.[AppliedEntryID] = 0 AND (@Date IS NULL OR D.[PostingDate] <= @Date))
GO

-- fnAR_LedgerBalance: remaining balance of one ledger entry (all its detail rows), posted up to @Date (NULL = all).
CREATE FUNCTION [dbo].[fnAR_LedgerBalance] (@LedgerEntryID int, @Date datetime) RETURNS TABLE AS RETURN (SELECT COALESCE(SUM(D.[Amount]), 0) AS [Amount], COALESCE(SUM(D.[AmountLCY]), 0) AS [AmountLCY], COALESCE(SUM(D.[AmountACY]), 0) AS [AmountACY]
    FROM [dbo].[AR_LedgerEntryDetail] AS D
    WHERE D.[LedgerEntryID] = @LedgerEntryID AND (@Date IS NULL OR D.[PostingDate] <= @Date))
GO

-- AR_AccountBalance: per A/R account, the balance of the ledger entries billed to it (AccountID); 0 when it has none.
CREATE VIEW [dbo].[AR_AccountBalance] AS SELECT A.[ID], A.[Number], COALESCE(SUM(D.[Amount]), 0) AS [Amount], COALESCE(SUM(D.[AmountLCY]), 0) AS [AmountLCY]
    FROM [dbo].[AR_Account] AS A
    LEFT JOIN [dbo].[AR_LedgerEntry] AS E ON E.[AccountID] = A.[ID]
    LEFT JOIN [dbo].[AR_LedgerEntryDetail] AS D ON D.[LedgerEntryID] = E.[ID]
    GROUP BY A.[ID], A.[Number]
GO

-- AR_CustomerBalance: per A/R account, the balance of the ledger entries it incurred as customer (CustomerID), whoever is billed; 0 when none.
CREATE VIEW [dbo].[AR_CustomerBalance] AS SELECT A.[ID], A.[Number], COALESCE(SUM(D.[Amount]), 0) AS [Amount], COALESCE(SUM(D.[AmountLCY]), 0) AS [AmountLCY]
    FROM [dbo].[AR_Account] AS A
    LEFT JOIN [dbo].[AR_LedgerEntry] AS E ON E.[CustomerID] = A.[ID]
    LEFT JOIN [dbo].[AR_LedgerEntryDetail] AS D ON D.[LedgerEntryID] = E.[ID]
    GROUP BY A.[ID], A.[Number]
GO

-- AR_AccountBalanceDue: per account, due date and posting date of the detail rows, the amount they add to the account's balance.
CREATE VIEW [dbo].[AR_AccountBalanceDue] AS SELECT E.[AccountID] AS [ID], A.[Number], D.[DueDate], D.[PostingDate], SUM(D.[Amount]) AS [Amount], SUM(D.[AmountLCY]) AS [AmountLCY]
    FROM [dbo].[AR_LedgerEntryDetail] AS D
    INNER JOIN [dbo].[AR_LedgerEntry] AS E ON E.[ID] = D.[LedgerEntryID]
    INNER JOIN [dbo].[AR_Account] AS A ON A.[ID] = E.[AccountID]
    GROUP BY E.[AccountID], A.[Number], D.[DueDate], D.[PostingDate]
GO

-- AR_AccountNetChange: per account, ledger type and posting date, the change of the account's balance.
CREATE VIEW [dbo].[AR_AccountNetChange] AS SELECT E.[AccountID] AS [ID], A.[Number], E.[LedgerType], D.[PostingDate], SUM(D.[Amount]) AS [Amount], SUM(D.[AmountLCY]) AS [AmountLCY]
    FROM [dbo].[AR_LedgerEntryDetail] AS D
    INNER JOIN [dbo].[AR_LedgerEntry] AS E ON E.[ID] = D.[LedgerEntryID]
    INNER JOIN [dbo].[AR_Account] AS A ON A.[ID] = E.[AccountID]
    GROUP BY E.[AccountID], A.[Number], E.[LedgerType], D.[PostingDate]
GO

-- AR_CustomerNetChange: per account as customer (CustomerID) and posting date, the change of its customer balance.
CREATE VIEW [dbo].[AR_CustomerNetChange] AS SELECT E.[CustomerID] AS [ID], A.[Number], D.[PostingDate], SUM(D.[Amount]) AS [Amount], SUM(D.[AmountLCY]) AS [AmountLCY]
    FROM [dbo].[AR_LedgerEntryDetail] AS D
    INNER JOIN [dbo].[AR_LedgerEntry] AS E ON E.[ID] = D.[LedgerEntryID]
    INNER JOIN [dbo].[AR_Account] AS A ON A.[ID] = E.[CustomerID]
    GROUP BY E.[CustomerID], A.[Number], D.[PostingDate]
GO
