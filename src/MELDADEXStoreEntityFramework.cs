/*
 * Gives callers one object through which dozens of data service objects are reached, each created
 * on first use and then kept for the life of the owning instance. A connection string passed to
 * the constructor is stored both on the instance and in a static field. Every service getter
 * passes the instance's string to the service's string constructor when it is non-blank, and uses
 * the service's parameterless constructor otherwise. The static Instance property and Initialize
 * both build objects from the static string, so a string constructor call must run before them for
 * those objects to carry a connection string. A static list of ignored field names, set through
 * IgnoreFields and read through IgnoredFieldList, is shared by every instance in the process.
 */
using System;
using System.Collections.Generic;
using MELDADEX.Store.Core.EntityFramework.Services;

namespace MELDADEX.Store.Core.EntityFramework
{
    /// <summary>
    /// Proxy object exposing CRUD service objects/methods
    /// </summary>
    public class MELDADEXStoreEntityFramework
    {        
        /// <summary>
        /// Set only by the string constructor, and null after the default constructor. Each service
        /// getter treats null, empty or whitespace-only the same way: as no connection string. The
        /// choice is made once per service, because each getter builds its service only on the
        /// first read.
        /// </summary>
        private string _connectionString;
        /// <summary>
        /// Service cache fields. Each stays null until its property getter first runs, then holds
        /// that one object for the rest of this instance's life. They belong to the instance, so
        /// the Instance object, each Initialize result and each constructor call get separate
        /// service objects.
        /// </summary>
        private DepartmentService _departmentService;
        private CustomerAliasService _customerAliasService;
        private ItemService _itemService;
        private SaleTaxService _saleTaxService;
        private ShippingService _shippingService;
        private SupplierService _supplierService;
        private CustomerService _customerService;
        private CategoryService _categoryService;
        private ItemClassService _itemClassService;
        private ItemClassComponentService _itemClassComponentService;
        private ItemTaxService _itemTaxService;
        private ScheduleService _scheduleService;
        private TenderDenominationsService _tenderDenominationsService;
        private TenderService _tenderService;
        private SalesRepService _salesRepService;
        private MessageService _messageService;
        private QuantityDiscountService _quantityDiscountService;
        private SerialService serialService;
        private StoreService storeService;
        private VoucherService voucherService;
        private ScheduleSegmentService scheduleSegmentService;
        private RegisterService registerService;
        /// <summary>
        /// Backing field for RegisterExtService. Its name does not follow the pattern of the other
        /// fields, so look for registerExt when changing that getter.
        /// </summary>
        private RegisterExtService registerExt;
        private POSProfileService pOSProfileService;
        private ReasonCodeService reasonCodeService;
        private CustomerExtService customerExtService;
        private CouponService couponService;
        private CashierService cashierService;
        private CashierExtService cashierExtService;
        private AliasService aliasService;
        private ShipToService shipToService;
        private CurrencyService currencyService;
        private DimensionService dimensionService;
        private DimensionAttributeService dimensionAttributeService;
        private KitService kitService;
        private ReceiptService receiptService;
        private ConfigurationService configurationService;
        private SubstituteService substituteService;
        private SupplierListService supplierListService;
        private TimeCardService timeCardService;
        private PhysicalInventoryService physicalInventoryService;
        private PhysicalInventoryEntryService physicalInventoryEntryService;
        private InventoryTransferLogService inventoryTransferLogService;
        private TransactionEntryService transactionEntryService;
        private AuditLogService auditLogService;
        private PurchaseOrderService purchaseOrderService;
        private TransferOrderService transferOrderService;
        private ItemMessageService itemMessageService;
        private ItemExtService itemExtService;
        private ItemValueLogService itemValueLogService;
        private ShipViaService shipViaService;
        private PurchaserService purchaserService;
        private PaymentTermService paymentTermService;
        private ChargeService chargeService;
        private ARTransactionService arTransactionService;
        private ARAccountService arAccountService;
        private ARAccountLinkService arAccountLinkService;
        private ARService arService;
        private ConfigurationExtService configurationExtService;
        private PasswordHistoryService passwordHistoryService;
        private MELDADEXCentralUserPasswordHistoryService meldadexCentralUserPasswordHistoryService;
        private StoreUserPasswordHistoryService storeUserPasswordHistoryService;

        /// <summary>
        /// Shared object returned by Instance, created on its first read. No code here resets it,
        /// so later constructor calls with other connection strings change connectionStringInstance
        /// but not this object or the services it has cached.
        /// </summary>
        private static MELDADEXStoreEntityFramework instance;
        /// <summary>
        /// Holds the string from the most recent string-constructor call made on any instance,
        /// including a null or blank value, which replaces an earlier usable one. Instance and
        /// Initialize read it. For example, constructing with "A" and then with a blank string
        /// makes a later Initialize return an object with no connection string.
        /// </summary>
        private static string connectionStringInstance;
        /// <summary>
        /// Process-wide list of field names. It starts empty and IgnoreFields swaps in a new list,
        /// so every instance sees the same setting.
        /// </summary>
        private static List<string> ignoredFieldList = new List<string>();
        /// <summary>
        /// Cache for IsCentralAware. Null means the configuration has not been read yet; after the
        /// first successful read it keeps the result for this instance.
        /// </summary>
        private bool? isCentralAware = null;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public MELDADEXStoreEntityFramework()
        {
        }

