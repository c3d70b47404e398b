/*
 * Generic Entity Framework Core repository for any entity class T. It takes field names as strings
 * and maps them onto T's public properties by reflection, matching names case-insensitively. Reads
 * build IQueryable pipelines from FilterCondition and OrderByClause lists, turned into expression
 * trees so the provider can translate them. Writes convert incoming dictionary values with
 * ConvertValue, stamp CreatedAt/UpdatedAt when T has them, and save through the one shared
 * context. The write methods catch exceptions and report them in a result tuple. GetAll, GetById,
 * Search and Count let exceptions propagate to the caller.
 */
using Microsoft.EntityFrameworkCore;
using ServicesDAO.Data;
using System.Linq.Expressions;
using System.Reflection;

namespace ServicesDAO.Repositories;

/// <summary>
/// Every method works on the single context given to the constructor, so entities tracked by one
/// call stay in that context for later calls.
/// </summary>
public class BaseRepository<T> : IBaseRepository<T> where T : class
{
    /// <summary>
    /// Used for SaveChangesAsync and for reading key metadata from the EF model in
    /// GetPrimaryKeyValue and CoerceToPkType.
    /// </summary>
    private readonly CloudServicesDbContext _context;
    /// <summary>
    /// Cached once so each method queries and adds through the same set.
    /// </summary>
    private readonly DbSet<T> _dbSet;

    public BaseRepository(CloudServicesDbContext context)
    {
        _context = context;
        _dbSet = context.Set<T>();
    }

    // GET ALL — con límite por defecto y soporte de ordenamiento
    public async Task<IEnumerable<T>> GetAll(
        IEnumerable<string>? columns = null,
        int limit = 1000,
        IEnumerable<OrderByClause>? orderBy = null)
    {
        // A zero or negative limit falls back to 1000. For example, -5 becomes 1000 and 50 stays
        // 50. Without orderBy, Take returns rows in whatever order the database yields them.
        var effectiveLimit = limit > 0 ? limit : 1000;

        // AsNoTracking means the returned entities are detached, so editing them does not feed any
        // later SaveChangesAsync.
        var query = ApplyOrderBy(_dbSet.AsNoTracking(), orderBy);
        return await query.Take(effectiveLimit).ToListAsync();
    }

    // GET BY ID
    public async Task<T?> GetById(object id, IEnumerable<string>? columns = null)
    {
        // FindAsync needs the key in the key property's CLR type, so a string "42" is turned into
        // 42 for an int key first.
        var coercedId = CoerceToPkType(id);
        // Returns null when no row has that key.
        return await _dbSet.FindAsync(coercedId);
    }

    // CREATE
    public async Task<(bool Success, string Message, object? InsertId, string? Error)>
        Create(Dictionary<string, object> data)
    {
        try
        {
            // Needs a public parameterless constructor on T. If there is none, the exception lands
            // in the catch below and becomes a failure result.
            var entity = Activator.CreateInstance<T>();
            // Data is applied before the audit stamps, so any CreatedAt/UpdatedAt sent in data is
            // overwritten with the current UTC time.
            ApplyData(entity, data);
            ApplyAuditCreate(entity);

            await _dbSet.AddAsync(entity);
            await _context.SaveChangesAsync();

            // The key is read after SaveChangesAsync so that database-generated identity values
            // are already filled in.
            return (true, "Registro insertado correctamente.", GetPrimaryKeyValue(entity), null);
        }
        catch (Exception ex)
        {
            // The inner exception's message is preferred because EF usually wraps the database
            // error inside an update exception.
            return (false, "Ocurrió un error al insertar el registro.", null,
                ex.InnerException?.Message ?? ex.Message);
        }
    }

