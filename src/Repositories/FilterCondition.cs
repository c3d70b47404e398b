namespace ServicesDAO.Repositories
{
    /// <summary>
    /// A single filter condition: a field, an operator, a value and an optional second value.
    /// </summary>
    public record FilterCondition(string Field, string Op, string Value, string? Value2 = null);

    /// <summary>
    /// An ORDER BY clause for a single column.
    /// </summary>
    public record OrderByClause(string Field, string Direction = "asc");
}
