-- Esquema de la base de datos de servicios en la nube (MariaDB / MySQL).
-- Tablas que mapea CloudServicesDbContext y procedimientos almacenados que llama server.ServicesDAO.

CREATE TABLE logs (
    id int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    log_time datetime NULL,
    log_level varchar(50) NULL,
    message text NULL
);

CREATE TABLE backup_plans (
    BackupPlansID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    name varchar(255) NULL,
    price decimal(18,2) NOT NULL,
    resources text NULL,
    model varchar(255) NULL,
    active tinyint(1) NULL
);

CREATE TABLE backup_schedule (
    BackupScheduleID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    contracted_services_id int NULL,
    context_cron varchar(100) NULL,
    velero_schedule_name varchar(255) NULL,
    storage_location_name varchar(255) NULL,
    bucket_name varchar(255) NULL,
    secret_name varchar(255) NULL,
    k8s_context varchar(255) NULL,
    cluster_id int NULL,
    velero_namespace varchar(255) NULL,
    included_namespace varchar(255) NULL,
    status_id int NULL,
    paused tinyint(1) NULL,
    paused_datetime datetime NULL,
    last_backup_datetime datetime NULL,
    error_log text NULL,
    synced_at datetime NULL,
    created_at datetime NOT NULL,
    updated_at datetime NULL,
    ttl int NULL,
    supply tinyint(1) NULL,
    backup_plan_id int NULL,
    periodicity_id int NULL
);

CREATE TABLE backup_tracking (
    BackupTrackingID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    backup_schedule_id int NULL,
    velero_backup_name varchar(255) NULL,
    backup_uid varchar(255) NULL,
    k8s_context varchar(255) NULL,
    velero_namespace varchar(255) NULL,
    storage_location_name varchar(255) NULL,
    phase varchar(50) NULL,
    start_datetime datetime NULL,
    completion_datetime datetime NULL,
    expiration_datetime datetime NULL,
    ttl_spec varchar(50) NULL,
    total_items int NULL,
    items_backed_up int NULL,
    errors_count int NOT NULL,
    warnings_count int NOT NULL,
    error_log text NULL,
    backup_size_bytes bigint NULL,
    synced_at datetime NULL,
    created_at datetime NOT NULL,
    updated_at datetime NULL,
    backup_specs text NULL,
    backup_datetime datetime NOT NULL,
    status_id int NOT NULL
);

CREATE TABLE backup_restore (
    BackupRestoreID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    backup_tracking_id int NULL,
    backup_schedule_id int NULL,
    contracted_services_id int NULL,
    requested_by_user_id int NULL,
    velero_backup_name varchar(255) NULL,
    restore_name_requested varchar(255) NULL,
    velero_restore_name varchar(255) NULL,
    restore_uid varchar(255) NULL,
    k8s_context varchar(255) NULL,
    velero_namespace varchar(255) NULL,
    target_namespace varchar(255) NULL,
    namespace_mapping text NULL,
    restore_specs text NULL,
    supply tinyint(1) NULL,
    attempts int NOT NULL,
    status_id int NULL,
    phase varchar(50) NULL,
    request_datetime datetime NOT NULL,
    start_datetime datetime NULL,
    completion_datetime datetime NULL,
    total_items int NULL,
    items_restored int NULL,
    errors_count int NOT NULL,
    warnings_count int NOT NULL,
    error_log text NULL,
    synced_at datetime NULL,
    created_at datetime NOT NULL,
    updated_at datetime NULL
);

CREATE TABLE backup_operations (
    BackupOperationsID bigint NOT NULL AUTO_INCREMENT PRIMARY KEY,
    backup_schedule_id int NULL,
    backup_restore_id int NULL,
    operation varchar(100) NULL,
    target_type varchar(100) NULL,
    target_name varchar(255) NULL,
    k8s_context varchar(255) NULL,
    velero_namespace varchar(255) NULL,
    payload text NULL,
    supply tinyint(1) NULL,
    status_id int NULL,
    attempts int NOT NULL,
    error_log text NULL,
    requested_by_user_id int NULL,
    request_datetime datetime NOT NULL,
    applied_datetime datetime NULL
);

CREATE TABLE org_buckets (
    idorg_buckets int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    idOrgVcdID int NOT NULL,
    groupId varchar(255) NULL,
    groupName varchar(255) NULL,
    idregion int NULL
);

CREATE TABLE bucket_properties (
    idbucket_properties int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    bucketName varchar(255) NULL,
    secretKY varchar(255) NULL,
    accessKY varchar(255) NULL,
    idOrg_buckets int NOT NULL
);

CREATE TABLE region (
    idregion int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    region varchar(100) NOT NULL
);

CREATE TABLE cluster (
    idcluster int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    k8scontext varchar(255) NULL,
    context varchar(255) NULL,
    tipo_nube varchar(100) NULL,
    idregion int NOT NULL,
    dns_zone varchar(255) NULL,
    dns_resolver_ip varchar(45) NULL,
    CONSTRAINT fk_cluster_region FOREIGN KEY (idregion) REFERENCES region (idregion) ON DELETE CASCADE
);

