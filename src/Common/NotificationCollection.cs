/*
 * An observable list of notifications that can report whether any of them is an Error and can
 * filter them by property name.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace MELDADEX.Store.Core.EntityFramework.Common
{
    public class NotificationCollection : ObservableCollection<Notification>
    {
        public bool ContainsErrors
        {
            get { return this.Any(f => f is Error); }
        }

        public IEnumerable<Notification> GetNotificationsBy(string propertyName)
        {
            // The filter is deferred, so later changes to the collection show up when the result
            // is enumerated. Names must match exactly and with the same case.
            return this.Where(notification => string.Equals(notification.PropertyName, propertyName, System.StringComparison.Ordinal));
        }
    }
}
