using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ServicesDAO.models;

/// <summary>
/// A permission profile; Identifier holds the organization host for host-based default profiles.
/// </summary>
[Table("profiles")]
public class Profiles
{
    [Key]
    [Column("profile_id")]
    public int ProfileId { get; set; }

    [Column("name")]
    public string Name { get; set; }

    [Column("identifier")]
    public string Identifier { get; set; }

    [Column("is_active")]
    public bool IsActive { get; set; }

    // Propiedades de navegación
    public virtual ICollection<ProfilePermission> Permissions { get; set; } = new List<ProfilePermission>();

    public virtual ICollection<UserProfile> UserProfiles { get; set; } = new List<UserProfile>();
}
