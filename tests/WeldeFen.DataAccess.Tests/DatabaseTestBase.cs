using System;
using System.IO;
using WeldeFen.DataAccess.Sync;

namespace WeldeFen.DataAccess.Tests
{
    /// <summary>
    /// A fresh SQLite project database in a temporary folder, made by the program's own migration.
    /// </summary>
    public abstract class DatabaseTestBase : IDisposable
    {
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "weldefen-db-" + Guid.NewGuid().ToString("N"));
        protected readonly string LocalCs;

        protected DatabaseTestBase()
        {
            Directory.CreateDirectory(Folder);
            LocalCs = "Data Source=" + Path.Combine(Folder, "weldefen.db");
            new SyncMigrationService(LocalCs, null).Run();
        }

        public void Dispose()
        {
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
