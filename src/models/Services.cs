/*
 * Maps the services table: a named service of one product type, with its description, event ids
 * text, optional form template, active flag, last update time, base price, logo URL and
 * visibility.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ServicesDAO.models
{
    [Table("services")]
    public class Services
    {
        [Key]
        [Column("ServicesID")]
        public int ServicesID { get; set; }

        [Required]
        [StringLength(255)]
        [Column("name")]
        public string Name { get; set; } = null!;

        [Required]
        [Column("product_type_id")]
        public int ProductTypeID { get; set; }

        /// <summary>
        /// Event ids are held as one string of at most 25 characters, not as a list.
        /// </summary>
        [Required]
        [StringLength(25)]
        [Column("events_ids")]
        public string EventsIDs { get; set; } = null!;

        /// <summary>
        /// TypeName text makes this a text column, so unlike the other strings here it has no
        /// StringLength cap.
        /// </summary>
        [Required]
        [Column("description", TypeName = "text")]
        public string Description { get; set; } = null!;

        [StringLength(255)]
        [Column("form_tmplt")]
        public string? FormTmplt { get; set; }

        [Required]
        [Column("active")]
        public bool Active { get; set; }

        [Required]
        [Column("last_update")]
        public DateTime LastUpdate { get; set; }

        [Column("base_price")]
        public int? BasePrice { get; set; }

        [StringLength(45)]
        [Column("service_logo_url")]
        public string? ServiceLogoUrl { get; set; }

        [Column("visible")]
        public bool? Visible { get; set; }
    }
}
