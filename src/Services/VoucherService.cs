/*
 * Reads and writes vouchers through the base service. Reads fetch a voucher by id, or a list by a
 * LIKE match on its Number, and can attach the voucher's store and item. Create and Update first
 * raise a cancellable before-event and then validate. Delete raises its before-event after finding
 * the voucher. The voucher, plus any attached store and item, is then written inside one unit of
 * work, and an after-event follows the commit. The async methods follow the same steps as their
 * sync twins.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Data;
using System.Linq;
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Models;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
  public class VoucherService : BaseService
  {
    #region constructors

    public VoucherService() { }

    public VoucherService(string connectionString) : base(connectionString) { }

    #endregion

    #region Workers

    /// <summary>
    /// Returns null when no voucher has this id. Each requested relation is then loaded by the
    /// foreign key already stored on the voucher. With no includedObjects the bare voucher comes
    /// back, and a relation listed twice is simply fetched twice.
    /// </summary>
    public VoucherModel Get(int id, params RelatedVoucher[] includedObjects)
    {
      var oVoucher = GetById<VoucherModel>(id);
      if (oVoucher == null) return null;
      foreach (var includedObject in includedObjects)
      {
        switch (includedObject)
        {
          case RelatedVoucher.Store:
            oVoucher.Store = GetById<StoreModel>(oVoucher.StoreId);
            break;
          case RelatedVoucher.Item:
            oVoucher.Item = GetById<ItemModel>(oVoucher.ItemId);
            break;
        }
      }
      return oVoucher;
    }

    /// <summary>
    /// Same steps as Get, but each related lookup is awaited in turn rather than run in parallel.
    /// </summary>
    public async Task<VoucherModel> GetAsync(int id, params RelatedVoucher[] includedObjects)
    {
      var model = await GetByIdAsync<VoucherModel>(id);
      if (model == null) return null;
      foreach (var includedObject in includedObjects)
      {
        switch (includedObject)
        {
          case RelatedVoucher.Store:
            model.Store = await GetByIdAsync<StoreModel>(model.StoreId);
            break;
          case RelatedVoucher.Item:
            model.Item = await GetByIdAsync<ItemModel>(model.ItemId);
            break;
        }
      }
      return model;
    }

    public IList<VoucherModel> GetMulti(string criteriaSearch, params RelatedVoucher[] includedObjects)
    {
      // criteriaSearch is bound as the @Number parameter unchanged, so any wildcard must be in the
      // caller's text. For example, "AB%" matches numbers that start with AB, while "AB" alone
      // matches only an exact AB.
      var strCmdLine = SqlBuilder.SelectCommand<VoucherModel>($"{nameof(VoucherModel.Number)} LIKE @{nameof(VoucherModel.Number)}");
      var models = GetBy<VoucherModel>(strCmdLine, new {Number = criteriaSearch});

      // A null or empty result is returned as it is, so no related lookups are made.
      if (models == null || models.Count <= 0) return models;
      foreach (var includedObject in includedObjects)
      {
        switch (includedObject)
        {
          case RelatedVoucher.Store:
            // Only distinct StoreIds are requested, in one call: vouchers with StoreIds 3, 3 and 7
            // request [3, 7]. Each voucher then takes the store whose Id matches, or null if none
            // came back.
            var stores = GetById<StoreModel>(models.GroupBy(f => f.StoreId).Select(f => f.Key).ToArray());
            foreach (var model in models)
              model.Store = stores.FirstOrDefault(f => f.Id == model.StoreId);
            break;
          case RelatedVoucher.Item:
            // Item ids are deduplicated and matched back to vouchers the same way as stores.
            var items = GetById<ItemModel>(models.GroupBy(f => f.ItemId).Select(f => f.Key).ToArray());
            foreach (var model in models)
              model.Item = items.FirstOrDefault(f => f.Id == model.ItemId);
            break;
        }
      }
      return models;
    }

    public async Task<IList<VoucherModel>> GetMultiAsync(string criteriaSearch, params RelatedVoucher[] includedObjects)
    {
      var strCmdLine = SqlBuilder.SelectCommand<VoucherModel>($"{nameof(VoucherModel.Number)} LIKE @{nameof(VoucherModel.Number)}");
      var models = await GetByAsync<VoucherModel>(strCmdLine, new { Number = criteriaSearch });
      if (models == null || models.Count <= 0) return models;
      foreach (var includedObject in includedObjects)
      {
        switch (includedObject)
        {
          case RelatedVoucher.Store:
            var stores = await GetByIdAsync<StoreModel>(models.GroupBy(f => f.StoreId).Select(f => f.Key).ToArray());
            foreach (var model in models)
              model.Store = stores.FirstOrDefault(f => f.Id == model.StoreId);
            break;
          case RelatedVoucher.Item:
            var items = await GetByIdAsync<ItemModel>(models.GroupBy(f => f.ItemId).Select(f => f.Key).ToArray());
            foreach (var model in models)
              model.Item = items.FirstOrDefault(f => f.Id == model.ItemId);
            break;
        }
      }
      return models;
    }

    /// <summary>
    /// Returns 0 when a before-handler sets Cancel or validation fails; otherwise it returns the
    /// new voucher's key converted by ToInt.
    /// </summary>
    public int Create(VoucherModel model)
    {
      if (Event_CreateBefore != null)
      {
        var e = new CancelEventArgs();
        Event_CreateBefore(model, e);
        if (e.Cancel) return 0;
      }
      if (!IsValid(model)) return 0;
      // The store and item checks run before the unit of work is opened and before anything is
      // added.
      if (model.Store.NotNull())
        CheckUniqueConstraint(model.Store);
      if (model.Item.NotNull())
        CheckUniqueConstraint(model.Item);
      var uow = _dataContext.CreateUnitOfWork();
      // The store and item are added before the voucher so their returned keys can be written into
      // StoreId and ItemId ahead of the voucher row.
      if(model.Store != null)
        model.StoreId = Add(model.Store).ToInt();
      if (model.Item != null)
        model.ItemId = Add(model.Item).ToInt();
      var result = Add(model);
      // All adds are committed by this one SaveChanges, and Event_Created fires only after that
      // commit.
      uow.SaveChanges();
      Event_Created?.Invoke(model, null);
      return result.ToInt();
    }

    /// <summary>
    /// Follows Create step for step, awaiting the uniqueness checks and each add.
    /// </summary>
    public async Task<int> CreateAsync(VoucherModel model)
    {
      if (Event_CreateBefore != null)
      {
        var e = new CancelEventArgs();
        Event_CreateBefore(model, e);
        if (e.Cancel) return 0;
      }
      if (!IsValid(model)) return 0;
      if (model.Store.NotNull())
        await CheckUniqueConstraintAsync(model.Store);
      if (model.Item.NotNull())
        await CheckUniqueConstraintAsync(model.Item);
      var uow = _dataContext.CreateUnitOfWork();
      if (model.Store != null)
        model.StoreId = (await AddAsync(model.Store)).ToInt();
      if (model.Item != null)
        model.ItemId = (await AddAsync(model.Item)).ToInt();
      var result = await AddAsync(model);
      uow.SaveChanges();
      Event_Created?.Invoke(model, null);
      return result.ToInt();
    }

    /// <summary>
    /// Returns 0 on cancel or failed validation; otherwise it returns the result of modifying the
    /// voucher. The attached store and item are modified too, but StoreId and ItemId are not
    /// reassigned.
    /// </summary>
    public int Update(VoucherModel model)
    {
      if (Event_UpdateBefore != null)
      {
        var e = new CancelEventArgs();
        Event_UpdateBefore(model, e);
        if (e.Cancel) return 0;
      }
      if (!IsValid(model)) return 0;
      // Unlike Create, the uniqueness checks here pass false as their second argument.
      if (model.Store.NotNull())
        CheckUniqueConstraint(model.Store, false);
      if (model.Item.NotNull())
        CheckUniqueConstraint(model.Item, false);
      var uow = _dataContext.CreateUnitOfWork();
      if (model.Store != null)
        Modify(model.Store);
      if (model.Item != null)
        Modify(model.Item);
      var result = Modify(model);
      uow.SaveChanges();
      Event_Updated?.Invoke(model, null);
      return result;
    }

    /// <summary>
    /// Follows Update, awaiting the checks and the store and voucher modifications.
    /// </summary>
    public async Task<int> UpdateAsync(VoucherModel model)
    {
      if (Event_UpdateBefore != null)
      {
        var e = new CancelEventArgs();
        Event_UpdateBefore(model, e);
        if (e.Cancel) return 0;
      }
      if (!IsValid(model)) return 0;
      if (model.Store.NotNull())
        await CheckUniqueConstraintAsync(model.Store, false);
      if (model.Item.NotNull())
        await CheckUniqueConstraintAsync(model.Item, false);
      var uow = _dataContext.CreateUnitOfWork();
      if (model.Store != null)
        await ModifyAsync(model.Store);
      if (model.Item != null)
        Modify(model.Item);
      var result = await ModifyAsync(model);
      uow.SaveChanges();
      Event_Updated?.Invoke(model, null);
      return result;
    }

    /// <summary>
    /// Returns 0 when no voucher has the id or a before-handler cancels. Only the voucher row is
    /// removed; its store and item stay in place.
    /// </summary>
    public int Delete(int id, bool bForce = false)
    {
      var model = GetById<VoucherModel>(id);
      int result = 0;
      if (model == null) return result;
      if (Event_DeleteBefore != null)
      {
        var e = new CancelEventArgs();
        Event_DeleteBefore(model, e);
        if (e.Cancel) return 0;
      }
      var uow = _dataContext.CreateUnitOfWork();
      result = Remove(model);
      uow.SaveChanges();
      Event_Deleted?.Invoke(model, null);
      return result;
    }

    /// <summary>
    /// Same flow as Delete, with the lookup and the removal awaited.
    /// </summary>
    public async Task<int> DeleteAsync(int id)
    {
      var model = await GetByIdAsync<VoucherModel>(id);
      int result = 0;
      if (model == null) return result;
      if (Event_DeleteBefore != null)
      {
        var e = new CancelEventArgs();
        Event_DeleteBefore(model, e);
        if (e.Cancel) return 0;
      }
      var uow = _dataContext.CreateUnitOfWork();
      result = await RemoveAsync(model);
      uow.SaveChanges();
      Event_Deleted?.Invoke(model, null);
      return result;
    }

    /// <summary>
    /// Runs the checks in order and stops at the first failure. The empty-model check comes first,
    /// then ModelState is run on the voucher, its Store and its Item.
    /// </summary>
    private bool IsValid(VoucherModel model)
    {
      if (model.IsNullOrEmpty()) return false;
      if (!ModelState(model).IsValidIfNoThrowException) return false;
      if (!ModelState(model.Store).IsValidIfNoThrowException) return false;
      if (!ModelState(model.Item).IsValidIfNoThrowException) return false;

      return true;
    }

    #endregion
  }
}