        /// <summary>
        /// Constructor with connection string
        /// </summary>
        /// <param name="connectionString"></param>
        public MELDADEXStoreEntityFramework(string connectionString)
        {
            // Kept on the instance so that this object's own service getters choose the string
            // constructors.
            _connectionString = connectionString;
            // Also written to the static field so Instance and Initialize can build later objects
            // with the same string. This happens on every call, overwriting the value left by any
            // earlier instance.
            connectionStringInstance = connectionString;
        }

        /// <summary>
        /// Visible only inside the assembly. The getter hands out the live list, not a copy, so a
        /// caller that adds or removes names changes it for all instances until the next
        /// IgnoreFields call replaces the reference. A caller still holding the old reference then
        /// keeps seeing the old names.
        /// </summary>
        internal static List<string> IgnoredFieldList
        {
            get
            {
                return ignoredFieldList;
            }
        }

        /// <summary>
        /// Shared proxy for callers that do not build their own. See the instance field for why
        /// later constructor calls do not change it.
        /// </summary>
        public static MELDADEXStoreEntityFramework Instance 
        {
            get
            {
                // Only the first read creates the object. Every later read returns that same
                // object, whatever connectionStringInstance has become since.
                if (instance == null)
                {
                    // Uses whatever static string is present at this moment. If no string
                    // constructor has run yet, or the last one passed a blank value, the shared
                    // object is built with the default constructor, and its services will use
                    // parameterless constructors from then on.
                    instance = !String.IsNullOrWhiteSpace(connectionStringInstance) ? new MELDADEXStoreEntityFramework(connectionStringInstance) : new MELDADEXStoreEntityFramework();
                }

                return instance;
            }
        }

        /// <summary>
        /// Read-only view of the last string given to any string constructor. It can differ from
        /// the string inside Instance if constructors ran after Instance was first read.
        /// </summary>
        public static string ConnectionStringInstance
        {
            get
            {
                return connectionStringInstance;
            }
        }

        /// <summary>
        /// Is the store server detail of the configuration is MELDADEX Central aware or not
        /// </summary>
        public bool IsCentralAware
        {
            get
            {
                // HasValue is false only until the first successful read. After that the stored
                // result is returned without consulting the configuration again, so a later change
                // to the stored configuration is not seen by this instance.
                if (!this.isCentralAware.HasValue)
                {
                    // Goes through the ConfigurationExtService property, which creates that
                    // service on first use with this instance's connection string, so reading
                    // IsCentralAware also fills that cache. If the call throws, nothing is stored
                    // and the next read tries again.
                    this.isCentralAware = ConfigurationExtService.IsCentralAware();
                }

                // Value cannot throw here, because the branch above either assigned it or threw.
                return this.isCentralAware.Value;
            }
        }

        #region Services

        /// <summary>
        /// DepartmentService
        /// </summary>
        public DepartmentService DepartmentService
        {
            get
            {
                // The null check makes creation lazy: the first read builds the service and later
                // reads reuse it. Callers of one proxy instance therefore share a single
                // DepartmentService.
                if (_departmentService == null)
                {
                    // IsNullOrWhiteSpace picks the constructor. Null, an empty string or a string
                    // of spaces all lead to the parameterless one. Any other text, even if it is
                    // not a valid connection string, goes to the string constructor unchanged.
                    _departmentService = !String.IsNullOrWhiteSpace(_connectionString) ? new DepartmentService(_connectionString) : new DepartmentService();
                }

                return _departmentService;
            }

            // Because the setter is private, code outside this class cannot swap in another
            // service. Assigning null here would make the next get build a fresh one.
            private set
            {
                _departmentService = value;
            }
        }

        /// <summary>
        /// CustomerAliasService
        /// </summary>
        public CustomerAliasService CustomerAliasService
        {
            get
            {
                if (_customerAliasService == null)
                {
                    // As in every getter, the constructor is chosen from this instance's
                    // _connectionString, not from the static connectionStringInstance. A proxy
                    // made with the default constructor therefore never uses a string given to
                    // another instance.
                    _customerAliasService = !String.IsNullOrWhiteSpace(_connectionString) ? new CustomerAliasService(_connectionString) : new CustomerAliasService();
                }

                return _customerAliasService;
            }

            private set
            {
                _customerAliasService = value;
            }
        }

