/*
 * Callback signatures for customer saved, changing and changed events; the changing handler also
 * gets a CancelEventArgs, whose Cancel flag it can set.
 */
using System.ComponentModel;
using MELDADEX.Store.Core.EntityFramework.Models;

namespace MELDADEX.Store.Core.EntityFramework.Common
{
	public delegate void CustomerEventSavedHandler(CustomerModel customer);
	public delegate void CustomerEventChangingHandler(CustomerModel customer, string propertyName, CancelEventArgs e);
	public delegate void CustomerEventChangedHandler(CustomerModel customer, string propertyName);
}
