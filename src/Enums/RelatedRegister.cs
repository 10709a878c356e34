/*
 * Byte enum of related names: Store is 1 and RegisterExts is implicitly 2.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum RelatedRegister : byte
    { Store = 1,
        RegisterExts
    }
}
