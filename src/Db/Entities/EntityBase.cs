namespace synoNor.Db.Entities
{
    /// <summary>
    /// Base of stored entities: each is kept in the table named as its class, one column per
    /// public property, with the key column Id (an int or a Guid).
    /// </summary>
    public abstract class EntityBase
    {
    }
}
