/*
 * Bundles a user's id, name, tenant and TipoNube with their PermissionSet; it carries no table
 * attributes.
 */
namespace ServicesDAO.models
{
    public class UserPermissionDto
    {
        public int UserId { get; set; }
        public string? Username { get; set; }
        public string? Tenant { get; set; }
        public string? TipoNube { get; set; }
        public PermissionSet? PermissionData { get; set; }
    }
}
