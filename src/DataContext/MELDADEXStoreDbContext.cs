/*
 * Shares one SQL connection among commands and units of work, opening it on demand.
 * CreateUnitOfWork begins a transaction on that connection and records the new unit in a list
 * guarded by a reader-writer lock. Committing or rolling back removes the unit through a callback.
 * CreateCommand enlists each new command in the oldest open unit's transaction. When no unit is
 * open, it instead arranges for the connection to close once the command is disposed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Threading;

namespace MELDADEX.Store.Core.EntityFramework.DataContext
{

    public class MELDADEXStoreDbContext
    {
        private readonly SqlConnection _connection;
        private readonly ReaderWriterLockSlim _rwLock = new ReaderWriterLockSlim();
        /// <summary>
        /// Units are kept in creation order, so First is always the oldest unit still open.
        /// </summary>
        private readonly LinkedList<UnitOfWork> _uows = new LinkedList<UnitOfWork>();

        public MELDADEXStoreDbContext(string connectionString)
        {
            _connection = new SqlConnection(connectionString);
        }

        public IUnitOfWork CreateUnitOfWork()
        {
            if (_connection.State != ConnectionState.Open)
            {
                _connection.Open();
            }

            var sqlTransaction = _connection.BeginTransaction();
            // The same removal callback serves for both rollback and commit, since either way the
            // unit must stop receiving commands.
            var uow = new UnitOfWork(sqlTransaction, RemoveTransaction, RemoveTransaction);

            _rwLock.EnterWriteLock();
            _uows.AddLast(uow);
            _rwLock.ExitWriteLock();
            
            return uow;
        }

        public SqlCommand CreateCommand()
        {
            if (_connection.State != ConnectionState.Open)
            {
                _connection.Open();
            }

            SqlCommand command = _connection.CreateCommand();

            _rwLock.EnterReadLock();

            if (_uows.Count > 0)
            {
                // A command on a connection with a pending transaction must carry that
                // transaction, so the oldest open unit's transaction is attached.
                command.Transaction = _uows.First.Value.Transaction;
            }
            else
            {
                // Commands created outside any transaction close the shared connection when
                // disposed, unless a unit of work is open then. The next Create call reopens it.
                command.Disposed += SqlCommand_Disposed;
            }

            _rwLock.ExitReadLock();

            return command;
        }

        private void SqlCommand_Disposed(object sender, EventArgs e)
        {
            _rwLock.EnterReadLock();
            // The check runs at disposal time, not creation time, so a unit opened in between
            // keeps the connection open.
            bool hasOpenUnits = _uows.Count > 0;
            _rwLock.ExitReadLock();

            if (!hasOpenUnits)
            {
                CloseConnection();
            }
        }

        private void RemoveTransaction(UnitOfWork obj)
        {
            _rwLock.EnterWriteLock();
            _uows.Remove(obj);
            _rwLock.ExitWriteLock();
        }

        private void CloseConnection()
        {
            if (_connection.State == ConnectionState.Open)
            {
                _connection.Close();
            }
        }

        /// <summary>
        /// Closes, then disposes, the shared connection. Any open units' transactions are not
        /// committed.
        /// </summary>
        public void Dispose()
        {
            CloseConnection();
            _connection.Dispose();
        }
    }
}