    // UPDATE
    public async Task<(bool Success, string Message, string Type, object? BeforeChangeValues,
        object? AfterChangeValues, string? Error)>
        Update(object id, Dictionary<string, object> data)
    {
        try
        {
            // Coerced the same way as in GetById before the lookup.
            id = CoerceToPkType(id);
            var entity = await _dbSet.FindAsync(id);
            if (entity == null)
                return (false, "Registro no encontrado.", "error", null, null, null);

            // Snapshot is taken before any change and is keyed by the caller's keys as given, so a
            // key that matches no property maps to null.
            var before = data.Keys.ToDictionary(k => k, k => GetPropertyValue(entity, k));

            bool changed = false;
            foreach (var kv in data)
            {
                var prop = typeof(T).GetProperty(kv.Key,
                    BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
                // Unknown or read-only keys are skipped without error.
                if (prop == null || !prop.CanWrite) continue;

                var converted = ConvertValue(kv.Value, prop.PropertyType);
                var currentVal = prop.GetValue(entity);
                // Compares the boxed values. A current 5 and a converted 5 of the same type are
                // equal and do not count as a change.
                if (!Equals(currentVal, converted))
                {
                    prop.SetValue(entity, converted);
                    changed = true;
                }
            }

            // When nothing differs, nothing is saved and UpdatedAt is left alone. The result has
            // Success false with type "info".
            if (!changed)
                return (false, "No se realizó ningún cambio.", "info", null, null, null);

            // UpdatedAt is stamped only when at least one property really changed.
            ApplyAuditUpdate(entity);
            await _context.SaveChangesAsync();

            // Read from the same tracked entity after saving, with the same keys as the before
            // snapshot, so the two can be compared key by key.
            var after = data.Keys.ToDictionary(k => k, k => GetPropertyValue(entity, k));
            return (true, "Registro actualizado correctamente.", "success", before, after, null);
        }
        catch (Exception ex)
        {
            return (false, "Ocurrió un error al actualizar el registro.", "error", null, null,
                ex.InnerException?.Message ?? ex.Message);
        }
    }

    // DELETE
    public async Task<(bool Success, string Message)> Delete(object id)
    {
        try
        {
            id = CoerceToPkType(id);
            // Not found returns false without touching the database further.
            var entity = await _dbSet.FindAsync(id);
            if (entity == null)
                return (false, "Registro no encontrado.");

            // The entity is tracked from FindAsync, so Remove marks it deleted and
            // SaveChangesAsync issues the delete.
            _dbSet.Remove(entity);
            await _context.SaveChangesAsync();

            return (true, "Registro eliminado correctamente.");
        }
        catch (Exception ex)
        {
            // Unlike the other writes, the failure message is the exception text itself.
            return (false, ex.InnerException?.Message ?? ex.Message);
        }
    }

    // SEARCH — con paginación, total y soporte de ordenamiento
    public async Task<(IEnumerable<T> Data, int Total)> Search(
        IEnumerable<FilterCondition>? and = null,
        IEnumerable<FilterCondition>? or = null,
        string? searchTerm = null,
        int page = 0,
        int pageSize = 0,
        IEnumerable<OrderByClause>? orderBy = null,
        IEnumerable<string>? columns = null)
    {
        // Starts from the untracked AND/OR-filtered query. An invalid condition throws
        // ArgumentException out of Search.
        IQueryable<T> query = BuildFilteredQuery(and, or);

        // Búsqueda de texto (LIKE sobre columnas string)
        if (!string.IsNullOrWhiteSpace(searchTerm))
        {
            // One lambda parameter is shared by every property access so all the OR branches
            // belong to a single Func<T,bool>.
            var param = Expression.Parameter(typeof(T), "x");
            Expression? combined = null;

            // Builds (x.A != null && x.A.Contains(term)) || (x.B != null && x.B.Contains(term))
            // over every string property. For Name and Email with "ab", a row matches if either
            // contains "ab".
            foreach (var prop in typeof(T).GetProperties().Where(p => p.PropertyType == typeof(string)))
            {
                var propAccess = Expression.Property(param, prop);
                var notNull = Expression.NotEqual(propAccess, Expression.Constant(null, typeof(string)));
                var contains = Expression.Call(propAccess,
                    typeof(string).GetMethod("Contains", new[] { typeof(string) })!,
                    Expression.Constant(searchTerm));
                var safeCall = Expression.AndAlso(notNull, contains);
                combined = combined == null ? safeCall : Expression.OrElse(combined, safeCall);
            }

            // If T has no string properties, combined stays null and the search term is ignored.
            if (combined != null)
                query = query.Where(Expression.Lambda<Func<T, bool>>(combined, param));
        }

        // Ordering is applied after filtering and before Skip/Take so each page is cut from the
        // sorted result.
        query = ApplyOrderBy(query, orderBy);

        // Paginación real con total
        if (page > 0)
        {
            // Default page size is 10. Page 3 with size 20 skips 40 rows and takes the next 20.
            var effectivePageSize = pageSize > 0 ? pageSize : 10;
            // Counted before Skip/Take, so Total is the number of matches across all pages.
            var total = await query.CountAsync();
            var records = await query
                .Skip((page - 1) * effectivePageSize)
                .Take(effectivePageSize)
                .ToListAsync();
            return (records, total);
        }

        // With page 0 or below, every matching row is returned and Total is reported as 0.
        var all = await query.ToListAsync();
        return (all, 0);
    }

    // COUNT
    public async Task<int> Count(
        IEnumerable<FilterCondition>? and = null,
        IEnumerable<FilterCondition>? or = null)
    {
        // Uses the same filter rules as Search, so an invalid condition throws here too.
        return await BuildFilteredQuery(and, or).CountAsync();
    }

    // BULK CREATE
    public async Task<(bool Success, string Message, IEnumerable<object> InsertIds, string? Error)>
        BulkCreate(IEnumerable<Dictionary<string, object>> records)
    {
        try
        {
            var entities = new List<T>();
            // Entities are built first. A conversion error in any record throws before anything is
            // added, so none are saved.
            foreach (var data in records)
            {
                var entity = Activator.CreateInstance<T>();
                ApplyData(entity, data);
                ApplyAuditCreate(entity);
                entities.Add(entity);
            }

            // All records go in with one SaveChangesAsync call.
            await _dbSet.AddRangeAsync(entities);
            await _context.SaveChangesAsync();

            // Keys are read after saving, in the same order as the input records. Composite keys
            // come back as dictionaries.
            var ids = entities.Select(e => GetPrimaryKeyValue(e)).Cast<object>().ToList();
            return (true, $"{entities.Count} registros insertados correctamente.", ids, null);
        }
        catch (Exception ex)
        {
            return (false, "Ocurrió un error en la inserción masiva.", Enumerable.Empty<object>(),
                ex.InnerException?.Message ?? ex.Message);
        }
    }

    // UPSERT
    public async Task<(bool Success, string Message, string Type, object? InsertId, string? Error)>
        Upsert(Dictionary<string, object> data, IEnumerable<string> conflictFields)
    {
        try
        {
            // A case-insensitive copy lets conflict field "email" find the data key "Email".
            var dataCI = new Dictionary<string, object>(data, StringComparer.OrdinalIgnoreCase);

            // Tracked on purpose: a matching row found here is modified in place and saved by
            // SaveChangesAsync.
            var query = _dbSet.AsQueryable();
            foreach (var field in conflictFields)
            {
                if (!dataCI.TryGetValue(field, out var value))
                    return (false, $"El campo de conflicto '{field}' no está presente en los datos", "error", null, null);

                // Each conflict field adds its own Where, so all of them must match, e.g. Email =
                // x AND TenantId = y.
                var filter = BuildEqualityFilter(field, value);
                // A conflict field that is not a property of T is an error, like a missing one.
                if (filter == null)
                    return (false, $"El campo de conflicto '{field}' no es una propiedad del modelo", "error", null, null);
                query = query.Where(filter);
            }

            // If several rows match the conflict fields, only the first returned is updated.
            var existing = await query.FirstOrDefaultAsync();

            if (existing != null)
            {
                bool changed = false;
                // Iterates all data, conflict fields included. Those already equal the stored
                // values, so they never count as changes.
                foreach (var kv in data)
                {
                    var prop = typeof(T).GetProperty(kv.Key,
                        BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
                    if (prop == null || !prop.CanWrite) continue;
                    var converted = ConvertValue(kv.Value, prop.PropertyType);
                    if (!Equals(prop.GetValue(existing), converted))
                    {
                        prop.SetValue(existing, converted);
                        changed = true;
                    }
                }

                // Unlike Update, an unchanged upsert reports Success true with type "info".
                if (!changed)
                    return (true, "No se realizó ningún cambio.", "info", null, null);

                ApplyAuditUpdate(existing);
                await _context.SaveChangesAsync();
                // The update path returns no InsertId. Only the insert path below reports a key.
                return (true, "Registro actualizado correctamente (upsert).", "success", null, null);
            }
            else
            {
                // No match, so a new entity is built exactly as in Create.
                var entity = Activator.CreateInstance<T>();
                ApplyData(entity, data);
                ApplyAuditCreate(entity);
                await _dbSet.AddAsync(entity);
                await _context.SaveChangesAsync();
                return (true, "Registro insertado correctamente (upsert).", "success", GetPrimaryKeyValue(entity), null);
            }
        }
        catch (Exception ex)
        {
            return (false, "Ocurrió un error en el upsert.", "error", null, ex.InnerException?.Message ?? ex.Message);
        }
    }

    // BULK UPDATE
    public async Task<(bool Success, string Message, int RowsAffected, string? Error)>
        BulkUpdate(IEnumerable<FilterCondition> and, IEnumerable<FilterCondition> or,
                   Dictionary<string, object> data)
    {
        try
        {
            // Rows are loaded into memory and changed one by one, so each gets its UpdatedAt
            // stamp. With no conditions, every row is updated; an invalid condition is an error.
            var entities = await BuildFilteredQuery(and, or, noTracking: false).ToListAsync();
            // No matching rows is a success with zero rows affected, not an error.
            if (entities.Count == 0)
                return (true, "No se encontraron registros para actualizar.", 0, null);

            // Counts entities with at least one real change, not properties.
            int changed = 0;
            foreach (var entity in entities)
            {
                bool entityChanged = false;
                foreach (var kv in data)
                {
                    var prop = typeof(T).GetProperty(kv.Key,
                        BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
                    if (prop == null || !prop.CanWrite) continue;
                    var converted = ConvertValue(kv.Value, prop.PropertyType);
                    if (!Equals(prop.GetValue(entity), converted))
                    {
                        prop.SetValue(entity, converted);
                        entityChanged = true;
                    }
                }
                // Only entities that actually changed get a new UpdatedAt.
                if (entityChanged)
                {
                    ApplyAuditUpdate(entity);
                    changed++;
                }
            }

            // When no entity differs, SaveChangesAsync is not called.
            if (changed == 0)
                return (true, "No se realizaron cambios.", 0, null);

            // One SaveChangesAsync writes every modified entity.
            await _context.SaveChangesAsync();
            return (true, $"{changed} registros actualizados correctamente.", changed, null);
        }
        catch (Exception ex)
        {
            return (false, "Ocurrió un error al actualizar los registros.", 0,
                ex.InnerException?.Message ?? ex.Message);
        }
    }

    // BULK DELETE
    public async Task<(bool Success, string Message, int RowsAffected, string? Error)>
        BulkDelete(IEnumerable<FilterCondition>? and = null, IEnumerable<FilterCondition>? or = null)
    {
        try
        {
            // With no conditions, this loads and deletes every row of the table; an invalid
            // condition is an error. The rows are loaded first and removed in a single SaveChanges.
            var entities = await BuildFilteredQuery(and, or, noTracking: false).ToListAsync();
            // An empty match is reported as a success with zero rows.
            if (entities.Count == 0)
                return (true, "No se encontraron registros para eliminar.", 0, null);

            // Every loaded entity is marked deleted, and the count returned is the number loaded.
            _dbSet.RemoveRange(entities);
            await _context.SaveChangesAsync();
            return (true, $"{entities.Count} registros eliminados correctamente.", entities.Count, null);
        }
        catch (Exception ex)
        {
            return (false, "Ocurrió un error al eliminar los registros.", 0,
                ex.InnerException?.Message ?? ex.Message);
        }
    }

    // ─── Helpers privados ────────────────────────────────────────────────────

    private IQueryable<T> BuildFilteredQuery(
        IEnumerable<FilterCondition>? and,
        IEnumerable<FilterCondition>? or,
        bool noTracking = true)
    {
        // Reads use no tracking. BulkUpdate and BulkDelete pass false so the loaded entities are
        // tracked and their changes or removals are saved.
        IQueryable<T> query = noTracking ? _dbSet.AsNoTracking() : _dbSet;
        // One parameter is shared by every condition, since a lambda's body may only refer to its
        // own parameter.
        var param = Expression.Parameter(typeof(T), "x");

        // Condiciones AND
        var andList = and?.ToList();
        // AND conditions become one Where, and OR conditions become a second Where. The result is
        // (a AND b) AND (c OR d). A null or empty list adds no filter, so the query matches every
        // row. A condition that fails to build throws instead of being left out.
        if (andList?.Count > 0)
        {
            Expression? andExpr = null;
            foreach (var fc in andList)
            {
                var expr = BuildFilter(fc, param)
                    ?? throw new ArgumentException($"Condición de filtro no válida: {fc}");
                andExpr = andExpr == null ? expr : Expression.AndAlso(andExpr, expr);
            }
            if (andExpr != null)
                query = query.Where(Expression.Lambda<Func<T, bool>>(andExpr, param));
        }

        // Condiciones OR
        var orList = or?.ToList();
        if (orList?.Count > 0)
        {
            Expression? orExpr = null;
            foreach (var fc in orList)
            {
                var expr = BuildFilter(fc, param)
                    ?? throw new ArgumentException($"Condición de filtro no válida: {fc}");
                orExpr = orExpr == null ? expr : Expression.OrElse(orExpr, expr);
            }
            if (orExpr != null)
                query = query.Where(Expression.Lambda<Func<T, bool>>(orExpr, param));
        }

        return query;
    }

    // Ordenamiento dinámico
    private static IQueryable<T> ApplyOrderBy(IQueryable<T> query, IEnumerable<OrderByClause>? orderBy)
    {
        // A null list leaves the query as it is. An empty list gives the same result through the
        // ordered ?? query fallback.
        if (orderBy == null) return query;

        IOrderedQueryable<T>? ordered = null;
        foreach (var clause in orderBy)
        {
            var prop = typeof(T).GetProperty(clause.Field,
                BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
            // Fields that do not match a property are skipped silently, and the next valid clause
            // may then become the primary sort.
            if (prop == null) continue;

            var param = Expression.Parameter(typeof(T), "x");
            var lambda = Expression.Lambda(Expression.Property(param, prop), param);
            // Any direction other than "desc", such as "asc", "" or a typo, sorts ascending.
            var descending = clause.Direction.Equals("desc", StringComparison.OrdinalIgnoreCase);

            // The first valid clause starts the ordering and later ones refine it. For example,
            // [{Name,asc},{Age,desc}] becomes OrderBy(Name).ThenByDescending(Age).
            var methodName = ordered == null
                ? (descending ? "OrderByDescending" : "OrderBy")
                : (descending ? "ThenByDescending" : "ThenBy");

            // Picks the two-parameter overload (source, keySelector) rather than the one taking a
            // comparer. It is closed over the property type because the lambda is built untyped.
            var method = typeof(Queryable).GetMethods()
                .First(m => m.Name == methodName && m.GetParameters().Length == 2)
                .MakeGenericMethod(typeof(T), prop.PropertyType);

            // The first call receives the plain query, later calls receive the ordered one.
            ordered = (IOrderedQueryable<T>)method.Invoke(null, new object[] { ordered ?? query, lambda })!;
        }

        return ordered ?? query;
    }

    private static void ApplyAuditCreate(T entity)
    {
        // One timestamp is taken so that CreatedAt and UpdatedAt are identical on a new row.
        var now = DateTime.UtcNow;
        SetDateIfExists(entity, "CreatedAt", now);
        SetDateIfExists(entity, "UpdatedAt", now);
    }

    private static void ApplyAuditUpdate(T entity)
    {
        SetDateIfExists(entity, "UpdatedAt", DateTime.UtcNow);
    }

    private static void SetDateIfExists(T entity, string propName, DateTime value)
    {
        var prop = typeof(T).GetProperty(propName,
            BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
        if (prop == null || !prop.CanWrite) return;
        // Unwraps DateTime? and DateTimeOffset? so nullable audit columns are stamped too.
        var propType = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;
        // Audit properties of any other type, for example a string CreatedAt, are left untouched.
        if (propType != typeof(DateTime) && propType != typeof(DateTimeOffset)) return;
        // From a UTC DateTime, new DateTimeOffset gives offset zero. Any failure while setting is
        // swallowed and the property keeps its value.
        try
        {
            if (propType == typeof(DateTimeOffset))
                prop.SetValue(entity, new DateTimeOffset(value));
            else
                prop.SetValue(entity, Convert.ChangeType(value, propType));
        }
        catch { }
    }

    /// <summary>
    /// Keys that match no writable property are ignored. A conversion failure throws up to the
    /// calling write method's catch.
    /// </summary>
    private void ApplyData(T entity, Dictionary<string, object> data)
    {
        foreach (var kv in data)
        {
            var prop = typeof(T).GetProperty(kv.Key,
                BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
            if (prop == null || !prop.CanWrite) continue;
            prop.SetValue(entity, ConvertValue(kv.Value, prop.PropertyType));
        }
    }

    // Obtiene el valor de la(s) PK del entity para puede usar composite key como objeto/diccionario
    private object? GetPrimaryKeyValue(T entity)
    {
        // Key names come from the EF model, so keys configured fluently or by convention are found
        // as well as attributed ones.
        var pkNames = _context.Model
            .FindEntityType(typeof(T))
            ?.FindPrimaryKey()
            ?.Properties
            .Select(p => p.Name)
            .ToList();

        if (pkNames == null || pkNames.Count == 0) return null;
        // A single key returns its raw value. A composite key returns a name-to-value dictionary,
        // e.g. {OrderId: 7, LineNo: 2}.
        if (pkNames.Count == 1)
            return typeof(T).GetProperty(pkNames[0])?.GetValue(entity);

        return pkNames.ToDictionary(
            name => name,
            name => typeof(T).GetProperty(name)?.GetValue(entity));
    }

    /// <summary>
    /// Returns null for a key that matches no property, which is how Update's snapshots get null
    /// entries.
    /// </summary>
    private static object? GetPropertyValue(T entity, string key)
        => typeof(T).GetProperty(key,
            BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance)
            ?.GetValue(entity);

    // Construye expresión eq para el upsert usando el mismo patrón de ConvertValue
    private Expression<Func<T, bool>>? BuildEqualityFilter(string propertyName, object value)
    {
        // An unknown property yields null, which Upsert turns into an error result.
        var prop = typeof(T).GetProperty(propertyName,
            BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
        if (prop == null) return null;

        var param = Expression.Parameter(typeof(T), "x");
        var member = Expression.Property(param, prop);
        // ConvertValue may throw here. Upsert's catch turns that into a failure result.
        var convertedVal = ConvertValue(value, prop.PropertyType);
        // The constant is typed as the property type so both operands of Equal match, e.g. an int?
        // column compared with an int? 5.
        var valueExpr = Expression.Constant(convertedVal, prop.PropertyType);

        return Expression.Lambda<Func<T, bool>>(Expression.Equal(member, valueExpr), param);
    }

    // ─── Filtros ─────────────────────────────────────────────────────────────

    private static Expression? BuildFilter(FilterCondition fc, ParameterExpression param)
    {
        // An unknown field returns null, and BuildFilteredQuery rejects the condition.
        var prop = typeof(T).GetProperty(fc.Field,
            BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
        if (prop == null) return null;

        var member = Expression.MakeMemberAccess(param, prop);
        var propType = prop.PropertyType;
        // The underlying type is what the raw string is converted to. propType is kept so nullable
        // columns can be compared correctly.
        var underlying = Nullable.GetUnderlyingType(propType) ?? propType;

        // Op is compared case-insensitively and accepts either word or symbol forms. An unknown
        // operator or an unknown field returns null, and the callers reject that condition.
        return fc.Op.ToLowerInvariant() switch
        {
            "eq" or "=" => Comparison(member, fc.Value, propType, underlying, Expression.Equal),
            "ne" or "!=" or "<>" => Comparison(member, fc.Value, propType, underlying, Expression.NotEqual),
            "gt" or ">" => Comparison(member, fc.Value, propType, underlying, Expression.GreaterThan),
            "gte" or ">=" => Comparison(member, fc.Value, propType, underlying, Expression.GreaterThanOrEqual),
            "lt" or "<" => Comparison(member, fc.Value, propType, underlying, Expression.LessThan),
            "lte" or "<=" => Comparison(member, fc.Value, propType, underlying, Expression.LessThanOrEqual),
            "like" => Like(member, fc.Value, underlying),
            "in" => In(member, fc.Value, underlying, propType),
            "between" => Between(member, fc.Value, fc.Value2, propType, underlying),
            "isnull" or "is null" => IsNull(member, propType),
            "isnotnull" or "is not null" => IsNotNull(member, propType),
            _ => null
        };
    }

    private static Expression? Comparison(
        MemberExpression prop, string? rawValue, Type propType, Type underlying,
        Func<Expression, Expression, BinaryExpression> op)
    {
        // True for Nullable<T> and for reference types such as string.
        bool isNullable = Nullable.GetUnderlyingType(propType) != null || !propType.IsValueType;
        // An empty string or "null" in any case counts as a null value.
        bool isNullValue = string.IsNullOrEmpty(rawValue) || rawValue.Equals("null", StringComparison.OrdinalIgnoreCase);

        // Si el valor indica explícitamente null (e.g. Where("campo","eq","null")) y la propiedad es nullable, comparar contra null directamente
        if (isNullValue && isNullable)
            return op(prop, Expression.Constant(null, propType));

        // A null value on a non-nullable column reaches here. For an int column, converting ""
        // throws, so the condition is rejected.
        try
        {
            // Convert.ChangeType uses the current culture, so decimal and date strings are read
            // with its separators. Any value that cannot be converted makes the condition invalid.
            var converted = Convert.ChangeType(rawValue, underlying);
            // For a nullable column the constant is built as the underlying type and then
            // converted, e.g. int? Age gt "30" becomes Age > (int?)30.
            Expression constant = propType != underlying
                ? Expression.Convert(Expression.Constant(converted, underlying), propType)
                : Expression.Constant(converted, propType);

            return op(prop, constant);
        }
        catch { return null; }
    }

    private static Expression? IsNull(MemberExpression prop, Type propType)
    {
        // IS NULL on a non-nullable value column returns null, so the caller rejects it as an
        // invalid condition.
        bool isNullable = Nullable.GetUnderlyingType(propType) != null || !propType.IsValueType;
        if (!isNullable) return null;
        return Expression.Equal(prop, Expression.Constant(null, propType));
    }

    private static Expression? IsNotNull(MemberExpression prop, Type propType)
    {
        // Same rule as IsNull: only nullable or reference-type columns accept this operator.
        bool isNullable = Nullable.GetUnderlyingType(propType) != null || !propType.IsValueType;
        if (!isNullable) return null;
        return Expression.NotEqual(prop, Expression.Constant(null, propType));
    }

    private static Expression? Like(MemberExpression prop, string pattern, Type underlying)
    {
        // Only string columns support like. The pattern is passed through as given, so the caller
        // supplies the wildcards, e.g. "%abc%".
        if (underlying != typeof(string)) return null;
        // Calls EF.Functions.Like so the provider translates the condition to SQL LIKE.
        var likeMethod = typeof(DbFunctionsExtensions).GetMethod("Like",
            new[] { typeof(DbFunctions), typeof(string), typeof(string) });
        if (likeMethod == null) return null;
        return Expression.Call(likeMethod,
            Expression.Constant(EF.Functions),
            prop,
            Expression.Constant(pattern));
    }

    private static Expression? In(MemberExpression prop, string? rawValue, Type underlying, Type propType)
    {
        try
        {
            // The list uses the underlying type so its Contains matches the converted column
            // value.
            var listType = typeof(List<>).MakeGenericType(underlying);
            var list = Activator.CreateInstance(listType)!;
            var addMethod = listType.GetMethod("Add")!;
            // Value is a comma-separated list, and each item is trimmed and converted to the
            // column type. "1, 2,3" becomes {1,2,3}. If any item fails to convert, the whole
            // condition is invalid.
            foreach (var item in rawValue!.Split(','))
                addMethod.Invoke(list, new object[] { Convert.ChangeType(item.Trim(), underlying) });

            var containsMethod = listType.GetMethod("Contains", new[] { underlying })!;
            // A nullable column is converted to its underlying type to match the list element type
            // of Contains.
            var propAccess = propType != underlying ? Expression.Convert(prop, underlying) : (Expression)prop;
            return Expression.Call(Expression.Constant(list), containsMethod, propAccess);
        }
        catch { return null; }
    }

    private static Expression? Between(
        MemberExpression prop, string? rawLow, string? rawHigh, Type propType, Type underlying)
    {
        // A missing upper bound makes the condition invalid.
        if (rawHigh == null) return null;
        try
        {
            // Both bounds are converted to the underlying type, just as a single comparison value
            // is.
            var low = Convert.ChangeType(rawLow, underlying);
            var high = Convert.ChangeType(rawHigh, underlying);

            Expression lowExpr = propType != underlying
                ? Expression.Convert(Expression.Constant(low, underlying), propType)
                : Expression.Constant(low, propType);

            Expression highExpr = propType != underlying
                ? Expression.Convert(Expression.Constant(high, underlying), propType)
                : Expression.Constant(high, propType);

            // Both bounds are inclusive. "between" 10 and 20 keeps 10, 15 and 20. A missing Value2
            // or a bound that fails to convert makes the whole condition invalid.
            return Expression.AndAlso(
                Expression.GreaterThanOrEqual(prop, lowExpr),
                Expression.LessThanOrEqual(prop, highExpr));
        }
        catch { return null; }
    }

    // ─── Conversores ─────────────────────────────────────────────────────────

    private object CoerceToPkType(object id)
    {
        // Only the first key property's type is used, so a composite key is coerced to the type of
        // its first part.
        var pkType = _context.Model
            .FindEntityType(typeof(T))
            ?.FindPrimaryKey()
            ?.Properties.FirstOrDefault()
            ?.ClrType;

        // If T has no key in the model, the id is passed on unchanged.
        if (pkType == null) return id;

        var u = Nullable.GetUnderlyingType(pkType) ?? pkType;
        // If conversion fails, e.g. "abc" for an int key, the original id is returned and
        // FindAsync deals with it.
        try { return Convert.ChangeType(id, u); }
        catch { return id; }
    }

    // Manejo especial de bool para el input en tipo string, por ejemplo "1"/"true" → true
    private static object? ConvertValue(object? value, Type targetType)
    {
        // A value that cannot be converted throws, so a malformed input aborts the write instead
        // of storing null or the type's default.
        if (value == null) return null;
        // Nullable targets convert to their underlying type, so "5" for an int? property becomes
        // 5.
        var u = Nullable.GetUnderlyingType(targetType) ?? targetType;
        // For a string input to a bool property, "1" or "true" in any case gives true, and
        // anything else, including "yes" or "0", gives false.
        if (u == typeof(bool) && value is string s)
            return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
        // Everything else goes through Convert.ChangeType, e.g. "12" becomes 12 for an int
        // property and an unparseable string throws.
        return Convert.ChangeType(value, u);
    }
}
