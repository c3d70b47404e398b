using Microsoft.EntityFrameworkCore;
using ServicesDAO.Data;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace CloudServices.Tests;

/// <summary>
/// The test database: its connection string comes from CLOUDSERVICES_DB, by default the local
/// MariaDB that scripts/setup-db.sh creates.
/// </summary>
public static class Db
{
    public static readonly string ConnectionString = Environment.GetEnvironmentVariable("CLOUDSERVICES_DB")
        ?? "Server=localhost;Port=3306;Database=cloudservices;Uid=cloudservices;Pwd=cloudservices;";

    public static CloudServicesDbContext Context(string connectionString = null) =>
        new(new DbContextOptionsBuilder<CloudServicesDbContext>()
            .UseMySql(connectionString ?? ConnectionString, new MariaDbServerVersion(new Version(10, 11)))
            .Options);

    public static server.ServicesDAO Dao() => new(new servicesDAO.DataAccess(ConnectionString));

    public static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N")[..10];
}
