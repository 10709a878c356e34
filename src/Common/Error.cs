/*
 * Marks a notification as an error; NotificationCollection.ContainsErrors looks for this type to
 * decide whether validation failed.
 */
namespace MELDADEX.Store.Core.EntityFramework.Common
{
    public class Error : Notification
    {
        public Error(string source, string message)
            : base(source, message)
        {
        }
        public Error(string message)
            : base(message)
        {
        }
    }
}
