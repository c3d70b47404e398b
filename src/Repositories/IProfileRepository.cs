/*
 * Declares the async contract for profile data: per-user eligibility lookups that narrow from
 * product types to services and then to container images and plans, paged CRUD on profiles paired
 * with their permission sets, and linking users to profiles.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ServicesDAO.models;

namespace ServicesDAO.Repositories
{
    public interface IProfileRepository
    {
        // Permission and eligibility chain queries
        Task<UserPermissionDto?> GetUserPermissionsAsync(int userId);
        /// <summary>
        /// Returns an untyped object, so callers must check its runtime type.
        /// </summary>
        Task<object?> GetDefaultProfileForUserAsync(int userId);
        Task<IEnumerable<ProductType>> GetAllowedProductTypesAsync(int userId);
        /// <summary>
        /// Takes a product type id, such as one returned by GetAllowedProductTypesAsync.
        /// </summary>
        Task<IEnumerable<Services>> GetAllowedServicesAsync(int userId, int productTypeId);
        /// <summary>
        /// Takes a service id, such as one from GetAllowedServicesAsync.
        /// </summary>
        Task<IEnumerable<ContainerImages>> GetAllowedContainerImagesAsync(int userId, int serviceId);
        Task<IEnumerable<Plan>> GetAllowedPlansAsync(int userId, int serviceId);

        // CRUD operations
        Task<(IEnumerable<Profiles> Profiles, int TotalRecords)> GetPaginatedAsync(
            int pageSize, int currentPage, string? searchTerm, Dictionary<string, string>? whereFilters);
        Task<Profiles?> GetByIdAsync(int profileId);
        /// <summary>
        /// A failed creation is rolled back and its exception reaches the caller.
        /// </summary>
        Task<Profiles> CreateAsync(Profiles profile, PermissionSet permissionData);
        /// <summary>
        /// Takes the profile and its permission set together, unlike the other members here.
        /// </summary>
        Task<bool> UpdateAsync(int profileId, Profiles updatedProfile, PermissionSet updatedPermissionData);
        Task<bool> DeleteAsync(int profileId);

        // User-Profile assignments
        Task<bool> AssignProfileToUserAsync(int userId, int profileId);
        Task<bool> RemoveProfileFromUserAsync(int userId, int profileId);
    }
}
