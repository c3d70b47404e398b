using System.Threading.Tasks;

namespace ServicesDAO.Repositories
{
    /// <summary>
    /// Interface for health check database operations
    /// </summary>
    public interface IHealthCheckDBRepository
    {
        /// <summary>
        /// Checks database connectivity by executing a simple query
        /// </summary>
        /// <returns>The result of the health check query (should return 1)</returns>
        Task<int> HealthCheckConnectionDB();
    }
}
