/*
 * Maps container_images rows, each holding repository and chart strings, HelmOptions and YmlFile
 * text, and nullable custom-manifest, default and active flags. Each row refers to a service by a
 * nullable ServicesId.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ServicesDAO.models
{
    [Table("container_images")]
    public class ContainerImages
    {
        [Key]
        [Column("id")]
        public int Id { get; set; }

        [Column("name")]
        public string? Name { get; set; }

        [Column("repository_url")]
        public string? RepositoryUrl { get; set; }

        [Column("chart_path")]
        public string? ChartPath { get; set; }

        [Column("available_versions")]
        public string? AvailableVersions { get; set; }

        [Column("chart_version")]
        public string? ChartVersion { get; set; }

        [Column("helm_options")]
        public string? HelmOptions { get; set; }

        [Column("is_custom_manifest")]
        public bool? IsCustomManifest { get; set; }

        [Column("yml_file")]
        public string? YmlFile { get; set; }

        /// <summary>
        /// The column is named default, which is a SQL keyword; the Column attribute keeps that
        /// exact name, and the provider quotes it in generated SQL.
        /// </summary>
        [Column("default")]
        public bool? Default { get; set; }

        [Column("services_id")]
        public int? ServicesId { get; set; }

        [Column("active")]
        public bool? Active { get; set; }
    }
}
