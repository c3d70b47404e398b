using System.Data;
using Microsoft.Extensions.Configuration;
using MySql.Data.MySqlClient;
using ServicesDAO.models;
using Xunit;

namespace CloudServices.Tests;

public class DataAccessTests
{
    private readonly servicesDAO.DataAccess data = new(Db.ConnectionString);

    private DataTable Select(string sql) => data.GetDataTableFromSQLCommand(sql);

    private static MySqlParameter[] StatusFilter(int idType) =>
        new[] { new MySqlParameter("@status_catalog_id", DBNull.Value), new MySqlParameter("@id_type", idType) };

    private static int NewStatusType() =>
        Db.Add(new StatusCatalog { Status = "a", StatusDsc = "a", IdType = Random.Shared.Next(100000, int.MaxValue) },
            new StatusCatalog { Status = "b", StatusDsc = "b" }).IdType;

    [Fact]
    public void ExecuteMySqlCommand_RunsAParameterisedStatementAndLetsItsErrorsThrough()
    {
        var tag = Db.Unique("cmd");
        data.ExecuteMySqlCommand("INSERT INTO parameters (parameter, value) VALUES (@name, @value)",
            new[] { new MySqlParameter("@name", tag), new MySqlParameter("@value", "it's") });
        Assert.Equal("it's", Select($"SELECT value FROM parameters WHERE parameter = '{tag}'").Rows[0][0]);

        Assert.Throws<MySqlException>(() => data.ExecuteMySqlCommand("INSERT INTO no_such_table VALUES (1)", null));
    }

    [Fact]
    public void ExecuteStoreProcedure_RunsTheProcedureAndLetsItsErrorsThrough()
    {
        var ips = Db.Unique("10.9.");
        data.ExecuteStoreProcedure("spinInsertIntoFirewall", new[] { new MySqlParameter("@ips", ips),
            new MySqlParameter("@is_segment", true), new MySqlParameter("@firewall_id", DBNull.Value) }, 30);
        Assert.Single(Select($"SELECT * FROM firewall WHERE IPs = '{ips}'").Rows);
        Assert.Throws<MySqlException>(() => data.ExecuteStoreProcedure("no_such_procedure", null, 30));
    }

    [Fact]
    public void GetParametersFromSP_NamesTheProcedureParameters()
    {
        Assert.Equal(new[] { "@status_catalog_id", "@id_type" }, data.GetParametersFromSP("spskGetStatusCatalog"));
        Assert.Empty(data.GetParametersFromSP("tmp_contracted_services_id"));
    }

    [Fact]
    public void StoreProcedureReads_FirstTableOrDataSetEmptyOnNoRowsAndErrorsThrough()
    {
        var idType = NewStatusType();
        var set = data.GetDataSetFromStoreProcedure("spskGetStatusCatalog", StatusFilter(idType));
        Assert.Equal(1, Assert.Single(set.Tables.Cast<DataTable>()).Rows.Count);
        Assert.Empty(data.GetDataSetFromStoreProcedure("spskGetStatusCatalog", StatusFilter(idType + 1)).Tables);
        Assert.Throws<MySqlException>(() => data.GetDataSetFromStoreProcedure("no_such_procedure", null));

        var table = data.GetDataTableFromStoreProcedure("spskGetStatusCatalog", StatusFilter(idType));
        Assert.Equal("a", Assert.Single(table.Rows.Cast<DataRow>())["status"]);
        Assert.Empty(data.GetDataTableFromStoreProcedure("spskGetStatusCatalog", StatusFilter(idType + 1)).Columns);
        Assert.Throws<MySqlException>(() => data.GetDataTableFromStoreProcedure("no_such_procedure", null));
    }

    [Fact]
    public void ProcedureReads_LeaveOutputValuesInTheCallersParameters()
    {
        data.ExecuteMySqlCommand("DROP PROCEDURE IF EXISTS test_status_count", null);
        data.ExecuteMySqlCommand(@"CREATE PROCEDURE test_status_count(IN p_id_type int, OUT p_total int)
            BEGIN SELECT * FROM status_catalog WHERE id_type = p_id_type; SELECT COUNT(*) INTO p_total FROM status_catalog WHERE id_type = p_id_type; END", null);
        var idType = NewStatusType();

        var total = new MySqlParameter("@p_total", MySqlDbType.Int32) { Direction = ParameterDirection.Output };
        var table = data.ExecuteMySqlCommandDataTable("test_status_count", new[] { new MySqlParameter("@p_id_type", idType), total });
        Assert.Single(table.Rows);
        Assert.Equal(1, Convert.ToInt32(total.Value));
        // The other two procedure reads hand the caller's parameters on too, direction and all.
        foreach (var read in new Func<string, MySqlParameter[], object>[] { data.GetDataTableFromStoreProcedure, data.GetDataSetFromStoreProcedure })
        {
            var output = new MySqlParameter("@p_total", MySqlDbType.Int32) { Direction = ParameterDirection.Output };
            read("test_status_count", new[] { new MySqlParameter("@p_id_type", idType), output });
            Assert.Equal(1, Convert.ToInt32(output.Value));
        }
        Assert.Throws<MySqlException>(() => data.ExecuteMySqlCommandDataTable("no_such_procedure", null));
    }

    [Fact]
    public void GetDataTableFromSQLCommand_FirstResultSetEmptyTableOrThrows()
    {
        Assert.Equal(2, Select("SELECT 1 UNION SELECT 2").Rows.Count);
        Assert.Empty(Select("SELECT * FROM firewall WHERE FirewallID < 0").Columns);
        Assert.Throws<MySqlException>(() => Select("SELECT * FROM no_such_table"));
    }

    [Fact]
    public void ConfigurationConstructor_ReadsConnectionStringsMain()
    {
        var configured = new ConfigurationBuilder().AddInMemoryCollection(
            new Dictionary<string, string> { ["ConnectionStrings:Main"] = Db.ConnectionString }).Build();
        Assert.Equal(1, Convert.ToInt32(new servicesDAO.DataAccess(configured).GetDataTableFromSQLCommand("SELECT 1").Rows[0][0]));
        Assert.Throws<InvalidOperationException>(() => new servicesDAO.DataAccess(new ConfigurationBuilder().Build()));
    }

    [Fact]
    public void DataTableJson_RoundTrip()
    {
        var dao = new server.ServicesDAO(data);
        var table = Select("SELECT 1 AS id, 'a' AS name UNION SELECT 2, NULL");
        var back = dao.JsonToDataTable(dao.DataTableToJson(table));
        Assert.Equal(new[] { "id", "name" }, back.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
        Assert.Equal(new object[] { 1L, "a", 2L, DBNull.Value }, back.Rows.Cast<DataRow>().SelectMany(r => r.ItemArray));
    }
}
