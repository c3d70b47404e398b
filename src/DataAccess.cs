using Microsoft.Extensions.Configuration;
using Microsoft.EntityFrameworkCore;
using MySql.Data.MySqlClient;
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace servicesDAO
{
    public class DataAccess
    {
        // Properties
        public MySqlConnection Connection { get; }
        /// <summary>
        /// Derived from Connection, but every method below builds and opens its own MySqlConnection
        /// from this string, so the Connection object itself is never opened here and no state is
        /// shared between calls.
        /// </summary>
        public string ConnectionString => Connection.ConnectionString;
        public DateTime EmptyDate = new DateTime(1900, 1, 1);
        /// <summary>
        /// Command timeout in seconds, so 900 gives 15 minutes. Only GetParametersFromSP applies
        /// it; the other methods keep the driver default unless a timeout is passed in.
        /// </summary>
        private int timeout = 900;

        // Constructor

        public DataAccess(string connectionString)
        {
            Connection = new MySqlConnection(connectionString);
        }

        /// <summary>
        /// Constructor principal: lee la conexión desde IConfiguration.
        /// </summary>
        public DataAccess(IConfiguration configuration)
        {
            // A missing "Main" entry fails at construction time rather than on the first query.
            var connStr = configuration.GetConnectionString("Main")
            ?? throw new InvalidOperationException(
                "ConnectionStrings:Main no está configurado. Verifique appsettings.secrets.json.");
            Connection = new MySqlConnection(connStr);
        }

        private void GetStatusConnection(MySqlConnection connection)
        {
            string result = string.Empty;
            switch (connection.State)
            {
                case ConnectionState.Open:
                    result = "\n >>>>>>>>> Successful connection <<<<<<<<<<";
                    Console.WriteLine(result);
                    break;

                case ConnectionState.Closed:
                    result = "\n >>>>>>>>> Error! The database connection state is Closed <<<<<<<<<<";
                    // Reaching the Closed state throws a plain Exception carrying the message
                    // text.
                    throw new Exception(result);

                default:
                    result = connection.State.ToString();
                    Console.WriteLine(result);
                    break;
            }
        }

        public void ExecuteMySqlCommand(string sSQL, MySqlParameter[] parameters)
        {
            using (MySqlConnection connection = new MySqlConnection(ConnectionString))
            {
                using (MySqlCommand cmd = new MySqlCommand())
                {
                    try
                    {
                        // Abrir la conexión a la base de datos
                        connection.Open();
                        // Asignar la conexión al comando
                        cmd.Connection = connection;
                        // Establecer la consulta SQL a ejecutar
                        cmd.CommandText = sSQL;
                        // Establecer el tipo de comando a Texto (directo SQL)
                        cmd.CommandType = CommandType.Text;

                        // Añadir los parámetros al comando
                        if (parameters != null)
                        {
                            // The caller's parameter objects are added as they are, so any output
                            // values are written into the array the caller passed in.
                            foreach (MySqlParameter par in parameters)
                                cmd.Parameters.Add(par);
                        }

                        // Ejecutar la consulta SQL sin retorno de resultados
                        cmd.ExecuteNonQuery();
                        connection.Close();
                    }
                    catch (MySqlException ex)
                    {
                        // A MySqlException is written to the console and rethrown, so the caller
                        // learns that the statement failed.
                        Console.WriteLine("ERROR CATCH \n");
                        Console.WriteLine(ex);
                        throw;
                    }
                }
            }
        }

        public void ExecuteStoreProcedure(string pStoreProcedure, MySqlParameter[] pParameters, int iTimeOut)
        {
            using (MySqlConnection connection = new MySqlConnection(ConnectionString))
            {
                using (MySqlCommand cmd = new MySqlCommand())
                {
                    // There is no try/catch in this method, so connection and execution errors
                    // reach the caller. The using blocks still dispose the connection.
                    connection.Open();
                    cmd.Connection = connection;
                    cmd.CommandText = pStoreProcedure;
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandTimeout = iTimeOut;
                    if (pParameters != null)
                    {
                        foreach (MySqlParameter par in pParameters)
                            cmd.Parameters.Add(par);
                    }
                    // if want that Store Procedure return something you must to use cmd.ExecuteReader()
                    cmd.ExecuteNonQuery();
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Abstrae la obtención de las columnas de un Stored Procedure en MySQL.
        /// Utiliza la metadata del procedimiento almacenado para crear una lista de cadenas correspondiente a cada columna.
        /// </summary>
        /// <param name="nameStoreProcedure">Indica el nombre del procedimiento almacenado que se requiere obtener la sentencia columnas</param>
        /// <returns>Devuleve una lista de cadenas conteniendo cada nombre de las columnas de un Stored Procedure en MySQL</returns>
        public List<string> GetParametersFromSP(string nameStoreProcedure)
        {
            List<string> strParameters = new List<string>();
            // Create the connection object using the defined conn variable
            using (MySqlConnection objConn = new MySqlConnection(ConnectionString))
            {
                using (MySqlCommand objCmd = new MySqlCommand())
                {
                    objConn.Open();
                    objCmd.CommandTimeout = timeout;
                    objCmd.Connection = objConn;
                    // CRITICAL: Point to the Stored Procedure name and set CommandType properly
                    objCmd.CommandText = nameStoreProcedure;
                    // The command must be of type StoredProcedure before DeriveParameters runs,
                    // because the metadata lookup uses CommandText as the procedure name.
                    objCmd.CommandType = CommandType.StoredProcedure;
                    // This retrieves the metadata from the database for these parameters
                    MySqlCommandBuilder.DeriveParameters(objCmd);
                    // Loop through the derived parameters and add them to your list
                    foreach (MySqlParameter param in objCmd.Parameters)
                    {
                        // Parameters whose derived Value is DBNull are listed as "Valor nulo"
                        // instead of by name. The list keeps one entry per derived parameter, in
                        // the order the driver returns them.
                        if (param.Value != DBNull.Value)
                        {
                            strParameters.Add(param.ParameterName);
                        }
                        else
                        {
                            strParameters.Add("Valor nulo");
                        }
                    }
                }
            }
            return strParameters;
        }

        /// <summary>
        /// Obtiene un conjunto de datos desde un Stored Procedure en MySQL, el cual se pasa como parametro, proporcionanod los parámetros de entrada y salida si el Stored Procedure lo requiriera.
        /// En caso de que se devuenlva solo 1 resultset, retornara un DataSet con con 1 Tabla, en caso de requerir varios resultset el mismo Stored Procedure devolvería diferentes resultset,
        /// por lo tanto el DataSet retornado contendra multiples tablas.
        /// </summary>
        /// <param name="nameStoreProcedure">Nombre del Stored Procedure que se llamara para obtener la información</param>
        /// <param name="parameters">Arreglo de parámetros MySql que tiene la definición, nombre del parámetro y su valor que se le asignara</param>
        /// <returns>El conjunto de datos devuelvo será Dataset con N tablas obtenidas del Stored Procedure</returns>
        public DataSet GetDataSetFromStoreProcedure(string nameStoreProcedure, MySqlParameter[] parameters)
        {
            var result = new DataSet();
            // Create the connection object using the defined conn variable
            using (MySqlConnection connection = new MySqlConnection(ConnectionString))
            {
                using (MySqlCommand cmd = new MySqlCommand())
                {
                    try
                    {
                        connection.Open();
                        cmd.Connection = connection;
                        cmd.CommandText = nameStoreProcedure;
                        cmd.CommandType = CommandType.StoredProcedure;
                        if (parameters != null)
                        {
                            // The caller's parameter objects are added as they are, with their
                            // direction, so output values can be read from them afterwards.
                            foreach (MySqlParameter par in parameters)
                                cmd.Parameters.Add(par);
                        }

                        MySqlDataAdapter dataAdapter = new MySqlDataAdapter(cmd);
                        dataAdapter.Fill(result);
                        connection.Close();
                    }
                    catch (MySqlException ex)
                    {
                        // The message is logged and the exception is rethrown to the caller.
                        Console.WriteLine("Error al abrir la conexión: " + ex.Message);
                        throw;
                    }
                }
            }
            // An empty DataSet is returned both when the procedure yields no result sets and when
            // every result set has zero rows. For example, two result sets with 0 rows each come
            // back as a DataSet with Tables.Count == 0, so callers cannot rely on column schemas
            // being present.
            return ((result.Tables.Count == 0) || result.Tables.Cast<DataTable>().All(t => t.Rows.Count == 0)) ? new DataSet() : result;
        }
        /// <summary>
        /// Obtiene un conjunto de datos desde un comando SQL desde MySQL, el cual se pasa como parametro,
        /// En caso de que se devuenlva solo 1 resultset, retornara un DataTable con 1 Tabla maxiom
        /// </summary>
        /// <param name="commandText">sentencia SQl que se ejecutara</param>
        /// <returns>El conjunto de datos devuelto será el primer DataTable obtenido de la sentencia SQL</returns>
        public DataTable GetDataTableFromSQLCommand(string commandText)
        {
            // There is no try/catch here, so SQL errors propagate to the caller. The connection is
            // still disposed by the using block.
            var result = new DataSet();
            // Create the connection object using the defined conn variable
            using (MySqlConnection connection = new MySqlConnection(ConnectionString))
            {
                using (MySqlCommand cmd = new MySqlCommand())
                {
                    // Open the connection
                    connection.Open();
                    // Set the connection for the command
                    cmd.Connection = connection;
                    // Set the SQL query or stored procedure name
                    cmd.CommandText = commandText;
                    // Set the command type to Text (SQL query)
                    cmd.CommandType = CommandType.Text;
                    // Create the data adapter for reading the results
                    MySqlDataAdapter dataAdapter = new MySqlDataAdapter(cmd);
                    // Fill the DataSet with the query result
                    dataAdapter.Fill(result);
                    // Close the connection
                    connection.Close();
                }
            }
            // Check if the DataSet has tables and returns the first one
            if (result.Tables.Count > 0 && result.Tables[0].Rows.Count > 0)
            {
                // Only the first result set is returned. If it has no rows, the result is an empty
                // table with no columns, even when later result sets contain data.
                return result.Tables[0];  // Returns the first table from the DataSet
            }
            else
            {
                // If no data is present, it returns an empty DataTable
                var emptyTable = new DataTable();
                return emptyTable;
            }
        }
        /// <summary>
        /// Obtiene un conjunto de datos desde un Stored Procedure en MySQL, el cual se pasa como parametro, proporcionanod los parámetros de entrada y salida si el Stored Procedure lo requiriera.
        /// En caso de que se devuelva solo 1 resultset, retornara un DataTable con 1 Tabla, en caso de requerir varios resultset el mismo Stored Procedure devolvería diferentes resultset,
        /// por lo tanto el DataTable retornado será el primer Resultset.
        /// </summary>
        /// <param name="nameStoreProcedure">Nombre del Stored Procedure que se llamara para obtener la información</param>
        /// <param name="parameters">Arreglo de parámetros MySql que tiene la definición, nombre del parámetro y su valor que se le asignara</param>
        /// <returns>El conjunto de datos devuelvo será DataTable con N hilera obtenidas del Stored Procedure</returns>
        public DataTable GetDataTableFromStoreProcedure(string nameStoreProcedure, MySqlParameter[] parameters)
        {
            var result = new DataSet();
            // Create the connection object using the defined conn variable
            using (MySqlConnection connection = new MySqlConnection(ConnectionString))
            {
                using (MySqlCommand cmd = new MySqlCommand())
                {
                    try
                    {
                        // Open the connection
                        connection.Open();
                        // Set the connection for the command
                        cmd.Connection = connection;
                        // Set the stored procedure name
                        cmd.CommandText = nameStoreProcedure;
                        // Set the command type to StoredProcedure
                        cmd.CommandType = CommandType.StoredProcedure;
                        // Add parameters if they exist
                        if (parameters != null)
                        {
                            // The caller's parameter objects are added as they are, as in
                            // GetDataSetFromStoreProcedure, so output values reach the caller.
                            foreach (MySqlParameter par in parameters)
                                cmd.Parameters.Add(par);
                        }
                        // Create the data adapter for reading the results
                        MySqlDataAdapter dataAdapter = new MySqlDataAdapter(cmd);
                        // Fill the DataSet with the stored procedure result
                        dataAdapter.Fill(result);
                        // Close the connection
                        connection.Close();
                    }
                    catch (MySqlException ex)
                    {
                        // The message is logged and the exception is rethrown to the caller.
                        Console.WriteLine("Error al abrir la conexión: " + ex.Message);
                        throw;
                    }
                }
            }
            // Check if the DataSet has tables and return the first one
            if (result.Tables.Count > 0 && result.Tables[0].Rows.Count > 0)
            {
                // Only the first result set is returned. If it has no rows, the result is an empty
                // table with no columns, even when later result sets contain data.
                return result.Tables[0];  // Returns the first table from the DataSet
            }
            else
            {
                // If no data is present, it returns an empty DataTable
                var emptyTable = new DataTable();
                return emptyTable;
            }
        }
        /// <summary>
        /// Ejecuta un procedimiento almacenado en una base de datos MySQL y devuelve su resultado en un DataTable.
        /// </summary>
        /// <param name="sSQL">El nombre del procedimiento almacenado que se va a ejecutar.</param>
        /// <param name="parameters">Un arreglo de parámetros `MySqlParameter` que se utilizarán en el procedimiento. Pueden ser nulos si el procedimiento no tiene parámetros.</param>
        public DataTable ExecuteMySqlCommandDataTable(string sSQL, MySqlParameter[] parameters)
        {
            var resultDataTable = new DataTable();

            using (var connection = new MySqlConnection(ConnectionString))
            using (var command = new MySqlCommand(sSQL, connection))
            {
                // sSQL is run as a stored procedure name, not as free SQL text, despite the
                // parameter name.
                command.CommandType = CommandType.StoredProcedure;

                if (parameters != null)
                {
                    foreach (var param in parameters)
                    {
                        // The caller's parameter objects are added directly, so their output
                        // values are visible to the caller after Fill.
                        command.Parameters.Add(param);
                    }
                }

                try
                {
                    connection.Open();

                    // Ejecution with MySqlDataAdapter and filling the DataTable
                    using (var adapter = new MySqlDataAdapter(command))
                    {
                        adapter.Fill(resultDataTable);
                    }
                }
                catch (MySqlException ex)
                {
                    Console.WriteLine("ERROR al ejecutar el procedimiento almacenado:");
                    Console.WriteLine($"Código de error: {ex.Number}");
                    Console.WriteLine($"Mensaje: {ex.Message}");
                    Console.WriteLine($"Estado SQL: {ex.SqlState}");
                    Console.WriteLine($"StackTrace: {ex.StackTrace}");
                    throw;
                }
                finally
                {
                    // The connection is closed only if Open succeeded. The using block disposes it
                    // either way.
                    if (connection.State == ConnectionState.Open)
                    {
                        connection.Close();
                    }
                }
            }
            return resultDataTable;
        }
    }
}
