/*
 * Declares an empty public class in the common namespace.
 */
using System.Security.Cryptography;

namespace MELDADEX.Store.Core.EntityFramework.Common
{
    public class Constants
    {

    }
}
