using System.Data;
using ServicesDAO.models;
using Xunit;

namespace CloudServices.Tests;

public class ServicesDAOAccountTests
{
    private readonly server.ServicesDAO dao = Db.Dao();

    private int Id(string json, string column = null) { var row = dao.JsonToDataTable(json).Rows[0]; return Convert.ToInt32(column == null ? row[0] : row[column]); }

    private int NewOrg() => Id(dao.setOrgVcd(Db.Unique("org"), "vcd.example.com", "38.0"));

    [Fact]
    public void Users_CreatedInAnExistingOrganizationAndFound()
    {
        var org = NewOrg();
        var name = Db.Unique("user");
        var created = dao.JsonToDataTable(dao.setUserVcd(name, name + "@example.com", org)).Rows[0];
        var id = Convert.ToInt32(created["UserVcdID"]);
        Assert.Equal((name, org), ((string)created["username"], Convert.ToInt32(created["org_id"])));
        Assert.Equal("Couldn't find organization information", dao.setUserVcd(Db.Unique("user"), "x@example.com", int.MaxValue));

        Assert.Equal(new[] { id }, Db.Ids(dao.getUserfromUserName(name, org_id: org), "UserVcdID"));
        Assert.Equal(new[] { id }, Db.Ids(dao.getUserfromUserName(user_id: id, org_id: org), "UserVcdID"));
        Assert.Null(dao.getUserfromUserName(name, org_id: org + 1));
        Assert.Null(dao.getUserfromUserName(name, user_id: id + 1, org_id: org));
    }

    [Fact]
    public void Organizations_CreatedFoundAndListedByContractedService()
    {
        var name = Db.Unique("org");
        var created = dao.JsonToDataTable(dao.setOrgVcd(name, "host.example.com", "38.0")).Rows[0];
        var org = Convert.ToInt32(created["OrgVcdID"]);
        Assert.Equal("host.example.com", created["host"]);
        Assert.Null(dao.setOrgVcd(null, "host", "1"));

        Assert.Equal(new[] { org }, Db.Ids(dao.getOrgfromName(name), "OrgVcdID"));
        Assert.Equal(new[] { org }, Db.Ids(dao.getOrgfromName(OrgId: org), "OrgVcdID"));
        Assert.Null(dao.getOrgfromName(name, org + 1));

        var user = Id(dao.setUserVcd(Db.Unique("user"), "u@example.com", org));
        var serviceId = Random.Shared.Next(100000, int.MaxValue);
        var plan = Db.Add(new Plan { Name = "p", ServiceId = serviceId, Active = true });
        var vdc = Id(dao.insertfieldsvdc("vdc", Db.Unique("urn"), 0, org));
        dao.setContractedServices(user, 0, plan.PlanID, 0, vdc);

        var byService = dao.getOrgVDCByService(serviceId).Rows.Cast<DataRow>().Single();
        Assert.Equal((org, vdc), (Convert.ToInt32(byService["OrgVcdID"]), Convert.ToInt32(byService["VdcVcdID"])));
        Assert.Null(dao.getOrgVDCByService(serviceId - 1));
    }

    [Fact]
    public void Licences_SavedUpdatedAndFoundThroughTheirContractedService()
    {
        var org = NewOrg();
        var user = Id(dao.setUserVcd(Db.Unique("user"), "u@example.com", org));
        var plan = Db.Add(new Plan { Name = "p", ServiceId = Random.Shared.Next(100000, int.MaxValue), Active = true });
        var contracted = Id(dao.setContractedServices(user, 0, plan.PlanID));

        var licence = Id(dao.saveLicenses("{\"seats\":1}", contracted, "lic"), "idlicenses");
        var updated = dao.JsonToDataTable(dao.updateLicenses(licence, "lic2", "{\"seats\":2}", contracted)).Rows[0];
        Assert.Equal(("lic2", "{\"seats\":2}"), ((string)updated["name"], (string)updated["specs"]));
        Assert.Null(dao.updateLicenses(int.MaxValue, "x", "y", contracted));

        Assert.Equal(new[] { licence }, Db.Ids(dao.getLicenses(licence), "idlicenses"));
        Assert.Equal(new[] { licence }, Db.Ids(dao.getLicenses(org_id: org), "idlicenses"));
        Assert.Equal(new[] { licence }, Db.Ids(dao.getLicenses(idService: plan.ServiceId.Value, contracted_services_id: contracted), "idlicenses"));
        Assert.Null(dao.getLicenses(licence, org_id: org + 1));
    }

    [Fact]
    public void Vdcs_InsertedUpdatedAndFound()
    {
        var org = NewOrg();
        var urn = Db.Unique("urn");
        var vdc = dao.JsonToDataTable(dao.insertfieldsvdc("vdc1", urn, 3, org)).Rows[0];
        var id = Convert.ToInt32(vdc["VdcVcdID"]);

        Assert.Equal(new[] { id }, Db.Ids(dao.getfieldsvdc(id, 0, ""), "VdcVcdID"));
        Assert.Equal(new[] { id }, Db.Ids(dao.getfieldsvdc(0, org, null), "VdcVcdID"));
        Assert.Equal(new[] { id }, Db.Ids(dao.getfieldsvdc(0, 0, urn), "VdcVcdID"));
        Assert.Null(dao.getfieldsvdc(id, org + 1, ""));

        var updated = dao.JsonToDataTable(dao.setfieldsvdc(id, "vdc2", urn, 0, 0, false)).Rows[0];
        Assert.Equal(("vdc2", 3, org, false), ((string)updated["vdc_name"], Convert.ToInt32(updated["subscription_id"]), Convert.ToInt32(updated["org_id"]), Convert.ToBoolean(updated["bactive"])));
        Assert.Null(dao.setfieldsvdc(int.MaxValue, "x", "y", 0, 0));
    }