CREATE TABLE consumption_history (
    ConsumptionHistoryID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    start_date datetime NOT NULL,
    end_date datetime NULL,
    requests_queue_id bigint NULL,
    pod_identificator varchar(255) NULL
);

CREATE TABLE contracted_services (
    ContractedServicesID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    user_id int NULL,
    backup_schedule_id int NULL,
    plan_id int NULL,
    firewall_id int NULL,
    vdc_vcd_id int NULL
);

CREATE TABLE container_images (
    id int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    name varchar(255) NULL,
    repository_url varchar(512) NULL,
    chart_path varchar(512) NULL,
    available_versions text NULL,
    chart_version varchar(50) NULL,
    helm_options text NULL,
    is_custom_manifest tinyint(1) NULL,
    yml_file text NULL,
    `default` tinyint(1) NULL,
    services_id int NULL,
    active tinyint(1) NULL
);

CREATE TABLE exp_category (
    idexp_category int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    exposition_category_name varchar(255) NULL
);

CREATE TABLE exp_type_catalog (
    idexp_type_catalog int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    type_catalog_name varchar(255) NULL
);

CREATE TABLE exp_type_value (
    idexp_type_value int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    idrequestqueue bigint NULL,
    idexp_type_catalog int NULL,
    idexp_category int NULL,
    value text NULL,
    identificator varchar(255) NULL
);

CREATE TABLE firewall (
    FirewallID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    IPs text NULL,
    is_segment tinyint(1) NULL,
    supply tinyint(1) NULL
);

CREATE TABLE licenses (
    idlicenses int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    name varchar(255) NULL,
    specs text NULL,
    contracted_services_id int NOT NULL
);

CREATE TABLE menu_component (
    idmenu_component int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    component_name varchar(255) NULL,
    path varchar(255) NULL,
    description varchar(255) NULL,
    icon varchar(255) NULL,
    parent_id int NULL,
    order_visible int NOT NULL DEFAULT 0,
    visible tinyint(1) NULL,
    active tinyint(1) NULL
);

CREATE TABLE models (
    id int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    name varchar(255) NULL
);

CREATE TABLE org_vcd (
    OrgVcdID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    name varchar(100) NOT NULL,
    host varchar(255) NOT NULL,
    api_version varchar(16) NOT NULL
);

CREATE TABLE user_vcd (
    UserVcdID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    username varchar(100) NOT NULL,
    email varchar(255) NOT NULL,
    org_id int NOT NULL,
    active tinyint(1) NULL,
    public_id int NULL,
    password varchar(32) NOT NULL DEFAULT '',
    CONSTRAINT fk_user_vcd_org FOREIGN KEY (org_id) REFERENCES org_vcd (OrgVcdID) ON DELETE CASCADE
);

CREATE TABLE parameters (
    idParameters int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    parameter varchar(255) NULL,
    description varchar(255) NULL,
    value text NULL,
    active tinyint(1) NULL
);

CREATE TABLE periodicity (
    id int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    name varchar(100) NULL,
    time varchar(50) NULL,
    date_element varchar(50) NULL,
    interval_date int NULL
);

CREATE TABLE plans (
    PlanID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    name varchar(255) NULL,
    description text NULL,
    price_factor decimal(18,4) NULL,
    resources text NULL,
    model varchar(255) NULL,
    service_id int NULL,
    version varchar(50) NULL,
    active tinyint(1) NOT NULL
);

CREATE TABLE plans_UpdateHistory (
    Id int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Version varchar(50) NOT NULL,
    UpdateTimestamp datetime NOT NULL,
    FileDate varchar(50) NULL,
    Status varchar(50) NOT NULL,
    Details text NULL
);

CREATE TABLE plans_historical (
    HistoricalID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    PlanID int NOT NULL,
    name varchar(255) NULL,
    description text NULL,
    price_factor decimal(18,4) NULL,
    resources text NULL,
    model varchar(255) NULL,
    service_id int NULL,
    version varchar(50) NULL,
    active tinyint(1) NULL,
    BackupTimestamp datetime NOT NULL,
    UpdatedByVersion varchar(50) NOT NULL
);

CREATE TABLE price_resources (
    id int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    resource varchar(255) NULL,
    price decimal(18,4) NOT NULL
);

CREATE TABLE product_type (
    id int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    product_name varchar(50) NOT NULL,
    product_dsc varchar(255) NULL,
    is_available tinyint(1) NOT NULL,
    steps varchar(100) NOT NULL,
    identification_key varchar(45) NULL
);

CREATE TABLE profiles (
    profile_id int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    name varchar(255) NOT NULL,
    identifier varchar(255) NOT NULL,
    is_active tinyint(1) NOT NULL
);

