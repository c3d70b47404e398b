using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ServicesDAO.models;

/// <summary>
/// A contractable plan of one service; PlansHistorical keeps snapshots of these fields.
/// </summary>
[Table("plans")]
public class Plan
{
    [Key]
    [Column("PlanID")]
    public int PlanID { get; set; }

    [Column("name")]
    public string? Name { get; set; }

    [Column("description")]
    public string? Description { get; set; }

    [Column("price_factor")]
    public decimal? PriceFactor { get; set; }

    [Column("resources")]
    public string? Resources { get; set; }

    [Column("model")]
    public string? Model { get; set; }

    [Column("service_id")]
    public int? ServiceId { get; set; }

    [Column("version")]
    public string? Version { get; set; }

    [Column("active")]
    public bool Active { get; set; }
}
