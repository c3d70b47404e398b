/*
 * Maps consumption_history rows, each with a required StartDate, an optional EndDate, a nullable
 * 64-bit RequestsQueueId and a PodIdentificator string.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ServicesDAO.models
{
    [Table("consumption_history")]
    public class ConsumptionHistory
    {
        [Key]
        [Column("ConsumptionHistoryID")]
        public int ConsumptionHistoryID { get; set; }

        [Column("start_date")]
        public DateTime StartDate { get; set; }

        /// <summary>
        /// A null EndDate leaves the row with only a start time recorded.
        /// </summary>
        [Column("end_date")]
        public DateTime? EndDate { get; set; }

        [Column("requests_queue_id")]
        public long? RequestsQueueId { get; set; }

        [Column("pod_identificator")]
        public string? PodIdentificator { get; set; }
    }
}
