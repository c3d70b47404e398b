using System.Data;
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

    /// <summary>Saves the given rows through the context and gives back the first, its key filled in.</summary>
    public static T Add<T>(T row, params object[] more) where T : class
    {
        using var context = Context();
        context.Add(row);
        context.AddRange(more);
        context.SaveChanges();
        return row;
    }

    /// <summary>The int values of one column of a result, none for a null result.</summary>
    public static int[] Ids(DataTable table, string column) =>
        table?.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[column])).ToArray() ?? Array.Empty<int>();

    public static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N")[..10];
}