    [Fact]
    public void Consumption_OpenedAndClosedForThePodOfARequest()
    {
        var identificator = Db.Unique("release");
        var request = Id(dao.setRequestQueue(0, identificator: identificator), "RequestQueueID");

        var opened = dao.JsonToDataTable(dao.setInsertConsumptionHistoryIdentificator("2026-03-01 08:00:00", "", identificator, "pod-a")).Rows[0];
        var history = Convert.ToInt32(opened["ConsumptionHistoryID"]);
        Assert.Equal((request, DBNull.Value), (Convert.ToInt32(opened["requests_queue_id"]), opened["end_date"]));
        dao.setInsertConsumptionHistoryIdentificator("2026-03-01 09:00:00", "", identificator, "pod-b");

        var closed = dao.JsonToDataTable(dao.setInsertConsumptionHistoryIdentificator("", "2026-03-02 08:00:00", identificator, "pod-a")).Rows[0];
        Assert.Equal((history, new DateTime(2026, 3, 2, 8, 0, 0)), (Convert.ToInt32(closed["ConsumptionHistoryID"]), (DateTime)closed["end_date"]));
        Assert.Null(dao.setInsertConsumptionHistoryIdentificator("", "2026-03-02 08:00:00", identificator, "pod-c"));
        Assert.Null(dao.setInsertConsumptionHistoryIdentificator("2026-03-01", "", Db.Unique("none"), "pod-a"));

        Assert.Equal(2, dao.getConsumptionHistory(0, request).Rows.Count);
        Assert.Equal(new[] { history }, Db.Ids(dao.getConsumptionHistory(history), "ConsumptionHistoryID"));
        Assert.Equal(new[] { history }, Db.Ids(dao.getConsumptionHistory(0, request, "2026-03-01 08:00:00", "2026-03-02 08:00:00"), "ConsumptionHistoryID"));
        Assert.Null(dao.getConsumptionHistory(0, request, "2026-03-01 09:00:01"));
    }

    [Fact]
    public void Terms_InsertedUpdatedAndFound()
    {
        var service = Random.Shared.Next(100000, int.MaxValue);
        var id = Id(dao.setTermsConditions(0, "terms v1", service, true), "idterms_conditions");
        var updated = dao.JsonToDataTable(dao.setTermsConditions(id, "", 0, false)).Rows[0];
        Assert.Equal(("terms v1", service, false), ((string)updated["terms_conditions"], Convert.ToInt32(updated["idservice"]), Convert.ToBoolean(updated["bactive"])));
        Assert.Null(dao.setTermsConditions(0, "", service));

        Assert.Equal(new[] { id }, Db.Ids(dao.getTermsConditions(id), "idterms_conditions"));
        Assert.Equal(new[] { id }, Db.Ids(dao.getTermsConditions(0, service), "idterms_conditions"));
        Assert.Null(dao.getTermsConditions(id, service + 1));
    }

    [Fact]
    public void RolesAndMenus_FromARoleWithMenuAccessAndServicesToTheUsersAccess()
    {
        var name = Db.Unique("menu");
        var menu = int.Parse(dao.setMenuComponent(0, name, "/a", "menu"));
        Assert.Equal(menu.ToString(), dao.setMenuComponent(menu, "", "/b"));
        var found = dao.getMenuComponent(0, name).Rows.Cast<DataRow>().Single();
        Assert.Equal((menu, "/b", "menu"), (Convert.ToInt32(found["idmenu_component"]), (string)found["path"], (string)found["description"]));
        Assert.Equal(new[] { menu }, Db.Ids(dao.getMenuComponent(menu), "idmenu_component"));
        Assert.Null(dao.getMenuComponent(menu, name + "x"));

        var org = Random.Shared.Next(100000, int.MaxValue);
        var user = Random.Shared.Next(100000, int.MaxValue);
        var services = Enumerable.Range(0, 2).Select(_ => Db.Add(new Services { Name = Db.Unique("svc"), ProductTypeID = org, EventsIDs = "", Description = "", Active = true, LastUpdate = DateTime.Now, Visible = true }).ServicesID).ToArray();
        var role = int.Parse(dao.setRoleAccess(0, org, "admin", "all", user, true, true, false, $"[{services[0]},{services[1]}]", idmenu_component: menu));
        var other = int.Parse(dao.setRoleAccess(0, org, "viewer", "", user, true, false, false));
        Assert.Equal(role.ToString(), dao.setRoleAccess(role, 0, "", "", user, true, false, false, $"[{services[1]}]", idmenu_component: menu));

        Assert.Equal(("admin", "all"), ((string)dao.getprofiles(role).Rows[0]["role_name"], (string)dao.getprofiles(role).Rows[0]["description"]));
        Assert.Equal(new[] { role, other }, Db.Ids(dao.getprofiles(0, org), "idrole"));
        Assert.Null(dao.getprofiles(role, org + 1));

        Assert.Equal(other.ToString(), dao.setUserRole(user, org, other, user));
        Assert.Equal(role.ToString(), dao.setUserRole(user, org, role, user));
        var access = dao.getUserAccessInfo(user).Rows.Cast<DataRow>().Single();
        Assert.Equal((role, menu, true, false), (Convert.ToInt32(access["idrole"]), Convert.ToInt32(access["idmenu_component"]), Convert.ToBoolean(access["can_view"]), Convert.ToBoolean(access["can_edit"])));
        Assert.Single(dao.getUserAccessInfo(0, org, role).Rows);
        Assert.Null(dao.getUserAccessInfo(user, org, other));
        Assert.Equal(new[] { services[1] }, Db.Ids(dao.JsonToDataTable(dao.getServicesCatalog(org, user, org)), "ServicesID"));
    }
}
