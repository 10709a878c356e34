/*
 * Callback signature for alias-saved notifications, receiving the affected AliasModel.
 */
namespace MELDADEX.Store.Core.EntityFramework.Common
{
    public delegate void AliasEventSavedHandler(Models.ItemModel.AliasModel alias);
}
