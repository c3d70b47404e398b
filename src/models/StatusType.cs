using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ServicesDAO.models;

/// <summary>
/// Kind of status; StatusCatalog.IdType holds the id of a row here.
/// </summary>
[Table("status_type")]
public class StatusType
{
    [Key]
    [Column("id_type")]
    public int IdType { get; set; }

    [Column("name")]
    public string? Name { get; set; }
}
