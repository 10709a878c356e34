namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    /// <summary>
    /// Implicit numbering gives Categories 1, Items 2, ItemClasses 3 and CompositeItems 4.
    /// </summary>
    public enum RelatedDepartment : byte
    {
        Categories=1,
        Items,
        ItemClasses,
        CompositeItems
    }
}
