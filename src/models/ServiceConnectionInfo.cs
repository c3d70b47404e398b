/*
 * Maps service_connection_info. Each row describes one connection component of a service: its
 * kind, endpoint strategy, default port and user, a template, notes, sort order and active flag.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ServicesDAO.models;

[Table("service_connection_info")]
public class ServiceConnectionInfo
{
    [Key]
    [Column("ServiceConnectionInfoID")]
    public int ServiceConnectionInfoID { get; set; }

    /// <summary>
    /// Several rows can share one ServicesId, since the key is ServiceConnectionInfoID.
    /// </summary>
    [Column("services_id")]
    public int ServicesId { get; set; }

    [Column("component")]
    public string Component { get; set; }

    [Column("kind")]
    public string Kind { get; set; }

    [Column("endpoint_strategy")]
    public string EndpointStrategy { get; set; }

    [Column("default_port")]
    public int? DefaultPort { get; set; }

    [Column("default_user")]
    public string? DefaultUser { get; set; }

    [Column("template")]
    public string Template { get; set; }

    [Column("notes")]
    public string? Notes { get; set; }

    /// <summary>
    /// SortOrder and Active are non-nullable, so unset values read 0 and false.
    /// </summary>
    [Column("sort_order")]
    public int SortOrder { get; set; }

    [Column("active")]
    public bool Active { get; set; }
}
