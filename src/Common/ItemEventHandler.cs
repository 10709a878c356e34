/*
 * Callback signatures for item saved, changing and changed notifications; changing handlers
 * receive CancelEventArgs, through which they can cancel.
 */
using System.ComponentModel;
using MELDADEX.Store.Core.EntityFramework.Models;

namespace MELDADEX.Store.Core.EntityFramework.Common
{
	public delegate void ItemEventSavedHandler(ItemModel item);
	public delegate void ItemEventChangingHandler(ItemModel item, string propertyName, CancelEventArgs e);
	public delegate void ItemEventChangedHandler(ItemModel item, string propertyName);
}
