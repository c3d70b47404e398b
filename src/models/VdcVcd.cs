using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ServicesDAO.models
{
    /// <summary>
    /// A VDC of an organization; ContractedServices.VdcVcdId points at a row here.
    /// </summary>
    [Table("vdc_vcd")]
    public class VdcVcd
    {
        [Key]
        [Column("VdcVcdID")]
        public int VdcVcdID { get; set; }

        [Column("vdc_name")]
        public string? VdcName { get; set; }

        [Column("urn_id")]
        public string? UrnId { get; set; }

        [Column("subscription_id")]
        public int? SubscriptionId { get; set; }

        [Column("org_id")]
        public int? OrgId { get; set; }

        [Column("bactive")]
        public bool? Bactive { get; set; }
    }
}
