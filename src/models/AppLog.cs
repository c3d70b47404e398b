/*
 * Maps each row of the logs table to an object, with every column except the key nullable.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ServicesDAO.models
{
    [Table("logs")]
    public class AppLog
    {
        [Key]
        [Column("id")]
        public int Id { get; set; }

        [Column("log_time")]
        public DateTime? LogTime { get; set; }

        [Column("log_level")]
        public string? LogLevel { get; set; }

        [Column("message")]
        public string? Message { get; set; }
    }
}
