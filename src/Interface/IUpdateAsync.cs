/*
 * Declares updating either one entity or a sequence of them, each returning a bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace synoNor.Repository.Interface
{
    public interface IUpdateAsync<TEntity>
    {
        Task<bool> UpdateAsync(TEntity entity);

        Task<bool> UpdateAsync(IEnumerable<TEntity> entities);
    }
}
