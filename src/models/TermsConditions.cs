/*
 * Maps terms_conditions: a terms text, optionally tied to one service and flagged active.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ServicesDAO.models;

[Table("terms_conditions")]
public class TermsConditions
{
    [Key]
    [Column("idterms_conditions")]
    public int IdtermsConditions { get; set; }

    /// <summary>
    /// C# forbids a member named TermsConditions inside class TermsConditions, so the text column
    /// maps to TermsConditionsText.
    /// </summary>
    [Column("terms_conditions")]
    public string TermsConditionsText { get; set; }

    [Column("idservice")]
    public int? Idservice { get; set; }

    [Column("bactive")]
    public bool? Bactive { get; set; }
}
