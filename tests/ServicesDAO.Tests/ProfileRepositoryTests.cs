using Microsoft.Extensions.Logging.Abstractions;
using ServicesDAO.Data;
using ServicesDAO.models;
using ServicesDAO.Repositories;
using Xunit;

namespace CloudServices.Tests;

public class ProfileRepositoryTests
{
    private static ProfileRepository Repository(CloudServicesDbContext context) => new(context, NullLogger<ProfileRepository>.Instance);

    private static async Task<UserVcd> NewUser(CloudServicesDbContext context, string host)
    {
        var org = new OrgVcd { Name = Db.Unique("org"), Host = host, ApiVersion = "38.0" };
        context.OrgVcds.Add(org);
        await context.SaveChangesAsync();
        var user = new UserVcd { Username = Db.Unique("user"), Email = "user@example.com", OrgId = org.OrgVcdID, Password = "" };
        context.UserVcds.Add(user);
        await context.SaveChangesAsync();
        return user;
    }

    private static PermissionSet Permissions(List<int> productTypes, List<int> services = null, List<int> images = null, List<int> plans = null) =>
        new() { Name = "p", Identifier = "p", AdministrationAccess = "none", ProductType = productTypes, Services = services ?? new(), ContainerImages = images ?? new(), Plans = plans ?? new() };

    private static Task<Profiles> NewProfile(ProfileRepository repository, string identifier, PermissionSet permissions, bool active = true) =>
        repository.CreateAsync(new Profiles { Name = Db.Unique("profile"), Identifier = identifier, IsActive = active }, permissions);

    [Fact]
    public async Task UserPermissions_AssignedProfileElseTheActiveProfileOfTheOrganizationHost()
    {
        using var context = Db.Context();
        var repository = Repository(context);
        var host = Db.Unique("host") + ".example.com";
        var assigned = await NewUser(context, host);
        var unassigned = await NewUser(context, host);
        await NewProfile(repository, host, Permissions(new() { 9 }), active: false);
        var hostProfile = await NewProfile(repository, host, Permissions(new() { 7 }));
        var profile = await NewProfile(repository, "custom", Permissions(new() { 3 }));
        Assert.True(await repository.AssignProfileToUserAsync(assigned.UserVcdID, profile.ProfileId));

        var own = await repository.GetUserPermissionsAsync(assigned.UserVcdID);
        Assert.Equal((assigned.Username, profile.Name), (own.Username, own.TipoNube));
        Assert.Equal(new[] { 3 }, own.PermissionData.ProductType);

        var fallback = await repository.GetUserPermissionsAsync(unassigned.UserVcdID);
        Assert.Equal($"{hostProfile.Name} (Default)", fallback.TipoNube);
        Assert.Equal(new[] { 7 }, fallback.PermissionData.ProductType);
        Assert.Null(await repository.GetUserPermissionsAsync(-1));

        var defaultProfile = await repository.GetDefaultProfileForUserAsync(unassigned.UserVcdID);
        Assert.Equal(host, defaultProfile.GetType().GetProperty("Host").GetValue(defaultProfile));
        Assert.NotNull(defaultProfile.GetType().GetProperty("ProfileId").GetValue(defaultProfile));
        Assert.Null(await repository.GetDefaultProfileForUserAsync(-1));
    }

