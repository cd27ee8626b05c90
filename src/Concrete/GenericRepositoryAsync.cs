/*
 * Gives typed get, add, update, delete and count operations for one entity type, limited to
 * EntityBase subclasses. Every method awaits the generic DbContext call of the same kind with
 * TEntity and returns its result unchanged, using ConfigureAwait(false). The class implements the
 * combined repository interface and also each narrow one, so a caller can depend on only the slice
 * it needs.
 */
using synoNor.Db;
using synoNor.Db.Entities;
using synoNor.Repository.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace synoNor.Repository.Concrete
{
    public class GenericRepositoryAsync<TEntity> : RepositoryBase, IGenericRepositoryAsync<TEntity>, IGetAsync<TEntity>, IAddAsync<TEntity>, IUpdateAsync<TEntity>, IDeleteAsync<TEntity>, ICountAsync<TEntity> where TEntity : EntityBase
    {
        public GenericRepositoryAsync(DbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// The int and Guid overloads differ only in the id type, and overload resolution on the
        /// argument's type picks the matching context lookup.
        /// </summary>
        public async Task<TEntity> GetAsync(int id)
        {
            return await DbContext.GetAsync<TEntity>(id).ConfigureAwait(false);
        }

        public async Task<TEntity> GetAsync(Guid id)
        {
            return await DbContext.GetAsync<TEntity>(id).ConfigureAwait(false);
        }

        public async Task<IEnumerable<TEntity>> GetAllAsync()
        {
            return await DbContext.GetAllAsync<TEntity>().ConfigureAwait(false);
        }

        /// <summary>
        /// The predicate stays an expression tree rather than a compiled delegate when it is handed
        /// to the context.
        /// </summary>
        public async Task<IEnumerable<TEntity>> GetAllAsync(Expression<Func<TEntity, bool>> predicate)
        {
            return await DbContext.GetAllAsync<TEntity>(predicate).ConfigureAwait(false);
        }

        /// <summary>
        /// Add, update and delete report a bool from the context, where the procedure-based
        /// repository returns an int.
        /// </summary>
        public async Task<bool> AddAsync(TEntity entity)
        {
            return await DbContext.InsertAsync<TEntity>(entity).ConfigureAwait(false);
        }

        /// <summary>
        /// The sequence is passed whole in a single context call, not one call per entity.
        /// </summary>
        public async Task<bool> AddAsync(IEnumerable<TEntity> entities)
        {
            return await DbContext.InsertAsync<TEntity>(entities).ConfigureAwait(false);
        }

        public async Task<bool> UpdateAsync(TEntity entity)
        {
            return await DbContext.UpdateAsync<TEntity>(entity).ConfigureAwait(false);
        }

        public async Task<bool> UpdateAsync(IEnumerable<TEntity> entities)
        {
            return await DbContext.UpdateAsync<TEntity>(entities).ConfigureAwait(false);
        }

        public async Task<bool> DeleteAsync(Expression<Func<TEntity, bool>> predicate)
        {
            return await DbContext.DeleteAsync<TEntity>(predicate).ConfigureAwait(false);
        }

        /// <summary>
        /// There is no filter here, so the context call covers the whole TEntity set.
        /// </summary>
        public async Task<bool> DeleteAllAsync()
        {
            return await DbContext.DeleteAllAsync<TEntity>().ConfigureAwait(false);
        }

        public async Task<int> CountAsync()
        {
            return await DbContext.CountAsync<TEntity>().ConfigureAwait(false);
        }

        /// <summary>
        /// Uses the same expression-tree predicate form as the filtered get and delete.
        /// </summary>
        public async Task<int> CountAsync(Expression<Func<TEntity, bool>> predicate)
        {
            return await DbContext.CountAsync<TEntity>(predicate).ConfigureAwait(false);
        }
    }
}
