/*
 * Maps org_buckets rows, tying a non-nullable IdOrgVcdID to group id and group name strings and a
 * nullable Idregion.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ServicesDAO.models
{
    [Table("org_buckets")]
    public class OrgBucket
    {
        [Key]
        [Column("idorg_buckets")]
        public int IdorgBuckets { get; set; }

        /// <summary>
        /// Not nullable, so an unset value is stored as 0.
        /// </summary>
        [Column("idOrgVcdID")]
        public int IdOrgVcdID { get; set; }

        [Column("groupId")]
        public string? GroupId { get; set; }

        [Column("groupName")]
        public string? GroupName { get; set; }

        [Column("idregion")]
        public int? Idregion { get; set; }
    }
}
