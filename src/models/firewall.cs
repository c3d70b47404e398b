/*
 * Maps firewall rows, each holding an IPs string and nullable IsSegment and Supply flags under the
 * integer FirewallID.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ServicesDAO.models
{
    [Table("firewall")]
    public class Firewall
    {
        [Key]
        [Column("FirewallID")]
        public int FirewallID { get; set; }

        /// <summary>
        /// All addresses for a row share one string column.
        /// </summary>
        [Column("IPs")]
        public string? IPs { get; set; }

        [Column("is_segment")]
        public bool? IsSegment { get; set; }

        [Column("supply")]
        public bool? Supply { get; set; }
    }
}
