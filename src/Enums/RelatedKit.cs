/*
 * Byte enum of related names: Item is 1 and ItemClassComponent is 2.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum RelatedKit : byte
    {
        Item=1,
        ItemClassComponent
    }
}