CREATE TABLE profile_permissions (
    permission_id int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    profile_id int NOT NULL,
    permission_data json NOT NULL,
    last_modified datetime NOT NULL,
    CONSTRAINT fk_profile_permissions_profile FOREIGN KEY (profile_id) REFERENCES profiles (profile_id) ON DELETE CASCADE
);

CREATE TABLE users_profiles (
    user_id int NOT NULL,
    profile_id int NOT NULL,
    PRIMARY KEY (user_id, profile_id),
    CONSTRAINT fk_users_profiles_user FOREIGN KEY (user_id) REFERENCES user_vcd (UserVcdID) ON DELETE CASCADE,
    CONSTRAINT fk_users_profiles_profile FOREIGN KEY (profile_id) REFERENCES profiles (profile_id) ON DELETE CASCADE
);

CREATE TABLE requests_queue (
    RequestQueueID bigint NOT NULL AUTO_INCREMENT PRIMARY KEY,
    contracted_services_id int NULL,
    resource_specs text NULL,
    request_datetime datetime NULL,
    supply_datetime datetime NULL,
    down_datetime datetime NULL,
    supply_status_id int NULL,
    error_log text NULL,
    service_status_id int NULL,
    identificator varchar(255) NULL,
    name_app varchar(255) NULL,
    status varchar(100) NULL,
    port int NULL,
    terms_conditions_id int NULL,
    accept_datetime_terms datetime NULL
);

CREATE TABLE role (
    idrole int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    idorganization int NOT NULL,
    role_name varchar(255) NULL,
    description varchar(255) NULL,
    last_modified datetime NULL,
    created_by int NULL,
    active tinyint(1) NOT NULL
);

CREATE TABLE role_menu_access (
    idrole int NOT NULL,
    idmenu_component int NOT NULL,
    can_view tinyint(1) NULL,
    can_edit tinyint(1) NULL,
    can_delete tinyint(1) NULL,
    last_modified datetime NULL,
    created_by int NULL,
    PRIMARY KEY (idrole, idmenu_component)
);

CREATE TABLE role_service_access (
    idrole int NOT NULL,
    idservice int NOT NULL,
    can_access tinyint(1) NULL,
    last_modified datetime NULL,
    created_by int NULL,
    PRIMARY KEY (idrole, idservice)
);

CREATE TABLE service_connection_info (
    ServiceConnectionInfoID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    services_id int NOT NULL,
    component varchar(255) NOT NULL,
    kind varchar(100) NOT NULL,
    endpoint_strategy varchar(100) NOT NULL,
    default_port int NULL,
    default_user varchar(255) NULL,
    template text NOT NULL,
    notes text NULL,
    sort_order int NOT NULL,
    active tinyint(1) NOT NULL
);

CREATE TABLE service_endpoints (
    ServiceEndpointsID bigint NOT NULL AUTO_INCREMENT PRIMARY KEY,
    request_queue_id bigint NOT NULL,
    k8s_context varchar(255) NOT NULL,
    namespace varchar(255) NOT NULL,
    release_identificator varchar(255) NOT NULL,
    resource_kind varchar(100) NOT NULL,
    resource_name varchar(255) NOT NULL,
    resource_role varchar(100) NULL,
    service_type varchar(100) NULL,
    external_ip varchar(45) NULL,
    cluster_ip varchar(45) NULL,
    hostname varchar(255) NULL,
    ports varchar(255) NULL,
    status_id int NULL,
    synced_at datetime NULL,
    created_at datetime NOT NULL,
    updated_at datetime NULL
);

CREATE TABLE services (
    ServicesID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    name varchar(255) NOT NULL,
    product_type_id int NOT NULL,
    events_ids varchar(25) NOT NULL,
    description text NOT NULL,
    form_tmplt varchar(255) NULL,
    active tinyint(1) NOT NULL,
    last_update datetime NOT NULL,
    base_price int NULL,
    service_logo_url varchar(45) NULL,
    visible tinyint(1) NULL
);

CREATE TABLE services_data (
    servicesDataID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    services_id int NOT NULL,
    api_host varchar(255) NOT NULL,
    custom_data text NOT NULL
);

CREATE TABLE status_type (
    id_type int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    name varchar(100) NULL
);

CREATE TABLE status_catalog (
    StatusCatalogID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    status varchar(100) NOT NULL,
    status_dsc varchar(255) NOT NULL,
    id_type int NOT NULL,
    active tinyint(1) NULL
);

CREATE TABLE terms_conditions (
    idterms_conditions int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    terms_conditions text NOT NULL,
    idservice int NULL,
    bactive tinyint(1) NULL
);

CREATE TABLE user_role (
    iduser int NOT NULL,
    idrole int NOT NULL,
    idorganization int NOT NULL,
    assigned_at datetime NULL,
    PRIMARY KEY (iduser, idrole, idorganization)
);

CREATE TABLE vdc_vcd (
    VdcVcdID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    vdc_name varchar(255) NULL,
    urn_id varchar(255) NULL,
    subscription_id int NULL,
    org_id int NULL,
    bactive tinyint(1) NULL
);

