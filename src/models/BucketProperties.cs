/*
 * Maps bucket_properties, pairing a bucket name and the SecretKY and AccessKY strings with a
 * non-nullable IdOrgBuckets integer column.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ServicesDAO.models
{
    [Table("bucket_properties")]
    public class BucketProperties
    {
        [Key]
        [Column("idbucket_properties")]
        public int IdbucketProperties { get; set; }

        [Column("bucketName")]
        public string? BucketName { get; set; }

        [Column("secretKY")]
        public string? SecretKY { get; set; }

        [Column("accessKY")]
        public string? AccessKY { get; set; }

        /// <summary>
        /// Not nullable, so every row carries a value, which is 0 if unset.
        /// </summary>
        [Column("idOrg_buckets")]
        public int IdOrgBuckets { get; set; }
    }
}
