/*
 * Maps user_role, which assigns a user a role within an organization, with an optional assignment
 * time.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ServicesDAO.models;

[Table("user_role")]
public class UserRole
{
    /// <summary>
    /// There is no [Key] attribute and no Id-named property, so EF conventions alone find no
    /// primary key here.
    /// </summary>
    [Column("iduser")]
    public int Iduser { get; set; }

    [Column("idrole")]
    public int Idrole { get; set; }

    [Column("idorganization")]
    public int Idorganization { get; set; }

    [Column("assigned_at")]
    public DateTime? AssignedAt { get; set; }
}
