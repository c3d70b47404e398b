/*
 * Maps the cloud-services entities to database tables through Entity Framework Core. The
 * constructor hands externally built options, such as the provider and connection, to the base
 * context. Each DbSet exposes one entity set for querying and saving. OnModelCreating adds what
 * conventions cannot infer: composite keys for link entities, a JSON column holding a serialized
 * permission object, a one-to-one link from permission to its CRUD record, and the one-to-many
 * links from users to profiles and organizations. EF Core runs that method while building the
 * model, before the first query or save.
 */
using Microsoft.EntityFrameworkCore;
using ServicesDAO.models;
using ServicesDAO.models.ServicesDAO.Models;
using System.Text.Json;
namespace ServicesDAO.Data
{
    public class CloudServicesDbContext : DbContext
    {
        /// <summary>
        /// Nothing is configured inside the context, so options for this exact context type must be
        /// supplied by the caller, typically through dependency injection registration.
        /// </summary>
        public CloudServicesDbContext(DbContextOptions<CloudServicesDbContext> options) : base(options)
        {
        }

        //  DbSets para cada tabla
        public DbSet<Profiles> Profiles { get; set; }
        public DbSet<ProfilePermission> ProfilePermissions { get; set; }
        public DbSet<ProfilePermissionCrud> ProfilePermissionCruds { get; set; }
        public DbSet<UserProfile> UserProfiles { get; set; }
        /// <summary>
        /// Each user row carries an OrgId pointing to an OrgVcd and reaches its profiles through
        /// the UserProfile link rows.
        /// </summary>
        public DbSet<UserVcd> UserVcds { get; set; }
        /// <summary>
        /// An organization has no navigation to its users; the relation is declared from this side
        /// with HasMany&lt;UserVcd&gt;(), so only the user's Org navigation is available.
        /// </summary>
        public DbSet<OrgVcd> OrgVcds { get; set; }
        public DbSet<ProductType> ProductTypes { get; set; }
        public DbSet<Services> Services { get; set; }
        public DbSet<ContainerImages> ContainerImages { get; set; }
        public DbSet<Plan> Plans { get; set; }
        public DbSet<BackupPlan> BackupPlans { get; set; }
        public DbSet<BackupSchedule> BackupSchedules { get; set; }
        public DbSet<BackupTracking> BackupTrackings { get; set; }
        public DbSet<BackupRestore> BackupRestores { get; set; }
        public DbSet<BackupOperation> BackupOperations { get; set; }
        public DbSet<BucketProperties> BucketProperties { get; set; }
        public DbSet<Cluster> Clusters { get; set; }
        public DbSet<ConsumptionHistory> ConsumptionHistories { get; set; }
        public DbSet<ContractedServices> ContractedServices { get; set; }
        public DbSet<ExpCategory> ExpCategories { get; set; }
        public DbSet<ExpTypeCatalog> ExpTypeCatalogs { get; set; }
        public DbSet<ExpTypeValue> ExpTypeValues { get; set; }
        public DbSet<Firewall> Firewalls { get; set; }
        public DbSet<License> Licenses { get; set; }
        public DbSet<AppLog> AppLogs { get; set; }
        public DbSet<MenuComponent> MenuComponents { get; set; }
        public DbSet<ModelEntity> ModelEntities { get; set; }
        public DbSet<OrgBucket> OrgBuckets { get; set; }
        public DbSet<Parameter> Parameters { get; set; }
        public DbSet<Periodicity> Periodicities { get; set; }
        public DbSet<PlansUpdateHistory> PlansUpdateHistories { get; set; }
        public DbSet<PlansHistorical> PlansHistoricals { get; set; }
        public DbSet<PriceResource> PriceResources { get; set; }
        public DbSet<Region> Regions { get; set; }
        public DbSet<RequestQueue> RequestQueues { get; set; }
        public DbSet<Role> Roles { get; set; }
        public DbSet<RoleMenuAccess> RoleMenuAccesses { get; set; }
        public DbSet<RoleServiceAccess> RoleServiceAccesses { get; set; }
        public DbSet<ServiceConnectionInfo> ServiceConnectionInfos { get; set; }
        public DbSet<ServiceEndpoints> ServiceEndpoints { get; set; }
        public DbSet<ServicesData> ServicesData { get; set; }
        public DbSet<StatusCatalog> StatusCatalogs { get; set; }
        public DbSet<StatusType> StatusTypes { get; set; }
        public DbSet<TermsConditions> TermsConditions { get; set; }
        /// <summary>
        /// Keyed by user, role and organization together, so the same user and role in two
        /// organizations are two distinct rows, while repeating all three fails on save.
        /// </summary>
        public DbSet<UserRole> UserRoles { get; set; }
        public DbSet<VdcVcd> VdcVcds { get; set; }

        /// <summary>
        /// Composite keys make each listed combination unique, e.g. a UserProfile with UserId 5 and
        /// ProfileId 2 can exist once. PermissionData is written as JSON text with default
        /// serializer options and read back by deserializing it. The permission-to-CRUD link has no
        /// navigation properties, and the foreign key PermissionId puts it on the CRUD side, which
        /// makes that side the dependent.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Applying the base configuration first lets the explicit mappings below override
            // conventions rather than be overridden.
            base.OnModelCreating(modelBuilder);

            // Configuración de clave primaria para UserProfile
            modelBuilder.Entity<UserProfile>()
                .HasKey(up => new { up.UserId, up.ProfileId });
            
            // Configuración de agregados para ProfilePermission como JSON
            modelBuilder.Entity<ProfilePermission>()
                .Property(p => p.PermissionData)
                .HasColumnType("json")
                .HasConversion(
                    v => JsonSerializer.Serialize(v, (JsonSerializerOptions)null),
                    v => JsonSerializer.Deserialize<ServicesDAO.models.PermissionSet>(v, (JsonSerializerOptions)null));

            // Configuración de relación de uno a uno entre ProfilePermission y ProfilePermissionCrud
            modelBuilder.Entity<ProfilePermission>()
                .HasOne<ProfilePermissionCrud>()
                .WithOne()
                .HasForeignKey<ProfilePermissionCrud>(p => p.PermissionId);

            // Añadido para relacionar usuarios con perfiles
            modelBuilder.Entity<UserVcd>()
                .HasMany(u => u.UserProfiles)
                .WithOne(up => up.User)
                .HasForeignKey(up => up.UserId);

            // Together with the UserVcd mapping above, this turns UserProfile into a many-to-many
            // link whose two key parts reference a user and a profile.
            modelBuilder.Entity<Profiles>()
                .HasMany(p => p.UserProfiles)
                .WithOne(up => up.Profile)
                .HasForeignKey(up => up.ProfileId);

            // Configuración de la entidad OrgVcd
modelBuilder.Entity<OrgVcd>()
    .HasMany<UserVcd>()
    .WithOne(u => u.Org)
    .HasForeignKey(u => u.OrgId);

            // Mapeo para clave primaria en tabla de RoleMenuAccesses
            modelBuilder.Entity<RoleMenuAccess>()
                .HasKey(r => new { r.Idrole, r.IdmenuComponent });

            // Mapeo para clave primaria en tabla de RoleServiceAccesses
            modelBuilder.Entity<RoleServiceAccess>()
                .HasKey(r => new { r.Idrole, r.Idservice });

            // Mapeo para clave primaria en tabla de UserRoles
            modelBuilder.Entity<UserRole>()
                .HasKey(r => new { r.Iduser, r.Idrole, r.Idorganization });
        }
    }
}
