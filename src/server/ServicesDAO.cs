/*
 * Wraps a set of MySQL stored procedures behind typed C# methods for catalogs, contracted
 * services, request queues, licenses, organizations, users, roles and menu components. Each query
 * method turns its arguments into a MySqlParameter array, mostly mapping zero, negative or empty
 * values to DBNull.Value or null, then hands the procedure name and array to the shared data
 * object. The resulting rows come back as the DataTable itself, as JSON built by DataTableToJson,
 * or as the text of the first cell. Failures are caught locally, written to the console by
 * ImprimirLog and turned into null or the exception message instead of propagating. The only state
 * is the readonly data reference, so no method depends on another being called first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;

namespace server;

/// <summary>
/// Callers must check results by convention rather than by exception. DataTable getters yield null
/// when the procedure returned no rows or failed. String methods yield JSON, an empty string, null
/// or an exception message, depending on the method.
/// </summary>
public class ServicesDAO
{
    /// <summary>
    /// Set once from the constructor and read by every query method; all database access in this
    /// class passes through it.
    /// </summary>
    protected readonly servicesDAO.DataAccess data;
    protected string error = string.Empty;

    /// <summary>
    /// Stores the supplied instance without checking it; this is the only assignment of the field.
    /// </summary>
    public ServicesDAO(servicesDAO.DataAccess dataAccess)
    {
        data = dataAccess;
    }

    /// <summary>
    /// Newtonsoft serializes a DataTable as a JSON array with one object per row, keyed by column
    /// name. For example, a two-row, three-column result becomes an array of two objects with three
    /// properties each, and an empty table gives an empty array.
    /// </summary>
    public string DataTableToJson(DataTable dataTable)
    {
        string jsonString = JsonConvert.SerializeObject(dataTable);
        return jsonString;
    }

    /// <summary>
    /// Inverse of DataTableToJson: expects a JSON array of row objects and rebuilds a DataTable
    /// from it, with column types chosen by the Newtonsoft converter from the values it reads.
    /// There is no try/catch here, so malformed JSON throws to the caller.
    /// </summary>
    public DataTable JsonToDataTable(string json)
    {
        DataTable dataTable = (DataTable)JsonConvert.DeserializeObject(json, typeof(DataTable));
        return dataTable;
    }

    //list all parameters requiered of a specific StoreProcedured in the database
    private List<string> GetParametersfromSP(string nameSP)
    {
        // Forwards straight to the data object without a try/catch, so unlike the query methods
        // any failure propagates to the caller instead of being logged.
        List<string> parameters = data.GetParametersFromSP(nameSP);
        return parameters;
    }

    /// <summary>
    /// Writes a fixed header line and then the given message to standard output; this is the only
    /// error reporting the query methods do before returning their fallback value.
    /// </summary>
    private void ImprimirLog(string error)
    {
        Console.WriteLine("Error al obtener información desde base de datos");
        Console.WriteLine(error);
    }

    /// <summary>
    /// Runs a generic lookup procedure with a table name, a column name and a value, all passed as
    /// parameters, and returns the matching rows as JSON. getIpServiceById calls the same procedure
    /// with fixed table and column names. It returns an empty string for no rows and the exception
    /// message on failure.
    /// </summary>
    public string getDataTablefromClause(string tab_name, string wclause, string wsent)
    {
        try
        {
            // The C# argument wclause feeds @wcol_name and wsent feeds @w_sent; the names differ,
            // so keep that pairing when changing either side.
            MySqlParameter[] parameters = new MySqlParameter[]
                {
                    new MySqlParameter("@tab_name",tab_name),
                    new MySqlParameter("@wcol_name", wclause),
                    new MySqlParameter("@w_sent", wsent)
                };
            DataTable dtDsk = data.GetDataTableFromStoreProcedure("spskDy_tablefromclause", parameters);

            // An empty result is reported as an empty string rather than an empty JSON array, so
            // callers can test for "" to detect no match.
            if (dtDsk.Rows.Count > 0)
            {
                string Jsonstr = DataTableToJson(dtDsk);
                return Jsonstr;
            }
            else
                return "";

        }
        catch (Exception err)
        {
            // The exception text is both logged and returned, so the caller gets a plain message
            // string in the same slot that otherwise carries JSON and cannot tell them apart by
            // type alone.
            ImprimirLog(err.Message);
            return err.Message;
        }

    }
    /// <summary>
    /// Passes null instead of a parameter array, so the procedure is called with no arguments.
    /// Returns rows as JSON, an empty string when there are none, and the exception message on
    /// failure.
    /// </summary>
    public string getTemporalContractedServiceID() //will return a json archive with the result of tmp_contracted_services_id
    {
        try
        {
            DataTable dtResult = data.GetDataTableFromStoreProcedure("tmp_contracted_services_id", null);

            if (dtResult.Rows.Count > 0)
            {
                string Jsonstr = DataTableToJson(dtResult);

                return Jsonstr;

            }
            else
                return "";
        }
        catch (Exception err)
        {
            ImprimirLog(err.Message);

            return err.Message;
        }
    }

    public DataTable getProductType(int iduser = 0, int idorg = 0) //return a DataTable with the result of spslGetProductType_rolesversion
    {
        try
        {
            MySqlParameter[] parameters = new MySqlParameter[]
            {
                new MySqlParameter("@iduser", iduser > 0 ? iduser : DBNull.Value),
                new MySqlParameter("@idorganization", idorg > 0 ? idorg : DBNull.Value),
            };
            DataTable dtResult = data.GetDataTableFromStoreProcedure("spslGetProductType_rolesversion", parameters);

            if (dtResult.Rows.Count > 0)
            {
                return dtResult;

            }
            else
                return null;
        }
        catch (Exception err)
        {
            ImprimirLog(err.Message);

            return null;
        }
    }

    /// <summary>
    /// Takes a single optional filter: idProductType = 0 sends DBNull.Value, and any positive id is
    /// passed through. Unlike getProductType, it sends no user or organization scope. Returns null
    /// for no rows or on failure.
    /// </summary>
    public DataTable getProductTypeAsDataTable(int idProductType=0) //return a Datatable archive with the result of spslGetProductType
    {
        try
        {
            MySqlParameter[] parameters = new MySqlParameter[]
            {
                new MySqlParameter("@idProductType", idProductType > 0 ? idProductType : DBNull.Value),
            };
            DataTable dtResult = data.GetDataTableFromStoreProcedure("spslGetProductType", parameters);

            if (dtResult.Rows.Count > 0)
            {
                return dtResult;

            }
            else
                return null;
        }
        catch (Exception err)
        {
            ImprimirLog(err.Message);

            return null;
        }
    }

    public string getServicesCatalog(int idProductType = 0, int idUser=0, int idOrg=0) //will return a json archive with the result of spslGetServicesByTypeId_rolesversion
    {
        try
        {
            MySqlParameter[] parameters = new MySqlParameter[]
            {
                new MySqlParameter("@product_type_id", idProductType > 0 ? idProductType : DBNull.Value),
                new MySqlParameter("@iduser", idUser > 0 ? idUser : DBNull.Value),
                new MySqlParameter("@org_id", idOrg > 0 ? idOrg : DBNull.Value)
            };
            DataTable dtResult = data.GetDataTableFromStoreProcedure("spslGetServicesByTypeId_rolesversion", parameters);

            if (dtResult.Rows.Count > 0)
            {
                string Jsonstr = DataTableToJson(dtResult);

                return Jsonstr;
            }
            else
                return "";
        }
        catch (Exception err)
        {
            ImprimirLog(err.Message);

            return err.Message;
        }
    }

    /// <summary>
    /// When idService is not positive, the value is a plain C# null rather than DBNull.Value, and
    /// MySqlParameter decides how that is sent. An empty result and a failure both return null.
    /// </summary>
    public DataTable getPlansService(int idService = 0) //will return a DataTable archive with the result of spslGetPlansServicesById
    {
        try
        {
            MySqlParameter[] parameters = new MySqlParameter[]
            {
                new MySqlParameter("@idService", idService > 0 ? idService : null)
            };

            DataTable dtResult = data.GetDataTableFromStoreProcedure("spslGetPlansServicesById", parameters);

            if (dtResult.Rows.Count > 0)
            {
                return dtResult;
            }
            else
                return null;
        }
        catch (Exception err)
        {
            ImprimirLog(err.Message);

            return null;
        }
    }

    public DataTable getServicesAllContracted(int idUser = 0, int idPlan = 0,
        int contracted_services_id = 0, int vdc_vcd_id = 0) //will return a DataTable with the result of spslGetAllServicesContracted
    {
        try
        {
            MySqlParameter[] parameters = new MySqlParameter[]{
                new MySqlParameter("@user_id",  idUser > 0 ?  idUser : DBNull.Value),
                new MySqlParameter("@plan_id",  idPlan > 0 ?idPlan : DBNull.Value),
                new MySqlParameter("@contracted_services_id",  contracted_services_id > 0 ?contracted_services_id : DBNull.Value),
                new MySqlParameter("@vdc_vcd_id",  vdc_vcd_id > 0 ?vdc_vcd_id : DBNull.Value),
            };

            DataTable dtResult = data.GetDataTableFromStoreProcedure("spslGetAllServicesContracted", parameters);

            if (dtResult.Rows.Count > 0)
            {
                return dtResult;

            }
            else
                return null;
        }
        catch (Exception err)
        {
            ImprimirLog(err.Message);

            return null;
        }


    }

    /// <summary>
    /// Returns the IPs column of the first matching firewall row as text. idFirewall is sent as
    /// given, even when 0, and when no row matches the initial empty string is returned.
    /// </summary>
    public string getIpServiceById(int idFirewall = 0)
    {
        try
        {
            string value = "";
            // The firewall row is read through the dynamic-clause procedure, and its IPs are returned.
            MySqlParameter[] parameters = new MySqlParameter[]
                {
                    new MySqlParameter("@tab_name", "firewall"),
                    new MySqlParameter("@wcol_name", "FirewallID"),
                    new MySqlParameter("@w_sent", idFirewall)
                };
            DataTable dtResult = data.GetDataTableFromStoreProcedure("spskDy_tablefromclause", parameters);
            // Only the first row is used; if several rows match, the rest are ignored. A DBNull in
            // IPs becomes an empty string through ToString. A result without an IPs column makes
            // the indexer throw, and that exception lands in the catch.
            if (dtResult.Rows.Count > 0)
                value = dtResult.Rows[0]["IPs"].ToString();

            return value;
        }
        catch (Exception err)
        {
            // As in getDataTablefromClause, the exception message is returned in place of the IP
            // text.
            ImprimirLog(err.Message);

            return err.Message;
        }
    }

    /// <summary>
    /// Sends the contracted-service ids to the procedure and returns its whole result as JSON, but
    /// only after confirming that its first cell holds a positive integer id. user_id and plan_id
    /// are sent as given even when 0. The other three ids become DBNull.Value when not positive.
    /// </summary>
    public string setContractedServices(int user_id = 0, int backup_scheduled_id = 0, int plan_id = 0,
        int firewall_id = 0, int vdc_vcd_id = 0)
    {
        try
        {
            // The (object) casts make each ternary resolve to object. Example: firewall_id = 0
            // sends DBNull.Value, and firewall_id = 4 sends 4.
            MySqlParameter[] parameters = new MySqlParameter[]{
                    new MySqlParameter("@user_id", user_id),
                    new MySqlParameter("@backup_scheduled_id", backup_scheduled_id > 0 ? (object)backup_scheduled_id : DBNull.Value ),
                    new MySqlParameter("@plan_id", plan_id),
                    new MySqlParameter("@firewall_id",firewall_id > 0 ? (object)firewall_id : DBNull.Value ),
                    new MySqlParameter("@vdc_vcd_id", vdc_vcd_id > 0 ? (object)vdc_vcd_id : DBNull.Value )
            };

            DataTable dtResult = data.GetDataTableFromStoreProcedure("spinIntoContractedServices", parameters);

            if (dtResult.Rows.Count > 0)
            {
                int contrservice_id = 0;
                // The first column of the first row is read as the new id. "17" passes and the
                // JSON is returned. "0", an empty cell or non-numeric text fails either TryParse
                // or the > 0 test and raises an exception, which the catch below turns into a
                // returned message.
                if (int.TryParse(dtResult.Rows[0][0].ToString(), out contrservice_id) && contrservice_id > 0)
                {
                    string Jsonstr = DataTableToJson(dtResult);

                    return Jsonstr;
                }
                else
                    throw new Exception("Couldn't get service information ID");
            }
            else
                throw new Exception("Couldn't save service information");
        }
        catch (Exception err)
        {
            // Both thrown messages arrive here along with real database errors, so the returned
            // string is either JSON or one of these messages.
            ImprimirLog(err.Message);

            return err.Message;
        }

    }

    /// <summary>
    /// Sends the IP text unchanged (an empty string included), the segment flag as a bool, and the
    /// firewall id, which becomes DBNull.Value when 0. Returns JSON, an empty string for no rows,
    /// or the exception message.
    /// </summary>
    public string setFirewall(string ips = "", bool is_segment = false, int firewall_id = 0) //will return a json archive with the result of spinInsertIntoFirewall
    {
        try
        {
            MySqlParameter[] parameters = new MySqlParameter[]
                {
                    new MySqlParameter("@ips", ips),
                    new MySqlParameter("@is_segment",is_segment),
                    new MySqlParameter("@firewall_id",firewall_id > 0 ? firewall_id : DBNull.Value),
                };
            DataTable dtResult = data.GetDataTableFromStoreProcedure("spinInsertIntoFirewall", parameters);

            if (dtResult.Rows.Count > 0)
            {
                string Jsonstr = DataTableToJson(dtResult);
                return Jsonstr;
            }
            else
                return "";
        }
        catch (Exception err)
        {
            ImprimirLog(err.Message);

            return err.Message;
        }
    }

    /// <summary>
    /// Every argument except contracted_services_id is optional, and even that one becomes
    /// DBNull.Value when not positive. Empty strings and non-positive numbers are turned into
    /// DBNull.Value or null. Returns JSON from the result set chosen below, or the exception
    /// message.
    /// </summary>
    public string setRequestQueue(int contracted_services_id, int request_queue_id = 0, string resource_specs = "",
    string request_datetime = "", string supply_datetime = "", string down_datetime="", int supply_status_id = 0,
    int service_status_id = 0, string error_log = "", string identificator = "", string name_app = "", string status = "", int port = 0,
    int terms_conditions_id = 0, string accept_datetime_terms="")
    {
        try
        {
            // Date-time arguments are passed as the strings received, with no parsing here, so
            // their format is whatever the procedure accepts. Example: setRequestQueue(12, status:
            // "ok") sends 12, @status_text = "ok", and DBNull.Value or null for the rest.
            MySqlParameter[] parameters = new MySqlParameter[]
            {
                new MySqlParameter("@contracted_services_id",contracted_services_id > 0 ? contracted_services_id: DBNull.Value),
                new MySqlParameter("@request_queue_id",request_queue_id > 0 ? request_queue_id: DBNull.Value),
                new MySqlParameter("@resource_specs",string.IsNullOrEmpty(resource_specs)? (object)DBNull.Value: resource_specs),
                new MySqlParameter("@request_datetime",string.IsNullOrEmpty(request_datetime)? (object)DBNull.Value:request_datetime),
                new MySqlParameter("@supply_datetime",string.IsNullOrEmpty(supply_datetime)? (object)DBNull.Value:supply_datetime),
                new MySqlParameter("@down_datetime",string.IsNullOrEmpty(down_datetime)? (object)DBNull.Value:down_datetime),
                new MySqlParameter("@supply_status_id",supply_status_id > 0 ? supply_status_id: DBNull.Value),
                new MySqlParameter("@service_status_id",service_status_id > 0 ? service_status_id: null),
                new MySqlParameter("@error_log", string.IsNullOrEmpty(error_log)? (object)DBNull.Value: error_log ),
                new MySqlParameter("@identificator",string.IsNullOrEmpty(identificator)?(object)null: identificator),
                new MySqlParameter("@name_app",string.IsNullOrEmpty(name_app)? (object)DBNull.Value:name_app),
                new MySqlParameter("@status_text",string.IsNullOrEmpty(status)? (object)DBNull.Value:status),
                new MySqlParameter("@port_int",port>0?port:DBNull.Value),
                new MySqlParameter("@terms_conditions_id",terms_conditions_id>0?terms_conditions_id:DBNull.Value),
                new MySqlParameter("accept_datetime_terms",string.IsNullOrEmpty(accept_datetime_terms)? (object)DBNull.Value:accept_datetime_terms)
            };
            // Uses the DataSet form because the code below chooses between several result sets.
            DataSet dsResult = data.GetDataSetFromStoreProcedure("spupSetRequestQueue", parameters);

            if (dsResult.Tables.Count > 0)
            {
                // With two or more result sets, the second one (index 1) is serialized and the
                // others are dropped; with exactly one, that one is used. Zero result sets throws,
                // and the message is returned. An empty table still serializes, so this path can
                // return an empty JSON array.
                string Jsonstr = dsResult.Tables.Count > 1 ? DataTableToJson(dsResult.Tables[1]) : DataTableToJson(dsResult.Tables[0]);

                return Jsonstr;
            }
            else
                throw new Exception("Couldn't update request queue");
        }
        catch (Exception err)
        {
            ImprimirLog(err.Message);

            return err.Message;
        }
    }

    /// <summary>
    /// Looks up a user by any mix of name, public id and user id. The organization falls back to 1
    /// when org_id is not positive, so getUserfromUserName("x") searches organization 1. No rows
    /// throws inside the try, which only routes to the catch, so both a missing user and a database
    /// error return null after logging.
    /// </summary>
    public DataTable getUserfromUserName(string userName=null, int public_id = 0, int user_id=0, int org_id=0) //will return a DataTable with the result of spskGetUserVCD
    {
        try
        {
            MySqlParameter[] parameters = new MySqlParameter[]
                {
                    new MySqlParameter("@user_name", string.IsNullOrEmpty(userName) ? (object)DBNull.Value : userName),
                    new MySqlParameter("@public_id",public_id > 0 ? public_id: DBNull.Value),
                    new MySqlParameter("@user_id",user_id > 0 ? user_id: DBNull.Value),
                    new MySqlParameter("@org_id",org_id > 0 ? org_id : 1),
                };
            DataTable dtResult = data.GetDataTableFromStoreProcedure("spskGetUserVCD", parameters);

            if (dtResult.Rows.Count > 0)
            {
                return dtResult;
            }
            else
                throw new Exception("Couldn't get user information");
        }
        catch (Exception err)
        {
            ImprimirLog(err.Message);

            return null;
        }

    }

    /// <summary>
    /// All three arguments are sent unchanged. The first cell of the first row must parse as a
    /// positive user id; otherwise an exception is raised and its message, not JSON, is returned.
    /// </summary>
    public string setUserVcd(string username, string email, int orgid) //will return a json archive with the result of spinSetUserVCD
    {
        try
        {
            MySqlParameter[] parameters = new MySqlParameter[]
            {
                new MySqlParameter("@username",username),
                new MySqlParameter("@email",email),
                new MySqlParameter("@org_id",orgid)
            };
            DataTable dtResult = data.GetDataTableFromStoreProcedure("spinSetUserVCD", parameters);

            if (dtResult.Rows.Count > 0)
            {
                int user_id = 0;
                // Example: a first cell of "42" returns the whole table as JSON. "0" or text
                // raises "Couldn't find organization information", which the catch returns as the
                // result.
                if (int.TryParse(dtResult.Rows[0][0].ToString(), out user_id) && user_id > 0)
                {
                    string jsonString = DataTableToJson(dtResult);

                    return jsonString;
                }
                else
                    throw new Exception("Couldn't find organization information");
            }
            else
                throw new Exception("Couldn't get user information");
        }
        catch (Exception err)
        {
            ImprimirLog(err.Message);

            return err.Message;
        }
    }

    /// <summary>
    /// Looks up an organization by name, by id, or both; each is sent as DBNull.Value when empty or
    /// not positive. No rows is turned into an exception so it follows the same logging path as a
    /// database error, and both return null.
    /// </summary>
    public DataTable getOrgfromName(string name=null, int OrgId=0) //will return a DataTable with the result of spskGetOrgVCD
    {
        try
        {
            MySqlParameter[] parameters = new MySqlParameter[]
                {
                    new MySqlParameter("@org_name", string.IsNullOrEmpty(name) ? (object)DBNull.Value : name),
                    new MySqlParameter("@org_id",OrgId > 0 ? OrgId: DBNull.Value)
                };
            DataTable dtResult = data.GetDataTableFromStoreProcedure("spskGetOrgVCD", parameters);

            if (dtResult.Rows.Count > 0)
            {
                return dtResult;
            }
            else
                throw new Exception("Couldn't get organization information");
        }
        catch (Exception err)
        {
            ImprimirLog(err.Message);

            return null;
        }

    }

    /// <summary>
    /// Applies the same positive-id check to the first cell as setUserVcd, but failures here return
    /// null rather than the exception text, so callers test for null. The three strings are sent
    /// unchanged.
    /// </summary>
    public string setOrgVcd(string orgname, string host, string apiversion) //will return a json archive with the result of spinSetOrgVCD
    {
        try
        {
            MySqlParameter[] parameters = new MySqlParameter[]
            {
                    new MySqlParameter("@org_name",orgname),
                    new MySqlParameter("@vhost",host),
                    new MySqlParameter("@api_version",apiversion)
            };

            DataTable dtResult = data.GetDataTableFromStoreProcedure("spinSetOrgVCD", parameters);

            if (dtResult.Rows.Count > 0)
            {
                int org_id = 0;
                // "0", an empty cell and non-numeric text all fail this test and reach the same
                // null result.
                if (int.TryParse(dtResult.Rows[0][0].ToString(), out org_id) && org_id > 0)
                {
                    string Jsonstr = DataTableToJson(dtResult);

                    return Jsonstr;
                }
                else
                    throw new Exception("Couldn't save organization information");
            }
            else
                throw new Exception("Couldn't save organization information");

        }
        catch (Exception err)
        {
            ImprimirLog(err.Message);

            return null;
        }

    }

    /// <summary>
    /// All four values are sent exactly as given, with no conversion of zeros or empty strings to
    /// DBNull. Any non-empty result is returned as JSON without inspecting its contents; no rows or
    /// a failure gives null.
    /// </summary>
    public string updateLicenses(int idlicenses, string name, string specs, int contracted_services_id) //will return a json archive with the result of spupLicenses
    {
        try
        {
            MySqlParameter[] parameters = new MySqlParameter[]
                {
                    new MySqlParameter("@idlicenses",idlicenses),
                    new MySqlParameter("@name",name),
                    new MySqlParameter("@specs",specs),
                    new MySqlParameter("@contracted_services_id",contracted_services_id)
                };

            DataTable dtResult = data.GetDataTableFromStoreProcedure("spupLicenses", parameters);

            if (dtResult.Rows.Count > 0)
            {
                return DataTableToJson(dtResult);
            }
            else
                throw new Exception("Couldn't set licenses information");
        }
        catch (Exception err)
        {
            ImprimirLog(err.Message);

            return null;
        }
    }

    /// <summary>
    /// Takes an optional service filter, where 0 sends DBNull.Value. Returns the rows, or null when
    /// there are none or the call fails.
    /// </summary>
    public DataTable getVersionImages(int idService = 0) //will return a DataTable with the version images information
    {

        try
        {
            MySqlParameter[] parameters = new MySqlParameter[]
                {
                    new MySqlParameter("@idService",idService > 0 ? idService : DBNull.Value)
                };
            DataTable dtResult = data.GetDataTableFromStoreProcedure("spskGetVersionImagesById", parameters);
            if (dtResult.Rows.Count > 0)
            {
                return dtResult;
            }
            else
                return null;
        }
        catch (Exception err)
        {
            ImprimirLog(err.Message);

            return null;
        }

    }
    public string saveLicenses(string specs, int contracted_services_id, string name) //will return a json archive with the result of spinNewLicense
    {
        try
        {
            MySqlParameter[] parameters = new MySqlParameter[]{
                new MySqlParameter("@nameValue",name),
                new MySqlParameter("@specs",specs),
                new MySqlParameter("@contracted_services_id",contracted_services_id)
            };
            DataTable dtResult = data.GetDataTableFromStoreProcedure("spinNewLicense", parameters);
            int licence_id = 0;

            if (dtResult.Rows.Count > 0)
            {
                if (int.TryParse(dtResult.Rows[0][0].ToString(), out licence_id) && licence_id > 0)
                {
                    string Jsonstr = DataTableToJson(dtResult);

                    return Jsonstr;
                }
                else
                    throw new Exception("Couldn't get license information");
            }
            else
                throw new Exception("Couldn't save license information");
        }
        catch (Exception err)
        {
            ImprimirLog(err.Message);

            return null;
        }

    }

    private string getParametersReport(string user_id)//will return a json archive with a history data
    {

        String jsonString = String.Empty;

        try
        {

            MySqlParameter[] parameters = new MySqlParameter[]{
                new MySqlParameter("@userid",user_id)
                };

            DataTable dtResult = data.GetDataTableFromStoreProcedure("getInformationReport", parameters);

            if (dtResult.Rows.Count > 0)
            {

                jsonString = DataTableToJson(dtResult);

            }
            else throw new Exception("Couldn't find data history information");
        }
        catch (Exception err)
        {
            ImprimirLog(err.Message);

            return null;
        }

        // Reached only when rows were found and serialized.
        return jsonString;
    }

    /// <summary>
    /// Builds a filtered query over the request queue: id filters become null when not positive,
    /// and each date filter is parsed from its string. No rows throws and, like a failure, yields
    /// null.
    /// </summary>
    public DataTable getRequestQueue(int user_id, int services_id,
    int contracted_services_id, int service_status_id, string supply_datetime_start, string supply_datetime_end,
    string request_datetime_start, string request_datetime_end, int request_queue_id = 0)//will return a DataTable with the request queue information
    {

        try
        {
            DateTime startSupplyTime, endSupplyTime, startRequestTime, endRequestTime;
            // TryParse results are ignored. When a string does not parse, the out value is
            // default(DateTime), that is DateTime.MinValue, and that value is what gets sent for a
            // non-empty string.
            DateTime.TryParse(supply_datetime_start, out startSupplyTime);
            DateTime.TryParse( supply_datetime_end, out endSupplyTime);
            DateTime.TryParse(request_datetime_start, out startRequestTime);
            DateTime.TryParse(request_datetime_end, out endRequestTime);

            // These nullable copies always hold a value. Whether a date filter is sent as null is
            // decided below by whether the original string is empty, not by these variables.
            DateTime? _startSupplyTime = startSupplyTime;
            DateTime? _endSupplyTime = endSupplyTime;
            DateTime? _startRequesTime = startRequestTime;
            DateTime? _endRequestTime = endRequestTime;
            // Example: supply_datetime_start = "" sends null for @supply_datetime_start, while a
            // parseable string sends the parsed DateTime. services_id = 0 likewise sends null.
            MySqlParameter[] parameters = new MySqlParameter[]{
                    new MySqlParameter("@user_id",user_id>0?user_id:null),
                    new MySqlParameter("@services_id",services_id>0?services_id:null),
                    new MySqlParameter("@contracted_services_id",contracted_services_id>0?contracted_services_id:null),
                    new MySqlParameter("@supply_datetime_start",string.IsNullOrEmpty(supply_datetime_start) ? (object)null: _startSupplyTime),
                    new MySqlParameter("@supply_datetime_end",string.IsNullOrEmpty(supply_datetime_end) ? (object)null: _endSupplyTime),
                    new MySqlParameter("@request_datetime_start",string.IsNullOrEmpty(request_datetime_start) ? (object)null: _startRequesTime),
                    new MySqlParameter("@request_datetime_end",string.IsNullOrEmpty(request_datetime_end) ? (object)null: _endRequestTime),
                    new MySqlParameter("@service_status_id",service_status_id>0?service_status_id:null),
                    new MySqlParameter("@request_queue_id",request_queue_id>0?request_queue_id:null)
                };

            DataTable dtResult = data.GetDataTableFromStoreProcedure("spskGetRequestQueue", parameters);

            if (dtResult.Rows.Count > 0)
            {
                return dtResult;
            }
            else
                throw new Exception("Couldn't get request queue information from stored procedured spskGetRequestQueue");
        }
        catch (Exception err)
        {
            ImprimirLog(err.Message);

            return null;
        }
    }

    /// <summary>
    /// Looks up vdc rows by id, organization and urn, each sent as null when not positive or empty.
    /// No rows throws and returns null, the same as a failure.
    /// </summary>
    public DataTable getfieldsvdc(int vdc_id, int org_id, string urn_id) //will return a DataTable with vdc field information
    {
        try
        {
            MySqlParameter[] parameters = new MySqlParameter[]
                {
                    new MySqlParameter("@vdc_id",vdc_id>0?vdc_id: null),
                    new MySqlParameter("@org_id",org_id>0?org_id: null),
                    new MySqlParameter("@urn_id",string.IsNullOrEmpty(urn_id)? (object)null: urn_id  )

                };
            DataTable dtResult = data.GetDataTableFromStoreProcedure("spskGetvdc_VCD", parameters);
            if (dtResult.Rows.Count > 0)
            {
                return dtResult;
            }
            else
                throw new Exception("Couldn't get vdc information from stored procedured spskGetvdc_VCD ");
        }
        catch (Exception err)
        {
            ImprimirLog(err.Message);

            return null;
        }
    }

    /// <summary>
    /// vdc_name and urn_id are sent unchanged, while subscription_id and org_id become null when
    /// not positive. Returns the result as JSON, or null when no rows come back or the call fails.
    /// </summary>
    public string insertfieldsvdc(string vdc_name, string urn_id, int subscription_id, int org_id) //will return a json archive with the vdc information
    {
        try
        {
            MySqlParameter[] parameters = new MySqlParameter[]
                {
                    new MySqlParameter("@vdc_name",vdc_name),
                    new MySqlParameter("@urn_id",urn_id),
                    new MySqlParameter("@subscription_id",subscription_id>0?subscription_id: null),
                    new MySqlParameter("@org_id",org_id>0?org_id: null)
                };
            DataTable dtResult = data.GetDataTableFromStoreProcedure("spinInsertVdc_VCD", parameters);
            if (dtResult.Rows.Count > 0)
            {
                return DataTableToJson(dtResult);
            }
            else
                throw new Exception("Couldn't get vdc information from stored procedured spinInsertVdc_VCD");
        }
        catch (Exception err)
        {
            ImprimirLog(err.Message);

            return null;
        }
    }

    /// <summary>
    /// Works like insertfieldsvdc, plus the vdc id, which is sent as given even when 0, and an
    /// active flag that defaults to true. Returns JSON or null.
    /// </summary>
    public string setfieldsvdc(int vdc_id, string vdc_name, string urn_id, int subscription_id, int org_id, bool bactive=true) //will return a json archive with the result of spupUpdatevdc_VCD
    {
        try
        {
            MySqlParameter[] parameters = new MySqlParameter[]
                {
                    new MySqlParameter("@vdc_id",vdc_id),
                    new MySqlParameter("@vdc_name",vdc_name),
                    new MySqlParameter("@urn_id",urn_id),
                    new MySqlParameter("@subscription_id",subscription_id>0?subscription_id: null),
                    new MySqlParameter("@org_id",org_id>0?org_id: null),
                    new MySqlParameter("@bactive",bactive)
                };
            DataTable dtResult = data.GetDataTableFromStoreProcedure("spupUpdatevdc_VCD", parameters);
            if (dtResult.Rows.Count > 0)
            {
                return DataTableToJson(dtResult);
            }
            else
                throw new Exception("Couldn't update vdc information from stored procedured spupUpdatevdc_VCD");
        }
        catch (Exception err)
        {
            ImprimirLog(err.Message);

            return null;
        }
    }

    /// <summary>
    /// Dates arrive as strings, are parsed, and are sent on to the procedure as strings in
    /// yyyy-MM-dd HH:mm:ss form, so the format is fixed however the caller wrote them.
    /// identificator and pod_identificator are sent unchanged, empty strings included. Returns JSON
    /// or null.
    /// </summary>
    public string setInsertConsumptionHistoryIdentificator(string start_date="", string end_date="", string identificator = "", string pod_identificator="")
    {
        try
        {

            // Both dates start as DateTime.MinValue, and an empty or unparseable input leaves that
            // value in place.
            DateTime startTime = new DateTime(), endTime = new DateTime();
            if (!String.IsNullOrEmpty(start_date)) DateTime.TryParse(start_date, out startTime);

            if (!String.IsNullOrEmpty(end_date)) DateTime.TryParse(end_date, out endTime);

            // Both dates are formatted every time, but the formatted text is only used below when
            // the input string was non-empty.
            string sDateStart = startTime.ToString("yyyy-MM-dd HH:mm:ss");
            string sDateEnd = endTime.ToString("yyyy-MM-dd HH:mm:ss");

            // Example: end_date = "" sends null, while a non-empty end_date that fails to parse
            // sends DateTime.MinValue formatted with the pattern above.
            MySqlParameter[] parameters = new MySqlParameter[]
               {
                    new MySqlParameter("@start_date",String.IsNullOrEmpty(start_date)? null : sDateStart ),
                    new MySqlParameter("@end_date",String.IsNullOrEmpty(end_date)? null : sDateEnd),
                    new MySqlParameter("@identificator",identificator),
                    new MySqlParameter("@pod_identificator",pod_identificator)
               };

            DataTable dtResult = data.GetDataTableFromStoreProcedure("spup_setConsumptionHistoryIdentificator", parameters);
            if (dtResult.Rows.Count > 0)
            {
                return DataTableToJson(dtResult);
            }
            else
                throw new Exception("Couldn't update information from stored procedured spup_setConsumptionHistoryIdentificator");
        }
        catch (Exception err)
        {
            ImprimirLog(err.Message);

            return null;
        }

    }

    /// <summary>
    /// Handles dates the same way as getRequestQueue: strings are parsed to DateTime, empty strings
    /// send null, and an unparseable non-empty string sends DateTime.MinValue. Ids become null when
    /// not positive. No rows or a failure gives null.
    /// </summary>
    public DataTable getConsumptionHistory(int consumption_history_id = 0, int request_services_id = 0, 
        string start_date="", string end_date="") //will return a DataTable with the consumption history information
    {
        try
        {
            DateTime startTime, endTime;
             DateTime.TryParse(start_date, out startTime);
             DateTime.TryParse(end_date, out endTime);
            DateTime? _startTime = startTime;
            DateTime? _endTime = endTime;
            MySqlParameter[] parameters = new MySqlParameter[]{
                    new MySqlParameter("@consumption_history_id",consumption_history_id>0? consumption_history_id: null),
                    new MySqlParameter("@request_services_id",request_services_id>0? request_services_id: null),
                    new MySqlParameter("@start_date",string.IsNullOrEmpty(start_date)? (object)null: _startTime ),
                    new MySqlParameter("@end_date",string.IsNullOrEmpty(end_date) ? (object)null : _endTime )

                };

            DataTable dtResult = data.GetDataTableFromStoreProcedure("spskGetConsumptionHistory", parameters);
            if (dtResult.Rows.Count > 0)
            {
                return dtResult;
            }
            else
                throw new Exception("Couldn't get data from stored procedured");
        }
        catch (Exception err)
        {
            ImprimirLog(err.Message);

            return null;
        }
    }

    /// <summary>
    /// Both filters become null when not positive, so getTermsConditions() queries with no filters.
    /// No rows throws and ends as null.
    /// </summary>
    public DataTable getTermsConditions(int idTerms_conditions=0, int idservice=0) //will return a DataTable with the terms of use information
    {
        try
        {
            MySqlParameter[] parameters = new MySqlParameter[]
                {
                    new MySqlParameter("@idTermsConditions",idTerms_conditions>0? idTerms_conditions: null),
                    new MySqlParameter("@idservice",idservice>0? idservice: null)
                };

            DataTable dtResult = data.GetDataTableFromStoreProcedure("spskGetTermsAndConditions", parameters);
            if (dtResult.Rows.Count > 0)
            {
                return dtResult;
            }
            else
                throw new Exception("Couldn't get data from stored procedured spskGetTermsAndConditions");
        }
        catch (Exception err)
        {
            ImprimirLog(err.Message);

            return null;
        }
    }

    /// <summary>
    /// bactive is nullable and passed through as is: leaving it unset sends a null flag, while true
    /// or false is sent as a bool. Zero ids and an empty text become null. Returns JSON or null.
    /// </summary>
    public string setTermsConditions(int terms_conditions_id = 0, string terms_conditions = "", int idservice = 0, bool? bactive=null) //will return a json archive with the result of spinupSetTermsAndConditions
    {
        try
        {
            MySqlParameter[] parameters = new MySqlParameter[]
                {
                    new MySqlParameter("@idTermsConditions",terms_conditions_id>0? terms_conditions_id: null),
                    new MySqlParameter("@idservice",idservice>0? idservice: null),
                    new MySqlParameter("@terms_conditions",string.IsNullOrEmpty(terms_conditions)?null:terms_conditions),
                    new MySqlParameter("@bactive",bactive),
                };

            DataTable dtResult = data.GetDataTableFromStoreProcedure("spinupSetTermsAndConditions", parameters);
            if (dtResult.Rows.Count > 0)
            {
                return DataTableToJson(dtResult);
            }
            else
                throw new Exception("Couldn't update vdc information from stored procedured spinupSetTermsAndConditions");
        }
        catch (Exception err)
        {
            ImprimirLog(err.Message);

            return null;
        }
    }

    /// <summary>
    /// Takes five optional filters, each null when not positive. Example: getLicenses(org_id: 3,
    /// idService: 7) filters on those two only. No rows and failures both return null.
    /// </summary>
    public DataTable getLicenses(int idlicenses = 0, int public_id = 0, int org_id = 0, 
        int idService=0, int contracted_services_id=0) //will return a DataTable with the licenses information
    {
        try
        {
            MySqlParameter[] parameters = new MySqlParameter[]
                {
                    new MySqlParameter("@idLicense",idlicenses>0? idlicenses: null),
                    new MySqlParameter("@public_id",public_id>0? public_id: null),
                    new MySqlParameter("@org_id",org_id>0? org_id: null),
                    new MySqlParameter("@idService",idService>0?idService: null),
                    new MySqlParameter("@contracted_services_id",contracted_services_id>0?contracted_services_id: null)
                };

            DataTable dtResult = data.GetDataTableFromStoreProcedure("spskGetLicenses", parameters);
            if (dtResult.Rows.Count > 0)
            {
                return dtResult;
            }
            else
                throw new Exception("Couldn't get licenses information");
        }
        catch (Exception err)
        {
            ImprimirLog(err.Message);

            return null;

        }
    }

    /// <summary>
    /// Takes a single optional service filter, null when not positive. Returns the rows, or null
    /// for no rows or on failure.
    /// </summary>
    public DataTable getOrgVDCByService(int serviceId = 0) //will return a DataTable with organization information
    {
        try
        {
            MySqlParameter[] parameters = new MySqlParameter[]
                {
                    new MySqlParameter("@idservice",serviceId > 0? serviceId: null)

                };
            DataTable dtResult = data.GetDataTableFromStoreProcedure("spskGetOrgVdcbyService", parameters);
            if (dtResult.Rows.Count > 0)
            {
                return dtResult;
            }
            else
                throw new Exception("Couldn't get data from stored procedured");
        }
        catch (Exception err)
        {
            ImprimirLog(err.Message);

            return null;
        }
    }

    /// <summary>
    /// Uses DBNull.Value for an absent role or organization id. No rows throws and returns null
    /// after logging.
    /// </summary>
    public DataTable getprofiles(int idrole = 0, int id_org = 0) //will return a DataTable with profiles information
    {
        try
        {
            MySqlParameter[] parameters = new MySqlParameter[]{
                        new MySqlParameter("@p_idrole",idrole>0? idrole: DBNull.Value),
                        new MySqlParameter("@p_idorganization",id_org>0? id_org: DBNull.Value)
                };

            DataTable dtResult = data.GetDataTableFromStoreProcedure("spsk_Role_GetRoleInfo", parameters);
            if (dtResult.Rows.Count > 0)
            {
                return dtResult;
            }
            else
                throw new Exception("Couldn't get data from stored procedured spsk_Role_GetRoleInfo");
        }
        catch (Exception err)
        {
            ImprimirLog(err.Message);

            return null;
        }
    }

    /// <summary>
    /// An empty status sends DBNull.Value; otherwise the text goes in unchanged. Returns the rows,
    /// or null for no rows or on failure.
    /// </summary>
    public DataTable getServicesToDeploy(string status = "") //will return a DataTable with the services to deploy
    {
        try
        {
            MySqlParameter[] parameters = new MySqlParameter[]{
                        new MySqlParameter("@str_status",string.IsNullOrEmpty(status)? DBNull.Value: status)
                };

            DataTable dtResult = data.GetDataTableFromStoreProcedure("spskGetServicesToDeploy", parameters);

            if (dtResult.Rows.Count > 0)
            {
                return dtResult;
            }
            else
                throw new Exception("Couldn't get data from stored procedured spskGetServicesToDeploy");
        }
        catch (Exception err)
        {
            ImprimirLog(err.Message);

            return null;
        }
    }

    /// <summary>
    /// Both ids become null when not positive. Returns the rows, or null for no rows or on failure.
    /// </summary>
    public DataTable getStatusCatalog(int status_catalog_id = 0, int id_type = 0) //will return a DataTable with status information
    {
        try
        {
            MySqlParameter[] parameters = new MySqlParameter[]{
                    new MySqlParameter("@status_catalog_id",status_catalog_id>0? status_catalog_id: null),
                    new MySqlParameter("@id_type",id_type>0? id_type: null)
                };

            DataTable dtResult = data.GetDataTableFromStoreProcedure("spskGetStatusCatalog", parameters);

            if (dtResult.Rows.Count > 0)
            {
                return dtResult;
            }
            else
                throw new Exception("Couldn't get status catalog data from stored procedured spskGetStatusCatalog");
        }
        catch (Exception err)
        {
            ImprimirLog(err.Message);

            return null;
        }
    }

    /// <summary>
    /// iduser and the three permission booleans are sent as given; the other ids and strings become
    /// DBNull.Value when absent. Returns only the first cell of the first row as text, not JSON, or
    /// null when there are no rows or the call fails.
    /// </summary>
    public string setRoleAccess(int idrole, int idorg, string rolename, string description,
    int iduser, bool canview, bool canedit, bool candelete, string jsonServices = "", bool bactive = true,
    int idmenu_component = 0) //will return the first value of the result of spInUp_Role_RoleAndAccess
    {
        try
        {
            MySqlParameter[] parameters = new MySqlParameter[]
                {
                    new MySqlParameter("@p_idrole",idrole>0?idrole :DBNull.Value),
                    new MySqlParameter("@p_idorganization",idorg > 0?idorg :DBNull.Value),
                    new MySqlParameter("@p_role_name",string.IsNullOrEmpty(rolename)? (object)DBNull.Value : rolename),
                    new MySqlParameter("@p_description",string.IsNullOrEmpty(description)? (object)DBNull.Value : description),
                    new MySqlParameter("@p_created_by",iduser),
                    new MySqlParameter("@p_idmenu_component",idmenu_component>0?idmenu_component:DBNull.Value),
                    new MySqlParameter("@p_can_view",canview),
                    new MySqlParameter("@p_can_edit",canedit),
                    new MySqlParameter("@p_can_delete",candelete),
                    new MySqlParameter("@p_json_services",string.IsNullOrEmpty(jsonServices)? (object)DBNull.Value : jsonServices),
                    new MySqlParameter("@p_active",bactive)
                };
            DataTable dtResult = data.GetDataTableFromStoreProcedure("spInUp_Role_RoleAndAccess", parameters);

            if (dtResult.Rows.Count > 0)
            {

                // ToString on a DBNull cell gives an empty string, so an empty return means the
                // first cell was null, while a null return means no rows or a failure.
                return dtResult.Rows[0][0].ToString();

            }
            else
                throw new Exception("Couldn't update role");
        }
        catch (Exception err)
        {
            ImprimirLog(err.Message);

            return null;
        }
    }

    /// <summary>
    /// All four values become DBNull.Value when zero or empty. Like setRoleAccess, it returns just
    /// the first cell as text, with null for no rows or failure.
    /// </summary>
    public string setMenuComponent(int idmenu_component=0, 
        string component_name = "", string component_path="", string description="") //will return the first value of the result of spInUp_Role_MenuComponent
    {
        try
        {
            MySqlParameter[] parameters = new MySqlParameter[]
                {
                    new MySqlParameter("@pidmenu_component",idmenu_component>0?idmenu_component :DBNull.Value),
                    new MySqlParameter("@pcomponent_name",string.IsNullOrEmpty(component_name)? (object)DBNull.Value : component_name),
                    new MySqlParameter("@pcomponent_path",string.IsNullOrEmpty(component_path)? (object)DBNull.Value : component_path),
                    new MySqlParameter("@pdescription",string.IsNullOrEmpty(description)? (object)DBNull.Value : description)
                };
            DataTable dtResult = data.GetDataTableFromStoreProcedure("spInUp_Role_MenuComponent", parameters);

            if (dtResult.Rows.Count > 0)
            {

                return dtResult.Rows[0][0].ToString();

            }
            else
                throw new Exception("Couldn't update request queue");
        }
        catch (Exception err)
        {
            ImprimirLog(err.Message);

            return null;
        }
    }

    /// <summary>
    /// Either filter can be omitted: 0 or an empty name sends DBNull.Value. Returns the rows, or
    /// null for no rows or on failure.
    /// </summary>
    public DataTable getMenuComponent(int idmenu_component_filter = 0, string component_name_filter = "") //will return a DataTable with the result of spsk_Role_GetAllMenuComponents
    {
        try
        {
            MySqlParameter[] parameters = new MySqlParameter[]
                {
                    new MySqlParameter("@idmenu_component_filter",idmenu_component_filter>0?idmenu_component_filter :DBNull.Value),
                    new MySqlParameter("@component_name_filter",!string.IsNullOrEmpty(component_name_filter) ? component_name_filter: DBNull.Value),
                };


            DataTable dtResult = data.GetDataTableFromStoreProcedure("spsk_Role_GetAllMenuComponents", parameters);

            if (dtResult.Rows.Count > 0)
            {
                return dtResult;
            }
            else
                throw new Exception("Couldn't get status catalog data from stored procedured spsk_Role_GetAllMenuComponents");
        }
        catch (Exception err)
        {
            ImprimirLog(err.Message);

            return null;
        }
    }

    /// <summary>
    /// Each of the three ids becomes DBNull.Value when not positive, so getUserAccessInfo(user_id:
    /// 5) filters by user only. Returns the rows, or null for no rows or on failure.
    /// </summary>
    public DataTable getUserAccessInfo(int user_id = 0, int org_id = 0, int idrole=0) //will return a DataTable with the result of spsk_Role_GetUserAccessInfo
    {
        try
        {
            MySqlParameter[] parameters = new MySqlParameter[]
                {
                    new MySqlParameter("@p_user_id",user_id >0 ?user_id :DBNull.Value),
                    new MySqlParameter("@p_id_organization",org_id >0 ? org_id :DBNull.Value),
                    new MySqlParameter("@p_id_role",idrole >0 ?idrole :DBNull.Value),
                };


            DataTable dtResult = data.GetDataTableFromStoreProcedure("spsk_Role_GetUserAccessInfo", parameters);

            if (dtResult.Rows.Count > 0)
            {
                return dtResult;

            }
            else
                throw new Exception("Couldn't get status catalog data from stored procedured spsk_Role_GetAllMenuComponents");
        }
        catch (Exception err)
        {
            ImprimirLog(err.Message);

            return null;
        }
    }

    /// <summary>
    /// All four ids become DBNull.Value when not positive. Returns the first cell of the first row
    /// as text, or null when no rows come back or the call fails.
    /// </summary>
    public string setUserRole(int user_id = 0, int org_id = 0, int idrole = 0, int assigned_by = 0) //will return the first value of the result of spinup_Role_setUserRol
    {
        try
        {
            MySqlParameter[] parameters = new MySqlParameter[]
                {
                    new MySqlParameter("@p_user_id",user_id >0 ?user_id :DBNull.Value),
                    new MySqlParameter("@p_idrole",idrole >0 ?idrole :DBNull.Value),
                     new MySqlParameter("@p_idorganization",org_id >0 ? org_id :DBNull.Value),
                    new MySqlParameter("@p_assigned_by",assigned_by >0 ?assigned_by :DBNull.Value),

                };


            DataTable dtResult = data.GetDataTableFromStoreProcedure("spinup_Role_setUserRol", parameters);

            if (dtResult.Rows.Count > 0)
            {

                return dtResult.Rows[0][0].ToString();

            }
            else
                throw new Exception("Couldn't get status catalog data from stored procedured spsk_Role_GetAllMenuComponents");
        }
        catch (Exception err)
        {
            ImprimirLog(err.Message);

            return null;
        }
    }

}
