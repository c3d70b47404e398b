/*
 * Maps the product_type table, which describes a kind of product by name, optional description,
 * availability flag, steps text and optional identification key.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ServicesDAO.models
{
    [Table("product_type")]
    public class ProductType
    {
        [Key]
        [Column("id")]
        public int Id { get; set; }

        /// <summary>
        /// The = null! initializer only silences nullable warnings; the string stays null until
        /// something assigns it.
        /// </summary>
        [Required]
        [StringLength(50)]
        [Column("product_name")]
        public string ProductName { get; set; } = null!;

        [StringLength(255)]
        [Column("product_dsc")]
        public string? ProductDsc { get; set; }

        [Required]
        [Column("is_available")]
        public bool IsAvailable { get; set; }

        [StringLength(100)]
        [Column("steps")]
        public string Steps { get; set; } = null!;

        [StringLength(45)]
        [Column("identification_key")]
        public string? IdentificationKey { get; set; }
    }
}
