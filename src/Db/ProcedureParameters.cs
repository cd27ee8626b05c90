using Dapper;

namespace synoNor.Db
{
    /// <summary>
    /// The named parameters of a stored procedure call, added with Add(name, value).
    /// </summary>
    public class ProcedureParameters : DynamicParameters
    {
    }
}
