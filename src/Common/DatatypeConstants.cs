/*
 * Holds two string constants naming column datatypes: identity and timestamp.
 */
namespace MELDADEX.Store.Core.EntityFramework.Common
{
    public class DatatypeConstants
    {
        public const string IDENTITY = "identity";
        public const string TIMESTAMP = "timestamp";
    }
}
