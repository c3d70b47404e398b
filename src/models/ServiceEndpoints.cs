/*
 * Maps service_endpoints, one row per resource recorded for a request queue entry. Each row holds
 * its k8s context, namespace, release, kind, name, role, addresses, ports, status and timestamps.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ServicesDAO.models;

[Table("service_endpoints")]
public class ServiceEndpoints
{
    [Key]
    [Column("ServiceEndpointsID")]
    public long ServiceEndpointsID { get; set; }

    /// <summary>
    /// A long, the same type as RequestQueue.RequestQueueID; no foreign key attribute is declared
    /// on it.
    /// </summary>
    [Column("request_queue_id")]
    public long RequestQueueId { get; set; }

    [Column("k8s_context")]
    public string K8sContext { get; set; }

    [Column("namespace")]
    public string Namespace { get; set; }

    [Column("release_identificator")]
    public string ReleaseIdentificator { get; set; }

    [Column("resource_kind")]
    public string ResourceKind { get; set; }

    [Column("resource_name")]
    public string ResourceName { get; set; }

    [Column("resource_role")]
    public string? ResourceRole { get; set; }

    [Column("service_type")]
    public string? ServiceType { get; set; }

    [Column("external_ip")]
    public string? ExternalIp { get; set; }

    [Column("cluster_ip")]
    public string? ClusterIp { get; set; }

    [Column("hostname")]
    public string? Hostname { get; set; }

    /// <summary>
    /// Ports is a single nullable string column, not a numeric one.
    /// </summary>
    [Column("ports")]
    public string? Ports { get; set; }

    [Column("status_id")]
    public int? StatusId { get; set; }

    [Column("synced_at")]
    public DateTime? SyncedAt { get; set; }

    /// <summary>
    /// CreatedAt is the only non-nullable timestamp here, and it reads 0001-01-01 if never
    /// assigned.
    /// </summary>
    [Column("created_at")]
    public DateTime CreatedAt { get; set; }

    [Column("updated_at")]
    public DateTime? UpdatedAt { get; set; }
}
