/*
 * Declares adding either one entity or a sequence of them, each reporting a bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace synoNor.Repository.Interface
{
    public interface IAddAsync<TEntity>
    {

        Task<bool> AddAsync(TEntity entity);

        Task<bool> AddAsync(IEnumerable<TEntity> entities);

    }
}
