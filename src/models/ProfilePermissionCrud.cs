/*
 * Maps profile_permissions with permission_data kept as a raw string. ProfilePermission maps the
 * same table and columns, but with a typed PermissionSet.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ServicesDAO.models;

[Table("profile_permissions")]
public class ProfilePermissionCrud
{
    [Key]
    [Column("permission_id")]
    public int PermissionId { get; set; }
    
    [Column("profile_id")]
    public int ProfileId { get; set; }
    
    [Column("permission_data")]
    public string? PermissionData { get; set; }  // JSON string
    
    [Column("last_modified")]
    public DateTime? LastModified { get; set; }
}
