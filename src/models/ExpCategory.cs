/*
 * Maps exp_category rows, each with a key and a nullable name; ExpTypeValue carries a matching
 * IdexpCategory column.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ServicesDAO.models
{
    [Table("exp_category")]
    public class ExpCategory
    {
        [Key]
        [Column("idexp_category")]
        public int IdexpCategory { get; set; }

        [Column("exposition_category_name")]
        public string? ExpositionCategoryName { get; set; }
    }
}
