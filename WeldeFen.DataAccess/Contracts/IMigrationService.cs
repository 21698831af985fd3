namespace WeldeFen.DataAccess.Contracts;

/// <summary>
/// Makes or upgrades a database's schema.
/// </summary>
public interface IMigrationService
{
    void Run();
}
