/*
 * Each public method runs one stored procedure through the shared ocSql helper, binds its int
 * arguments as BigInt or Int parameters, and returns one of four things: a scalar converted to
 * int, a success flag, a DataTable copied from a data reader, or a row-exists test. Every method
 * except GetTop1EntryOfOccImage calls ClearErrors before doing any database work. None of them
 * rethrows an exception: each catch sets cErrorFlag, writes a tagged message to cErrorLog and
 * returns 0, false or null. Because those fallbacks look like ordinary results, callers read
 * cErrorFlag right after each call, before the next call runs ClearErrors. Scalar and non-query
 * calls hand ocSql a connection string, while reader calls open a connection themselves and pass
 * it to CloseDatabaseConncetion in a finally block.
 */
using Core;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
namespace Guest
{
    public partial class GuestDBHelper
    {
        /// <summary>
        /// Returns the procedure's first value as an int. If the procedure returns no row,
        /// ExecuteScalar yields null and Convert.ToInt32 turns that into 0 without setting the
        /// error flag. A DBNull value, or a bigint above int.MaxValue (2147483647), throws instead,
        /// so the catch also returns 0 but with cErrorFlag set.
        /// </summary>
        public int GetUserTypeId(int vUserId)
        {
            try
            {
                ClearErrors();
                string cStoreProc = "spGetUserUserTypeId";
                SqlParameter[] ocParameter = new SqlParameter[1];
                // The int argument is bound as BigInt; every int value widens without loss, so any
                // int the caller passes is accepted.
                ocParameter[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                ocParameter[0].Value = vUserId;
                int nUserTypeId = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, cStoreProc, ocParameter));
                return nUserTypeId;
            }
            catch (Exception ex)
            {
                // Callers can tell this 0 from a missing row only through cErrorFlag, or through
                // the DB_GetUserTypeId prefix in cErrorLog.
                cErrorFlag = true;
                cErrorLog = "DB_GetUserTypeId :" + ex.Message;
                return 0;
            }
        }
        /// <summary>
        /// Sends the user-events id as BigInt and the menu id as Int. The procedure's effect is not
        /// read back, so true means only that ExecuteNonQuery did not throw, not that any row
        /// changed.
        /// </summary>
        public bool UpdateGuestMenu(int vUserEventId, int vMenuId)
        {
            try
            {
                ClearErrors();
                string cStoreProc = "spUpdateGuestMenu";
                SqlParameter[] ocParameter = new SqlParameter[2];
                ocParameter[0] = new SqlParameter("@UserEventsId", SqlDbType.BigInt);
                ocParameter[0].Value = vUserEventId;
                ocParameter[1] = new SqlParameter("@MenuId", SqlDbType.Int);
                ocParameter[1].Value = vMenuId;
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cStoreProc, ocParameter);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_UpdateGuestMenu :" + ex.Message;
                return false;
            }
        }
        public bool UpdateGuestDrink(int vUserEventId, int vDrinkId)
        {
            try
            {
                ClearErrors();
                string cStoreProc = "spUpdateGuestDrink";
                SqlParameter[] ocParameter = new SqlParameter[2];
                ocParameter[0] = new SqlParameter("@UserEventsId", SqlDbType.BigInt);
                ocParameter[0].Value = vUserEventId;
                ocParameter[1] = new SqlParameter("@DrinkId", SqlDbType.Int);
                ocParameter[1].Value = vDrinkId;
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cStoreProc, ocParameter);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_UUpdateGuestDrink :" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Binds both ids as BigInt, whereas UpdateGuestMenu sends its menu id as Int. Returns true
        /// once the procedure runs without an exception.
        /// </summary>
        public bool StoreGuestOccMenuDrink(int vGuestId, int vMenuId)
        {
            try
            {
                ClearErrors();
                string cStoreProc = "spStoreGuestOccMenuDrink";
                SqlParameter[] ocParameter = new SqlParameter[2];
                ocParameter[0] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                ocParameter[0].Value = vGuestId;
                ocParameter[1] = new SqlParameter("@MenuId", SqlDbType.BigInt);
                ocParameter[1].Value = vMenuId;
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cStoreProc, ocParameter);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_StoreGuestOccMenuDrink :" + ex.Message;
                return false;
            }
        }
        public bool StoreGuestOccDrink(int vGuestId, int vDrinkId)
        {
            try
            {
                ClearErrors();
                string cStoreProc = "spStoreGuestOccDrink";
                SqlParameter[] ocParameter = new SqlParameter[2];
                ocParameter[0] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                ocParameter[0].Value = vGuestId;
                ocParameter[1] = new SqlParameter("@DrinkId", SqlDbType.BigInt);
                ocParameter[1].Value = vDrinkId;
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cStoreProc, ocParameter);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_StoreGuestOccDrink :" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Builds the result table before the procedure runs. An empty result therefore still gives
        /// a table with all six columns and zero rows, while a failure gives null, so callers check
        /// for null before using Rows.
        /// </summary>
        public DataTable GetGuestCompDetailsEventWise(int vEventId, int vUserId, int vGuestType)
        {
            // Declared outside the try so the finally block can pass it to
            // CloseDatabaseConncetion. It is still null if OpenDatabaseConnection throws.
            SqlConnection oConn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("UserId");
                dt.Columns.Add("FirstName");
                dt.Columns.Add("LastName");
                // GuestGroupId is the only column given a type. The others take the DataColumn
                // default type of string, so reader values are stored in their string form.
                dt.Columns.Add("GuestGroupId", typeof(int));
                dt.Columns.Add("CreatedName");
                dt.Columns.Add("FavoriteFlag");
                string cStoreProc = "spGetGuestCompDetailsEventWise";
                SqlParameter[] ocParameter = new SqlParameter[3];
                ocParameter[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                ocParameter[0].Value = vEventId;
                ocParameter[1] = new SqlParameter("@UserId", SqlDbType.BigInt);
                ocParameter[1].Value = vUserId;
                ocParameter[2] = new SqlParameter("@GuestType", SqlDbType.Int);
                ocParameter[2].Value = vGuestType;
                oConn = ocSql.OpenDatabaseConnection();
                SqlDataReader sdr = ocSql.ExecuteReader(oConn, CommandType.StoredProcedure, cStoreProc, ocParameter);
                while (sdr.Read())
                {
                    // Values are added by position, so their order must match the column order
                    // above. CreatedName joins two reader fields with a space: "Ann" and "Lee"
                    // give "Ann Lee", and a DBNull first name turns into an empty string, giving "
                    // Lee".
                    dt.Rows.Add(sdr["User_Id"], sdr["FirstName"], sdr["LastName"], sdr["Guest_Group_Id"],sdr["UFirstName"]+" "+sdr["ULastName"], sdr["FavoriteFlag"]);
                }
                // The reader is closed here only on the success path. If Read or Rows.Add throws,
                // control goes to the catch and then to the finally block, which still receives
                // oConn.
                sdr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetGuestCompDetailsEventWise :" + ex.Message;
                return null;
            }
            finally
            {
                // Runs on every exit from the method: after the return, after the catch, and when
                // oConn is still null.
                ocSql.CloseDatabaseConncetion(oConn);
            }
        }
        /// <summary>
        /// Follows the same scalar-to-int path as GetUserTypeId. No row gives 0 without an error
        /// flag, while a DBNull count throws and gives 0 with cErrorFlag set.
        /// </summary>
        public int GetGuestCompCount_New(int vUserId, int vOccId)
        {
            try
            {
                ClearErrors();
                string cStoreProc = "spGetGuestCompCount";
                SqlParameter[] ocParameter = new SqlParameter[2];
                ocParameter[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                ocParameter[0].Value = vUserId;
                ocParameter[1] = new SqlParameter("@OccId", SqlDbType.BigInt);
                ocParameter[1].Value = vOccId;
                
                // Both ids are sent as BigInt. A count larger than int.MaxValue would raise an
                // OverflowException here, which the catch turns into 0.
                int nCompCount = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, cStoreProc, ocParameter));
                return nCompCount;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetGuestCompCount_New :" + ex.Message;
                return 0;
            }
        }
        /// <summary>
        /// Returns one row per record the procedure yields and renames database fields such as
        /// Adult_Status and Dialing_Code to AdultStatus and DialCode. All six columns hold strings,
        /// including AdultStatus, so callers convert it before comparing it as a number.
        /// </summary>
        public DataTable GetNonUserDetails(int vUserId)
        {
            SqlConnection oConn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("FirstName");
                dt.Columns.Add("LastName");
                dt.Columns.Add("AdultStatus");
                dt.Columns.Add("PhoneNo");
                dt.Columns.Add("Email");
                dt.Columns.Add("DialCode");
                string cStoreProc = "spGetNonUserDetails";
                SqlParameter[] ocParameter = new SqlParameter[1];
                ocParameter[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                ocParameter[0].Value = vUserId;
                oConn = ocSql.OpenDatabaseConnection();
                SqlDataReader sdr = ocSql.ExecuteReader(oConn, CommandType.StoredProcedure, cStoreProc, ocParameter);
                while (sdr.Read())
                {
                    // The order here must follow the column order above: Dialing_Code is read last
                    // to fill DialCode.
                    dt.Rows.Add(sdr["FirstName"], sdr["LastName"], sdr["Adult_Status"], sdr["PhoneNo"], sdr["Email"], sdr["Dialing_Code"]);
                }
                sdr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetNonUserDetails :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oConn);
            }
        }
        /// <summary>
        /// Passes the current type and the new type together with the id. Any rule about which
        /// change is allowed lives in the procedure, and true only means no exception was raised.
        /// </summary>
        public bool UpdateCompGstType(int vId, int vOldType, int vNewType)
        {
            try
            {
                ClearErrors();
                string cStoreProc = "spUpdateCompGstType";
                SqlParameter[] ocParameter = new SqlParameter[3];
                ocParameter[0] = new SqlParameter("@Id", SqlDbType.BigInt);
                ocParameter[0].Value = vId;
                ocParameter[1] = new SqlParameter("@OldType", SqlDbType.Int);
                ocParameter[1].Value = vOldType;
                ocParameter[2] = new SqlParameter("@NewType", SqlDbType.Int);
                ocParameter[2].Value = vNewType;
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cStoreProc, ocParameter);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_UpdateCompGstType :" + ex.Message;
                return false;
            }
        }
        public DataTable GetCompOccList(int vUserId, int vEventId)
        {
            SqlConnection oConn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("Id");
                dt.Columns.Add("OccId");
                dt.Columns.Add("UserId");
                string cStoreProc = "spGetCompOccList";
                SqlParameter[] ocParameter = new SqlParameter[2];
                ocParameter[0] = new SqlParameter("@CompId", SqlDbType.BigInt);
                ocParameter[0].Value = vUserId;
                ocParameter[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                ocParameter[1].Value = vEventId;
                oConn = ocSql.OpenDatabaseConnection();
                SqlDataReader sdr = ocSql.ExecuteReader(oConn, CommandType.StoredProcedure, cStoreProc, ocParameter);
                while (sdr.Read())
                {
                    // Occ_Id and User_Id come from the database under underscored names and are
                    // stored in the OccId and UserId columns.
                    dt.Rows.Add(sdr["Id"], sdr["Occ_Id"], sdr["User_Id"]);
                }
                sdr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetCompOccList:" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oConn);
            }
        }
        /// <summary>
        /// Returns a row for each record with its Id, guest id and guest type. The result is null
        /// on failure and an empty three-column table when nothing matches.
        /// </summary>
        public DataTable GetAllParentCompListOccWise(int vParentId,int vOccId)
        {
            SqlConnection oConn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("Id");
                dt.Columns.Add("GuestId");
                dt.Columns.Add("GuestType");
                // The procedure name, spGetAllParentCompOccWise, differs from the method name,
                // which matters when looking the procedure up.
                string cStoreProc = "spGetAllParentCompOccWise";
                SqlParameter[] ocParameter = new SqlParameter[2];
                ocParameter[0] = new SqlParameter("@ParentId", SqlDbType.BigInt);
                ocParameter[0].Value = vParentId;
                ocParameter[1] = new SqlParameter("@OccId", SqlDbType.BigInt);
                ocParameter[1].Value = vOccId;
                oConn = ocSql.OpenDatabaseConnection();
                SqlDataReader sdr = ocSql.ExecuteReader(oConn, CommandType.StoredProcedure, cStoreProc, ocParameter);
                while (sdr.Read())
                {
                    dt.Rows.Add(sdr["Id"], sdr["Guest_Id"], sdr["Guest_Type"]);
                }
                sdr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetAllParentCompListOccWise :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oConn);
            }
        }
        public int GetCompUserEventsId(int vUserId,int vEventId,int vGuestType)
        {
            try
            {
                ClearErrors();
                string cStoreProc = "spGetCompUserEventsId";
                SqlParameter[] ocParameter = new SqlParameter[3];
                ocParameter[0] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                ocParameter[0].Value = vUserId;
                ocParameter[1] = new SqlParameter("@GuestType", SqlDbType.Int);
                ocParameter[1].Value = vGuestType;
                ocParameter[2] = new SqlParameter("@EventId", SqlDbType.BigInt);
                ocParameter[2].Value = vEventId;

                // A missing row gives 0 with no error flag. A value above int.MaxValue throws an
                // OverflowException, which the catch turns into 0 with cErrorFlag set.
                int nUserEventId = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, cStoreProc, ocParameter));
                return nUserEventId;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetCompUserEventsId :" + ex.Message;
                return 0;
            }
        }
        /// <summary>
        /// Uses the same scalar pattern as GetCompUserEventsId but keys only on user and event. The
        /// procedure name spGetUserEventsIdFoRole is spelled exactly as the database expects it.
        /// </summary>
        public int GetUserEventsIdForRole(int vUserId, int vEventId)
        {
            try
            {
                ClearErrors();
                string cStoreProc = "spGetUserEventsIdFoRole";
                SqlParameter[] ocParameter = new SqlParameter[2];
                ocParameter[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                ocParameter[0].Value = vUserId;
                ocParameter[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                ocParameter[1].Value = vEventId;

                int nUserEventId = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, cStoreProc, ocParameter));
                return nUserEventId;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetUserEventsIdForRole :" + ex.Message;
                return 0;
            }
        }

        /// <summary>
        /// Writes one guest record using seven parameters. Failures are logged with the
        /// DB_StoreOccGuestNonUser prefix, not with this method's name.
        /// </summary>
        public bool StoreOccGuestMaster(int vOccId,int vUserId,int vGuestStatus,int vCompCount,int vParentId,int vCreatedBy,DateTime vCreateDate)
        {
            try
            {
                ClearErrors();
                string cStoreProc = "spStoreOccGuestMaster";
                SqlParameter[] ocParameter = new SqlParameter[7];
                ocParameter[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                ocParameter[0].Value = vOccId;
                ocParameter[1] = new SqlParameter("@UserId", SqlDbType.BigInt);
                ocParameter[1].Value = vUserId;
                ocParameter[2] = new SqlParameter("@GuestStatus", SqlDbType.Int);
                ocParameter[2].Value = vGuestStatus;
                ocParameter[3] = new SqlParameter("@CompCount", SqlDbType.Int);
                ocParameter[3].Value = vCompCount;
                ocParameter[4] = new SqlParameter("@ParentId", SqlDbType.BigInt);
                ocParameter[4].Value = vParentId;
                ocParameter[5] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                ocParameter[5].Value = vCreatedBy;
                ocParameter[6] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                // Convert.ToDateTime returns a DateTime argument unchanged. The value then goes to
                // the DateTime parameter as text at one-second precision, so 14:05:09.750 is
                // stored as 14:05:09.
                ocParameter[6].Value = Convert.ToDateTime(vCreateDate).ToString("yyyy-MM-dd HH:mm:ss");
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cStoreProc, ocParameter);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_StoreOccGuestNonUser: " + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Updates eight values for a non-user. FirstName and LastName have size 100, so the
        /// parameter sends only the first 100 characters of a longer string. DialCode and MobileNo
        /// have no size and take the length of each value.
        /// </summary>
        public bool UpdateNonUserDetails(int vUserId, string vFirstName, string vLastName, string vDialCode, string vPhoneNo, int vUpdatedBy, DateTime vUpdatedOn,int vAdultStatus)
        {
            try
            {
                ClearErrors();
                string cStoreProc = "spUpdateNonGuestdetails";
                SqlParameter[] ocParameter = new SqlParameter[8];
                ocParameter[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                ocParameter[0].Value = vUserId;
                ocParameter[1] = new SqlParameter("@FirstName", SqlDbType.NVarChar, 100);
                // A null string is not sent as SQL NULL: the parameter counts as not supplied.
                // Unless the procedure has a default for it, the call throws and the method
                // returns false.
                ocParameter[1].Value = vFirstName;
                ocParameter[2] = new SqlParameter("@LastName", SqlDbType.NVarChar, 100);
                ocParameter[2].Value = vLastName;
                ocParameter[3] = new SqlParameter("@DialCode", SqlDbType.NVarChar);
                ocParameter[3].Value = vDialCode;
                ocParameter[4] = new SqlParameter("@MobileNo", SqlDbType.NVarChar);
                // vPhoneNo is sent under the name @MobileNo.
                ocParameter[4].Value = vPhoneNo;
                ocParameter[5] = new SqlParameter("@UpdatedBy", SqlDbType.BigInt);
                ocParameter[5].Value = vUpdatedBy;
                ocParameter[6] = new SqlParameter("@UpdatedOn", SqlDbType.DateTime);
                // Uses the same text conversion as StoreOccGuestMaster, so fractional seconds are
                // dropped.
                ocParameter[6].Value = vUpdatedOn.ToString("yyyy-MM-dd HH:mm:ss");
                ocParameter[7] = new SqlParameter("@AdultStatus", SqlDbType.Int);
                ocParameter[7].Value = vAdultStatus;
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cStoreProc, ocParameter);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_UpdateNonUserDetails :" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Returns GroupId and GroupName rows for one guest, guest type and event. The result is
        /// empty when the guest has no group for that event and null on failure.
        /// </summary>
        public DataTable GetGuestGroupName(int vGuestId, int vGuestType, int vEventId)
        {
            SqlConnection oConn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("GroupId");
                dt.Columns.Add("GroupName");
                string cStoreProc = "spGetGuestGroupNameByEvent";
                SqlParameter[] ocParameter = new SqlParameter[3];
                ocParameter[0] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                ocParameter[0].Value = vGuestId;
                ocParameter[1] = new SqlParameter("@GuestType", SqlDbType.Int);
                ocParameter[1].Value = vGuestType;
                ocParameter[2] = new SqlParameter("@EventId", SqlDbType.BigInt);
                ocParameter[2].Value = vEventId;
                oConn = ocSql.OpenDatabaseConnection();
                SqlDataReader sdr = ocSql.ExecuteReader(oConn, CommandType.StoredProcedure, cStoreProc, ocParameter);
                while (sdr.Read())
                {
                    dt.Rows.Add(sdr["Guest_Group_Id"], sdr["Group_Name"]);
                }
                sdr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                // Failures are logged under DB_GetGuestCompOccWise, the same prefix
                // GetGuestCompOccWise uses, so cErrorLog alone does not show which of the two
                // methods failed.
                cErrorLog = "DB_GetGuestCompOccWise :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oConn);
            }
        }
        /// <summary>
        /// Looks up image rows by id, event or sub-event type, and type. Returns an Id and
        /// ImageName table, which is empty when nothing matches.
        /// </summary>
        public DataTable GetDefaultOccImgDetails(int vId, int vEventSubEventType,int vType)
        {
            SqlConnection oConn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("Id");
                dt.Columns.Add("ImageName");
                string cStoreProc = "spGetDefaultOccImageDetails";
                SqlParameter[] ocParameter = new SqlParameter[3];
                ocParameter[0] = new SqlParameter("@Id", SqlDbType.BigInt);
                ocParameter[0].Value = vId;
                ocParameter[1] = new SqlParameter("@EventSubEventType", SqlDbType.Int);
                ocParameter[1].Value = vEventSubEventType;
                ocParameter[2] = new SqlParameter("@Type", SqlDbType.Int);
                ocParameter[2].Value = vType;
                oConn = ocSql.OpenDatabaseConnection();
                SqlDataReader sdr = ocSql.ExecuteReader(oConn, CommandType.StoredProcedure, cStoreProc, ocParameter);
                while (sdr.Read())
                {
                    dt.Rows.Add(sdr["Id"], sdr["Image_Name"]);
                }
                sdr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetDefaultOccImgDetails :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oConn);
            }
        }
        /// <summary>
        /// No ClearErrors call precedes this query, so on success cErrorFlag and cErrorLog keep
        /// whatever an earlier call left. A missing row gives 0 because Convert.ToInt32 maps null
        /// to 0.
        /// </summary>
        public int GetTop1EntryOfOccImage(int vEventId)
        {
            try
            {
                string cStoreProc = "spGetOccImageTop1Entry";
                SqlParameter[] ocParameter = new SqlParameter[1];
                ocParameter[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                ocParameter[0].Value = vEventId;
                int nDefaultImageId = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, cStoreProc, ocParameter));
                return nDefaultImageId;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetTop1EntryOfOccImage :" + ex.Message;
                return 0;
            }
        }
        /// <summary>
        /// The reader fields here have the same names as the table columns (UserId, CompType,
        /// GuestStatus). The other reader methods in this class instead map underscored database
        /// names such as User_Id.
        /// </summary>
        public DataTable GetGuestCompOccWise(int vGuestId, int vOccId)
        {
            SqlConnection oConn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("UserId");
                dt.Columns.Add("FirstName");
                dt.Columns.Add("LastName");
                dt.Columns.Add("CompType");
                dt.Columns.Add("GuestStatus");
                string cStoreProc = "spGetGuestCompOccWise";
                SqlParameter[] ocParameter = new SqlParameter[2];
                ocParameter[0] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                ocParameter[0].Value = vGuestId;
                ocParameter[1] = new SqlParameter("@OccId", SqlDbType.BigInt);
                ocParameter[1].Value = vOccId;
                oConn = ocSql.OpenDatabaseConnection();
                SqlDataReader sdr = ocSql.ExecuteReader(oConn, CommandType.StoredProcedure, cStoreProc, ocParameter);
                while (sdr.Read())
                {
                    dt.Rows.Add(sdr["UserId"], sdr["FirstName"], sdr["LastName"], sdr["CompType"],sdr["GuestStatus"]);
                }
                sdr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetGuestCompOccWise :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oConn);
            }
        }
        /// <summary>
        /// The first column is named CopmId while the reader field it is filled from is CompId.
        /// Callers must index the table by the CopmId spelling.
        /// </summary>
        public DataTable GetGuestAllCompDetails(int vGuestId,int vGuestType)
        {
            SqlConnection oConn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("CopmId");
                dt.Columns.Add("CompType");
                dt.Columns.Add("FirstName");
                dt.Columns.Add("LastName");
                dt.Columns.Add("DialingCode");
                dt.Columns.Add("Email");
                dt.Columns.Add("PhoneNo");
                dt.Columns.Add("AdultStatus");
                string cStoreProc = "spGetGuestCompDetails";
                SqlParameter[] ocParameter = new SqlParameter[2];
                ocParameter[0] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                ocParameter[0].Value = vGuestId;
                ocParameter[1] = new SqlParameter("@GuestType", SqlDbType.Int);
                ocParameter[1].Value = vGuestType;
                oConn = ocSql.OpenDatabaseConnection();
                SqlDataReader sdr = ocSql.ExecuteReader(oConn, CommandType.StoredProcedure, cStoreProc, ocParameter);
                while (sdr.Read())
                {
                    // Eight values are added by position: Dialing_Code lands in DialingCode,
                    // followed by Email, PhoneNo and then AdultStatus, which matches the column
                    // order above.
                    dt.Rows.Add(sdr["CompId"],sdr["CompType"], sdr["FirstName"], sdr["LastName"], sdr["Dialing_Code"], sdr["Email"], sdr["PhoneNo"], sdr["Adult_Status"]);
                }
                sdr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetGuestAllCompDetails :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oConn);
            }
        }
        public DataTable GetCompOccDetaills(int vGuestId,int vCompId,int vOccId)
        {
            SqlConnection oConn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("OccId");
                dt.Columns.Add("CompId");
                dt.Columns.Add("GuestStatus");
                string cStoreProc = "spGetCompOccDetaills";
                SqlParameter[] ocParameter = new SqlParameter[3];
                ocParameter[0] = new SqlParameter("@ParentId", SqlDbType.BigInt);
                ocParameter[0].Value = vGuestId;
                ocParameter[1] = new SqlParameter("@CompId", SqlDbType.BigInt);
                ocParameter[1].Value = vCompId;
                ocParameter[2] = new SqlParameter("@OccId", SqlDbType.BigInt);
                ocParameter[2].Value = vOccId;
                oConn = ocSql.OpenDatabaseConnection();
                SqlDataReader sdr = ocSql.ExecuteReader(oConn, CommandType.StoredProcedure, cStoreProc, ocParameter);
                while (sdr.Read())
                {
                    dt.Rows.Add(sdr["Occ_Id"], sdr["User_Id"],sdr["Guest_Status"]);
                }
                sdr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetCompOccDetaills :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oConn);
            }
        }
        /// <summary>
        /// Calls the procedure spUpdateGuetsCount with the count bound as BigInt. Failures are
        /// logged under DB_UpdateGuestCount, which differs from the method name.
        /// </summary>
        public bool UpdateGuestCompCountOccWise(int vGuestId, int vOccId, int vCompCount)
        {
            try
            {
                ClearErrors();
                string cStoreProc = "spUpdateGuetsCount";
                SqlParameter[] ocParameter = new SqlParameter[3];
                ocParameter[0] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                ocParameter[0].Value = vGuestId;
                ocParameter[1] = new SqlParameter("@OccId", SqlDbType.BigInt);
                ocParameter[1].Value = vOccId;
                ocParameter[2] = new SqlParameter("@CompCount", SqlDbType.BigInt);
                ocParameter[2].Value = vCompCount;
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cStoreProc, ocParameter);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_UpdateGuestCount :" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// The email parameter has size 50, so a 60-character address is stored as its first 50
        /// characters. As elsewhere in this class, a null email is treated as not supplied rather
        /// than as SQL NULL.
        /// </summary>
        public bool UpdateNonUserEmail(int vUserId, string vEmail)
        {
            try
            {
                ClearErrors();
                string cStoreProc = "spUpdateNonUserEmail";
                SqlParameter[] ocParameter = new SqlParameter[2];
                ocParameter[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                ocParameter[0].Value = vUserId;
                ocParameter[1] = new SqlParameter("@Email", SqlDbType.NVarChar, 50);
                ocParameter[1].Value = vEmail;
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cStoreProc, ocParameter);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_UpdateNonUserEmail :" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Returns true as soon as the procedure yields any row, without reading it. The email is
        /// bound with the same 50-character limit as UpdateNonUserEmail, so the value checked is
        /// the same cut-down form that method stores.
        /// </summary>
        public Boolean CheckEmailOtherNonUser(string vUserEmail,int vUserId)
        {
            SqlConnection oConn = null;
            try
            {
                ClearErrors();
                string cStoreProc = "spCheckEmailOtherNonUser";
                SqlParameter[] ocParameter = new SqlParameter[2];
                ocParameter[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                ocParameter[0].Value = vUserId;
                ocParameter[1] = new SqlParameter("@Email", SqlDbType.NVarChar,50);
                ocParameter[1].Value = vUserEmail;
                oConn = ocSql.OpenDatabaseConnection();
                SqlDataReader sdr = ocSql.ExecuteReader(oConn, CommandType.StoredProcedure, cStoreProc, ocParameter);
                // HasRows reports whether a result row exists without advancing the reader, so the
                // row's contents are never read.
                if (sdr.HasRows)
                {
                    sdr.Close();
                    return true;
                }
                sdr.Close();
                return false;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_CheckEmailOtherNonUser :" + ex.Message;
                // Returning false here makes a failed check look the same as "no other non-user
                // has this email". Only cErrorFlag tells the two cases apart.
                return false;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oConn);
            }
        }
    }
}
