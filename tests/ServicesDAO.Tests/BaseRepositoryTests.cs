using ServicesDAO.models;
using ServicesDAO.Repositories;
using Xunit;

namespace CloudServices.Tests;

public class BaseRepositoryTests
{
    private static IBaseRepository<T> Repository<T>(string modelName, ServicesDAO.Data.CloudServicesDbContext context) where T : class
    {
        var type = ModelRegistry.Resolve(modelName);
        return (IBaseRepository<T>)Activator.CreateInstance(typeof(BaseRepository<>).MakeGenericType(type), context);
    }

    [Fact]
    public async Task Crud_ByModelName()
    {
        using var context = Db.Context();
        var firewalls = Repository<Firewall>("FIREWALL", context);

        var created = await firewalls.Create(new Dictionary<string, object> { ["IPs"] = "10.1.1.1", ["IsSegment"] = "true" });
        Assert.True(created.Success, created.Error);
        var id = (int)created.InsertId;

        var found = await firewalls.GetById(id.ToString());
        Assert.Equal("10.1.1.1", found.IPs);
        Assert.True(found.IsSegment);

        var updated = await firewalls.Update(id.ToString(), new Dictionary<string, object> { ["ips"] = "10.1.1.2" });
        Assert.True(updated.Success, updated.Error);
        Assert.Equal("success", updated.Type);
        Assert.Equal("10.1.1.1", ((Dictionary<string, object>)updated.BeforeChangeValues)["ips"]);
        Assert.Equal("10.1.1.2", ((Dictionary<string, object>)updated.AfterChangeValues)["ips"]);

        var unchanged = await firewalls.Update(id, new Dictionary<string, object> { ["IPs"] = "10.1.1.2" });
        Assert.False(unchanged.Success);
        Assert.Equal("info", unchanged.Type);

        var second = await firewalls.Create(new Dictionary<string, object> { ["IPs"] = "10.1.1.3" });
        var all = (await firewalls.GetAll(limit: 2, orderBy: new[] { new OrderByClause("FirewallID", "desc") })).ToList();
        Assert.Equal(new[] { (int)second.InsertId, id }, all.Select(f => f.FirewallID));

        Assert.True((await firewalls.Delete(id.ToString())).Success);
        using var fresh = Db.Context();
        Assert.Null(await Repository<Firewall>("firewall", fresh).GetById(id));
        var missing = await firewalls.Delete(id);
        Assert.False(missing.Success);
        Assert.Equal("Registro no encontrado.", missing.Message);
        Assert.Null(ModelRegistry.Resolve("no_such_model"));
    }

    // Five plans of one service: names tag+a..e, prices 1..5, the version only on the first two.
    private static async Task<(IBaseRepository<Plan> Plans, int ServiceId, string Tag, List<int> Ids)> SeedPlans(ServicesDAO.Data.CloudServicesDbContext context)
    {
        var plans = Repository<Plan>("plans", context);
        var serviceId = Random.Shared.Next(100000, int.MaxValue);
        var tag = Db.Unique("plan");
        var ids = new List<int>();
        for (var i = 0; i < 5; i++)
        {
            var data = new Dictionary<string, object> { ["Name"] = tag + (char)('a' + i), ["PriceFactor"] = i + 1, ["ServiceId"] = serviceId, ["Active"] = "1" };
            if (i < 2) data["Version"] = "v1";
            ids.Add((int)(await plans.Create(data)).InsertId);
        }
        return (plans, serviceId, tag, ids);
    }

