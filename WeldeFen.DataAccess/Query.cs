/*
 * Bundles SQL text with an optional parameter object; the SQL-only factory leaves Parameters null.
 */
namespace WeldeFen.DataAccess;

public struct Query
{
    public static Query New(object paramters, string sql) => new Query()
    {
        Sql = sql,
        Parameters = paramters
    };
    public static Query New(string sql) => new Query()
    {
        Sql = sql,
    };
    public string Sql { get; set; }
    public object Parameters { get; set; }
}