-- Procedimientos almacenados que llama server.ServicesDAO. Un argumento NULL en un filtro es "sin filtro".
DELIMITER $$

CREATE PROCEDURE spskDy_tablefromclause(IN tab_name varchar(64), IN wcol_name varchar(64), IN w_sent varchar(255))
BEGIN
    SET @sql_text = CONCAT('SELECT * FROM `', REPLACE(tab_name, '`', '``'), '` WHERE `', REPLACE(wcol_name, '`', '``'), '` = ?');
    PREPARE stmt FROM @sql_text;
    EXECUTE stmt USING w_sent;
    DEALLOCATE PREPARE stmt;
END$$

CREATE PROCEDURE tmp_contracted_services_id()
BEGIN
    SELECT t.AUTO_INCREMENT AS contracted_services_id
    FROM information_schema.TABLES t
    WHERE t.TABLE_SCHEMA = DATABASE() AND t.TABLE_NAME = 'contracted_services';
END$$

CREATE PROCEDURE spslGetProductType_rolesversion(IN iduser int, IN idorganization int)
BEGIN
    SELECT pt.* FROM product_type pt
    WHERE pt.is_available = 1
      AND (iduser IS NULL OR EXISTS (
          SELECT 1 FROM services s
          JOIN role_service_access rsa ON rsa.idservice = s.ServicesID AND rsa.can_access = 1
          JOIN user_role ur ON ur.idrole = rsa.idrole
          WHERE s.product_type_id = pt.id AND ur.iduser = iduser
            AND (idorganization IS NULL OR ur.idorganization = idorganization)))
    ORDER BY pt.id;
END$$

CREATE PROCEDURE spslGetProductType(IN idProductType int)
BEGIN
    SELECT pt.* FROM product_type pt
    WHERE idProductType IS NULL OR pt.id = idProductType
    ORDER BY pt.id;
END$$

CREATE PROCEDURE spslGetServicesByTypeId_rolesversion(IN product_type_id int, IN iduser int, IN org_id int)
BEGIN
    SELECT s.* FROM services s
    WHERE s.active = 1 AND s.visible = 1
      AND (product_type_id IS NULL OR s.product_type_id = product_type_id)
      AND (iduser IS NULL OR EXISTS (
          SELECT 1 FROM role_service_access rsa
          JOIN user_role ur ON ur.idrole = rsa.idrole
          WHERE rsa.idservice = s.ServicesID AND rsa.can_access = 1 AND ur.iduser = iduser
            AND (org_id IS NULL OR ur.idorganization = org_id)))
    ORDER BY s.ServicesID;
END$$

CREATE PROCEDURE spslGetPlansServicesById(IN idService int)
BEGIN
    SELECT p.* FROM plans p
    WHERE p.active = 1 AND (idService IS NULL OR p.service_id = idService)
    ORDER BY p.PlanID;
END$$

CREATE PROCEDURE spskGetVersionImagesById(IN idService int)
BEGIN
    SELECT ci.* FROM container_images ci
    WHERE ci.active = 1 AND (idService IS NULL OR ci.services_id = idService)
    ORDER BY ci.id;
END$$

CREATE PROCEDURE spslGetAllServicesContracted(IN user_id int, IN plan_id int, IN contracted_services_id int, IN vdc_vcd_id int)
BEGIN
    SELECT cs.*, p.name AS plan_name, s.ServicesID AS services_id, s.name AS service_name
    FROM contracted_services cs
    LEFT JOIN plans p ON p.PlanID = cs.plan_id
    LEFT JOIN services s ON s.ServicesID = p.service_id
    WHERE (user_id IS NULL OR cs.user_id = user_id)
      AND (plan_id IS NULL OR cs.plan_id = plan_id)
      AND (contracted_services_id IS NULL OR cs.ContractedServicesID = contracted_services_id)
      AND (vdc_vcd_id IS NULL OR cs.vdc_vcd_id = vdc_vcd_id)
    ORDER BY cs.ContractedServicesID;
END$$

CREATE PROCEDURE spinIntoContractedServices(IN user_id int, IN backup_scheduled_id int, IN plan_id int, IN firewall_id int, IN vdc_vcd_id int)
BEGIN
    INSERT INTO contracted_services (user_id, backup_schedule_id, plan_id, firewall_id, vdc_vcd_id)
    VALUES (user_id, backup_scheduled_id, plan_id, firewall_id, vdc_vcd_id);
    SELECT cs.* FROM contracted_services cs WHERE cs.ContractedServicesID = LAST_INSERT_ID();
END$$

CREATE PROCEDURE spinInsertIntoFirewall(IN ips text, IN is_segment tinyint(1), IN firewall_id int)
BEGIN
    IF firewall_id IS NULL THEN
        INSERT INTO firewall (IPs, is_segment) VALUES (ips, is_segment);
        SET firewall_id = LAST_INSERT_ID();
    ELSE
        UPDATE firewall f SET f.IPs = ips, f.is_segment = is_segment WHERE f.FirewallID = firewall_id;
    END IF;
    SELECT f.* FROM firewall f WHERE f.FirewallID = firewall_id;