        /// <summary>
        /// ItemService
        /// </summary>
        public ItemService ItemService
        {
            get
            {
                if (_itemService == null)
                {
                    // Once the field is set, this getter never rebuilds the service. Using a
                    // different connection string for items needs a new proxy instance.
                    _itemService = !String.IsNullOrWhiteSpace(_connectionString) ? new ItemService(_connectionString) : new ItemService();
                }

                return _itemService;
            }

            private set
            {
                _itemService = value;
            }
        }

        /// <summary>
        /// SaleTaxService
        /// </summary>
        public SaleTaxService SaleTaxService
        {
            get
            {
                if (_saleTaxService == null)
                {
                    // For example, after new MELDADEXStoreEntityFramework("X") the first read here
                    // calls new SaleTaxService("X"); after the default constructor it calls new
                    // SaleTaxService().
                    _saleTaxService = !String.IsNullOrWhiteSpace(_connectionString) ? new SaleTaxService(_connectionString) : new SaleTaxService();
                }

                return _saleTaxService;
            }

            private set
            {
                _saleTaxService = value;
            }
        }

        /// <summary>
        /// ShippingService
        /// </summary>
        public ShippingService ShippingService
        {
            get
            {
                if (_shippingService == null)
                {
                    // Constructing the proxy constructs none of its services. A failing service
                    // constructor therefore surfaces here, at the first read, and leaves the field
                    // null so that the next read retries.
                    _shippingService = !String.IsNullOrWhiteSpace(_connectionString) ? new ShippingService(_connectionString) : new ShippingService();
                }

                return _shippingService;
            }

            private set
            {
                _shippingService = value;
            }
        }

        /// <summary>
        /// SupplierService
        /// </summary>
        public SupplierService SupplierService
        {
            get
            {
                if (_supplierService == null)
                {
                    // Proxies obtained from Instance and from Initialize each run this separately,
                    // so the same service type can exist several times in the process, one per
                    // proxy.
                    _supplierService = !String.IsNullOrWhiteSpace(_connectionString) ? new SupplierService(_connectionString) : new SupplierService();
                }

                return _supplierService;
            }

            private set
            {
                _supplierService = value;
            }
        }

        /// <summary>
        /// CustomerService
        /// </summary>
        public CustomerService CustomerService
        {
            get
            {
                if (_customerService == null)
                {
                    // CustomerService and CustomerExtService fill separate fields; creating one
                    // does not create the other.
                    _customerService = !String.IsNullOrWhiteSpace(_connectionString) ? new CustomerService(_connectionString) : new CustomerService();
                }

                return _customerService;
            }

            private set
            {
                _customerService = value;
            }
        }

        /// <summary>
        /// CategoryService
        /// </summary>
        public CategoryService CategoryService
        {
            get
            {
                if (_categoryService == null)
                {
                    _categoryService = !String.IsNullOrWhiteSpace(_connectionString) ? new CategoryService(_connectionString) : new CategoryService();
                }

                // Returns the stored reference, so two reads in a row give back the same
                // CategoryService object, and anything set on it carries over between calls.
                return _categoryService;
            }

            private set
            {
                _categoryService = value;
            }
        }

        /// <summary>
        /// ItemClassComponentService
        /// </summary>
        public ItemClassComponentService ItemClassComponentService
        {
            get
            {
                if (_itemClassComponentService == null)
                {
                    // This getter comes before ItemClassService in the class, but the order has no
                    // effect; each getter builds only its own service, on first read.
                    _itemClassComponentService = !String.IsNullOrWhiteSpace(_connectionString) ? new ItemClassComponentService(_connectionString) : new ItemClassComponentService();
                }

                return _itemClassComponentService;
            }

            private set
            {
                _itemClassComponentService = value;
            }
        }

        /// <summary>
        /// ItemClassService
        /// </summary>
        public ItemClassService ItemClassService
        {
            get
            {
                if (_itemClassService == null)
                {
                    _itemClassService = !String.IsNullOrWhiteSpace(_connectionString) ? new ItemClassService(_connectionString) : new ItemClassService();
                }

                return _itemClassService;
            }

            private set
            {
                _itemClassService = value;
            }
        }

        /// <summary>
        /// ItemTaxService
        /// </summary>
        public ItemTaxService ItemTaxService
        {
            get
            {
                if (_itemTaxService == null)
                {
                    // The whitespace check trims nothing. A string such as " X " counts as
                    // non-blank and goes to the string constructor with its spaces intact.
                    _itemTaxService = !String.IsNullOrWhiteSpace(_connectionString) ? new ItemTaxService(_connectionString) : new ItemTaxService();
                }

                return _itemTaxService;
            }

            private set
            {
                _itemTaxService = value;
            }
        }

        /// <summary>
        /// ScheduleService
        /// </summary>
        public ScheduleService ScheduleService
        {
            get
            {
                if (_scheduleService == null)
                {
                    // ScheduleService and ScheduleSegmentService have their own fields and are
                    // created independently; reading one does not build the other.
                    _scheduleService = !String.IsNullOrWhiteSpace(_connectionString) ? new ScheduleService(_connectionString) : new ScheduleService();
                }

                return _scheduleService;
            }

            private set
            {
                _scheduleService = value;
            }
        }