    [Fact]
    public async Task AllowedChain_MergesProfilesAndZeroAllowsAll()
    {
        using var context = Db.Context();
        var repository = Repository(context);
        var types = Enumerable.Range(0, 3).Select(i => new ProductType { ProductName = Db.Unique("pt"), IsAvailable = true, Steps = "1" }).ToList();
        context.ProductTypes.AddRange(types);
        await context.SaveChangesAsync();
        var services = Enumerable.Range(0, 3).Select(i => new Services { Name = Db.Unique("svc"), ProductTypeID = types[0].Id, EventsIDs = "", Description = "", Active = true, LastUpdate = DateTime.Now, Visible = true }).ToList();
        context.Services.AddRange(services);
        await context.SaveChangesAsync();
        var images = Enumerable.Range(0, 3).Select(i => new ContainerImages { Name = Db.Unique("img"), ServicesId = services[0].ServicesID, Active = true }).ToList();
        var plans = Enumerable.Range(0, 3).Select(i => new Plan { Name = Db.Unique("plan"), ServiceId = services[0].ServicesID, Active = i != 1 }).ToList();
        context.ContainerImages.AddRange(images);
        context.Plans.AddRange(plans);
        await context.SaveChangesAsync();

        var user = await NewUser(context, Db.Unique("host"));
        var first = await NewProfile(repository, "a", Permissions(new() { types[0].Id }, new() { services[0].ServicesID }, new() { images[0].Id }, new() { plans[0].PlanID, plans[1].PlanID }));
        var second = await NewProfile(repository, "b", Permissions(new() { types[1].Id }, new() { services[1].ServicesID }, new() { images[1].Id }, new() { 0 }));
        await repository.AssignProfileToUserAsync(user.UserVcdID, first.ProfileId);
        await repository.AssignProfileToUserAsync(user.UserVcdID, second.ProfileId);

        Assert.Equal(new[] { types[0].Id, types[1].Id }, (await repository.GetAllowedProductTypesAsync(user.UserVcdID)).Select(t => t.Id).OrderBy(i => i));
        Assert.Equal(new[] { services[0].ServicesID, services[1].ServicesID }, (await repository.GetAllowedServicesAsync(user.UserVcdID, types[0].Id)).Select(s => s.ServicesID).OrderBy(i => i));
        Assert.Equal(new[] { images[0].Id, images[1].Id }, (await repository.GetAllowedContainerImagesAsync(user.UserVcdID, services[0].ServicesID)).Select(i => i.Id).OrderBy(i => i));
        // The 0 in the second profile's plans allows every active plan of the service.
        Assert.Equal(new[] { plans[0].PlanID, plans[2].PlanID }, (await repository.GetAllowedPlansAsync(user.UserVcdID, services[0].ServicesID)).Select(p => p.PlanID).OrderBy(i => i));

        // A user with no profile, and no active profile for the host, is allowed nothing.
        var stranger = await NewUser(context, Db.Unique("host"));
        Assert.Empty(await repository.GetAllowedProductTypesAsync(stranger.UserVcdID));
    }

    [Fact]
    public async Task ProfileCrudAndAssignments()
    {
        using var context = Db.Context();
        var repository = Repository(context);
        var tag = Db.Unique("crud");
        var created = new List<Profiles>();
        foreach (var (name, active) in new[] { ("b", true), ("a", true), ("c", false) })
            created.Add(await repository.CreateAsync(new Profiles { Name = tag + name, Identifier = tag, IsActive = active }, Permissions(new() { 1 })));

        var loaded = await repository.GetByIdAsync(created[0].ProfileId);
        Assert.Equal(new[] { 1 }, Assert.Single(loaded.Permissions).PermissionData.ProductType);

        var page = await repository.GetPaginatedAsync(1, 2, tag, new Dictionary<string, string> { ["is_active"] = "true" });
        Assert.Equal(2, page.TotalRecords);
        Assert.Equal(tag + "b", Assert.Single(page.Profiles).Name);
        Assert.Equal(3, (await repository.GetPaginatedAsync(0, 1, tag, null)).Profiles.Count());

        Assert.True(await repository.UpdateAsync(created[0].ProfileId, new Profiles { Name = tag + "z", Identifier = "new", IsActive = false }, Permissions(new() { 2, 3 })));
        Assert.False(await repository.UpdateAsync(-1, new Profiles(), Permissions(new())));
        using (var fresh = Db.Context())
        {
            var updated = await Repository(fresh).GetByIdAsync(created[0].ProfileId);
            Assert.Equal((tag + "z", "new", false), (updated.Name, updated.Identifier, updated.IsActive));
            Assert.Equal(new[] { 2, 3 }, Assert.Single(updated.Permissions).PermissionData.ProductType);
        }

        var user = await NewUser(context, Db.Unique("host"));
        Assert.True(await repository.AssignProfileToUserAsync(user.UserVcdID, created[1].ProfileId));
        Assert.True(await repository.AssignProfileToUserAsync(user.UserVcdID, created[1].ProfileId));
        Assert.True(await repository.RemoveProfileFromUserAsync(user.UserVcdID, created[1].ProfileId));
        Assert.False(await repository.RemoveProfileFromUserAsync(user.UserVcdID, created[1].ProfileId));

        Assert.True(await repository.DeleteAsync(created[2].ProfileId));
        Assert.False(await repository.DeleteAsync(created[2].ProfileId));
        using (var fresh = Db.Context())
            Assert.Null(await Repository(fresh).GetByIdAsync(created[2].ProfileId));
    }
}
