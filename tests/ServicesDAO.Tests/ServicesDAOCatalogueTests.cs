/*
 * Exercises the ServicesDAO queries against a real database: each test seeds rows through the Db
 * helper, using unique names or random ids, then calls the DAO and checks which rows come back.
 * Results arrive either as DataTables, which are null when nothing matches, or as JSON strings
 * that JsonToDataTable turns back into tables, with "" standing for no rows. Calls that list a
 * whole table are checked with Contains or lower bounds, because other rows may share the
 * database.
 */
using System.Data;
using ServicesDAO.models;
using Xunit;

namespace CloudServices.Tests;

public class ServicesDAOCatalogueTests
{
    /// <summary>
    /// xUnit builds a new class instance for each test, so each test gets its own DAO from
    /// Db.Dao().
    /// </summary>
    private readonly server.ServicesDAO dao = Db.Dao();

    /// <summary>
    /// The unique name keeps rows from separate runs apart; EventsIDs and Description are set to ""
    /// rather than left null.
    /// </summary>
    private static Services Service(int productTypeId, bool visible = true) =>
        new() { Name = Db.Unique("svc"), ProductTypeID = productTypeId, EventsIDs = "", Description = "", Active = true, LastUpdate = DateTime.Now, Visible = visible };

    [Fact]
    public void Catalogue_ProductTypesServicesPlansAndImagesByRole()
    {
        // Two available types and one unavailable type let the checks below tell availability
        // filtering apart from role filtering.
        ProductType Type(bool available) => Db.Add(new ProductType { ProductName = Db.Unique("pt"), IsAvailable = available, Steps = "" });
        var (shared, other, unavailable) = (Type(true), Type(true), Type(false));
        var service = Db.Add(Service(shared.Id));
        var hidden = Db.Add(Service(shared.Id, visible: false));
        var otherService = Db.Add(Service(other.Id));
        // The assertions treat the value Db.Add returns as the first entity passed, here the
        // active plan p1; the inactive p2 must be filtered out.
        var plan = Db.Add(new Plan { Name = "p1", ServiceId = service.ServicesID, Active = true }, new Plan { Name = "p2", ServiceId = service.ServicesID, Active = false });
        var image = Db.Add(new ContainerImages { Name = "i1", ServicesId = service.ServicesID, Active = true }, new ContainerImages { Name = "i2", ServicesId = service.ServicesID, Active = false });
        var role = Db.Add(new Role { Idorganization = 7, RoleName = "r", Active = true });
        var userId = Random.Shared.Next(100000, int.MaxValue);
        // The role grants access only to the visible service under the shared type, in
        // organization 7, so that type is all the user may see.
        Db.Add(new RoleServiceAccess { Idrole = role.Idrole, Idservice = service.ServicesID, CanAccess = true },
            new UserRole { Iduser = userId, Idrole = role.Idrole, Idorganization = 7 });

        var all = Db.Ids(dao.getProductType(), "id");
        Assert.Contains(shared.Id, all);
        Assert.Contains(other.Id, all);
        Assert.DoesNotContain(unavailable.Id, all);
        // With a user id, only types that hold a service reachable through the user's roles come
        // back: shared, not other.
        Assert.Equal(new[] { shared.Id }, Db.Ids(dao.getProductType(userId), "id"));
        Assert.Equal(new[] { shared.Id }, Db.Ids(dao.getProductType(userId, 7), "id"));
        // The user has no role in organization 8, so no row matches and the result is null.
        Assert.Null(dao.getProductType(userId, 8));

        // Looking up by id returns the unavailable type too, so this method does not filter on
        // availability.
        Assert.Equal(new[] { unavailable.Id }, Db.Ids(dao.getProductTypeAsDataTable(unavailable.Id), "id"));
        Assert.Contains(unavailable.Id, Db.Ids(dao.getProductTypeAsDataTable(), "id"));
        Assert.Null(dao.getProductTypeAsDataTable(int.MaxValue));

        Assert.Equal(new[] { service.ServicesID }, Db.Ids(dao.JsonToDataTable(dao.getServicesCatalog(shared.Id)), "ServicesID"));
        Assert.Equal(new[] { service.ServicesID }, Db.Ids(dao.JsonToDataTable(dao.getServicesCatalog(shared.Id, userId, 7)), "ServicesID"));
        // The other type's service has no access row for the role, so the filtered catalogue is
        // empty.
        Assert.Equal("", dao.getServicesCatalog(other.Id, userId, 7));
        Assert.Contains(otherService.ServicesID, Db.Ids(dao.JsonToDataTable(dao.getServicesCatalog()), "ServicesID"));
        Assert.DoesNotContain(hidden.ServicesID, Db.Ids(dao.JsonToDataTable(dao.getServicesCatalog()), "ServicesID"));

        Assert.Equal(new[] { plan.PlanID }, Db.Ids(dao.getPlansService(service.ServicesID), "PlanID"));
        Assert.Contains(plan.PlanID, Db.Ids(dao.getPlansService(), "PlanID"));
        // The hidden service has no plans of its own, so null here means no rows.
        Assert.Null(dao.getPlansService(hidden.ServicesID));
        Assert.Equal(new[] { image.Id }, Db.Ids(dao.getVersionImages(service.ServicesID), "id"));
        Assert.Null(dao.getVersionImages(hidden.ServicesID));
    }