    [Fact]
    public async Task SearchAndCount_FiltersTermOrderAndPaging()
    {
        using var context = Db.Context();
        var (plans, serviceId, tag, ids) = await SeedPlans(context);
        var ofService = new FilterCondition("serviceid", "eq", serviceId.ToString());

        async Task<decimal?[]> Prices(params FilterCondition[] and) =>
            (await plans.Search(and.Prepend(ofService))).Data.Select(p => p.PriceFactor).OrderBy(p => p).ToArray();

        Assert.Equal(new decimal?[] { 1, 2, 4, 5 }, await Prices(new FilterCondition("PriceFactor", "ne", "3")));
        Assert.Equal(new decimal?[] { 4, 5 }, await Prices(new FilterCondition("PriceFactor", ">", "3")));
        Assert.Equal(new decimal?[] { 3, 4, 5 }, await Prices(new FilterCondition("PriceFactor", "gte", "3")));
        Assert.Equal(new decimal?[] { 1, 2 }, await Prices(new FilterCondition("PriceFactor", "lt", "3")));
        Assert.Equal(new decimal?[] { 1, 2, 3 }, await Prices(new FilterCondition("PriceFactor", "lte", "3")));
        Assert.Equal(new decimal?[] { 2, 3, 4 }, await Prices(new FilterCondition("PriceFactor", "between", "2", "4")));
        Assert.Equal(new decimal?[] { 1, 3 }, await Prices(new FilterCondition("PlanID", "in", $"{ids[0]}, {ids[2]}")));
        Assert.Equal(new decimal?[] { 5 }, await Prices(new FilterCondition("Name", "like", "%" + tag.Substring(4) + "e")));
        Assert.Equal(new decimal?[] { 3, 4, 5 }, await Prices(new FilterCondition("Version", "isnull", null)));
        Assert.Equal(new decimal?[] { 1, 2 }, await Prices(new FilterCondition("Version", "is not null", null)));
        // An unknown field or operator, or a value that does not convert, is rejected.
        foreach (var invalid in new[] { new FilterCondition("NoSuchField", "eq", "1"), new FilterCondition("Name", "regex", "x"), new FilterCondition("PriceFactor", "gt", "x") })
            await Assert.ThrowsAsync<ArgumentException>(() => Prices(invalid));

        var or = new[] { new FilterCondition("Name", "eq", tag + "a"), new FilterCondition("Name", "eq", tag + "d") };
        Assert.Equal(2, (await plans.Search(new[] { ofService }, or)).Data.Count());
        Assert.Equal(2, await plans.Count(new[] { ofService }, or));
        Assert.Equal(5, await plans.Count(new[] { ofService }));

        var term = await plans.Search(searchTerm: tag + "c");
        Assert.Equal(ids[2], Assert.Single(term.Data).PlanID);
        Assert.Equal(0, term.Total);

        var page = await plans.Search(new[] { ofService }, page: 2, pageSize: 2, orderBy: new[] { new OrderByClause("PriceFactor", "DESC") });
        Assert.Equal(5, page.Total);
        Assert.Equal(new decimal?[] { 3, 2 }, page.Data.Select(p => p.PriceFactor));
    }

    [Fact]
    public async Task BulkOperationsAndUpsert()
    {
        using var context = Db.Context();
        var plans = Repository<Plan>("plans", context);
        var serviceId = Random.Shared.Next(100000, int.MaxValue);
        var ofService = new[] { new FilterCondition("ServiceId", "eq", serviceId.ToString()) };
        var tag = Db.Unique("bulk");

        var created = await plans.BulkCreate(Enumerable.Range(1, 3).Select(i =>
            new Dictionary<string, object> { ["Name"] = tag + i, ["ServiceId"] = serviceId, ["Active"] = false }));
        Assert.True(created.Success, created.Error);
        Assert.Equal(3, created.InsertIds.Distinct().Count());

        var updated = await plans.BulkUpdate(ofService, null, new Dictionary<string, object> { ["Active"] = "true" });
        Assert.Equal(3, updated.RowsAffected);
        Assert.Equal(3, await plans.Count(ofService.Append(new FilterCondition("Active", "eq", "True"))));
        Assert.Equal(0, (await plans.BulkUpdate(ofService, null, new Dictionary<string, object> { ["Active"] = true })).RowsAffected);

        var conflict = new[] { "name" };
        var inserted = await plans.Upsert(new Dictionary<string, object> { ["Name"] = tag + "u", ["ServiceId"] = serviceId, ["Version"] = "1" }, conflict);
        Assert.True(inserted.Success, inserted.Error);
        Assert.NotNull(inserted.InsertId);
        var same = await plans.Upsert(new Dictionary<string, object> { ["name"] = tag + "u", ["Version"] = "1" }, conflict);
        Assert.Equal((true, "info"), (same.Success, same.Type));
        var changed = await plans.Upsert(new Dictionary<string, object> { ["NAME"] = tag + "u", ["Version"] = "2" }, conflict);
        Assert.Equal((true, "success", null), (changed.Success, changed.Type, changed.InsertId));
        Assert.Equal("2", (await plans.GetById(inserted.InsertId)).Version);
        var missingField = await plans.Upsert(new Dictionary<string, object> { ["Version"] = "3" }, conflict);
        Assert.Equal((false, "error"), (missingField.Success, missingField.Type));
        var notAProperty = await plans.Upsert(new Dictionary<string, object> { ["NoSuchField"] = tag, ["Version"] = "3" }, new[] { "NoSuchField" });
        Assert.Equal((false, "error"), (notAProperty.Success, notAProperty.Type));
        // A value that does not convert fails the write.
        Assert.False((await plans.Update(inserted.InsertId, new Dictionary<string, object> { ["ServiceId"] = "x" })).Success);

        // A misspelled field fails the bulk operation instead of reaching every row.
        var misspelled = new[] { new FilterCondition("ServiceIdd", "eq", serviceId.ToString()) };
        Assert.False((await plans.BulkUpdate(misspelled, null, new Dictionary<string, object> { ["Version"] = "4" })).Success);
        Assert.False((await plans.BulkDelete(misspelled)).Success);

        var deleted = await plans.BulkDelete(ofService);
        Assert.Equal(4, deleted.RowsAffected);
        Assert.Equal(0, await plans.Count(ofService));
        Assert.Equal(0, (await plans.BulkDelete(ofService)).RowsAffected);
    }
}
