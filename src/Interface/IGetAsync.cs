/*
 * Declares reading one entity by an int or Guid id, and reading all entities of the type,
 * optionally filtered by an expression predicate.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace synoNor.Repository.Interface
{
    public interface IGetAsync<TEntity>
    {
        Task<TEntity> GetAsync(int id);

        Task<TEntity> GetAsync(Guid id);

        Task<IEnumerable<TEntity>> GetAllAsync();

        Task<IEnumerable<TEntity>> GetAllAsync(Expression<Func<TEntity, bool>> predicate);
    }
}
