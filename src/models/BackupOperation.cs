/*
 * Maps the backup_operations table through data annotations, one property per column, keyed by a
 * 64-bit BackupOperationsID. Most columns are nullable and are stored as NULL when unset. Attempts
 * and RequestDatetime are not nullable, so they hold 0 and DateTime.MinValue until assigned.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ServicesDAO.models
{
    [Table("backup_operations")]
    public class BackupOperation
    {
        [Key]
        [Column("BackupOperationsID")]
        public long BackupOperationsID { get; set; }

        [Column("backup_schedule_id")]
        public int? BackupScheduleId { get; set; }

        [Column("backup_restore_id")]
        public int? BackupRestoreId { get; set; }

        [Column("operation")]
        public string? Operation { get; set; }

        [Column("target_type")]
        public string? TargetType { get; set; }

        [Column("target_name")]
        public string? TargetName { get; set; }

        [Column("k8s_context")]
        public string? K8sContext { get; set; }

        [Column("velero_namespace")]
        public string? VeleroNamespace { get; set; }

        [Column("payload")]
        public string? Payload { get; set; }

        [Column("supply")]
        public bool? Supply { get; set; }

        [Column("status_id")]
        public int? StatusId { get; set; }

        [Column("attempts")]
        public int Attempts { get; set; }

        [Column("error_log")]
        public string? ErrorLog { get; set; }

        [Column("requested_by_user_id")]
        public int? RequestedByUserId { get; set; }

        [Column("request_datetime")]
        public DateTime RequestDatetime { get; set; }

        [Column("applied_datetime")]
        public DateTime? AppliedDatetime { get; set; }
    }
}
