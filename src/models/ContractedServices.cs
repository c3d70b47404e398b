/*
 * Maps contracted_services, keyed by ContractedServicesID, as a row of nullable integer ids for a
 * user, backup schedule, plan, firewall and VdcVcdId.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ServicesDAO.models
{
    [Table("contracted_services")]
    public class ContractedServices
    {
        [Key]
        [Column("ContractedServicesID")]
        public int ContractedServicesID { get; set; }

        [Column("user_id")]
        public int? UserId { get; set; }

        /// <summary>
        /// BackupSchedule also stores a ContractedServicesId, so the link between the two tables
        /// can be recorded from either side.
        /// </summary>
        [Column("backup_schedule_id")]
        public int? BackupScheduleId { get; set; }

        [Column("plan_id")]
        public int? PlanId { get; set; }

        [Column("firewall_id")]
        public int? FirewallId { get; set; }

        [Column("vdc_vcd_id")]
        public int? VdcVcdId { get; set; }
    }
}