END$$

CREATE PROCEDURE spupSetRequestQueue(IN contracted_services_id int, IN request_queue_id bigint, IN resource_specs text,
    IN request_datetime datetime, IN supply_datetime datetime, IN down_datetime datetime, IN supply_status_id int,
    IN service_status_id int, IN error_log text, IN identificator varchar(255), IN name_app varchar(255),
    IN status_text varchar(100), IN port_int int, IN terms_conditions_id int, IN accept_datetime_terms datetime)
BEGIN
    IF request_queue_id IS NULL THEN
        INSERT INTO requests_queue (contracted_services_id, resource_specs, request_datetime, supply_datetime, down_datetime,
            supply_status_id, service_status_id, error_log, identificator, name_app, status, port, terms_conditions_id, accept_datetime_terms)
        VALUES (contracted_services_id, resource_specs, request_datetime, supply_datetime, down_datetime,
            supply_status_id, service_status_id, error_log, identificator, name_app, status_text, port_int, terms_conditions_id, accept_datetime_terms);
        SET request_queue_id = LAST_INSERT_ID();
    ELSE
        UPDATE requests_queue rq SET
            rq.contracted_services_id = COALESCE(contracted_services_id, rq.contracted_services_id),
            rq.resource_specs = COALESCE(resource_specs, rq.resource_specs),
            rq.request_datetime = COALESCE(request_datetime, rq.request_datetime),
            rq.supply_datetime = COALESCE(supply_datetime, rq.supply_datetime),
            rq.down_datetime = COALESCE(down_datetime, rq.down_datetime),
            rq.supply_status_id = COALESCE(supply_status_id, rq.supply_status_id),
            rq.service_status_id = COALESCE(service_status_id, rq.service_status_id),
            rq.error_log = COALESCE(error_log, rq.error_log),
            rq.identificator = COALESCE(identificator, rq.identificator),
            rq.name_app = COALESCE(name_app, rq.name_app),
            rq.status = COALESCE(status_text, rq.status),
            rq.port = COALESCE(port_int, rq.port),
            rq.terms_conditions_id = COALESCE(terms_conditions_id, rq.terms_conditions_id),
            rq.accept_datetime_terms = COALESCE(accept_datetime_terms, rq.accept_datetime_terms)
        WHERE rq.RequestQueueID = request_queue_id;
    END IF;
    SELECT rq.* FROM requests_queue rq WHERE rq.RequestQueueID = request_queue_id;
END$$

CREATE PROCEDURE spskGetRequestQueue(IN user_id int, IN services_id int, IN contracted_services_id int,
    IN supply_datetime_start datetime, IN supply_datetime_end datetime, IN request_datetime_start datetime,
    IN request_datetime_end datetime, IN service_status_id int, IN request_queue_id bigint)
BEGIN
    SELECT rq.*, cs.user_id, cs.plan_id, p.service_id AS services_id
    FROM requests_queue rq
    LEFT JOIN contracted_services cs ON cs.ContractedServicesID = rq.contracted_services_id
    LEFT JOIN plans p ON p.PlanID = cs.plan_id
    WHERE (user_id IS NULL OR cs.user_id = user_id)
      AND (services_id IS NULL OR p.service_id = services_id)
      AND (contracted_services_id IS NULL OR rq.contracted_services_id = contracted_services_id)
      AND (supply_datetime_start IS NULL OR rq.supply_datetime >= supply_datetime_start)
      AND (supply_datetime_end IS NULL OR rq.supply_datetime <= supply_datetime_end)
      AND (request_datetime_start IS NULL OR rq.request_datetime >= request_datetime_start)
      AND (request_datetime_end IS NULL OR rq.request_datetime <= request_datetime_end)
      AND (service_status_id IS NULL OR rq.service_status_id = service_status_id)
      AND (request_queue_id IS NULL OR rq.RequestQueueID = request_queue_id)
    ORDER BY rq.RequestQueueID;
END$$

CREATE PROCEDURE spskGetServicesToDeploy(IN str_status varchar(100))
BEGIN
    SELECT rq.*, cs.user_id, cs.plan_id, cs.firewall_id, cs.vdc_vcd_id, p.name AS plan_name, p.resources AS plan_resources,
        s.ServicesID AS services_id, s.name AS service_name
    FROM requests_queue rq
    JOIN contracted_services cs ON cs.ContractedServicesID = rq.contracted_services_id
    LEFT JOIN plans p ON p.PlanID = cs.plan_id
    LEFT JOIN services s ON s.ServicesID = p.service_id
    WHERE str_status IS NULL OR rq.status = str_status
    ORDER BY rq.RequestQueueID;
END$$

CREATE PROCEDURE spskGetStatusCatalog(IN status_catalog_id int, IN id_type int)
BEGIN
    SELECT sc.*, st.name AS type_name FROM status_catalog sc
    LEFT JOIN status_type st ON st.id_type = sc.id_type
    WHERE (status_catalog_id IS NULL OR sc.StatusCatalogID = status_catalog_id)
      AND (id_type IS NULL OR sc.id_type = id_type)
    ORDER BY sc.StatusCatalogID;