        /// <summary>
        /// TenderDenominationsService
        /// </summary>
        public TenderDenominationsService TenderDenominationsService
        {
            get
            {
                if (_tenderDenominationsService == null)
                {
                    // Both branches leave the field non-null unless the constructor throws, so the
                    // return below never gives back null.
                    _tenderDenominationsService = !String.IsNullOrWhiteSpace(_connectionString) ? new TenderDenominationsService(_connectionString) : new TenderDenominationsService();
                }

                return _tenderDenominationsService;
            }

            private set
            {
                _tenderDenominationsService = value;
            }
        }

        /// <summary>
        /// TenderService
        /// </summary>
        public TenderService TenderService
        {
            get
            {
                if (_tenderService == null)
                {
                    _tenderService = !String.IsNullOrWhiteSpace(_connectionString) ? new TenderService(_connectionString) : new TenderService();
                }

                return _tenderService;
            }

            private set
            {
                _tenderService = value;
            }
        }

        /// <summary>
        /// SalesRepService
        /// </summary>
        public SalesRepService SalesRepService
        {
            get
            {
                if (_salesRepService == null)
                {
                    // Reading a getter through Instance creates the service inside the shared
                    // object. Any later read through Instance, anywhere in the process, then
                    // reuses it.
                    _salesRepService = !String.IsNullOrWhiteSpace(_connectionString) ? new SalesRepService(_connectionString) : new SalesRepService();
                }

                return _salesRepService;
            }

            private set
            {
                _salesRepService = value;
            }
        }

        /// <summary>
        /// MessageService
        /// </summary>
        public MessageService MessageService
        {
            get
            {
                if (_messageService == null)
                {
                    _messageService = !String.IsNullOrWhiteSpace(_connectionString) ? new MessageService(_connectionString) : new MessageService();
                }

                return _messageService;
            }

            private set
            {
                _messageService = value;
            }
        }

        /// <summary>
        /// QuantityDiscountService
        /// </summary>
        public QuantityDiscountService QuantityDiscountService
        {
            get
            {
                if (_quantityDiscountService == null)
                {
                    _quantityDiscountService = !String.IsNullOrWhiteSpace(_connectionString) ? new QuantityDiscountService(_connectionString) : new QuantityDiscountService();
                }

                return _quantityDiscountService;
            }

            private set
            {
                _quantityDiscountService = value;
            }
        }

        /// <summary>
        /// serialService
        /// </summary>
        public SerialService SerialService
        {
            get
            {
                if (serialService == null)
                {
                    // From here on the backing fields drop the leading underscore. The pattern is
                    // the same, so when adding a service, keep the null check, the constructor
                    // choice, the assignment and the return all pointing at the same field.
                    serialService = !String.IsNullOrWhiteSpace(_connectionString) ? new SerialService(_connectionString) : new SerialService();
                }

                return serialService;
            }

            private set
            {
                serialService = value;
            }
        }

        /// <summary>
        /// storeService
        /// </summary>
        public StoreService StoreService
        {
            get
            {
                if (storeService == null)
                {
                    // The connection string is consulted at each first read rather than when the
                    // proxy is built. Since _connectionString is written only in the constructor,
                    // the choice is still fixed for the life of the proxy.
                    storeService = !String.IsNullOrWhiteSpace(_connectionString) ? new StoreService(_connectionString) : new StoreService();
                }

                return storeService;
            }

            private set
            {
                storeService = value;
            }
        }

        /// <summary>
        /// voucherService
        /// </summary>
        public VoucherService VoucherService
        {
            get
            {
                if (voucherService == null)
                {
                    voucherService = !String.IsNullOrWhiteSpace(_connectionString) ? new VoucherService(_connectionString) : new VoucherService();
                }

                return voucherService;
            }

            private set
            {
                voucherService = value;
            }
        }

        /// <summary>
        /// scheduleSegmentService
        /// </summary>
        public ScheduleSegmentService ScheduleSegmentService
        {
            get
            {
                if (scheduleSegmentService == null)
                {
                    scheduleSegmentService = !String.IsNullOrWhiteSpace(_connectionString) ? new ScheduleSegmentService(_connectionString) : new ScheduleSegmentService();
                }

                return scheduleSegmentService;
            }

            private set
            {
                scheduleSegmentService = value;
            }
        }

        /// <summary>
        /// registerService
        /// </summary>
        public RegisterService RegisterService
        {
            get
            {
                if (registerService == null)
                {
                    registerService = !String.IsNullOrWhiteSpace(_connectionString) ? new RegisterService(_connectionString) : new RegisterService();
                }

                return registerService;
            }

            private set
            {
                registerService = value;
            }
        }

