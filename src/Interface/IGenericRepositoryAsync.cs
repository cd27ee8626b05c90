namespace synoNor.Repository.Interface
{
    /// <summary>
    /// The one interface a caller holds an entity repository by; it joins the read, add, update,
    /// delete and count interfaces.
    /// </summary>
    public interface IGenericRepositoryAsync<TEntity> : IGetAsync<TEntity>, IAddAsync<TEntity>, IUpdateAsync<TEntity>, IDeleteAsync<TEntity>, ICountAsync<TEntity>
    {
    }
}
