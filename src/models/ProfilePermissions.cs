/*
 * Defines PermissionSet, the shape of a profile's permission data, and ProfilePermission.
 * ProfilePermission maps profile_permissions with that data as a PermissionSet and links each row
 * to its Profiles entity through ProfileId.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ServicesDAO.models;


public class PermissionSet
{
    /// <summary>
    /// System.Text.Json reads and writes these properties under the names given in the attributes,
    /// which mix casing, not under the C# names.
    /// </summary>
    [JsonPropertyName("Name")]
    public string Name { get; set; }

    /// <summary>
    /// The four lists start empty, so a JSON document that lacks one of these keys leaves an empty
    /// list rather than null.
    /// </summary>
    [JsonPropertyName("product_type")]
    public List<int> ProductType { get; set; } = new();

    [JsonPropertyName("services")]
    public List<int> Services { get; set; } = new();

    [JsonPropertyName("container_images")]
    public List<int> ContainerImages { get; set; } = new();

    [JsonPropertyName("plans")]
    public List<int> Plans { get; set; } = new();

    [JsonPropertyName("Identifier")]
    public string Identifier { get; set; }

    [JsonPropertyName("AdministrationAccess")]
    public string AdministrationAccess { get; set; }
}


[Table("profile_permissions")]
public class ProfilePermission
{
    [Key]
    [Column("permission_id")]
    public int PermissionId { get; set; }
    
    [Column("profile_id")]
    public int ProfileId { get; set; }
    
    [Column("permission_data")]
    public PermissionSet PermissionData { get; set; }
    
    /// <summary>
    /// Non-nullable here, while ProfilePermissionCrud allows null for the same column; an unset
    /// value reads 0001-01-01.
    /// </summary>
    [Column("last_modified")]
    public DateTime LastModified { get; set; }

    // Propiedad de navegación
    [ForeignKey("ProfileId")]
    public virtual Profiles Profile { get; set; }
}
