/*
 * Declares counting entities of one type, either all of them or those matching an expression
 * predicate.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace synoNor.Repository.Interface
{
    public interface ICountAsync<TEntity>
    {
        Task<int> CountAsync();

        Task<int> CountAsync(Expression<Func<TEntity, bool>> predicate);
    }
}
