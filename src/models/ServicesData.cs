/*
 * Maps services_data, which gives a service an API host and a custom data string.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ServicesDAO.models;

[Table("services_data")]
public class ServicesData
{
    [Key]
    [Column("servicesDataID")]
    public int ServicesDataID { get; set; }

    [Column("services_id")]
    public int ServicesId { get; set; }

    [Column("api_host")]
    public string ApiHost { get; set; }

    /// <summary>
    /// CustomData is plain text; nothing here sets its format.
    /// </summary>
    [Column("custom_data")]
    public string CustomData { get; set; }

}
