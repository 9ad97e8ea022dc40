using Core;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Guest
{
    /// <summary>
    /// Helper class for User-Company master data operations
    /// </summary>
    class UserCompDBHelper
    {
        private ClsSQLHelper ocSql;
        private bool cErrorFlag = false;
        /// <summary>
        /// Null until ClearErrors runs, then empty.
        /// </summary>
        private string cErrorLog;

        /// <summary>
        /// Clear all error flags and log
        /// </summary>
        public void ClearErrors()
        {
            this.cErrorFlag = false;
            this.cErrorLog = string.Empty;
        }

        /// <summary>
        /// Gets or sets error flag indicating if an error occurred
        /// </summary>
        public bool ErrorFlag
        {
            get { return this.cErrorFlag; }
            set { this.cErrorFlag = value; }
        }

        /// <summary>
        /// Gets or sets error log message
        /// </summary>
        public string ErrorLog
        {
            get { return this.cErrorLog; }
            set { this.cErrorLog = value; }
        }

        /// <summary>
        /// Constructor - initializes SQL helper
        /// </summary>
        public UserCompDBHelper()
        {
            this.ocSql = new ClsSQLHelper();
        }

        #region User Company Master Update

        /// <summary>
        /// Store user-company master record
        /// </summary>
        /// <param name="vUserId">User ID</param>
        /// <param name="vCompId">Company ID</param>
        /// <returns>True if successful, false if error</returns>
        public bool StoreUserCompMaster(int vUserId, int vCompId)
        {
            try
            {
                // Reset first so ErrorFlag and ErrorLog describe only this call, not an earlier
                // failure on the same instance.
                ClearErrors();

                string lcQuery = "spStoreUserCompMaster";
                SqlParameter[] arrParamters = new SqlParameter[2];
                // The int IDs go into BigInt parameters; every int value fits, so no range check
                // is needed.
                arrParamters[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                arrParamters[0].Value = vUserId;
                arrParamters[1] = new SqlParameter("@CompId", SqlDbType.BigInt);
                arrParamters[1].Value = vCompId;

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, lcQuery, arrParamters);
                // Success means only that ExecuteNonQuery did not throw; the affected-row count is
                // ignored.
                return true;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                // Only the exception message is kept, prefixed with the operation name; the stack
                // trace is dropped.
                this.cErrorLog = "DB_StoreUserCompMaster: " + ex.Message;
                return false;
            }
        }

        #endregion
    }
}
