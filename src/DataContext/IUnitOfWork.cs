/*
 * Unit-of-work contract: SaveChanges commits pending work, and IDisposable adds Dispose.
 */
using System;

namespace MELDADEX.Store.Core.EntityFramework.DataContext
{
    public interface IUnitOfWork : IDisposable
    {
        void SaveChanges();
    }
}