        /// <summary>
        /// registerServiceExt
        /// </summary>
        public RegisterExtService RegisterExtService
        {
            get
            {
                // The null check, the constructor call and the return all use registerExt, the one
                // backing field that does not end in Service.
                if (registerExt == null)
                {
                    registerExt = !String.IsNullOrWhiteSpace(_connectionString) ? new RegisterExtService(_connectionString) : new RegisterExtService();
                }

                return registerExt;
            }

            private set
            {
                registerExt = value;
            }
        }

        /// <summary>
        /// pOSProfileService
        /// </summary>
        public POSProfileService POSProfileService
        {
            get
            {
                if (pOSProfileService == null)
                {
                    pOSProfileService = !String.IsNullOrWhiteSpace(_connectionString) ? new POSProfileService(_connectionString) : new POSProfileService();
                }

                return pOSProfileService;
            }

            private set
            {
                pOSProfileService = value;
            }
        }

        /// <summary>
        /// reasonCodeService
        /// </summary>
        public ReasonCodeService ReasonCodeService
        {
            get
            {
                if (reasonCodeService == null)
                {
                    reasonCodeService = !String.IsNullOrWhiteSpace(_connectionString) ? new ReasonCodeService(_connectionString) : new ReasonCodeService();
                }

                return reasonCodeService;
            }

            private set
            {
                reasonCodeService = value;
            }
        }

        /// <summary>
        /// customerExtService
        /// </summary>
        public CustomerExtService CustomerExtService
        {
            get
            {
                if (customerExtService == null)
                {
                    customerExtService = !String.IsNullOrWhiteSpace(_connectionString) ? new CustomerExtService(_connectionString) : new CustomerExtService();
                }

                return customerExtService;
            }

            private set
            {
                customerExtService = value;
            }
        }

        /// <summary>
        /// couponService
        /// </summary>
        public CouponService CouponService
        {
            get
            {
                if (couponService == null)
                {
                    couponService = !String.IsNullOrWhiteSpace(_connectionString) ? new CouponService(_connectionString) : new CouponService();
                }

                return couponService;
            }

            private set
            {
                couponService = value;
            }
        }

        /// <summary>
        /// cashierService
        /// </summary>
        public CashierService CashierService
        {
            get
            {
                if (cashierService == null)
                {
                    cashierService = !String.IsNullOrWhiteSpace(_connectionString) ? new CashierService(_connectionString) : new CashierService();
                }

                return cashierService;
            }

            private set
            {
                cashierService = value;
            }
        }

        /// <summary>
        /// cashierExtService
        /// </summary>
        public CashierExtService CashierExtService
        {
            get
            {
                if (cashierExtService == null)
                {
                    cashierExtService = !String.IsNullOrWhiteSpace(_connectionString) ? new CashierExtService(_connectionString) : new CashierExtService();
                }

                return cashierExtService;
            }

            private set
            {
                cashierExtService = value;
            }
        }

        /// <summary>
        /// aliasService
        /// </summary>
        public AliasService AliasService
        {
            get
            {
                if (aliasService == null)
                {
                    aliasService = !String.IsNullOrWhiteSpace(_connectionString) ? new AliasService(_connectionString) : new AliasService();
                }

                return aliasService;
            }

            private set
            {
                aliasService = value;
            }
        }

        /// <summary>
        /// shipToService
        /// </summary>
        public ShipToService ShipToService
        {
            get
            {
                if (shipToService == null)
                {
                    shipToService = !String.IsNullOrWhiteSpace(_connectionString) ? new ShipToService(_connectionString) : new ShipToService();
                }

                return shipToService;
            }

            private set
            {
                shipToService = value;
            }
        }

        /// <summary>
        /// currencyService
        /// </summary>
        public CurrencyService CurrencyService
        {
            get
            {
                if (currencyService == null)
                {
                    currencyService = !String.IsNullOrWhiteSpace(_connectionString) ? new CurrencyService(_connectionString) : new CurrencyService();
                }

                return currencyService;
            }

            private set
            {
                currencyService = value;
            }
        }

        /// <summary>
        /// dimension service
        /// </summary>
        public DimensionService DimensionService
        {
            get
            {
                if (dimensionService == null)
                {
                    dimensionService = !String.IsNullOrWhiteSpace(_connectionString) ? new DimensionService(_connectionString) : new DimensionService();
                }

                return dimensionService;
            }

            private set
            {
                dimensionService = value;
            }
        }

        /// <summary>
        /// dimension attribute service
        /// </summary>
        public DimensionAttributeService DimensionAttributeService
        {
            get
            {
                if (dimensionAttributeService == null)
                {
                    dimensionAttributeService = !String.IsNullOrWhiteSpace(_connectionString) ? new DimensionAttributeService(_connectionString) : new DimensionAttributeService();
                }

                return dimensionAttributeService;
            }

            private set
            {
                dimensionAttributeService = value;
            }
        }

