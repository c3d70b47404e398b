/*
 * Holds a fixed static table from model name strings to entity types, built once by the static
 * initializer. Resolve turns a name supplied at run time into its entity Type, or null when the
 * name is not registered. All exposes the same dictionary as read-only for enumeration. Because
 * the dictionary ignores case, "Services", "SERVICES" and "services" all resolve to the Services
 * type.
 */
using System;
using System.Collections.Generic;
using ServicesDAO.models;

namespace ServicesDAO.Repositories
{
    /// <summary>
    /// Maps model names (e.g. "services", "services_data") to their entity types.
    /// Lookups are case-insensitive.
    /// </summary>
    public static class ModelRegistry
    {
        /// <summary>
        /// Keys are compared with OrdinalIgnoreCase, so the mixed casing in "plans_UpdateHistory"
        /// does not matter: "plans_updatehistory" also resolves to PlansUpdateHistory. The
        /// collection initializer calls Add for each pair, so a key that repeats an existing one,
        /// even if only the casing differs, throws while the type is initialized, surfacing as a
        /// TypeInitializationException on first use. Several names differ from their type, for
        /// example "logs" maps to AppLog and "models" to ModelEntity, so a type must be found
        /// through this table rather than built from the name.
        /// </summary>
        private static readonly Dictionary<string, Type> _map = new(StringComparer.OrdinalIgnoreCase)
        {
            { "backup_operations", typeof(BackupOperation) },
            { "backup_plans", typeof(BackupPlan) },
            { "backup_restore", typeof(BackupRestore) },
            { "backup_schedule", typeof(BackupSchedule) },
            { "backup_tracking", typeof(BackupTracking) },
            { "bucket_properties", typeof(BucketProperties) },
            { "cluster", typeof(Cluster) },
            { "consumption_history", typeof(ConsumptionHistory) },
            { "contracted_services", typeof(ContractedServices) },
            { "container_images", typeof(ContainerImages) },
            { "exp_category", typeof(ExpCategory) },
            { "exp_type_catalog", typeof(ExpTypeCatalog) },
            { "exp_type_value", typeof(ExpTypeValue) },
            { "firewall", typeof(Firewall) },
            { "licenses", typeof(License) },
            { "logs", typeof(AppLog) },
            { "menu_component", typeof(MenuComponent) },
            { "models", typeof(ModelEntity) },
            { "org_buckets", typeof(OrgBucket) },
            { "org_vcd", typeof(OrgVcd) },
            { "parameters", typeof(Parameter) },
            { "periodicity", typeof(Periodicity) },
            { "plans", typeof(Plan) },
            { "plans_UpdateHistory", typeof(PlansUpdateHistory) },
            { "plans_historical", typeof(PlansHistorical) },
            { "price_resources", typeof(PriceResource) },
            { "product_type", typeof(ProductType) },
            { "profile_permissions", typeof(ProfilePermissionCrud) },
            { "profiles", typeof(Profiles) },
            { "region", typeof(Region) },
            { "requests_queue", typeof(RequestQueue) },
            { "role", typeof(Role) },
            { "role_menu_access", typeof(RoleMenuAccess) },
            { "role_service_access", typeof(RoleServiceAccess) },
            { "service_connection_info", typeof(ServiceConnectionInfo) },
            { "service_endpoints", typeof(ServiceEndpoints) },
            { "services", typeof(Services) },
            { "services_data", typeof(ServicesData) },
            { "status_catalog", typeof(StatusCatalog) },
            { "status_type", typeof(StatusType) },
            { "terms_conditions", typeof(TermsConditions) },
            { "user_role", typeof(UserRole) },
            { "user_vcd", typeof(UserVcd) },
            { "users_profiles", typeof(UserProfile) },
            { "vdc_vcd", typeof(VdcVcd) }
        };

        /// <summary>Resolves a model name to its CLR type, or null if unknown.</summary>
        public static Type? Resolve(string modelName)
            => _map.TryGetValue(modelName, out var t) ? t : null;

        /// <summary>All registered (model name → type) pairs.</summary>
        public static IReadOnlyDictionary<string, Type> All => _map;
    }
}
