using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ServicesDAO.models
{
    /// <summary>
    /// Price of one resource.
    /// </summary>
    [Table("price_resources")]
    public class PriceResource
    {
        [Key]
        [Column("id")]
        public int Id { get; set; }

        [Column("resource")]
        public string? Resource { get; set; }

        [Column("price")]
        public decimal Price { get; set; }
    }
}
