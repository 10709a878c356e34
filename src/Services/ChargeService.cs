/*
 * Creates charges, storing an optional item tax first, and deletes every charge that shares a
 * code; both raise cancelable before-events and after-events around a single unit-of-work save.
 */
using System.ComponentModel;
using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Models;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
	public class ChargeService : BaseService
	{
		public ChargeService()
		{
		}

		public ChargeService(string connectionString)
			: base(connectionString)
		{
		}
		
		public int Create(ChargeModel model)
		{
			if (Event_CreateBefore != null)
			{
				var args = new CancelEventArgs();
				Event_CreateBefore(model, args);

				if (args.Cancel)
					return 0;
			}

			if (!IsValid(model))
				return 0;

			if (model.NotNull())
				CheckUniqueConstraint(model, true);

			IUnitOfWork uow = _dataContext.CreateUnitOfWork();

			// The int returned for the added tax becomes TaxGroupID before the charge itself is
			// added.
			if (model.ItemTax.NotNull())
				model.TaxGroupID = Add(model.ItemTax).ToInt();

			var retValue = Add(model).ToInt();

			uow.SaveChanges();

			Event_Created?.Invoke(model, null);

			return retValue;
		}

		public int Delete(string code, bool bForce = false)
		{
			// GetBy returns every charge whose Code matches, and that whole collection is passed
			// to the events and removed by one RemoveRange, whose value is returned.
			var model = GetBy<ChargeModel, string>(new[] { code }, "Code");
			if (model != null)
			{
				if (Event_DeleteBefore != null)
				{
					var args = new CancelEventArgs();
					Event_DeleteBefore(model, args);

					if (args.Cancel)
						return 0;
				}

				IUnitOfWork uow = _dataContext.CreateUnitOfWork();

				var retValue = RemoveRange(model);

				uow.SaveChanges();

				Event_Deleted?.Invoke(model, null);

				return retValue;
			}
			return 0;
		}

		private bool IsValid(ChargeModel model)
		{
			if (model.IsNullOrEmpty())
				return false;

			if (!this.ModelState(model).IsValidIfNoThrowException)
				return false;

			if (!this.ModelState(model.ItemTax).IsValidIfNoThrowException)
				return false;

			return true;
		}
	}
}
