/*
 * Maps user_vcd: a user with username, email, organization, active flag, public id and password,
 * linked to its UserProfile rows and its OrgVcd organization.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ServicesDAO.models;

[Table("user_vcd")]
public class UserVcd
{
    [Key]
    [Column("UserVcdID")]
    public int UserVcdID { get; set; }

    [Required]
    [StringLength(100)]
    [Column("username")]
    public string Username { get; set; }

    /// <summary>
    /// [Required] and [EmailAddress] are validation rules checked by validators, while StringLength
    /// also sets the column's maximum length in EF.
    /// </summary>
    [Required]
    [StringLength(255)]
    [EmailAddress]
    [Column("email")]
    public string Email { get; set; }

    [Required]
    [Column("org_id")]
    public int OrgId { get; set; }

    [Column("active")]
    public bool? Active { get; set; }

    [Column("public_id")]
    public int? PublicId { get; set; }

    [StringLength(32)]
    [Column("password")]
    public string Password { get; set; }
    
    // Propiedades de navegación
    public virtual ICollection<UserProfile> UserProfiles { get; set; }
    
    /// <summary>
    /// Org is resolved through OrgId, which is a required non-nullable int.
    /// </summary>
    [ForeignKey("OrgId")]
    public virtual OrgVcd Org { get; set; }
}
