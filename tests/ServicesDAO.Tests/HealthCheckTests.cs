using ServicesDAO.Repositories;
using Xunit;

namespace CloudServices.Tests;

public class HealthCheckTests
{
    [Fact]
    public async Task HealthCheck_GivesOneForTheLiveDatabaseAndZeroForAnUnreachableOne()
    {
        using var live = Db.Context();
        Assert.Equal(1, await new HealthCheckDBRepository(live).HealthCheckConnectionDB());

        using var unreachable = Db.Context("Server=localhost;Port=1;Database=none;Uid=none;Pwd=none;Connection Timeout=2;");
        Assert.Equal(0, await new HealthCheckDBRepository(unreachable).HealthCheckConnectionDB());
    }
}
