/*
 * Maps the plans_historical table, where each row is a copy of one plan's fields plus when, and
 * under which version, that copy was taken.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ServicesDAO.models;

[Table("plans_historical")]
public class PlansHistorical
{
    /// <summary>
    /// HistoricalID is the key, not PlanID, so several snapshots of the same plan can sit side by
    /// side.
    /// </summary>
    [Key]
    [Column("HistoricalID")]
    public int HistoricalID { get; set; }
    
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
    public bool? Active { get; set; }
    
    // Campos de auditoría
    [Column("BackupTimestamp")]
    public DateTime BackupTimestamp { get; set; }
    
    /// <summary>
    /// These two audit fields are non-nullable, unlike the copied plan fields. An unset
    /// BackupTimestamp holds DateTime's default, 0001-01-01.
    /// </summary>
    [Column("UpdatedByVersion")]
    public string UpdatedByVersion { get; set; }
}
