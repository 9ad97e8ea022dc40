/*
 * Drives real calls from GuestDBHelper and ClsSQLHelper against the database and compares them
 * with what the Db helper reads directly. One test checks that returned rows match the database,
 * one checks that a failing procedure ends up in the caller's ErrorLog, and one checks that typed
 * parameters and column types survive the round trip. The second and third tests create or replace
 * stored procedures and restore or drop them in finally blocks, so they must not overlap with
 * other tests.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Core;
using Guest;
using Xunit;

namespace Backend.Tests
{
    // GuestDBHelper -> ClsSQLHelper -> SqlClient -> the SQL Server stand-in -> MariaDB, and back.
    public class DataPathTests
    {
        [Fact]
        public void GetDrinkTypeJsonReturnsMariaDbsRows()
        {
            DataTable drinks = new GuestDBHelper().GetDrinkTypeJson();
            // The expected count comes from a direct query of valid DrinkMaster rows. The helper's
            // table names the column DrinkType, and its first row must be "Soft drinks".
            Assert.Equal(Db.Rows("SELECT Id, Drink_Type FROM DrinkMaster WHERE Valid_Entry = 1 ORDER BY Id").Rows.Count, drinks.Rows.Count);
            Assert.Equal("Soft drinks", drinks.Rows[0]["DrinkType"]);
        }

        [Fact]
        public void AProcedureThatMariaDbFailsComesBackAsTheCallersErrorLog()
        {
            // The full CREATE text is saved so that finally can rebuild the procedure exactly.
            // Without it, later tests would meet the failing version.
            string original = Convert.ToString(Db.Rows("SHOW CREATE PROCEDURE spGetDrinkTypeJson").Rows[0]["Create Procedure"]);
            Db.Scalar("DROP PROCEDURE spGetDrinkTypeJson");
            // SIGNAL with SQLSTATE '45000' raises a user error whose MESSAGE_TEXT becomes the
            // message the helper logs.
            Db.Scalar("CREATE PROCEDURE spGetDrinkTypeJson() SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'no drinks today'");
            try
            {
                GuestDBHelper helper = new GuestDBHelper();
                // On failure the helper returns null instead of throwing.
                Assert.Null(helper.GetDrinkTypeJson());
                Assert.StartsWith("DB_GetDrinkTypeJson :no drinks today", helper.ErrorLog);
            }
            finally
            {
                Db.Scalar("DROP PROCEDURE spGetDrinkTypeJson");
                Db.Scalar(original);
            }
        }

        [Fact]
        public void TheCallersParameterTypesArriveAndTheColumnTypesComeBack()
        {
            // CREATE OR REPLACE tolerates a procedure left behind by an aborted run. The procedure
            // echoes every input and adds a length, a date-only value and a null check.
            Db.Scalar("CREATE OR REPLACE PROCEDURE spTestEcho(Big BIGINT, Num INT, Tiny TINYINT, Short_Text VARCHAR(50), Long_Text TEXT, Stamp DATETIME, Amount DECIMAL(12,2), Missing INT) " +
                      "SELECT Big, Num, Tiny, Short_Text, Long_Text, CHAR_LENGTH(Long_Text) AS LongLength, Stamp, DATE(Stamp) AS Day, Amount, Missing, Missing IS NULL AS MissingIsNull");
            SqlParameter[] param = new SqlParameter[8];
            // 5000000000 is above Int32.MaxValue (2147483647), so it comes back intact only if it
            // travels as BIGINT.
            param[0] = new SqlParameter("@Big", SqlDbType.BigInt) { Value = 5000000000L };
            param[1] = new SqlParameter("@Num", SqlDbType.Int) { Value = -7 };
            param[2] = new SqlParameter("@Tiny", SqlDbType.TinyInt) { Value = 3 };
            // The non-ASCII "ë" checks that Unicode text survives the trip.
            param[3] = new SqlParameter("@Short_Text", SqlDbType.NVarChar, 50) { Value = "Zoë" };
            // 9000 characters is more than a sized NVarChar can hold (4000), so both the length
            // and the full text are compared.
            param[4] = new SqlParameter("@Long_Text", SqlDbType.NVarChar) { Value = new string('x', 9000) };
            param[5] = new SqlParameter("@Stamp", SqlDbType.DateTime) { Value = new DateTime(2027, 5, 1, 18, 30, 0) };
            param[6] = new SqlParameter("@Amount", SqlDbType.Decimal) { Value = 1234.5m };
            param[7] = new SqlParameter("@Missing", SqlDbType.Int) { Value = DBNull.Value };
            ClsSQLHelper ocSql = new ClsSQLHelper();
            SqlConnection oConn = ocSql.OpenDatabaseConnection();
            try
            {
                SqlDataReader dr = ocSql.ExecuteReader(oConn, CommandType.StoredProcedure, "spTestEcho", param);
                Assert.True(dr.Read());
                // Convert.To* is used so the checks hold whatever CLR type each column comes back
                // as.
                Assert.Equal(5000000000L, Convert.ToInt64(dr["Big"]));
                Assert.Equal(-7, Convert.ToInt32(dr["Num"]));
                Assert.Equal(3, Convert.ToInt32(dr["Tiny"]));
                Assert.Equal("Zoë", Convert.ToString(dr["Short_Text"]));
                Assert.Equal(9000, Convert.ToInt32(dr["LongLength"]));
                Assert.Equal(new string('x', 9000), Convert.ToString(dr["Long_Text"]));
                Assert.Equal(new DateTime(2027, 5, 1, 18, 30, 0), Convert.ToDateTime(dr["Stamp"]));
                // DATE(Stamp) drops the time, turning 2027-05-01 18:30 into 2027-05-01 00:00.
                Assert.Equal(new DateTime(2027, 5, 1), Convert.ToDateTime(dr["Day"]));
                Assert.Equal(1234.5m, Convert.ToDecimal(dr["Amount"]));
                Assert.Equal(DBNull.Value, dr["Missing"]);
                // IS NULL returns 1 for a true test, confirming that DBNull arrived as SQL NULL.
                Assert.Equal(1, Convert.ToInt32(dr["MissingIsNull"]));
                dr.Close();
            }
            finally
            {
                // The connection is closed and the procedure dropped even when an assertion fails.
                ocSql.CloseDatabaseConncetion(oConn);
                Db.Scalar("DROP PROCEDURE spTestEcho");
            }
        }
    }
}
