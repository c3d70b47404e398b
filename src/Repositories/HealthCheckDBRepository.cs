/*
 * Reports whether the database is reachable as an integer: HealthCheckConnectionDB asks the
 * injected context's database if it can connect, returning 1 for yes and 0 for no.
 */
using System;
using System.Threading.Tasks;
using ServicesDAO.Data;

namespace ServicesDAO.Repositories
{
    public class HealthCheckDBRepository : IHealthCheckDBRepository
    {
        public int Value = 0;

        private CloudServicesDbContext _context;

        public HealthCheckDBRepository(CloudServicesDbContext context)
        {
            _context = context;
        }

        public async Task<int> HealthCheckConnectionDB()
        {
            try
            {
                var canConnect = await _context.Database.CanConnectAsync();
                return canConnect ? 1 : 0;
            }
            catch (Exception ex)
            {
                // Any exception is printed to the console and swallowed, so callers get 0 instead
                // of an error.
                Console.WriteLine("Error al conectar a la base de datos: " + ex.Message);
                return 0;
            }
        }
    }
}
