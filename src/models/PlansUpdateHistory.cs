/*
 * Maps plans_UpdateHistory: one row per recorded update, with its version, time, status, and
 * optional file date and details.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ServicesDAO.models;

[Table("plans_UpdateHistory")]
public class PlansUpdateHistory
{
    [Key]
    [Column("Id")]
    public int Id { get; set; }
    
    [Column("Version")]
    public string Version { get; set; }
    
    [Column("UpdateTimestamp")]
    public DateTime UpdateTimestamp { get; set; }
    
    /// <summary>
    /// FileDate is a nullable string, not a DateTime, so whatever format it holds is stored as
    /// given.
    /// </summary>
    [Column("FileDate")]
    public string? FileDate { get; set; }
    
    [Column("Status")]
    public string Status { get; set; }
    
    [Column("Details")]
    public string? Details { get; set; }
}
