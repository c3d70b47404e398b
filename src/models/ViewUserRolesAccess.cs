/*
 * Maps view_user_roles_access, a flat read of organization, role and service ids, names and
 * descriptions.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace ServicesDAO.models;

/// <summary>
/// Keyless means EF can query these rows but does not track them for inserts, updates or deletes.
/// </summary>
[Microsoft.EntityFrameworkCore.Keyless]
[Table("view_user_roles_access")]
public class ViewUserRolesAccess
{
    [Column("org_id")]
    public int OrgId { get; set; }

    [Column("organization_name")]
    public string OrganizationName { get; set; }

    [Column("organization_host")]
    public string OrganizationHost { get; set; }

    [Column("role_id")]
    public int RoleId { get; set; }

    [Column("role_name")]
    public string RoleName { get; set; }

    [Column("role_description")]
    public string RoleDescription { get; set; }

    [Column("service_id")]
    public int ServiceId { get; set; }

    [Column("service_name")]
    public string ServiceName { get; set; }

    [Column("service_description")]
    public string ServiceDescription { get; set; }
}
