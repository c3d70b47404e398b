/*
 * Maps parameters rows with name, description and value text and a nullable active flag.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ServicesDAO.models
{
    [Table("parameters")]
    public class Parameter
    {
        [Key]
        [Column("idParameters")]
        public int IdParameters { get; set; }

        /// <summary>
        /// C# does not allow a member to share its enclosing type's name, so a property called
        /// Parameter would not compile; ParameterName is mapped to the parameter column instead.
        /// </summary>
        [Column("parameter")]
        public string? ParameterName { get; set; }

        [Column("description")]
        public string? Description { get; set; }

        [Column("value")]
        public string? Value { get; set; }

        [Column("active")]
        public bool? Active { get; set; }
    }
}
