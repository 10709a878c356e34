/*
 * Declares an empty internal Utility class in the Utils namespace.
 */
namespace MELDADEX.Store.Core.EntityFramework.Utils
{
    class Utility
    {
    }
}
