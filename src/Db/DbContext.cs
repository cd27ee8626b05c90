/*
 * Turns entity operations into SQL built from the entity type by reflection, and runs that SQL and
 * stored procedure calls through Dapper on the one connection given at construction. Every read,
 * delete and count that takes a predicate starts from the unfiltered GetAllAsync, so it reads the
 * whole table. Entity inserts and updates both end in ExecuteForEachAsync, which turns Dapper's
 * summed row count into a bool. Procedure methods hand their ProcedureParameters to Dapper
 * unchanged.
 */
using Dapper;
using synoNor.Db.Entities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace synoNor.Db
{
    /// <summary>
    /// Does the work of every repository with Dapper over the caller's connection. An entity is
    /// stored in the table named as its class, one column per public property, keyed by Id;
    /// predicates are compiled and evaluated in memory over the table's rows.
    /// </summary>
    public class DbContext
    {
        /// <summary>
        /// Not opened here; Dapper opens a closed connection for each call and closes it again.
        /// </summary>
        private readonly IDbConnection connection;

        public DbContext(IDbConnection connection)
        {
            this.connection = connection;
        }

        /// <summary>
        /// The int and Guid overloads both go through GetByIdAsync, whose object parameter takes
        /// either key type.
        /// </summary>
        public async Task<TEntity> GetAsync<TEntity>(int id) where TEntity : EntityBase
        {
            return await GetByIdAsync<TEntity>(id).ConfigureAwait(false);
        }

        public async Task<TEntity> GetAsync<TEntity>(Guid id) where TEntity : EntityBase
        {
            return await GetByIdAsync<TEntity>(id).ConfigureAwait(false);
        }

        public async Task<IEnumerable<TEntity>> GetAllAsync<TEntity>() where TEntity : EntityBase
        {
            return await connection.QueryAsync<TEntity>($"SELECT * FROM {Table<TEntity>()}").ConfigureAwait(false);
        }

        public async Task<IEnumerable<TEntity>> GetAllAsync<TEntity>(Expression<Func<TEntity, bool>> predicate) where TEntity : EntityBase
        {
            // Compiles the expression on each call and filters every row in memory: with 3 rows of
            // which 2 match, 3 are read and 2 returned.
            return (await GetAllAsync<TEntity>().ConfigureAwait(false)).Where(predicate.Compile()).ToList();
        }

        public async Task<bool> InsertAsync<TEntity>(TEntity entity) where TEntity : EntityBase
        {
            return await InsertAsync<TEntity>(new[] { entity }).ConfigureAwait(false);
        }

        public async Task<bool> InsertAsync<TEntity>(IEnumerable<TEntity> entities) where TEntity : EntityBase
        {
            var columns = Columns<TEntity>();
            // For Person with Id and Name this gives INSERT INTO Person (Id, Name) VALUES (@Id,
            // @Name). Both joins use the same list, so columns and parameters line up, and Id is
            // sent with whatever value the entity holds.
            var sql = $"INSERT INTO {Table<TEntity>()} ({string.Join(", ", columns)}) VALUES (@{string.Join(", @", columns)})";
            return await ExecuteForEachAsync(sql, entities).ConfigureAwait(false);
        }

        public async Task<bool> UpdateAsync<TEntity>(TEntity entity) where TEntity : EntityBase
        {
            return await UpdateAsync<TEntity>(new[] { entity }).ConfigureAwait(false);
        }

        public async Task<bool> UpdateAsync<TEntity>(IEnumerable<TEntity> entities) where TEntity : EntityBase
        {
            // Id is left out of SET and used only in WHERE, so for Person the statement is UPDATE
            // Person SET Name = @Name WHERE Id = @Id.
            var sets = Columns<TEntity>().Where(column => column != "Id").Select(column => $"{column} = @{column}");
            var sql = $"UPDATE {Table<TEntity>()} SET {string.Join(", ", sets)} WHERE Id = @Id";
            return await ExecuteForEachAsync(sql, entities).ConfigureAwait(false);
        }

        public async Task<bool> DeleteAsync<TEntity>(Expression<Func<TEntity, bool>> predicate) where TEntity : EntityBase
        {
            // Dapper runs the delete once per selected entity, binding @Id from its Id property.
            // When the predicate selects nothing, no statement runs, the count is 0 and the result
            // is false.
            var selected = await GetAllAsync<TEntity>(predicate).ConfigureAwait(false);
            return await connection.ExecuteAsync($"DELETE FROM {Table<TEntity>()} WHERE Id = @Id", selected).ConfigureAwait(false) > 0;
        }

        public async Task<bool> DeleteAllAsync<TEntity>() where TEntity : EntityBase
        {
            // False when the table was already empty, since no row was affected.
            return await connection.ExecuteAsync($"DELETE FROM {Table<TEntity>()}").ConfigureAwait(false) > 0;
        }

        public async Task<int> CountAsync<TEntity>() where TEntity : EntityBase
        {
            return await connection.ExecuteScalarAsync<int>($"SELECT COUNT(*) FROM {Table<TEntity>()}").ConfigureAwait(false);
        }

        public async Task<int> CountAsync<TEntity>(Expression<Func<TEntity, bool>> predicate) where TEntity : EntityBase
        {
            // Unlike the COUNT(*) overload, this reads and filters the whole table.
            return (await GetAllAsync<TEntity>(predicate).ConfigureAwait(false)).Count();
        }

        public async Task<TEntity> GetAsync<TEntity>(string procedureName, ProcedureParameters procedureParameters) where TEntity : class
        {
            // Maps the first row the procedure returns, or gives null when it returns none.
            return await connection.QueryFirstOrDefaultAsync<TEntity>(procedureName, procedureParameters, commandType: CommandType.StoredProcedure).ConfigureAwait(false);
        }

        public async Task<IEnumerable<TEntity>> GetAllAsync<TEntity>(string procedureName, ProcedureParameters procedureParameters) where TEntity : class
        {
            return await connection.QueryAsync<TEntity>(procedureName, procedureParameters, commandType: CommandType.StoredProcedure).ConfigureAwait(false);
        }

        public async Task<int> InsertAsync(string procedureName, ProcedureParameters procedureParameters)
        {
            return await ExecuteProcedureAsync(procedureName, procedureParameters).ConfigureAwait(false);
        }

        public async Task<int> UpdateAsync(string procedureName, ProcedureParameters procedureParameters)
        {
            return await ExecuteProcedureAsync(procedureName, procedureParameters).ConfigureAwait(false);
        }

        public async Task<int> DeleteAsync(string procedureName, ProcedureParameters procedureParameters)
        {
            return await ExecuteProcedureAsync(procedureName, procedureParameters).ConfigureAwait(false);
        }

        public async Task<int> ExecuteQueryAsync(string query)
        {
            return await connection.ExecuteAsync(query).ConfigureAwait(false);
        }

        public async Task<IEnumerable<T>> ExecuteQueryAsync<T>(string commandText, object parameters, IDbTransaction transaction, int? commandTimeout, CommandType? commandType)
        {
            return await connection.QueryAsync<T>(commandText, parameters, transaction, commandTimeout, commandType).ConfigureAwait(false);
        }

        private async Task<TEntity> GetByIdAsync<TEntity>(object id)
        {
            // QuerySingleOrDefault gives null for no row and throws if more than one row has the
            // key.
            return await connection.QuerySingleOrDefaultAsync<TEntity>($"SELECT * FROM {Table<TEntity>()} WHERE Id = @id", new { id }).ConfigureAwait(false);
        }

        private async Task<int> ExecuteProcedureAsync(string procedureName, ProcedureParameters procedureParameters)
        {
            return await connection.ExecuteAsync(procedureName, procedureParameters, commandType: CommandType.StoredProcedure).ConfigureAwait(false);
        }

        /// <summary>
        /// Runs the statement once per entity; true when each entity affected one row.
        /// </summary>
        private async Task<bool> ExecuteForEachAsync<TEntity>(string sql, IEnumerable<TEntity> entities)
        {
            var list = entities.ToList();
            // Dapper runs the statement once per list element and sums the affected rows; the list
            // is built first so the entities are enumerated once and the count is known. Two
            // entities affecting 2 rows give true; one unstored Id gives 0 of 1, false; an empty
            // list gives 0 == 0, true.
            return await connection.ExecuteAsync(sql, list).ConfigureAwait(false) == list.Count;
        }

        private static string Table<TEntity>()
        {
            // The bare class name without namespace, so Person classes in different namespaces
            // share the table Person.
            return typeof(TEntity).Name;
        }

        private static List<string> Columns<TEntity>()
        {
            // Every public property, Id included, becomes a column, so each property needs a
            // matching column in the table.
            return typeof(TEntity).GetProperties().Select(property => property.Name).ToList();
        }
    }
}
