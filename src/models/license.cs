/*
 * Maps licenses rows, each with a name, a specs string and a non-nullable ContractedServicesId
 * that holds 0 until it is set.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ServicesDAO.models
{
    [Table("licenses")]
    public class License
    {
        [Key]
        [Column("idlicenses")]
        public int Idlicenses { get; set; }

        [Column("name")]
        public string? Name { get; set; }

        [Column("specs")]
        public string? Specs { get; set; }

        [Column("contracted_services_id")]
        public int ContractedServicesId { get; set; }

    }
}
