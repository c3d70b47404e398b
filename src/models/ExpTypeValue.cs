/*
 * Maps exp_type_value rows, each storing a Value string and an Identificator under nullable
 * category and type-catalog ids and a nullable 64-bit Idrequestqueue.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ServicesDAO.models
{
    [Table("exp_type_value")]
    public class ExpTypeValue
    {
        [Key]
        [Column("idexp_type_value")]
        public int IdexpTypeValue { get; set; }

        /// <summary>
        /// Typed long, like RequestsQueueId in ConsumptionHistory.
        /// </summary>
        [Column("idrequestqueue")]
        public long? Idrequestqueue { get; set; }

        [Column("idexp_type_catalog")]
        public int? IdexpTypeCatalog { get; set; }

        [Column("idexp_category")]
        public int? IdexpCategory { get; set; }

        [Column("value")]
        public string? Value { get; set; }

        [Column("identificator")]
        public string? Identificator { get; set; }
    }
}