END$$

CREATE PROCEDURE spskGetUserVCD(IN user_name varchar(100), IN public_id int, IN user_id int, IN org_id int)
BEGIN
    SELECT u.UserVcdID, u.username, u.email, u.org_id, u.active, u.public_id, o.name AS org_name, o.host
    FROM user_vcd u
    JOIN org_vcd o ON o.OrgVcdID = u.org_id
    WHERE (user_name IS NULL OR u.username = user_name)
      AND (public_id IS NULL OR u.public_id = public_id)
      AND (user_id IS NULL OR u.UserVcdID = user_id)
      AND (org_id IS NULL OR u.org_id = org_id)
    ORDER BY u.UserVcdID;
END$$

CREATE PROCEDURE spinSetUserVCD(IN username varchar(100), IN email varchar(255), IN org_id int)
BEGIN
    IF NOT EXISTS (SELECT 1 FROM org_vcd o WHERE o.OrgVcdID = org_id) THEN
        SELECT 0 AS UserVcdID;
    ELSE
        INSERT INTO user_vcd (username, email, org_id) VALUES (username, email, org_id);
        SELECT u.UserVcdID, u.username, u.email, u.org_id, u.active, u.public_id
        FROM user_vcd u WHERE u.UserVcdID = LAST_INSERT_ID();
    END IF;
END$$

CREATE PROCEDURE spskGetOrgVCD(IN org_name varchar(100), IN org_id int)
BEGIN
    SELECT o.* FROM org_vcd o
    WHERE (org_name IS NULL OR o.name = org_name) AND (org_id IS NULL OR o.OrgVcdID = org_id)
    ORDER BY o.OrgVcdID;
END$$

CREATE PROCEDURE spinSetOrgVCD(IN org_name varchar(100), IN vhost varchar(255), IN api_version varchar(16))
BEGIN
    INSERT INTO org_vcd (name, host, api_version) VALUES (org_name, vhost, api_version);
    SELECT o.* FROM org_vcd o WHERE o.OrgVcdID = LAST_INSERT_ID();
END$$

CREATE PROCEDURE spskGetOrgVdcbyService(IN idservice int)
BEGIN
    SELECT DISTINCT o.OrgVcdID, o.name AS org_name, o.host, o.api_version, v.VdcVcdID, v.vdc_name, v.urn_id, v.bactive
    FROM contracted_services cs
    JOIN plans p ON p.PlanID = cs.plan_id
    JOIN user_vcd u ON u.UserVcdID = cs.user_id
    JOIN org_vcd o ON o.OrgVcdID = u.org_id
    LEFT JOIN vdc_vcd v ON v.org_id = o.OrgVcdID
    WHERE idservice IS NULL OR p.service_id = idservice
    ORDER BY o.OrgVcdID, v.VdcVcdID;
END$$

CREATE PROCEDURE spinNewLicense(IN nameValue varchar(255), IN specs text, IN contracted_services_id int)
BEGIN
    INSERT INTO licenses (name, specs, contracted_services_id) VALUES (nameValue, specs, contracted_services_id);
    SELECT l.* FROM licenses l WHERE l.idlicenses = LAST_INSERT_ID();
END$$

CREATE PROCEDURE spupLicenses(IN idlicenses int, IN name varchar(255), IN specs text, IN contracted_services_id int)
BEGIN
    UPDATE licenses l SET l.name = name, l.specs = specs, l.contracted_services_id = contracted_services_id
    WHERE l.idlicenses = idlicenses;
    SELECT l.* FROM licenses l WHERE l.idlicenses = idlicenses;
END$$

CREATE PROCEDURE spskGetLicenses(IN idLicense int, IN public_id int, IN org_id int, IN idService int, IN contracted_services_id int)
BEGIN
    SELECT l.*, cs.user_id, cs.plan_id, u.public_id, u.org_id, p.service_id AS idService
    FROM licenses l
    LEFT JOIN contracted_services cs ON cs.ContractedServicesID = l.contracted_services_id
    LEFT JOIN user_vcd u ON u.UserVcdID = cs.user_id
    LEFT JOIN plans p ON p.PlanID = cs.plan_id
    WHERE (idLicense IS NULL OR l.idlicenses = idLicense)
      AND (public_id IS NULL OR u.public_id = public_id)
      AND (org_id IS NULL OR u.org_id = org_id)
      AND (idService IS NULL OR p.service_id = idService)
      AND (contracted_services_id IS NULL OR l.contracted_services_id = contracted_services_id)
    ORDER BY l.idlicenses;
END$$