        /// <summary>
        /// kit service
        /// </summary>
        public KitService KitService
        {
            get
            {
                if (kitService == null)
                {
                    kitService = !String.IsNullOrWhiteSpace(_connectionString) ? new KitService(_connectionString) : new KitService();
                }

                return kitService;
            }

            private set
            {
                kitService = value;
            }
        }

        /// <summary>
        /// receipt service
        /// </summary>
        public ReceiptService ReceiptService
        {
            get
            {
                if (receiptService == null)
                {
                    receiptService = !String.IsNullOrWhiteSpace(_connectionString) ? new ReceiptService(_connectionString) : new ReceiptService();
                }

                return receiptService;
            }

            private set
            {
                receiptService = value;
            }
        }

        /// <summary>
        /// configurationService
        /// </summary>
        public ConfigurationService ConfigurationService
        {
            get
            {
                if (configurationService == null)
                {
                    // ConfigurationService is independent of ConfigurationExtService.
                    // IsCentralAware reads through the latter, so reading IsCentralAware leaves
                    // this field null.
                    configurationService = !String.IsNullOrWhiteSpace(_connectionString) ? new ConfigurationService(_connectionString) : new ConfigurationService();
                }

                return configurationService;
            }

            private set
            {
                configurationService = value;
            }
        }

        /// <summary>
        /// substitute services
        /// </summary>
        public SubstituteService SubstituteService
        {
            get
            {
                if (substituteService == null)
                {
                    substituteService = !String.IsNullOrWhiteSpace(_connectionString) ? new SubstituteService(_connectionString) : new SubstituteService();
                }

                return substituteService;
            }

            private set
            {
                substituteService = value;
            }
        }

        /// <summary>
        /// supplierlist services
        /// </summary>
        public SupplierListService SupplierListService
        {
            get
            {
                if (supplierListService == null)
                {
                    supplierListService = !String.IsNullOrWhiteSpace(_connectionString) ? new SupplierListService(_connectionString) : new SupplierListService();
                }

                return supplierListService;
            }

            private set
            {
                supplierListService = value;
            }
        }

        /// <summary>
        /// timecardService
        /// </summary>
        public TimeCardService TimeCardService
        {
            get
            {
                if (timeCardService == null)
                {
                    timeCardService = !String.IsNullOrWhiteSpace(_connectionString) ? new TimeCardService(_connectionString) : new TimeCardService();
                }

                return timeCardService;
            }

            private set
            {
                timeCardService = value;
            }
        }

        /// <summary>
        /// physical inventory service
        /// </summary>
        public PhysicalInventoryService PhysicalInventoryService
        {
            get
            {
                if (physicalInventoryService == null)
                {
                    // PhysicalInventoryService and PhysicalInventoryEntryService are created
                    // independently, with one field each.
                    physicalInventoryService = !String.IsNullOrWhiteSpace(_connectionString) ? new PhysicalInventoryService(_connectionString) : new PhysicalInventoryService();
                }

                return physicalInventoryService;
            }

            private set
            {
                physicalInventoryService = value;
            }
        }

        /// <summary>
        /// physical inventory entry service
        /// </summary>
        public PhysicalInventoryEntryService PhysicalInventoryEntryService
        {
            get
            {
                if (physicalInventoryEntryService == null)
                {
                    physicalInventoryEntryService = !String.IsNullOrWhiteSpace(_connectionString) ? new PhysicalInventoryEntryService(_connectionString) : new PhysicalInventoryEntryService();
                }

                return physicalInventoryEntryService;
            }

            private set
            {
                physicalInventoryEntryService = value;
            }
        }

        /// <summary>
        /// inventory transfer service
        /// </summary>
        public InventoryTransferLogService InventoryTransferLogService
        {
            get
            {
                if (inventoryTransferLogService == null)
                {
                    inventoryTransferLogService = !String.IsNullOrWhiteSpace(_connectionString) ? new InventoryTransferLogService(_connectionString) : new InventoryTransferLogService();
                }

                return inventoryTransferLogService;
            }

            private set
            {
                inventoryTransferLogService = value;
            }
        }

        /// <summary>
        /// transaction entry service
        /// </summary>
        public TransactionEntryService TransactionEntryService
        {
            get
            {
                if (transactionEntryService == null)
                {
                    transactionEntryService = !String.IsNullOrWhiteSpace(_connectionString) ? new TransactionEntryService(_connectionString) : new TransactionEntryService();
                }

                return transactionEntryService;
            }

            private set
            {
                transactionEntryService = value;
            }
        }

        /// <summary>
        /// audit log service
        /// </summary>
        public AuditLogService AuditLogService
        {
            get
            {
                if (auditLogService == null)
                {
                    auditLogService = !String.IsNullOrWhiteSpace(_connectionString) ? new AuditLogService(_connectionString) : new AuditLogService();
                }

                return auditLogService;
            }

            private set
            {
                auditLogService = value;
            }
        }

