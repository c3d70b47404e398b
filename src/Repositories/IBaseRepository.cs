using System.Collections.Generic;
using System.Threading.Tasks;

namespace ServicesDAO.Repositories
{
    /// <summary>
    /// Generic interface for base repository operations
    /// </summary>
    /// <typeparam name="T">The entity type that this repository handles</typeparam>
    public interface IBaseRepository<T> where T : class
    {
        /// <summary>
        /// Retrieves all entities of type T, optionally filtered by specific columns and ordered
        /// </summary>
        /// <param name="columns">Optional list of column names to select</param>
        /// <param name="orderBy">Optional list of OrderByClause objects to sort by (adds to default ID sorting)</param>
        /// <returns>List of entities of type T</returns>
        Task<IEnumerable<T>> GetAll(IEnumerable<string>? columns = null, int limit = 1000, IEnumerable<OrderByClause>? orderBy = null);

        /// <summary>
        /// Retrieves a specific entity by its ID
        /// </summary>
        /// <param name="id">The ID of the entity to retrieve</param>
        /// <returns>The entity of type T if found, null otherwise</returns>
        Task<T?> GetById(object id, IEnumerable<string>? columns = null);

        /// <summary>
        /// Creates a new entity
        /// </summary>
        /// <param name="data">Dictionary containing the data to insert</param>
        /// <returns>Tuple containing success status, message, insertId, and error</returns>
        Task<(bool Success, string Message, object? InsertId, string? Error)> Create(Dictionary<string, object> data);

        /// <summary>
        /// Updates an existing entity
        /// </summary>
        /// <param name="id">The ID of the entity to update</param>
        /// <param name="data">Dictionary containing the data to update</param>
        /// <returns>Tuple containing success status, message, type, before and after values, and error</returns>
        Task<(bool Success, string Message, string Type, object? BeforeChangeValues, object? AfterChangeValues, string? Error)> Update(object id, Dictionary<string, object> data);

        /// <summary>
        /// Deletes an entity
        /// </summary>
        /// <param name="id">The ID of the entity to delete</param>
        /// <returns>Tuple containing success status and message</returns>
        Task<(bool Success, string Message)> Delete(object id);

        /// <summary>
        /// Generic search method supporting filters, search term, pagination, and ordering
        /// </summary>
        /// <param name="and">List of AND filter conditions</param>
        /// <param name="or">List of OR filter conditions</param>
        /// <param name="searchTerm">Search term for various search conditions in all columns except the PKID columns</param>
        /// <param name="page">Optional: Page number to use with limit and offset, or when 0 ignores both limit and offset. Limited to 30</param>
        /// <param name="pageSize">Optional: Number of records to fetch per page, or when 0 ignores both limit and offset. Limited to 1000</param>
        /// <param name="orderBy">Optional: Ordering clause, if null or empty will be ordered by the PKID column (multiple IDs are possible). Limited to 10</param>
        /// <param name="columns">Optional: define which columns will be returned, or when is null returns all columns. Request returns 400 Bad Request if requested columns are not available. Limited to 50</param>
        /// <returns>Tuple containing the list of entities and total count</returns>
        Task<(IEnumerable<T> Data, int Total)> Search(IEnumerable<FilterCondition>? and = null, IEnumerable<FilterCondition>? or = null, string? searchTerm = null, int page = 0, int pageSize = 0, IEnumerable<OrderByClause>? orderBy = null, IEnumerable<string>? columns = null);

        /// <summary>
        /// Counts all entities, optionally filtered by conditions
        /// </summary>
        /// <param name="and">Optional list of AND filter conditions</param>
        /// <param name="or">Optional list of OR filter conditions</param>
        /// <returns>The count of entities matching the filters</returns>
        Task<int> Count(IEnumerable<FilterCondition>? and = null, IEnumerable<FilterCondition>? or = null);

        /// <summary>
        /// Creates multiple entities in a single transaction
        /// </summary>
        /// <param name="records">Collection of dictionaries containing data to insert for each record</param>
        /// <returns>Tuple containing success status, message, list of inserted IDs, and error</returns>
        Task<(bool Success, string Message, IEnumerable<object> InsertIds, string? Error)> BulkCreate(IEnumerable<Dictionary<string, object>> records);

        /// <summary>
        /// Creates or updates an entity based on conflict detection (MySQL ON DUPLICATE KEY UPDATE)
        /// </summary>
        /// <param name="data">Dictionary containing the data to insert or update</param>
        /// <param name="conflictFields">Fields to check for conflicts (e.g., unique constraints)</param>
        /// <returns>Tuple containing success status, message, type, insertId (or null if updated), and error</returns>
        Task<(bool Success, string Message, string Type, object? InsertId, string? Error)> Upsert(Dictionary<string, object> data, IEnumerable<string> conflictFields);

        /// <summary>
        /// Updates multiple entities matching specified filters with the provided data
        /// </summary>
        /// <param name="and">List of AND filter conditions to match records for update</param>
        /// <param name="or">List of OR filter conditions to match records for update</param>
        /// <param name="data">Dictionary containing the data to update</param>
        /// <returns>Tuple containing success status, message, and number of affected rows</returns>
        Task<(bool Success, string Message, int RowsAffected, string? Error)> BulkUpdate(IEnumerable<FilterCondition>? and, IEnumerable<FilterCondition>? or, Dictionary<string, object> data);

        /// <summary>
        /// Deletes multiple entities matching specified filters
        /// </summary>
        /// <param name="and">List of AND filter conditions to match records for deletion</param>
        /// <param name="or">List of OR filter conditions to match records for deletion</param>
        /// <returns>Tuple containing success status, message, and number of affected rows</returns>
        Task<(bool Success, string Message, int RowsAffected, string? Error)> BulkDelete(IEnumerable<FilterCondition>? and = null, IEnumerable<FilterCondition>? or = null);
    }
}
