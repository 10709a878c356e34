/*
 * Mutable data holder with two integer values and a Guid, and no behavior.
 */
using System;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    public class InsertedResult
    {
        public int ID { get; set; }
        public int ItemID { get; set; }
        public Guid SyncGuid { get; set; }
    }
}
