/*
 * Maps backup_tracking, keyed by the integer BackupTrackingID, with one property per column. The
 * schedule link is a nullable BackupScheduleId with no navigation property. Item, error and
 * warning counts, timestamps and a byte size are stored alongside spec and error text. Unlike the
 * other backup tables modeled here, StatusId is not nullable; BackupDatetime, CreatedAt and the
 * error and warning counters are not nullable either.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ServicesDAO.models
{
    [Table("backup_tracking")]
    public class BackupTracking
    {
        [Key]
        [Column("BackupTrackingID")]
        public int BackupTrackingID { get; set; }

        [Column("backup_schedule_id")]
        public int? BackupScheduleId { get; set; }

        [Column("velero_backup_name")]
        public string? VeleroBackupName { get; set; }

        [Column("backup_uid")]
        public string? BackupUid { get; set; }

        [Column("k8s_context")]
        public string? K8sContext { get; set; }

        [Column("velero_namespace")]
        public string? VeleroNamespace { get; set; }

        [Column("storage_location_name")]
        public string? StorageLocationName { get; set; }

        [Column("phase")]
        public string? Phase { get; set; }

        [Column("start_datetime")]
        public DateTime? StartDatetime { get; set; }

        [Column("completion_datetime")]
        public DateTime? CompletionDatetime { get; set; }

        [Column("expiration_datetime")]
        public DateTime? ExpirationDatetime { get; set; }

        /// <summary>
        /// TtlSpec is a string, whereas BackupSchedule keeps Ttl as a nullable integer, so values
        /// moved between them need converting.
        /// </summary>
        [Column("ttl_spec")]
        public string? TtlSpec { get; set; }

        [Column("total_items")]
        public int? TotalItems { get; set; }

        [Column("items_backed_up")]
        public int? ItemsBackedUp { get; set; }

        [Column("errors_count")]
        public int ErrorsCount { get; set; }

        [Column("warnings_count")]
        public int WarningsCount { get; set; }

        [Column("error_log")]
        public string? ErrorLog { get; set; }

        /// <summary>
        /// Stored as a nullable 64-bit integer, so sizes beyond the int range fit.
        /// </summary>
        [Column("backup_size_bytes")]
        public long? BackupSizeBytes { get; set; }

        [Column("synced_at")]
        public DateTime? SyncedAt { get; set; }

        [Column("created_at")]
        public DateTime CreatedAt { get; set; }

        [Column("updated_at")]
        public DateTime? UpdatedAt { get; set; }

        [Column("backup_specs")]
        public string? BackupSpecs { get; set; }

        [Column("backup_datetime")]
        public DateTime BackupDatetime { get; set; }

        /// <summary>
        /// Not nullable, so an unset StatusId is saved as 0 rather than NULL.
        /// </summary>
        [Column("status_id")]
        public int StatusId { get; set; }
    }
}
