/*
 * Maps periodicity rows, each with a name, Time and DateElement strings, and a nullable
 * IntervalDate integer.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ServicesDAO.models
{
    [Table("periodicity")]
    public class Periodicity
    {
        [Key]
        [Column("id")]
        public int Id { get; set; }

        [Column("name")]
        public string? Name { get; set; }

        [Column("time")]
        public string? Time { get; set; }

        [Column("date_element")]
        public string? DateElement { get; set; }

        /// <summary>
        /// Nullable, so code must treat a missing interval separately from 0.
        /// </summary>
        [Column("interval_date")]
        public int? IntervalDate { get; set; }
    }
}