        /// <summary>
        /// purchase order service
        /// </summary>
        public PurchaseOrderService PurchaseOrderService
        {
            get
            {
                if (purchaseOrderService == null)
                {
                    purchaseOrderService = !String.IsNullOrWhiteSpace(_connectionString) ? new PurchaseOrderService(_connectionString) : new PurchaseOrderService();
                }

                return purchaseOrderService;
            }

            private set
            {
                purchaseOrderService = value;
            }
        }

        /// <summary>
        /// transfer order service
        /// </summary>
        public TransferOrderService TransferOrderService
        {
            get
            {
                if (transferOrderService == null)
                {
                    transferOrderService = !String.IsNullOrWhiteSpace(_connectionString) ? new TransferOrderService(_connectionString) : new TransferOrderService();
                }

                return transferOrderService;
            }

            private set
            {
                transferOrderService = value;
            }
        }

        /// <summary>
        /// item message service
        /// </summary>
        public ItemMessageService ItemMessageService
        {
            get
            {
                if (itemMessageService == null)
                {
                    itemMessageService = !String.IsNullOrWhiteSpace(_connectionString) ? new ItemMessageService(_connectionString) : new ItemMessageService();
                }

                return itemMessageService;
            }

            private set
            {
                itemMessageService = value;
            }
        }

        /// <summary>
        /// item ext service
        /// </summary>
        public ItemExtService ItemExtService
        {
            get
            {
                if (itemExtService == null)
                {
                    itemExtService = !String.IsNullOrWhiteSpace(_connectionString) ? new ItemExtService(_connectionString) : new ItemExtService();
                }

                return itemExtService;
            }

            private set
            {
                itemExtService = value;
            }
        }


        /// <summary>
        /// item value log service
        /// </summary>
        public ItemValueLogService ItemValueLogService
        {
            get
            {
                if (itemValueLogService == null)
                {
                    itemValueLogService = !String.IsNullOrWhiteSpace(_connectionString) ? new ItemValueLogService(_connectionString) : new ItemValueLogService();
                }

                return itemValueLogService;
            }

            private set
            {
                itemValueLogService = value;
            }
        }

        /// <summary>
        /// ship via service
        /// </summary>
        public ShipViaService ShipViaService
        {
            get
            {
                if (shipViaService == null)
                {
                    shipViaService = !String.IsNullOrWhiteSpace(_connectionString) ? new ShipViaService(_connectionString) : new ShipViaService();
                }

                return shipViaService;
            }

            private set
            {
                shipViaService = value;
            }
        }

        /// <summary>
        /// purchaser service
        /// </summary>
        public PurchaserService PurchaserService
        {
            get
            {
                if (purchaserService == null)
                {
                    purchaserService = !String.IsNullOrWhiteSpace(_connectionString) ? new PurchaserService(_connectionString) : new PurchaserService();
                }

                return purchaserService;
            }

            private set
            {
                purchaserService = value;
            }
        }

        /// <summary>
        /// payment term service
        /// </summary>
        public PaymentTermService PaymentTermService
        {
            get
            {
                if (paymentTermService == null)
                {
                    paymentTermService = !String.IsNullOrWhiteSpace(_connectionString) ? new PaymentTermService(_connectionString) : new PaymentTermService();
                }

                return paymentTermService;
            }

            private set
            {
                paymentTermService = value;
            }
        }

        /// <summary>
        /// charge service
        /// </summary>
        public ChargeService ChargeService
        {
            get
            {
                if (chargeService == null)
                {
                    chargeService = !String.IsNullOrWhiteSpace(_connectionString) ? new ChargeService(_connectionString) : new ChargeService();
                }

                return chargeService;
            }

            private set
            {
                chargeService = value;
            }
        }

        /// <summary>
        /// AR Transaction service
        /// </summary>
        public ARTransactionService ARTransactionService
        {
            get
            {
                if (arTransactionService == null)
                {
                    // The four AR getters (ARTransaction, ARAccount, ARAccountLink and AR) each
                    // own a separate field; building one does not build the others.
                    arTransactionService = !String.IsNullOrWhiteSpace(_connectionString) ? new ARTransactionService(_connectionString) : new ARTransactionService();
                }

                return arTransactionService;
            }

            private set
            {
                arTransactionService = value;
            }
        }

        /// <summary>
        /// AR Account service
        /// </summary>
        public ARAccountService ARAccountService
        {
            get
            {
                if (arAccountService == null)
                {
                    arAccountService = !String.IsNullOrWhiteSpace(_connectionString) ? new ARAccountService(_connectionString) : new ARAccountService();
                }

                return arAccountService;
            }

            private set
            {
                arAccountService = value;
            }
        }

        /// <summary>
        /// AR Account Link service
        /// </summary>
        public ARAccountLinkService ARAccountLinkService
        {
            get
            {
                if (arAccountLinkService == null)
                {
                    arAccountLinkService = !String.IsNullOrWhiteSpace(_connectionString) ? new ARAccountLinkService(_connectionString) : new ARAccountLinkService();
                }

                return arAccountLinkService;
            }

            private set
            {
                arAccountLinkService = value;
            }
        }