    [Fact]
    public void DynamicClause_RowsWhereTheColumnEqualsTheValue()
    {
        var tag = Db.Unique("clause");
        Db.Add(new Parameter { ParameterName = tag, Value = "a" }, new Parameter { ParameterName = tag, Value = "b" });

        var rows = dao.JsonToDataTable(dao.getDataTablefromClause("parameters", "parameter", tag));
        Assert.Equal(new[] { "a", "b" }, rows.Rows.Cast<DataRow>().Select(r => (string)r["value"]).OrderBy(v => v));
        // The quote and OR text must be compared as part of a single value and match nothing,
        // rather than widening the WHERE clause.
        Assert.Equal("", dao.getDataTablefromClause("parameters", "parameter", tag + "' OR '1'='1"));
    }

    [Fact]
    public void Contracting_SavesAndListsContractedServices()
    {
        var service = Db.Add(Service(Random.Shared.Next(100000, int.MaxValue)));
        var plan = Db.Add(new Plan { Name = Db.Unique("plan"), ServiceId = service.ServicesID, Active = true });
        var userId = Random.Shared.Next(100000, int.MaxValue);

        // The test expects the next id shown to be the one the insert uses, so no other insert may
        // run between these two calls.
        var next = Convert.ToInt32(dao.JsonToDataTable(dao.getTemporalContractedServiceID()).Rows[0][0]);
        // With zeros in the last two arguments, the saved row has no firewall, read back as
        // DBNull.
        var saved = dao.JsonToDataTable(dao.setContractedServices(userId, 0, plan.PlanID, 0, 0)).Rows[0];
        var id = Convert.ToInt32(saved["ContractedServicesID"]);
        Assert.Equal(next, id);
        Assert.Equal(DBNull.Value, saved["firewall_id"]);
        // The fifth argument 5 is the value that the vdc_vcd_id filter below matches.
        dao.setContractedServices(userId, 0, plan.PlanID, 0, 5);

        var mine = dao.getServicesAllContracted(userId);
        Assert.Equal(2, mine.Rows.Count);
        // Both contracts use the same plan, so the first row's joined plan and service names stand
        // for either.
        Assert.Equal((plan.Name, service.Name), ((string)mine.Rows[0]["plan_name"], (string)mine.Rows[0]["service_name"]));
        Assert.Equal(new[] { id }, Db.Ids(dao.getServicesAllContracted(userId, plan.PlanID, id), "ContractedServicesID"));
        Assert.Single(dao.getServicesAllContracted(userId, vdc_vcd_id: 5).Rows);
        Assert.Null(dao.getServicesAllContracted(userId, vdc_vcd_id: 6));

        // Only the database name in the connection string changes, so the server is reachable but
        // the database is not.
        var unreachable = new server.ServicesDAO(new servicesDAO.DataAccess(Db.ConnectionString.Replace("Database=cloudservices", "Database=missing")));
        // A failed call answers with the database's error, not as an empty result.
        Assert.Contains("'missing'", unreachable.setContractedServices(userId, 0, plan.PlanID));
    }

    [Fact]
    public void Firewall_InsertsUpdatesAndGivesItsIps()
    {
        var inserted = dao.JsonToDataTable(dao.setFirewall("10.0.0.1", true)).Rows[0];
        var id = Convert.ToInt32(inserted["FirewallID"]);
        Assert.Equal("10.0.0.1", inserted["IPs"]);

        // Passing an existing id updates that firewall in place and returns the new values.
        var updated = dao.JsonToDataTable(dao.setFirewall("10.0.0.0/24", false, id)).Rows[0];
        Assert.Equal((id, "10.0.0.0/24", false), (Convert.ToInt32(updated["FirewallID"]), (string)updated["IPs"], Convert.ToBoolean(updated["is_segment"])));
        Assert.Equal("10.0.0.0/24", dao.getIpServiceById(id));
        Assert.Equal("", dao.getIpServiceById(int.MaxValue));
        // Updating an id with no row gives "", the same answer as a lookup that finds nothing.
        Assert.Equal("", dao.setFirewall("10.0.0.9", false, int.MaxValue));
    }

