/*
 * Maps status_catalog, a list of statuses, each with a code, description, type id and nullable
 * active flag.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ServicesDAO.models;

[Table("status_catalog")]
public class StatusCatalog
{
    [Key]
    [Column("StatusCatalogID")]
    public int StatusCatalogID { get; set; }

    [Column("status")]
    public string Status { get; set; }

    [Column("status_dsc")]
    public string StatusDsc { get; set; }

    /// <summary>
    /// IdType is a non-nullable int, so every status carries a type value, 0 if unset.
    /// </summary>
    [Column("id_type")]
    public int IdType { get; set; }

    [Column("active")]
    public bool? Active { get; set; }
}
