/*
 * Describes a permission object as JSON, with JsonPropertyName fixing each key: the three text
 * fields keep PascalCase while the id lists use snake_case keys such as "product_type". The lists
 * start empty, so a new instance serializes them as [] and JSON lacking a key still yields an
 * empty list.
 */
using System.Collections.Generic;

using System.Text.Json.Serialization;
//PermissionSet Implementation
namespace ServicesDAO.models.ServicesDAO.Models
{
    public class PermissionSet
    {
        [JsonPropertyName("Name")]
        public string Name { get; set; }
    
        [JsonPropertyName("Identifier")]
        public string Identifier { get; set; }
                
        [JsonPropertyName("AdministrationAccess")]
        public string AdministrationAccess { get; set; }
        
        [JsonPropertyName("product_type")]
        public List<int> ProductType { get; set; } = new List<int>();
        
        [JsonPropertyName("services")]
        public List<int> Services { get; set; } = new List<int>();
        
        [JsonPropertyName("container_images")]
        public List<int> ContainerImages { get; set; } = new List<int>();
        
        [JsonPropertyName("plans")]
        public List<int> Plans { get; set; } = new List<int>();
    }
}
