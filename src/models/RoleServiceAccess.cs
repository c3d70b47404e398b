/*
 * Maps role_service_access: a nullable access flag for each role and service, with audit fields.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ServicesDAO.models;

[Table("role_service_access")]
public class RoleServiceAccess
{
    [Column("idrole")]
    public int Idrole { get; set; }

    [Column("idservice")]
    public int Idservice { get; set; }

    /// <summary>
    /// Nullable, so a row can exist with access neither granted nor denied.
    /// </summary>
    [Column("can_access")]
    public bool? CanAccess { get; set; }

    [Column("last_modified")]
    public DateTime? LastModified { get; set; }

    [Column("created_by")]
    public int? CreatedBy { get; set; }
}
