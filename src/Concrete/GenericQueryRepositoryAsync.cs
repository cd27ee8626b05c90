/*
 * Exposes stored-procedure and raw-command database access that is not bound to one entity type.
 * Each method awaits the matching DbContext call and returns its result unchanged. The context
 * comes from RepositoryBase and is set once by the constructor, so every call on one instance
 * shares it. Each await uses ConfigureAwait(false), so the continuation does not resume on the
 * caller's synchronization context.
 */
using synoNor.Db;
using synoNor.Repository.Interface;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace synoNor.Repository.Concrete
{
    public class GenericQueryRepositoryAsync : RepositoryBase, IGenericQueryRepositoryAsync
    {
        public GenericQueryRepositoryAsync(DbContext dbContext) : base(dbContext)
        {
        }

        public async Task<TEntity> GetAsync<TEntity>(string procedureName, ProcedureParameters procedureParameters) where TEntity : class
        {
            return await DbContext.GetAsync<TEntity>(procedureName, procedureParameters).ConfigureAwait(false);
        }

        public async Task<IEnumerable<TEntity>> GetAllAsync<TEntity>(string procedureName, ProcedureParameters procedureParameters) where TEntity : class
        {
            return await DbContext.GetAllAsync<TEntity>(procedureName, procedureParameters).ConfigureAwait(false);
        }

        /// <summary>
        /// Add, update and delete forward a procedure name and its parameters and return the
        /// context's int result as is, so DbContext decides what that number counts.
        /// </summary>
        public async Task<int> AddAsync(string procedureName, ProcedureParameters procedureParameters)
        {
            return await DbContext.InsertAsync(procedureName, procedureParameters).ConfigureAwait(false);
        }

        public async Task<int> UpdateAsync(string procedureName, ProcedureParameters procedureParameters)
        {
            return await DbContext.UpdateAsync(procedureName, procedureParameters).ConfigureAwait(false);
        }

        public async Task<int> DeleteAsync(string procedureName, ProcedureParameters procedureParameters)
        {
            return await DbContext.DeleteAsync(procedureName, procedureParameters).ConfigureAwait(false);
        }

        /// <summary>
        /// This overload takes only the query text, with no parameters or transaction.
        /// </summary>
        public async Task<int> ExecuteQueryAsync(string query)
        {
            return await DbContext.ExecuteQueryAsync(query).ConfigureAwait(false);
        }

        /// <summary>
        /// The optional transaction, timeout and command type go to the context untouched, so their
        /// default values take effect in DbContext.
        /// </summary>
        public async Task<IEnumerable<T>> ExecuteQueryAsync<T>(string commandText, object parameters = null, IDbTransaction transaction = null, int? commandTimeout = default, CommandType? commandType = default)
        {
            return await DbContext.ExecuteQueryAsync<T>(commandText, parameters, transaction, commandTimeout, commandType).ConfigureAwait(false);
        }
    }
}
