/*
 * Wraps an ADO.NET IDbTransaction behind begin, commit, rollback and IsOpen, and is disposable.
 */
using System;
using System.Data;

namespace PrinoTia.ExpressBudget.Model.Providers
{
    public interface ITransactionManager : IDisposable
    {
        void BeginTransaction(IsolationLevel isolationLevel);

        void Commit();

        bool IsOpen { get; }

        void Rollback();

        IDbTransaction Transaction { get; }
    }
}