CREATE PROCEDURE spskGetvdc_VCD(IN vdc_id int, IN org_id int, IN urn_id varchar(255))
BEGIN
    SELECT v.* FROM vdc_vcd v
    WHERE (vdc_id IS NULL OR v.VdcVcdID = vdc_id)
      AND (org_id IS NULL OR v.org_id = org_id)
      AND (urn_id IS NULL OR v.urn_id = urn_id)
    ORDER BY v.VdcVcdID;
END$$

CREATE PROCEDURE spinInsertVdc_VCD(IN vdc_name varchar(255), IN urn_id varchar(255), IN subscription_id int, IN org_id int)
BEGIN
    INSERT INTO vdc_vcd (vdc_name, urn_id, subscription_id, org_id) VALUES (vdc_name, urn_id, subscription_id, org_id);
    SELECT v.* FROM vdc_vcd v WHERE v.VdcVcdID = LAST_INSERT_ID();
END$$

CREATE PROCEDURE spupUpdatevdc_VCD(IN vdc_id int, IN vdc_name varchar(255), IN urn_id varchar(255), IN subscription_id int, IN org_id int, IN bactive tinyint(1))
BEGIN
    UPDATE vdc_vcd v SET
        v.vdc_name = COALESCE(vdc_name, v.vdc_name),
        v.urn_id = COALESCE(urn_id, v.urn_id),
        v.subscription_id = COALESCE(subscription_id, v.subscription_id),
        v.org_id = COALESCE(org_id, v.org_id),
        v.bactive = COALESCE(bactive, v.bactive)
    WHERE v.VdcVcdID = vdc_id;
    SELECT v.* FROM vdc_vcd v WHERE v.VdcVcdID = vdc_id;
END$$

CREATE PROCEDURE spup_setConsumptionHistoryIdentificator(IN start_date datetime, IN end_date datetime, IN identificator varchar(255), IN pod_identificator varchar(255))
BEGIN
    DECLARE v_request_id bigint DEFAULT NULL;
    DECLARE v_history_id int DEFAULT NULL;
    SELECT rq.RequestQueueID INTO v_request_id FROM requests_queue rq
    WHERE rq.identificator = identificator ORDER BY rq.RequestQueueID DESC LIMIT 1;
    IF v_request_id IS NOT NULL THEN
        IF start_date IS NOT NULL THEN
            INSERT INTO consumption_history (start_date, end_date, requests_queue_id, pod_identificator)
            VALUES (start_date, end_date, v_request_id, pod_identificator);
            SET v_history_id = LAST_INSERT_ID();
        ELSE
            SELECT ch.ConsumptionHistoryID INTO v_history_id FROM consumption_history ch
            WHERE ch.requests_queue_id = v_request_id AND ch.pod_identificator = pod_identificator AND ch.end_date IS NULL
            ORDER BY ch.ConsumptionHistoryID DESC LIMIT 1;
            UPDATE consumption_history ch SET ch.end_date = end_date WHERE ch.ConsumptionHistoryID = v_history_id;
        END IF;
    END IF;
    SELECT ch.* FROM consumption_history ch WHERE ch.ConsumptionHistoryID = v_history_id;
END$$

CREATE PROCEDURE spskGetConsumptionHistory(IN consumption_history_id int, IN request_services_id bigint, IN start_date datetime, IN end_date datetime)
BEGIN
    SELECT ch.* FROM consumption_history ch
    WHERE (consumption_history_id IS NULL OR ch.ConsumptionHistoryID = consumption_history_id)
      AND (request_services_id IS NULL OR ch.requests_queue_id = request_services_id)
      AND (start_date IS NULL OR ch.start_date >= start_date)
      AND (end_date IS NULL OR ch.end_date <= end_date)
    ORDER BY ch.ConsumptionHistoryID;
END$$

CREATE PROCEDURE spskGetTermsAndConditions(IN idTermsConditions int, IN idservice int)
BEGIN
    SELECT tc.* FROM terms_conditions tc
    WHERE (idTermsConditions IS NULL OR tc.idterms_conditions = idTermsConditions)
      AND (idservice IS NULL OR tc.idservice = idservice)
    ORDER BY tc.idterms_conditions;
END$$

CREATE PROCEDURE spinupSetTermsAndConditions(IN idTermsConditions int, IN idservice int, IN terms_conditions text, IN bactive tinyint(1))
BEGIN
    IF idTermsConditions IS NULL THEN
        INSERT INTO terms_conditions (terms_conditions, idservice, bactive) VALUES (terms_conditions, idservice, bactive);
        SET idTermsConditions = LAST_INSERT_ID();
    ELSE
        UPDATE terms_conditions tc SET
            tc.terms_conditions = COALESCE(terms_conditions, tc.terms_conditions),
            tc.idservice = COALESCE(idservice, tc.idservice),
            tc.bactive = COALESCE(bactive, tc.bactive)
        WHERE tc.idterms_conditions = idTermsConditions;
    END IF;
    SELECT tc.* FROM terms_conditions tc WHERE tc.idterms_conditions = idTermsConditions;
END$$

