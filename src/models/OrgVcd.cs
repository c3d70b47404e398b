/*
 * Maps org_vcd rows whose name, host and api version are required strings with maximum lengths of
 * 100, 255 and 16.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ServicesDAO.models
{
    [Table("org_vcd")]
    public class OrgVcd
    {
        [Key]
        [Column("OrgVcdID")]
        public int OrgVcdID { get; set; }

        /// <summary>
        /// Required makes validation reject a null or empty value even though the type is string?.
        /// </summary>
        [Required]
        [Column("name")]
        [StringLength(100)]
        public string? Name { get; set; }

        [Required]
        [Column("host")]
        [StringLength(255)]
        public string? Host { get; set; }

        [Required]
        [Column("api_version")]
        [StringLength(16)]
        public string? ApiVersion { get; set; }
    }
}
