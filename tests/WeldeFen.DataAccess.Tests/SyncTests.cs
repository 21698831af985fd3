/*
 * Checks that SyncUserService, given a central SQL Server that nothing answers plus the local
 * SQLite database, still registers, finds and signs in a user.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using WeldeFen.Base.Identity;
using WeldeFen.DataAccess.Sync;
using Xunit;

namespace WeldeFen.DataAccess.Tests
{
    public class SyncTests : DatabaseTestBase
    {
        /// <summary>
        /// A SQL Server connection string to a port on this machine that was just freed, so nothing listens there.
        /// </summary>
        private static string ClosedRemote()
        {
            // Port 0 lets the operating system pick a free port. Stopping the listener right after
            // reading the port frees it again.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // Connect Timeout=1 keeps each failed attempt to about a second, and Pooling=false
            // keeps every attempt on a new connection.
            return $"Server=127.0.0.1,{port};Database=WeldeFen;User Id=sa;Password=x;Connect Timeout=1;Pooling=false";
        }

        [Fact]
        public async Task CentralUnreachable_WritesAndReadsFallBackToLocal()
        {
            string remote = ClosedRemote();
            // The using declaration disposes the service at the end of the test.
            using var users = new SyncUserService(remote, LocalCs);
            var user = new User { FirstName = "Ada", Email = "ada@b.c", Password = "pw" };

            Assert.True(await users.RegisterUserAsync(user));
            Assert.Equal("ada@b.c", (await users.GetUserByIdAsync(user.Id)).Email);
            Assert.Equal(user.Id, (await users.AuthenticateUserAsync("ada@b.c", "pw")).Id);
        }
    }
}