CREATE PROCEDURE spsk_Role_GetRoleInfo(IN p_idrole int, IN p_idorganization int)
BEGIN
    SELECT r.* FROM role r
    WHERE (p_idrole IS NULL OR r.idrole = p_idrole) AND (p_idorganization IS NULL OR r.idorganization = p_idorganization)
    ORDER BY r.idrole;
END$$

CREATE PROCEDURE spInUp_Role_RoleAndAccess(IN p_idrole int, IN p_idorganization int, IN p_role_name varchar(255),
    IN p_description varchar(255), IN p_created_by int, IN p_idmenu_component int, IN p_can_view tinyint(1),
    IN p_can_edit tinyint(1), IN p_can_delete tinyint(1), IN p_json_services text, IN p_active tinyint(1))
BEGIN
    IF p_idrole IS NULL THEN
        INSERT INTO role (idorganization, role_name, description, last_modified, created_by, active)
        VALUES (p_idorganization, p_role_name, p_description, NOW(), p_created_by, p_active);
        SET p_idrole = LAST_INSERT_ID();
    ELSE
        UPDATE role r SET
            r.idorganization = COALESCE(p_idorganization, r.idorganization),
            r.role_name = COALESCE(p_role_name, r.role_name),
            r.description = COALESCE(p_description, r.description),
            r.last_modified = NOW(),
            r.active = p_active
        WHERE r.idrole = p_idrole;
    END IF;
    IF p_idmenu_component IS NOT NULL THEN
        INSERT INTO role_menu_access (idrole, idmenu_component, can_view, can_edit, can_delete, last_modified, created_by)
        VALUES (p_idrole, p_idmenu_component, p_can_view, p_can_edit, p_can_delete, NOW(), p_created_by)
        ON DUPLICATE KEY UPDATE can_view = p_can_view, can_edit = p_can_edit, can_delete = p_can_delete, last_modified = NOW();
    END IF;
    IF p_json_services IS NOT NULL THEN
        DELETE FROM role_service_access WHERE idrole = p_idrole;
        INSERT INTO role_service_access (idrole, idservice, can_access, last_modified, created_by)
        SELECT p_idrole, js.idservice, 1, NOW(), p_created_by
        FROM JSON_TABLE(p_json_services, '$[*]' COLUMNS (idservice int PATH '$')) js;
    END IF;
    SELECT p_idrole AS idrole;
END$$

CREATE PROCEDURE spInUp_Role_MenuComponent(IN pidmenu_component int, IN pcomponent_name varchar(255), IN pcomponent_path varchar(255), IN pdescription varchar(255))
BEGIN
    IF pidmenu_component IS NULL THEN
        INSERT INTO menu_component (component_name, path, description) VALUES (pcomponent_name, pcomponent_path, pdescription);
        SET pidmenu_component = LAST_INSERT_ID();
    ELSE
        UPDATE menu_component mc SET
            mc.component_name = COALESCE(pcomponent_name, mc.component_name),
            mc.path = COALESCE(pcomponent_path, mc.path),
            mc.description = COALESCE(pdescription, mc.description)
        WHERE mc.idmenu_component = pidmenu_component;
    END IF;
    SELECT pidmenu_component AS idmenu_component;
END$$

CREATE PROCEDURE spsk_Role_GetAllMenuComponents(IN idmenu_component_filter int, IN component_name_filter varchar(255))
BEGIN
    SELECT mc.* FROM menu_component mc
    WHERE (idmenu_component_filter IS NULL OR mc.idmenu_component = idmenu_component_filter)
      AND (component_name_filter IS NULL OR mc.component_name = component_name_filter)
    ORDER BY mc.idmenu_component;
END$$

CREATE PROCEDURE spsk_Role_GetUserAccessInfo(IN p_user_id int, IN p_id_organization int, IN p_id_role int)
BEGIN
    SELECT ur.iduser, ur.idorganization, r.idrole, r.role_name, mc.idmenu_component, mc.component_name, mc.path,
        rma.can_view, rma.can_edit, rma.can_delete
    FROM user_role ur
    JOIN role r ON r.idrole = ur.idrole
    LEFT JOIN role_menu_access rma ON rma.idrole = r.idrole
    LEFT JOIN menu_component mc ON mc.idmenu_component = rma.idmenu_component
    WHERE (p_user_id IS NULL OR ur.iduser = p_user_id)
      AND (p_id_organization IS NULL OR ur.idorganization = p_id_organization)
      AND (p_id_role IS NULL OR ur.idrole = p_id_role)
    ORDER BY ur.iduser, r.idrole, mc.idmenu_component;
END$$

CREATE PROCEDURE spinup_Role_setUserRol(IN p_user_id int, IN p_idrole int, IN p_idorganization int, IN p_assigned_by int)
BEGIN
    DELETE FROM user_role WHERE iduser = p_user_id AND idorganization = p_idorganization;
    INSERT INTO user_role (iduser, idrole, idorganization, assigned_at) VALUES (p_user_id, p_idrole, p_idorganization, NOW());
    SELECT p_idrole AS idrole;
END$$

DELIMITER ;
