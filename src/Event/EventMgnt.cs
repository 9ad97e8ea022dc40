/*
 * Saves an occasion's image name together with the id of the default image it came from, through
 * the stored procedure spStoreEventImage. Like the budget class, it reports failure by returning
 * false and setting ErrorFlag and ErrorLog instead of throwing.
 */
#region "References"
using System;
using System.Data;
using System.Data.SqlClient;
using Core;
#endregion

namespace Event
{
    /// <summary>
    /// Events and their occasions: the image of an occasion.
    /// </summary>
    public class EventMgnt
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

        //Store the image of an occasion, taken from the default image it was copied from
        public bool StoreEventImage(int vOccId, string vImageName, int vDefaultId)
        {
            try
            {
                // Clearing first keeps an earlier failure from showing after this call succeeds.
                ClearErrors();
                string cSp = "spStoreEventImage";
                SqlParameter[] param = new SqlParameter[3];
                param[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                param[0].Value = vOccId;
                param[1] = new SqlParameter("@ImageName", SqlDbType.NVarChar);
                param[1].Value = vImageName;
                param[2] = new SqlParameter("@DefaultId", SqlDbType.Int);
                param[2].Value = vDefaultId;
                // The connection is opened and closed inside this call. The row count is ignored,
                // so true means only that no exception occurred.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cSp, param);
                return true;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                // On any exception, the message is kept behind the operation's name for the caller
                // to read.
                cErrorLog = "DB_StoreEventImage :" + e.Message;
                return false;
            }
        }
    }
}
