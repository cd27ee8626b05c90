/*
 * Declares database access by procedure name and parameters, plus raw query execution. The result
 * type is chosen on each call rather than once for the repository, and the two read methods
 * restrict it to reference types.
 */
using synoNor.Db;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace synoNor.Repository.Interface
{
    public interface IGenericQueryRepositoryAsync
    {
        Task<TEntity> GetAsync<TEntity>(string procedureName, ProcedureParameters procedureParameters) where TEntity : class;

        Task<IEnumerable<TEntity>> GetAllAsync<TEntity>(string procedureName, ProcedureParameters procedureParameters) where TEntity : class;

        Task<int> AddAsync(string procedureName, ProcedureParameters procedureParameters);

        Task<int> UpdateAsync(string procedureName, ProcedureParameters procedureParameters);

        Task<int> DeleteAsync(string procedureName, ProcedureParameters procedureParameters);

        Task<int> ExecuteQueryAsync(string query);

        /// <summary>
        /// Every argument after the command text is optional, so a caller may pass only the text
        /// and still get an IEnumerable of T.
        /// </summary>
        Task<IEnumerable<T>> ExecuteQueryAsync<T>(string commandText, object parameters = null, IDbTransaction transaction = null, int? commandTimeout = default, CommandType? commandType = default);
    }
}
