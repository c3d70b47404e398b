/*
 * Maps cluster rows, linking each row to a Region through Idregion, alongside context, TipoNube
 * and DNS strings.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ServicesDAO.models
{
    [Table("cluster")]
    public class Cluster
    {
        [Key]
        [Column("idcluster")]
        public int IdCluster { get; set; }

        [Column("k8scontext")]
        public string? K8sContext { get; set; }

        [Column("context")]
        public string? Context { get; set; }

        [Column("tipo_nube")]
        public string? TipoNube { get; set; }

        /// <summary>
        /// The ForeignKey attribute on Region names Idregion; because it is a non-nullable int, the
        /// relationship is required, while Region stays null unless it is loaded.
        /// </summary>
        [Column("idregion")]
        public int Idregion { get; set; }

        [Column("dns_zone")]
        public string? DnsZone { get; set; }

        [Column("dns_resolver_ip")]
        public string? DnsResolverIp { get; set; }

        // Navegación
        [ForeignKey(nameof(Idregion))]
        public Region? Region { get; set; }
    }
}
