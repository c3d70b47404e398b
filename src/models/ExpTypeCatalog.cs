/*
 * Maps exp_type_catalog rows, each with a key and a nullable name; ExpTypeValue carries a matching
 * IdexpTypeCatalog column.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ServicesDAO.models
{
    [Table("exp_type_catalog")]
    public class ExpTypeCatalog
    {
        [Key]
        [Column("idexp_type_catalog")]
        public int IdexpTypeCatalog { get; set; }

        [Column("type_catalog_name")]
        public string? TypeCatalogName { get; set; }
    }
}
