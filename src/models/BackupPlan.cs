/*
 * Maps a row of backup_plans: a name, a non-nullable decimal price, Resources and Model text, and
 * a nullable active flag.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ServicesDAO.models
{
    [Table("backup_plans")]
    public class BackupPlan
    {
        [Key]
        [Column("BackupPlansID")]
        public int BackupPlansID { get; set; }

        [Column("name")]
        public string? Name { get; set; }

        [Column("price")]
        public decimal Price { get; set; }

        [Column("resources")]
        public string? Resources { get; set; }

        [Column("model")]
        public string? Model { get; set; }

        /// <summary>
        /// Null is a third state besides true and false.
        /// </summary>
        [Column("active")]
        public bool? Active { get; set; }
    }
}
