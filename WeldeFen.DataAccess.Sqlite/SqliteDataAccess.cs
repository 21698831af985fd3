/*
 * Declares an empty class with only a parameterless constructor.
 */
namespace WeldeFen.DataAccess.Sqlite
{
    public class SqliteDataAccess
    {
        public SqliteDataAccess() { }
    }
}
