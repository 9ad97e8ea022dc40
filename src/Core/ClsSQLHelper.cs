/*
 * Runs SQL Server commands through ADO.NET for the data classes. ExecuteNonQuery and ExecuteScalar
 * each open a connection from the given string and dispose it before returning. ExecuteReader
 * instead runs on a connection that the caller opened with OpenDatabaseConnection; the caller must
 * keep it open while reading and then close it with CloseDatabaseConncetion. All three build their
 * command in PrepareCommand.
 */
#region "References"
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
#endregion

namespace Core
{
    /// <summary>
    /// ADO.NET helper of the data layer: opens SQL Server connections with the connection string of App.config
    /// and runs stored procedures (or text) with their parameters.
    /// </summary>
    public class ClsSQLHelper
    {
        public string connString()
        {
            // Reads the connection string named "Wedding". If App.config lacks that entry, this
            // line throws a NullReferenceException.
            return ConfigurationManager.ConnectionStrings["Wedding"].ConnectionString;
        }

        public SqlConnection OpenDatabaseConnection()
        {
            SqlConnection oConn = new SqlConnection(connString());
            oConn.Open();
            return oConn;
        }

        public void CloseDatabaseConncetion(SqlConnection vConn)
        {
            // A null connection is ignored, so a finally block can call this even when opening
            // failed.
            if (vConn != null)
            {
                vConn.Close();
            }
        }

        public SqlDataReader ExecuteReader(SqlConnection vConn, CommandType vCmdType, string vCmdText, SqlParameter[] vParam = null)
        {
            // The reader is bound to vConn, so that connection must stay open until reading is
            // done.
            return PrepareCommand(vConn, vCmdType, vCmdText, vParam).ExecuteReader();
        }

        public int ExecuteNonQuery(string vConnString, CommandType vCmdType, string vCmdText, SqlParameter[] vParam)
        {
            using (SqlConnection oConn = new SqlConnection(vConnString))
            {
                oConn.Open();
                return PrepareCommand(oConn, vCmdType, vCmdText, vParam).ExecuteNonQuery();
            }
        }

        public object ExecuteScalar(string vConnString, CommandType vCmdType, string vCmdText, SqlParameter[] vParam)
        {
            using (SqlConnection oConn = new SqlConnection(vConnString))
            {
                oConn.Open();
                return PrepareCommand(oConn, vCmdType, vCmdText, vParam).ExecuteScalar();
            }
        }

        private SqlCommand PrepareCommand(SqlConnection vConn, CommandType vCmdType, string vCmdText, SqlParameter[] vParam)
        {
            SqlCommand oCmd = new SqlCommand(vCmdText, vConn);
            oCmd.CommandType = vCmdType;
            if (vParam != null)
            {
                // A SqlParameter can belong to only one command's collection at a time, so an
                // array passed here cannot be reused for another command while this one still
                // holds it.
                oCmd.Parameters.AddRange(vParam);
            }
            return oCmd;
        }
    }
}
