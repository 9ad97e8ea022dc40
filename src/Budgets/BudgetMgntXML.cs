/*
 * Saves an event's default budget by calling the stored procedure spStoreBudgetDefault through
 * ClsSQLHelper, using the connection string from App.config. Failures are not thrown.
 * StoreBudgetDefault returns false, sets ErrorFlag and leaves the exception message in ErrorLog,
 * where both stay until the next call or ClearErrors resets them.
 */
#region "References"
using System;
using System.Data;
using System.Data.SqlClient;
using Core;
#endregion

namespace Budgets
{
    /// <summary>
    /// Budget of an event: the default budget that a new event starts with.
    /// </summary>
    public class BudgetMgntXML
    {
        private ClsSQLHelper ocSql = new ClsSQLHelper();
        private bool cErrorFlag;
        private string cErrorLog;
        public void ClearErrors()
        {
            cErrorFlag = false;
            cErrorLog = string.Empty;
        }
        public bool ErrorFlag
        {
            get { return cErrorFlag; }
            set { cErrorFlag = value; }
        }
        public string ErrorLog
        {
            get { return cErrorLog; }
            set { cErrorLog = value; }
        }

        //Store the default budget of an event, shared over its occasions
        public bool StoreBudgetDefault(double vAmount, int vUserId, int vEventId, string vOccasions, int vEventType)
        {
            try
            {
                // Reset first, so that after a successful call ErrorFlag and ErrorLog no longer
                // show an earlier failure.
                ClearErrors();
                string cSp = "spStoreBudgetDefault";
                SqlParameter[] param = new SqlParameter[5];
                param[0] = new SqlParameter("@Amount", SqlDbType.Decimal);
                param[0].Value = vAmount;
                param[1] = new SqlParameter("@UserId", SqlDbType.BigInt);
                param[1].Value = vUserId;
                param[2] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[2].Value = vEventId;
                param[3] = new SqlParameter("@Occasions", SqlDbType.NVarChar);
                param[3].Value = vOccasions;
                param[4] = new SqlParameter("@EventType", SqlDbType.Int);
                param[4].Value = vEventType;
                // The affected-row count is dropped, so true only means the procedure ran without
                // an exception, not that any row changed.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cSp, param);
                return true;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                // The prefix tells which operation failed when the log is read later, ahead of the
                // driver's own message.
                cErrorLog = "DB_StoreBudgetDefault :" + e.Message;
                return false;
            }
        }
    }
}
