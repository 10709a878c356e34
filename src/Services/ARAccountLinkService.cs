using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Models;
using System.Data.SqlClient;
using MELDADEX.Store.Core.EntityFramework.Utils;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    /// <summary>
    /// Manages the link between a customer and an AR account. The link row is keyed by LinkID,
    /// which holds the customer's ID, and AccountID points at the AR account.
    /// </summary>
    public class ARAccountLinkService : BaseService
    {
        public ARAccountLinkService() : base() { }

        public ARAccountLinkService(string connectionString) : base(connectionString) { }

        /// <summary>
        /// Retrieves a single ARAccountLinkModel instance from the database based on the provided customer ID.
        /// </summary>
        /// <param name="customerID">Customer ID to filter the results on.</param>
        /// <param name="includedObjects">Enum collection that indicates which related objects are to be fetched.</param>
        /// <returns>An ARAccountLinkModel instance.</returns>
        public ARAccountLinkModel Get(int customerID, params RelatedARAccountLink[] includedObjects)
        {
            // The customer ID is matched against LinkID, and only the first matching link is used.
            // The result is null when no link exists, and then no related objects are loaded.
            ARAccountLinkModel accountLink = FindBy<ARAccountLinkModel>("LinkID = @LinkID", new { LinkID = customerID }).FirstOrDefault();

            if (accountLink != null)
            {
                // Each requested related object costs one more query. Values not handled below are
                // ignored, and a repeated value simply loads the object again.
                foreach (RelatedARAccountLink relatedObject in includedObjects)
                {
                    switch (relatedObject)
                    {
                        case RelatedARAccountLink.Customer:
                            // LinkID doubles as the customer's ID, so it is also the key for
                            // loading the customer.
                            accountLink.Customer = GetById<CustomerModel>(accountLink.LinkID);
                            break;
                        case RelatedARAccountLink.ARAccount:
                            accountLink.ARAccount = GetById<ARAccountModel>(accountLink.AccountID);
                            break;
                    }
                }
            }

            return accountLink;
        }

        /// <summary>
        /// Saves an ARAccountLinkModel instance in the database.
        /// </summary>
        /// <param name="model">An ARAccountLinkModel instance.</param>
        /// <returns>Retrieves back a value from the Add function</returns>
        public int Create(ARAccountLinkModel model)
        {
            IUnitOfWork work;

            // A before-create handler can cancel the create. A cancelled or invalid create returns
            // 0, the same as when nothing was written.
            if (Event_CreateBefore != null)
            {
                System.ComponentModel.CancelEventArgs args = new System.ComponentModel.CancelEventArgs();
                Event_CreateBefore(model, args);
                if (args.Cancel)
                    return 0;
            }

            if (!IsValid(model))
                return 0;

            // Check if model is duplicate
            if (model.NotNull())
                CheckUniqueConstraint(model, true);

            // All uniqueness checks run before the unit of work is created and before any insert.
            if (model.Customer.NotNull())
                CheckUniqueConstraint(model.Customer, true);

            if (model.ARAccount.NotNull())
                CheckUniqueConstraint(model.ARAccount, true);

            work = _dataContext.CreateUnitOfWork();

            // The customer and account are added first so that their new IDs can be written into
            // LinkID and AccountID before the link row is added. Adding the link first would store
            // the old keys.
            if (model.Customer.NotNull())
                model.LinkID = this.Add(model.Customer).ToInt();

            if (model.ARAccount.NotNull())
                model.AccountID = this.Add(model.ARAccount).ToInt();

            object result = this.Add(model);

            // The commit comes after all three adds, and Event_Created fires only after the
            // commit.
            work.SaveChanges();

            // Fire after save event
            Event_Created?.Invoke(model, null);

            return result.ToInt();
        }

        /// <summary>
        /// Updates an ARAccountLinkModel instance in the database.
        /// </summary>
        /// <param name="model">An ARAccountLinkModel instance.</param>
        /// <returns>Retrieves back a value from the Modify function</returns>
        public int Update(ARAccountLinkModel model)
        {
            IUnitOfWork work;

            if (Event_UpdateBefore != null)
            {
                System.ComponentModel.CancelEventArgs args = new System.ComponentModel.CancelEventArgs();
                Event_UpdateBefore(model, args);
                if (args.Cancel)
                    return 0;
            }

            if (!IsValid(model))
                return 0;

            // Check if model is duplicate
            if (model.NotNull())
                CheckUniqueConstraint(model, false);

            if (model.Customer.NotNull())
                CheckUniqueConstraint(model.Customer, false);

            if (model.ARAccount.NotNull())
                CheckUniqueConstraint(model.ARAccount, false);

            work = _dataContext.CreateUnitOfWork();

            // Unlike Create, Update does not rewrite LinkID or AccountID, so they must already
            // point at the attached customer and account.
            if (model.Customer.NotNull())
                this.Modify(model.Customer);

            if (model.ARAccount.NotNull())
                this.Modify(model.ARAccount);

            int result = this.Modify(model);

            work.SaveChanges();

            // Fire after save event
            Event_Updated?.Invoke(model, null);

            return result;
        }

        /// <summary>
        /// Removes an ARAccountLinkModel instance from the database
        /// </summary>
        /// <param name="customerID">The ID of the ARAccountLinkModel.</param>
        /// <param name="bForce">Wheter or not to force deletion when constraints are in place.</param>
        /// <returns>Retrieves back a value from the Remove function.</returns>
        public int Delete(int customerID, bool bForce = false)
        {
            // The link is looked up without related objects, so only the link row is passed to
            // Remove. A missing link returns 0 and raises no events.
            ARAccountLinkModel model = this.Get(customerID);
            int result = 0;

            if (model != null)
            {
                if (Event_DeleteBefore != null)
                {
                    System.ComponentModel.CancelEventArgs args = new System.ComponentModel.CancelEventArgs();
                    Event_DeleteBefore(model, args);
                    if (args.Cancel)
                        return 0;
                }

                IUnitOfWork work = _dataContext.CreateUnitOfWork();
                result = base.Remove(model);
                work.SaveChanges();

                // Fire after delete event
                this.Event_Deleted?.Invoke(model, null);
            }

            return result;
        }

        private bool IsValid(ARAccountLinkModel model)
        {
            // A link is accepted only if it has an attached customer or an already-set LinkID. An
            // absent ARAccount does not fail this check.
            if (model.IsNullOrEmpty() || (model.Customer.IsNullOrEmpty() && model.LinkID == 0))
                return false;

            if (!base.ModelState(model).IsValidIfNoThrowException)
                return false;

            if (!base.ModelState(model.Customer).IsValidIfNoThrowException)
                return false;

            if (!base.ModelState(model.ARAccount).IsValidIfNoThrowException)
                return false;

            return true;
        }
    }
}
