/*
 * Reads and maintains access profiles, their permission data and user-to-profile assignments
 * through the EF Core context. A user's permissions come from profiles assigned in UserProfiles,
 * or, when none apply, from an active profile whose Identifier equals the host of the user's
 * organization. GetAllowedIdsForUserAsync turns those permission sets into an id filter that the
 * four GetAllowed methods apply to their catalogs, where null means no filter. Reads use
 * AsNoTracking, while UpdateAsync, DeleteAsync and RemoveProfileFromUserAsync load tracked
 * entities so that SaveChangesAsync writes the changes. CreateAsync writes a profile and its
 * permission row in one transaction.
 */
using System.Linq.Expressions;
using ServicesDAO.Data;
using ServicesDAO.models;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using ServicesDAO.Repositories;
using System.Text.Json;
using Grpc.Core;
using Microsoft.EntityFrameworkCore.Storage;

namespace ServicesDAO.Repositories
{
    public class ProfileRepository : IProfileRepository
    {
        private readonly CloudServicesDbContext _context;
        private readonly ILogger<ProfileRepository> _logger;

        public ProfileRepository(CloudServicesDbContext context, ILogger<ProfileRepository> logger)
        {
            _context = context;
            _logger = logger;
        }

        /// <summary>
        /// Returns the first assigned profile the query yields, with no ordering, so a user with
        /// several assignments gets whichever row comes first. Assigned profiles are used whatever
        /// their IsActive value, and only the host fallback requires IsActive. The result is null
        /// when the user has no assignment and either no UserVcds row or no active profile for the
        /// org host.
        /// </summary>
        public async Task<UserPermissionDto?> GetUserPermissionsAsync(int userId)
        {
            // 1. Intentar encontrar un perfil específico del usuario
            var userWithProfile = await _context.UserProfiles
                .AsNoTracking()
                .Where(up => up.UserId == userId)
                .Select(up => new
                {
                    up.UserId,
                    up.User.Username,
                    Tenant = up.User.Org.Name, // GraphQL: tenant -> Org Name
                    TipoNube = up.Profile.Name, // GraphQL: tipo_nube -> Profile Name
                    // Selecciona el primer permiso y extrae su data
                    PermissionData = up.Profile.Permissions.FirstOrDefault().PermissionData
                })
                .FirstOrDefaultAsync();

            if (userWithProfile != null)
            {
                return new UserPermissionDto
                {
                    UserId = userWithProfile.UserId,
                    Username = userWithProfile.Username,
                    Tenant = userWithProfile.Tenant,
                    TipoNube = userWithProfile.TipoNube,
                    PermissionData = userWithProfile.PermissionData
                };
            }

            // 2. Si no tiene perfil específico, usar perfil por defecto basado en host
            var userOrgInfo = await _context.UserVcds 
                .AsNoTracking()
                .Where(u => u.UserVcdID == userId)
                .Select(u => new
                {
                    u.Username,
                    u.Org.Name,
                    u.Org.Host
                })
                .FirstOrDefaultAsync();

            if (userOrgInfo != null)
            {
                var defaultProfile = await _context.Profiles
                    .AsNoTracking()
                    .Include(p => p.Permissions)
                    .Where(p => p.Identifier == userOrgInfo.Host && p.IsActive)
                    .FirstOrDefaultAsync();

                // The fallback marks its origin in TipoNube: a host profile named "Basic" yields
                // "Basic (Default)". PermissionData is null when the profile has no permission
                // rows.
                if (defaultProfile != null)
                {
                    return new UserPermissionDto
                    {
                        UserId = userId,
                        Username = userOrgInfo.Username,
                        Tenant = userOrgInfo.Name,
                        TipoNube = $"{defaultProfile.Name} (Default)",
                        PermissionData = defaultProfile.Permissions.FirstOrDefault()?.PermissionData
                    };
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null only when no UserVcds row has this id. A user whose host matches no profile
        /// still gets an object, with null ProfileId and ProfileName. Unlike the permission
        /// lookups, this match ignores IsActive.
        /// </summary>
        public async Task<object?> GetDefaultProfileForUserAsync(int userId)
        {
            var userWithOrg = await _context.UserVcds
                .AsNoTracking()
                .Where(u => u.UserVcdID == userId)
                .Select(u => new { u.UserVcdID, u.Username, u.Org.Host })
                .FirstOrDefaultAsync();

            if (userWithOrg == null)
                return null;
            var defaultProfile = await _context.Profiles
                .AsNoTracking()
                .Where(p => p.Identifier == userWithOrg.Host)
                .Select(p => new { p.ProfileId, p.Name })
                .FirstOrDefaultAsync();

            return new
            {
                UserId = userWithOrg.UserVcdID,
                Username = userWithOrg.Username,
                Host = userWithOrg.Host,
                ProfileId = defaultProfile?.ProfileId,
                ProfileName = defaultProfile?.Name
            };
        }

        /// <summary>
        /// Obtiene una lista de IDs permitidos para un recurso específico de un usuario.
        /// Devuelve null si el usuario tiene permiso explícito para TODOS los recursos (Acceso total).
        /// Devuelve lista de IDs (quizás vacía si no hay permisos) en caso contrario.
        /// </summary>
        private async Task<List<int>?> GetAllowedIdsForUserAsync(int userId, string jsonProperty)
        {
            // Gathers the first permission set of every profile assigned to the user, so several
            // assignments are merged below.
            var permissionSets = await _context.UserProfiles
                .AsNoTracking()
                .Where(up => up.UserId == userId)
                .Select(up => up.Profile.Permissions.FirstOrDefault().PermissionData)
                .ToListAsync();

            // The host profile is consulted only when the user has no assignment rows at all.
            // Assigned profiles whose PermissionData is null still count as rows, so no fallback
            // happens and the result is an empty list.
            if (!permissionSets.Any())
            {
                var userHost = await _context.UserVcds
                    .AsNoTracking()
                    .Where(u => u.UserVcdID == userId)
                    .Select(u => u.Org.Host)
                    .FirstOrDefaultAsync();

                if (!string.IsNullOrEmpty(userHost))
                {
                    var defaultPerm = await _context.Profiles
                        .AsNoTracking()
                        .Where(p => p.Identifier == userHost && p.IsActive)
                        .Select(p => p.Permissions.FirstOrDefault().PermissionData)
                        .FirstOrDefaultAsync();

                    if (defaultPerm != null) permissionSets.Add(defaultPerm);
                }
            }
            // A set removes ids repeated across profiles. For example, services [3,5] in one
            // profile and [5,7] in another give [3,5,7], but [0] in either gives null.
            var allowedIds = new HashSet<int>();

            foreach (var perm in permissionSets)
            {
                if (perm == null) continue;

                // Only these four keys select a list. Any other string yields an empty list, which
                // allows no id.
                List<int> ids = jsonProperty switch
                {
                    "product_type" => perm.ProductType,
                    "services" => perm.Services,
                    "container_images" => perm.ContainerImages,
                    "plans" => perm.Plans,
                    _ => new List<int>()
                };

                // A 0 in any of the user's profile lists means every id of that kind is allowed,
                // so null is returned at once and ids gathered from other profiles are dropped.
                // Callers treat null as no filter, and an empty list as no allowed id.
                if (ids.Contains(0)) return null;

                foreach (var id in ids) allowedIds.Add(id);
            }

            return allowedIds.ToList();
        }

        /// <summary>
        /// Only product types with IsAvailable set are returned, even for a user with full access.
        /// </summary>
        public async Task<IEnumerable<ProductType>> GetAllowedProductTypesAsync(int userId)
        {
            var allowedIds = await GetAllowedIdsForUserAsync(userId, "product_type");

            // The query is composed and runs once at ToListAsync. The allowed-id list becomes an
            // IN condition in the SQL.
            var query = _context.ProductTypes.AsNoTracking().AsQueryable();

            // Null comes back for full access, and no id filter is added. An empty list, for a
            // user with no usable permissions, matches no product type.
            if (allowedIds != null) query = query.Where(pt => allowedIds.Contains(pt.Id));

            return await query.Where(pt => pt.IsAvailable).ToListAsync();
        }

        /// <summary>
        /// Returns visible services of the given product type that the user's service ids allow.
        /// The services permission list is checked independently of the product_type list.
        /// </summary>
        public async Task<IEnumerable<Services>> GetAllowedServicesAsync(int userId, int productTypeId)
        {
            var allowedIds = await GetAllowedIdsForUserAsync(userId, "services");

            var query = _context.Services.AsNoTracking().AsQueryable();

            if (allowedIds != null) query = query.Where(s => allowedIds.Contains(s.ServicesID));

            return await query.Where(s => s.ProductTypeID == productTypeId && s.Visible == true).ToListAsync();
        }

        /// <summary>
        /// Returns active images of one service, limited by the container_images ids. A null from
        /// the helper leaves every active image of the service in the result.
        /// </summary>
        public async Task<IEnumerable<ContainerImages>> GetAllowedContainerImagesAsync(int userId, int serviceId)
        {
            var allowedIds = await GetAllowedIdsForUserAsync(userId, "container_images");

            var query = _context.ContainerImages.AsNoTracking().AsQueryable();

            if (allowedIds != null) query = query.Where(ci => allowedIds.Contains(ci.Id));

            return await query.Where(ci => ci.ServicesId == serviceId && ci.Active == true).ToListAsync();
        }

        /// <summary>
        /// Returns active plans of one service, limited by the plans ids. An empty allowed list
        /// gives no plans.
        /// </summary>
        public async Task<IEnumerable<Plan>> GetAllowedPlansAsync(int userId, int serviceId)
        {
            var allowedIds = await GetAllowedIdsForUserAsync(userId, "plans");

            var query = _context.Plans.AsNoTracking().AsQueryable();

            if (allowedIds != null) query = query.Where(p => allowedIds.Contains(p.PlanID));

            return await query.Where(p => p.ServiceId == serviceId && p.Active).ToListAsync();
        }

        /// <summary>
        /// Pages profiles ordered by name. The only whereFilters key read is "is_active", and a
        /// value that bool.TryParse rejects, such as "yes", adds no filter.
        /// </summary>
        public async Task<(IEnumerable<Profiles> Profiles, int TotalRecords)> GetPaginatedAsync(
            int pageSize, int currentPage, string searchTerm, Dictionary<string, string>? whereFilters)
        {
            var query = _context.Profiles.AsNoTracking().AsQueryable();

            if (whereFilters != null)
            {
                if (whereFilters.TryGetValue("is_active", out var isActiveStr) && bool.TryParse(isActiveStr, out var isActive))
                {
                    query = query.Where(p => p.IsActive == isActive);
                }
            }

            if (!string.IsNullOrEmpty(searchTerm))
            {
                // The search term is matched as a substring of either Name or Identifier.
                query = query.Where(p => p.Name.Contains(searchTerm) || p.Identifier.Contains(searchTerm));
            }

            // Counting before ordering and paging makes TotalRecords the number of all matching
            // profiles, not just those on the page.
            int totalRecords = await query.CountAsync();

            query = query.OrderBy(p => p.Name);

            // Pages are 1-based: pageSize 10 and currentPage 3 skip 20 rows and take rows 21 to
            // 30. A pageSize of 0 or less returns every match.
            if (pageSize > 0)
            {
                query = query.Skip((currentPage - 1) * pageSize).Take(pageSize);
            }

            var profiles = await query.ToListAsync();

            return (profiles, totalRecords);
        }

        /// <summary>
        /// Loads the profile with its permission rows, untracked, so changes to the result are not
        /// saved by this context. Null when the id does not exist.
        /// </summary>
        public async Task<Profiles?> GetByIdAsync(int profileId)
        {
            return await _context.Profiles
                .AsNoTracking()
                .Include(p => p.Permissions)
                .FirstOrDefaultAsync(p => p.ProfileId == profileId);
        }

        public async Task<Profiles> CreateAsync(Profiles profile, PermissionSet permissionData)
        {
            // The execution strategy may retry the whole delegate on a transient failure, so the
            // transaction is opened inside it and each attempt starts a fresh one.
            var strategy = _context.Database.CreateExecutionStrategy();

            return await strategy.ExecuteAsync(async () =>
            {
                using var transaction = await _context.Database.BeginTransactionAsync();
                try
                {
                    // 1. Guardar Perfil
                    _context.Profiles.Add(profile);
                    // This first save is needed so that profile.ProfileId holds the
                    // database-generated key before the permission row refers to it.
                    await _context.SaveChangesAsync();

                    // 2. Preparar Permisos con la Data proporcionada directamente
                    var permission = new ProfilePermission
                    {
                        ProfileId = profile.ProfileId,
                        PermissionData = permissionData // Usar la data del request directamente
                    };

                    _context.ProfilePermissions.Add(permission);
                    await _context.SaveChangesAsync();

                    await transaction.CommitAsync();

                    return profile;
                }
                catch (Exception)
                {
                    // Rollback undoes the saved profile if the permission insert fails, and the
                    // exception is rethrown for the caller and the execution strategy.
                    await transaction.RollbackAsync();
                    throw;
                }
            });
        }

        /// <summary>
        /// Returns false when the profile does not exist. The profile is loaded tracked, so
        /// assigning its properties below is enough for SaveChangesAsync to write them.
        /// </summary>
        public async Task<bool> UpdateAsync(int profileId, Profiles updatedProfile, PermissionSet updatedPermissionData)
        {
            var existingProfile = await _context.Profiles
                .Include(p => p.Permissions)
                .FirstOrDefaultAsync(p => p.ProfileId == profileId);

            if (existingProfile == null) return false;

            existingProfile.Name = updatedProfile.Name;
            existingProfile.Identifier = updatedProfile.Identifier;
            existingProfile.IsActive = updatedProfile.IsActive;

            // Actualizar o crear los permisos usando la data proporcionada
            var existingPermission = existingProfile.Permissions.FirstOrDefault();
            // Only the first permission row is replaced. Any further rows of the profile remain as
            // they are.
            if (existingPermission != null)
            {
                existingPermission.PermissionData = updatedPermissionData;
            }
            else
            {
                // Crear nuevo registro de permiso si no existe
                var newPermission = new ProfilePermission
                {
                    ProfileId = profileId,
                    PermissionData = updatedPermissionData
                };
                _context.ProfilePermissions.Add(newPermission);
            }

            // One save writes the profile fields together with the updated or newly added
            // permission.
            await _context.SaveChangesAsync();
            return true;
        }

        public async Task<bool> DeleteAsync(int profileId)
        {
            // FindAsync returns an entity this context already tracks before it queries the
            // database. Missing ids give false.
            var profile = await _context.Profiles.FindAsync(profileId);
            if (profile == null) return false;

            _context.Profiles.Remove(profile);
            await _context.SaveChangesAsync();
            return true;
        }

        /// <summary>
        /// Assignment is idempotent: it returns true whether the pair is inserted or already
        /// present, and failures surface as RpcException with StatusCode.Internal rather than as
        /// false.
        /// </summary>
        public async Task<bool> AssignProfileToUserAsync(int userId, int profileId)
        {
            try
            {
                var existsInDb = await _context.UserProfiles
                    .AsNoTracking()
                    .AnyAsync(up => up.UserId == userId && up.ProfileId == profileId);

                // The pre-check skips the insert for an existing pair. Another request can still
                // insert the same pair between this check and the save, which the catch below
                // handles.
                if (existsInDb)
                {
                    return true;
                }

                var newAssignment = new UserProfile
                {
                    UserId = userId,
                    ProfileId = profileId
                };

                await _context.UserProfiles.AddAsync(newAssignment);
                await _context.SaveChangesAsync();

                return true;
            }
            catch (DbUpdateException ex)
            {
                var sqlError = ex.InnerException?.Message ?? ex.Message;

                _logger.LogWarning($"Conflicto de inserción (posible duplicado) para User: {userId}, Profile: {profileId}. Error: {sqlError}");
                // A duplicate-key error is detected only by these two message fragments. In that
                // case the pair already exists, so it counts as success.
                if (sqlError.Contains("Duplicate entry") || sqlError.Contains("UNIQUE constraint"))
                {
                    return true;
                }
                // This RpcException is not caught by the general catch below, since sibling catch
                // clauses do not handle exceptions thrown by each other.
                throw new RpcException(new Status(StatusCode.Internal, "Error al insertar en la base de datos."));
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "[Error Crítico] Fallo en AssignProfileToUserAsync");
                throw new RpcException(new Status(StatusCode.Internal, "Error interno del servidor."));
            }
        }
        
        public async Task<bool> RemoveProfileFromUserAsync(int userId, int profileId)
        {
            // The assignment is queried with tracking because Remove needs an entity the context
            // tracks. False means the pair was not assigned.
            var assignment = await _context.UserProfiles
                .FirstOrDefaultAsync(up => up.UserId == userId && up.ProfileId == profileId);

            if (assignment == null) return false;

            _context.UserProfiles.Remove(assignment);
            await _context.SaveChangesAsync();
            return true;
        }
    }
}
