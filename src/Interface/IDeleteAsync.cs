/*
 * Declares deleting entities that match an expression predicate, or every entity of the type, each
 * returning a bool.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace synoNor.Repository.Interface
{
    public interface IDeleteAsync<TEntity>
    {
        Task<bool> DeleteAsync(Expression<Func<TEntity, bool>> predicate);

        Task<bool> DeleteAllAsync();
    }
}
