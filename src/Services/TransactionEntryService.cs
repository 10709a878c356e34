/*
 * Loads a transaction entry by id and, when requested, attaches its extension row and the extended
 * properties parsed from that row's XmlData.
 */
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Models;
using MELDADEX.Store.Core.EntityFramework.Models.ExtModels;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    public class TransactionEntryService : BaseService<TransactionEntryModel>
    {
        #region Constructors

        public TransactionEntryService() : base() { }

        public TransactionEntryService(string connectionString) : base(connectionString) { }

        #endregion Constructors

        #region Public Functions

        /// <summary>
        /// Returns null for an unknown id. Only RelatedTransactionEntry.TransactionEntryExt
        /// triggers extra loading.
        /// </summary>
        public TransactionEntryModel Get(int id, params RelatedTransactionEntry[] includedObjects)
        {
            var model = GetById<TransactionEntryModel>(id);
            if (model != null)
            {
                foreach (var item in includedObjects)
                {
                    if(item == RelatedTransactionEntry.TransactionEntryExt)
                    {
                        GetExtModel(model);
                    }
                }
            }
            
            //  Returns model
            return model;
        }     

        #endregion Public Functions

        #region Protected Functions

        /// <summary>
        /// Looks up extension rows whose EntryID equals model.Id and uses the first one. When none
        /// exists, ExtModel and ExtendedPropertyCollection are left unchanged.
        /// </summary>
        protected override void GetExtModel(TransactionEntryModel model)
        {
            var extModel = GetBy<TransactionEntryExtModel, int>(new int[] { model.Id }, "EntryID").FirstOrDefault();

            if (extModel != null)
            {
                model.ExtModel = extModel;
                // The property collection is built from the same extension row, so both fields
                // come from one record.
                model.ExtendedPropertyCollection = LoadExtendedProperties(extModel.XmlData);
            }
        }

        #endregion Protected Functions
    }
}
