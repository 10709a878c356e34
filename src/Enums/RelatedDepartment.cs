namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    /// <summary>
    /// Implicit numbering gives Categories 1, Items 2 and ItemClasses 3.
    /// </summary>
    public enum RelatedDepartment : byte
    {
        Categories=1,
        Items,
        ItemClasses
    }
}