        /// <summary>
        /// AR service
        /// </summary>
        public ARService ARService
        {
            get
            {
                if (arService == null)
                {
                    arService = !String.IsNullOrWhiteSpace(_connectionString) ? new ARService(_connectionString) : new ARService();
                }

                return arService;
            }

            private set
            {
                arService = value;
            }
        }

        /// <summary>
        /// configuration service
        /// </summary>
        public ConfigurationExtService ConfigurationExtService
        {
            get
            {
                if (configurationExtService == null)
                {
                    // IsCentralAware calls into this service on its first read, so this field may
                    // already be filled before any caller reads this property directly.
                    configurationExtService = !String.IsNullOrWhiteSpace(_connectionString) ? new ConfigurationExtService(_connectionString) : new ConfigurationExtService();
                }

                return configurationExtService;
            }

            private set
            {
                configurationExtService = value;
            }
        }

        /// <summary>
        /// password history service
        /// </summary>
        public PasswordHistoryService PasswordHistoryService
        {
            get
            {
                if (passwordHistoryService == null)
                {
                    passwordHistoryService = !String.IsNullOrWhiteSpace(_connectionString) ? new PasswordHistoryService(_connectionString) : new PasswordHistoryService();
                }

                return passwordHistoryService;
            }

            private set
            {
                passwordHistoryService = value;
            }
        }

        /// <summary>
        /// MELDADEX Central user password history
        /// </summary>
        public MELDADEXCentralUserPasswordHistoryService MELDADEXCentralUserPasswordHistoryService
        {
            get
            {
                if (meldadexCentralUserPasswordHistoryService == null)
                {
                    // Chosen the same way as every other service, from this instance's connection
                    // string. Nothing here consults IsCentralAware before creating it.
                    meldadexCentralUserPasswordHistoryService = !String.IsNullOrWhiteSpace(_connectionString) ? new MELDADEXCentralUserPasswordHistoryService(_connectionString) : new MELDADEXCentralUserPasswordHistoryService();
                }

                return meldadexCentralUserPasswordHistoryService;
            }

            private set
            {
                meldadexCentralUserPasswordHistoryService = value;
            }
        }

        /// <summary>
        /// Store user password history
        /// </summary>
        public StoreUserPasswordHistoryService StoreUserPasswordHistoryService
        {
            get
            {
                if (storeUserPasswordHistoryService == null)
                {
                    // Separate from PasswordHistoryService and
                    // MELDADEXCentralUserPasswordHistoryService; each of the three
                    // password-history getters fills only its own field.
                    storeUserPasswordHistoryService = !String.IsNullOrWhiteSpace(_connectionString) ? new StoreUserPasswordHistoryService(_connectionString) : new StoreUserPasswordHistoryService();
                }

                return storeUserPasswordHistoryService;
            }

            private set
            {
                storeUserPasswordHistoryService = value;
            }
        }
        #endregion

        /// <summary>
        /// Creates a new instance of the proxy object
        /// </summary>
        /// <returns>new instance</returns>
        public static MELDADEXStoreEntityFramework Initialize()
        {
            // Unlike Instance, which caches one shared object, this returns a fresh proxy with
            // empty service caches on every call. The result is not stored in the static instance
            // field, so Instance is unaffected.
            if (!String.IsNullOrWhiteSpace(connectionStringInstance))
            {
                // Goes through the string constructor, which writes this same value back into
                // connectionStringInstance, leaving the static field as it was.
                return new MELDADEXStoreEntityFramework(connectionStringInstance);
            }

            // Reached when no string constructor has run yet, or the last one passed a blank
            // string. The returned object's services then all use parameterless constructors.
            return new MELDADEXStoreEntityFramework();
        }

        /// <summary>
        /// Defines a comma delimited list of columns to ignore in the return set
        /// </summary>
        /// <param name="columns">an array of strings</param>
        public void IgnoreFields(params string[] columns)
        {
            // Replaces the static list with a copy of the arguments. Later changes to the caller's
            // array do not reach it, and the change applies to every proxy, not just this one.
            // Each argument becomes one entry as given: IgnoreFields("A,B") stores one name
            // containing a comma, while IgnoreFields("A", "B") stores two. Calling with no
            // arguments clears the list, and passing a null array makes the List constructor throw
            // ArgumentNullException.
            ignoredFieldList = new List<string>(columns);
        }

        /// <summary>
        /// Disposal of the object
        /// </summary>
        public void Dispose()
        {
            // Only tells the garbage collector not to run a finalizer for this object. The cached
            // services stay referenced and are neither disposed nor cleared, and the static
            // instance, connection string and ignored list are left as they are.
            GC.SuppressFinalize(this);
        }
    }
}
