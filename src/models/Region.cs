/*
 * Maps the region table and its Cluster collection.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ServicesDAO.models
{
    [Table("region")]
    public class Region
    {
        [Key]
        [Column("idregion")]
        public int Idregion { get; set; }

        /// <summary>
        /// C# forbids a member named Region inside class Region, so the region column maps to
        /// RegionName.
        /// </summary>
        [Column("region")]
        public string RegionName { get; set; }

        public ICollection<Cluster> Clusters { get; set; }
    }
}
