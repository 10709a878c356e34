/*
 * Wraps one SQL transaction. SaveChanges commits it, notifies the owner and closes the connection,
 * while Dispose rolls back whatever was not committed. Both clear the held transaction, so after
 * either call Dispose does nothing and SaveChanges throws.
 */
using System;
using System.Data.SqlClient;
namespace MELDADEX.Store.Core.EntityFramework.DataContext
{
    public class UnitOfWork : IUnitOfWork
    {
        private SqlTransaction _transaction;
        private readonly Action<UnitOfWork> _rolledBack;
        private readonly Action<UnitOfWork> _committed;

        public UnitOfWork(SqlTransaction transaction, Action<UnitOfWork> rolledBack, Action<UnitOfWork> committed)
        {
            Transaction = transaction;
            _transaction = transaction;
            _rolledBack = rolledBack;
            _committed = committed;      
        }

        /// <summary>
        /// Unlike the private field, this property keeps the transaction after a commit or
        /// rollback.
        /// </summary>
        public SqlTransaction Transaction { get; private set; }

        public void Dispose()
        {
            if (_transaction == null)
            {
                return;
            }

            //Rollback because this function call before SaveChanges -> did not commit transaction
            _transaction.Rollback();
            _transaction.Dispose();

            // Notifies the owner, which removes this unit so later commands are no longer given
            // its transaction.
            _rolledBack(this);
            _transaction = null;
        }

        public void SaveChanges()
        {
            if (_transaction == null)
            {
                throw new InvalidOperationException("May not call save changes twice.");
            }

            //Get connection before commit -> used to close connection after commit
            SqlConnection connection = _transaction.Connection;

            //Commit transaction
            _transaction.Commit();
            _committed(this);

            _transaction = null;

            // The owner reopens the connection on its next Create call.
            connection.Close();
        }
    }
}