    [Fact]
    public void RequestQueue_InsertsUpdatesFiltersAndListsWhatToDeploy()
    {
        var plan = Db.Add(new Plan { Name = Db.Unique("plan"), ServiceId = Random.Shared.Next(100000, int.MaxValue), Active = true });
        var userId = Random.Shared.Next(100000, int.MaxValue);
        var contracted = Convert.ToInt32(dao.JsonToDataTable(dao.setContractedServices(userId, 0, plan.PlanID)).Rows[0][0]);
        var status = Db.Unique("st");

        // Each request gets a unique identificator and the test's own status text, which lets
        // getServicesToDeploy pick out exactly these rows.
        long Insert(string requested, string supplied) => Convert.ToInt64(dao.JsonToDataTable(dao.setRequestQueue(contracted,
            resource_specs: "{}", request_datetime: requested, supply_datetime: supplied, service_status_id: 2, identificator: Db.Unique("id"), status: status)).Rows[0]["RequestQueueID"]);
        var first = Insert("2026-01-01 10:00:00", "2026-01-02 10:00:00");
        var second = Insert("2026-02-01 10:00:00", "2026-02-02 10:00:00");

        // Passing 0 as the contracted id with an existing request id updates that request;
        // resource_specs and status, not passed here, keep their values.
        var updated = dao.JsonToDataTable(dao.setRequestQueue(0, (int)second, name_app: "app", port: 8080)).Rows[0];
        Assert.Equal(("app", 8080, "{}", status), ((string)updated["name_app"], Convert.ToInt32(updated["port"]), (string)updated["resource_specs"], (string)updated["status"]));

        // A null table maps to an empty array, so the checks can compare arrays even when nothing
        // matches.
        long[] Requests(DataTable t) => t?.Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r["RequestQueueID"])).ToArray() ?? Array.Empty<long>();
        Assert.Equal(new[] { first, second }, Requests(dao.getRequestQueue(userId, 0, 0, 0, "", "", "", "")));
        Assert.Equal(new[] { first, second }, Requests(dao.getRequestQueue(0, plan.ServiceId.Value, contracted, 2, "", "", "", "")));
        // A window from 2026-01-02 to 2026-01-02 on the supply date keeps only the first request,
        // whose supply date is exactly that instant.
        Assert.Equal(new[] { first }, Requests(dao.getRequestQueue(userId, 0, 0, 0, "2026-01-02 10:00:00", "2026-01-02 10:00:00", "", "")));
        // The later pair of arguments bounds the request date, and 2026-02-01 onward excludes the
        // January request.
        Assert.Equal(new[] { second }, Requests(dao.getRequestQueue(userId, 0, 0, 0, "", "", "2026-02-01 10:00:00", "2026-12-31")));
        Assert.Equal(new[] { second }, Requests(dao.getRequestQueue(0, 0, 0, 0, "", "", "", "", (int)second)));
        // Both requests have status id 2, so filtering on 3 returns null.
        Assert.Null(dao.getRequestQueue(userId, 0, 0, 3, "", "", "", ""));

        var toDeploy = dao.getServicesToDeploy(status);
        Assert.Equal(new[] { first, second }, Requests(toDeploy));
        Assert.Equal(plan.Name, toDeploy.Rows[0]["plan_name"]);
        Assert.Contains(second, Requests(dao.getServicesToDeploy()));
        Assert.Null(dao.getServicesToDeploy(Db.Unique("none")));
    }

    [Fact]
    public void StatusCatalog_ByIdAndByType()
    {
        var type = Db.Add(new StatusType { Name = Db.Unique("type") });
        var status = Db.Add(new StatusCatalog { Status = "ok", StatusDsc = "ready", IdType = type.IdType, Active = true },
            new StatusCatalog { Status = "ko", StatusDsc = "failed", IdType = type.IdType });

        // Filtering by type alone returns both statuses, including the one whose Active was never
        // set.
        Assert.Equal(2, dao.getStatusCatalog(0, type.IdType).Rows.Count);
        var one = dao.getStatusCatalog(status.StatusCatalogID).Rows.Cast<DataRow>().Single();
        Assert.Equal(("ok", type.Name), ((string)one["status"], (string)one["type_name"]));
        Assert.True(dao.getStatusCatalog().Rows.Count >= 2);
        // Id and type filters combine, and the id's real type is not type.IdType + 1, so nothing
        // matches.
        Assert.Null(dao.getStatusCatalog(status.StatusCatalogID, type.IdType + 1));
    }
}
