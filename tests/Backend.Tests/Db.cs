/*
 * Runs the tests' own SQL text through one shared ClsSQLHelper. Scalar returns what the helper's
 * ExecuteScalar gives for the text on its connection string. Rows opens a connection, loads the
 * helper's reader into a DataTable and closes the connection itself.
 */
using System.Data;
using System.Data.SqlClient;
using Core;

namespace Backend.Tests
{
    // SQL text for the tests' own rows and checks, through the program's ClsSQLHelper and connection string.
    static class Db
    {
        static readonly ClsSQLHelper ocSql = new ClsSQLHelper();

        public static object Scalar(string vSql)
        {
            return ocSql.ExecuteScalar(ocSql.connString(), CommandType.Text, vSql, null);
        }

        public static DataTable Rows(string vSql)
        {
            SqlConnection oConn = ocSql.OpenDatabaseConnection();
            try
            {
                DataTable oDt = new DataTable();
                // DataTable.Load reads the whole reader before the finally block closes the
                // connection, so the returned table stays usable afterwards.
                oDt.Load(ocSql.ExecuteReader(oConn, CommandType.Text, vSql));
                return oDt;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oConn);
            }
        }
    }
}
