/*
 * Stores the DbContext given at construction for derived repositories to call through.
 */
using synoNor.Db;

namespace synoNor.Repository.Concrete
{
    public abstract class RepositoryBase
    {
        protected DbContext DbContext { get; set; }

        public RepositoryBase(DbContext dbContext)
        {
            DbContext = dbContext;
        }
    }
}
