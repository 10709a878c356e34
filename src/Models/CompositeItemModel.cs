/*
 * Maps composite items to the ItemClass table, along with their Dimension, ItemClassComponent and
 * DimensionAttribute rows, using Entity Framework data annotations. A composite item points to one
 * dimension and holds a collection of component rows. Each component ties a composite item to an
 * item with a quantity and a price, and each dimension holds attribute rows. The classes are
 * nested, so outside code names the component type
 * CompositeItemModel.CompositeItemDimensionModel.CompositeItemComponentModel. All four classes
 * inherit the row-version column from CommonModel.
 */
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    /// <summary>
    /// Obsolete only raises compiler warnings where the type is used; it does not change the table
    /// mapping.
    /// </summary>
    [Obsolete("To be put into Composite Item Model")]
    [Table(@"ItemClass")]
    public class CompositeItemModel : CommonModel
    {
        /// <summary>
        /// Every string starts empty and every other number starts at zero, so a new item carries
        /// no null text into an insert. Id and DBTimeStamp are left for the database to assign.
        /// </summary>
        public CompositeItemModel()
        {
            Description = "";
            DimensionId = 0;
            Title1 = "";
            Title2 = "";
            Title3 = "";
            // New items default to the Matrix class type and no barcode format.
            ClassType = ClassType.Matrix;
            Notes = "";
            UseComponentPrice = false;
            ItemLookupCode = "";
            DepartmentId = 0;
            CategoryId = 0;
            Price = 0.0M;
            Cost = 0.0M;
            SupplierId = 0;
            BarcodeFormat = BarcodeFormat.None;
            SubDescription1 = "";
            SubDescription2 = "";
            SubDescription3 = "";
            TaxId = 0;

            //ID
            //DBTimeStamp

            ItemClassComponents = new HashSet<CompositeItemDimensionModel.CompositeItemComponentModel>();
        }

        /// <summary>
        /// ID is an identity column, so a new instance holds 0 until the database assigns the value
        /// on insert.
        /// </summary>
        [Key]
        [Column(@"ID", TypeName = "identity")]
        public int Id { get; set; }
        [Column(@"Description")]
        public string Description { get; set; }
        /// <summary>
        /// Read from the Dimensions column as a 16-bit integer, so values range from -32768 to
        /// 32767.
        /// </summary>
        [Column(@"Dimensions")]
        public Int16 DimensionId { get; set; }
        [Column(@"Title1")]
        public string Title1 { get; set; }
        [Column(@"Title2")]
        public string Title2 { get; set; }
        [Column(@"Title3")]
        public string Title3 { get; set; }
        [Column(@"ClassType")]
        public ClassType ClassType { get; set; }
        [Column(@"Notes")]
        public string Notes { get; set; }
        [Column(@"UseComponentPrice")]
        public bool UseComponentPrice { get; set; }
        [Column(@"ItemLookupCode")]
        public string ItemLookupCode { get; set; }
        [ForeignKey("DepartmentModel.ID")]
        [Column(@"DepartmentID")]
        public int DepartmentId { get; set; }
        [ForeignKey("CategoryModel.ID")]
        [Column(@"CategoryID")]
        public int CategoryId { get; set; }
        [Column(@"Price")]
        public decimal Price { get; set; }
        [Column(@"Cost")]
        public decimal Cost { get; set; }
        [ForeignKey("SupplierModel.ID")]
        [Column(@"SupplierID")]
        public int SupplierId { get; set; }
        [Column(@"BarcodeFormat")]
        public BarcodeFormat BarcodeFormat { get; set; }
        [Column(@"SubDescription1")]
        public string SubDescription1 { get; set; }
        [Column(@"SubDescription2")]
        public string SubDescription2 { get; set; }
        [Column(@"SubDescription3")]
        public string SubDescription3 { get; set; }
        [ForeignKey("SaleTaxModel.ID")]
        [Column(@"TaxID")]
        public int TaxId { get; set; }
        /// <summary>
        /// These navigation properties stay null on a new instance until Entity Framework loads
        /// them or the caller sets them; the matching id fields start at 0.
        /// </summary>
        public SaleTaxModel SaleTax { get; set; }

        public SupplierModel Supplier { get; set; }
        public CategoryModel Category { get; set; }
        public DepartmentModel Department { get; set; }
        public CompositeItemDimensionModel Dimension { get; set; }
        /// <summary>
        /// The constructor creates this as an empty HashSet, so components can be added to a new
        /// item without a null check.
        /// </summary>
        public ICollection<CompositeItemDimensionModel.CompositeItemComponentModel> ItemClassComponents { get; set; }


        //Classic Matrix Only
        [Table("Dimension")]
        public class CompositeItemDimensionModel : CommonModel
        {
            /// <summary>
            /// Starts with an empty name, an empty description and empty item and attribute sets,
            /// so both collections can be added to at once.
            /// </summary>
            public CompositeItemDimensionModel()
            {
                DimensionName = "";
                Description = "";

                //ID
                //DBTimeStamp

                ItemClasses = new HashSet<CompositeItemModel>();
                DimensionAttributes = new HashSet<CompositeItemDimensionAttributeModel>();
            }

            [Key]
            [Column(@"ID", TypeName = "identity")]
            public int Id { get; set; }
            [Column(@"DimensionName")]
            public string DimensionName { get; set; }
            [Column(@"Description")]
            public string Description { get; set; }

            public ICollection<CompositeItemModel> ItemClasses { get; set; }
            public ICollection<CompositeItemDimensionAttributeModel> DimensionAttributes { get; set; }

            /// <summary>
            /// Obsolete only warns at compile time; the ItemClassComponent table mapping is
            /// unchanged.
            /// </summary>
            [Obsolete("To be implemented in Matrix Item Model")]
            [Table(@"ItemClassComponent")]
            public class CompositeItemComponentModel : CommonModel
            {
                /// <summary>
                /// LastUpdated is stamped with the local clock at construction, so a new component
                /// records its creation time unless the caller overwrites it. Quantity starts at
                /// 0.0 and Price at 0.
                /// </summary>
                public CompositeItemComponentModel()
                {
                    CompositeItemId = 0;
                    ItemId = 0;
                    Quantity = 0.0;
                    Detail1 = "";
                    Detail2 = "";
                    Detail3 = "";
                    LastUpdated = DateTime.Now;
                    Price = 0.0M;
                    //ID
                    //DBTimeStamp

                    Kits = new HashSet<KitModel>();
                }

                [Key]
                [Column(@"ID", TypeName = "identity")]
                public int Id { get; set; }
                /// <summary>
                /// Stored in the ItemClassID column, whose name matches the ItemClass table that
                /// CompositeItemModel maps.
                /// </summary>
                [ForeignKey("MatrixItemModel.ID")]
                [Column(@"ItemClassID")]
                public int CompositeItemId { get; set; }
                [ForeignKey("ItemModel.ID")]
                [Column(@"ItemID")]
                public int ItemId { get; set; }
                /// <summary>
                /// A double, so fractional amounts such as 0.5 can be stored.
                /// </summary>
                [Column(@"Quantity")]
                public double Quantity { get; set; }
                [Column(@"Detail1")]
                public string Detail1 { get; set; }
                [Column(@"Detail2")]
                public string Detail2 { get; set; }
                [Column(@"Detail3")]
                public string Detail3 { get; set; }
                /// <summary>
                /// Nullable even though the constructor always sets it, so rows read from the
                /// database may have no date.
                /// </summary>
                [Column(@"LastUpdated")]
                public DateTime? LastUpdated { get; set; }
                [Column(@"Price")]
                public decimal Price { get; set; }

                public CompositeItemModel ComponentItem { get; set; }

                public ItemModel Item { get; set; }
                /// <summary>
                /// Starts as an empty HashSet, ready for kit rows to be added.
                /// </summary>
                public ICollection<KitModel> Kits { get; set; }
            }//CompositeItemComponentModel class

            [Table(@"DimensionAttribute")]
            public class CompositeItemDimensionAttributeModel : CommonModel
            {
                /// <summary>
                /// DisplayOrder is not set here, so it stays null on a new attribute, while
                /// Attribute and Code start empty and DimensionId starts at 0.
                /// </summary>
                public CompositeItemDimensionAttributeModel()
                {
                    Attribute = "";
                    Code = "";
                    //DisplayOrder
                    DimensionId = 0;
                    //ID
                    //DBTimeStamp
                }

                [Key]
                [Column(@"ID", TypeName = "identity")]
                public int Id { get; set; }
                [Column(@"Attribute")]
                public string Attribute { get; set; }
                [Column(@"Code")]
                public string Code { get; set; }
                /// <summary>
                /// A string, so any ordering by it is textual: "10" sorts before "9".
                /// </summary>
                [Column(@"DisplayOrder")]
                public string DisplayOrder { get; set; }
                /// <summary>
                /// Starts at 0 on a new attribute until it is given the Id of a dimension row.
                /// </summary>
                [ForeignKey("DimensionModel.ID")]
                [Column(@"DimensionId")]
                public int DimensionId { get; set; }

                public CompositeItemDimensionModel Dimension { get; set; }
            }//CompositeItemDimensionAttributeModel class
        }//CompositeItemDimensionModel class
    }//CompositeItemModel
}//MELDADEX.Store.Core.EntityFramework.Models namespace
