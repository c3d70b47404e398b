using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ServicesDAO.models;

/// <summary>
/// Join table between users and profiles, with no [Key] attribute; the pair key must be configured
/// in the context.
/// </summary>
[Table("users_profiles")]
public class UserProfile
{
    [Column("user_id")]
    public int UserId { get; set; }  // Mantenemos esta propiedad para que EF sepa que existe
    
    [Column("profile_id")]
    public int ProfileId { get; set; }
    
    // Propiedades de navegación
    [ForeignKey("UserId")]
    public virtual UserVcd User { get; set; }
    
    /// <summary>
    /// ForeignKey names the ProfileId property, not the column.
    /// </summary>
    [ForeignKey("ProfileId")]
    public virtual Profiles Profile { get; set; }
}
