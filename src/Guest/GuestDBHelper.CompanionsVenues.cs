/*
 * Wraps stored procedures about event guests, their companions, venues and user contact details,
 * and all the methods follow one pattern. Each method calls ClearErrors and builds typed
 * SqlParameters. It then does one of three things: copies rows from ocSql.ExecuteReader into a
 * DataTable with fixed column names, reads a single scalar, or runs a non-query. Reader methods
 * open a connection through ocSql and pass it to CloseDatabaseConncetion in a finally block, while
 * scalar and non-query methods pass ocSql.connString() and manage no connection themselves.
 * Exceptions never reach the caller: the catch sets cErrorFlag, writes a method-tagged message to
 * cErrorLog, and the method returns null, 0, false or a preset date.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Core;

namespace Guest
{
    public partial class GuestDBHelper
    {
        //GetUserWithCompCountAddByUserNoComp
        public DataTable GetUserWithCompCountAddByUserNoComp(int vUserId, int vEventId)
        {
            // Declared outside the try so the finally block can reach it; if anything throws
            // before OpenDatabaseConnection assigns it, CloseDatabaseConncetion is called with
            // null.
            SqlConnection lcConnection = null;
            try
            {
                // Runs before any table, parameter or connection work; the error fields are
                // written again only in the catch below.
                ClearErrors();
                // Columns added without a type are string columns, so each reader value is stored
                // as its text form. Callers index the result by these names (UserId, FirstName,
                // LastName, CompCount), not by the procedure's own column names.
                DataTable ldt = new DataTable();
                ldt.Columns.Add("UserId");
                ldt.Columns.Add("FirstName");
                ldt.Columns.Add("LastName");
                ldt.Columns.Add("CompCount");
                
                // This procedure name has no sp prefix, unlike most in this class, and must match
                // the database name exactly.
                string lcCmd = "GetUserWithCompCountAddByUserNoComp";

                // Both ids are sent as BigInt, and the int arguments widen to it without loss.
                SqlParameter[] parms = new SqlParameter[2];
                parms[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                parms[0].Value = vUserId;
                parms[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[1].Value = vEventId;

                lcConnection = ocSql.OpenDatabaseConnection();

                SqlDataReader dr;
                // The reader depends on the open connection, so all rows are read here before the
                // finally block closes that connection.
                dr = ocSql.ExecuteReader(lcConnection, CommandType.StoredProcedure, lcCmd, parms);

                // A procedure that returns no rows yields an empty table, not null, so a caller
                // can tell "nothing found" from a failure by checking for null.
                while (dr.Read())
                {
                    // Values are placed by position: User_Id, FirstName, LastName and
                    // Companion_Count fill UserId, FirstName, LastName and CompCount in that
                    // order. If a named source column is absent, the indexer throws, the catch
                    // runs and the method returns null.
                    ldt.Rows.Add(dr["User_Id"], dr["FirstName"], dr["LastName"], dr["Companion_Count"]);
                }

                dr.Close();
                return ldt;
            }
            catch (Exception _Exception)
            {
                //			log error
                cErrorFlag = true;
                // The tag before the message names the failing method, so a timeout here logs
                // "DB_GetUserWithCompCountAddByUserNoComp :" followed by the provider's own text.
                cErrorLog = "DB_GetUserWithCompCountAddByUserNoComp :" + _Exception.Message;
            }
            finally
            {
                // Runs after the return in the try as well as after the catch, so the connection
                // is handed back on success and on failure.
                ocSql.CloseDatabaseConncetion(lcConnection);
            }
            // Reached only after the catch has run, so null from this method means an exception
            // occurred and cErrorLog holds its message.
            return null;
        }

        //GetUserWithCompCountAddByUserGroupIdNoComp_New
        public DataTable GetUserWithCompCountAddByUserGroupIdNoComp_New(int vUserId, int vEventId, int vGroupId, int vOccId)
        {
            // Held outside the try for the finally block, as in the method above.
            SqlConnection lcConnection = null;
            try
            {
                ClearErrors();
                DataTable ldt = new DataTable();
                ldt.Columns.Add("UserId");
                ldt.Columns.Add("FirstName");
                ldt.Columns.Add("LastName");
                ldt.Columns.Add("CompCount");

                // Calls the _New procedure, which receives an @OccId on top of the user, event and
                // group ids the older overload sends; the result keeps the same four columns.
                string lcCmd = "spGetUserWithCompCountAddByUserGroupIdNoComp_New";

                // Four BigInt parameters are bound to the procedure by name, so their order in the
                // array is not significant.
                SqlParameter[] parms = new SqlParameter[4];
                parms[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                parms[0].Value = vUserId;
                parms[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[1].Value = vEventId;
                parms[2] = new SqlParameter("@GroupId", SqlDbType.BigInt);
                parms[2].Value = vGroupId;
                parms[3] = new SqlParameter("@OccId", SqlDbType.BigInt);
                parms[3].Value = vOccId;

                lcConnection = ocSql.OpenDatabaseConnection();

                SqlDataReader dr;
                dr = ocSql.ExecuteReader(lcConnection, CommandType.StoredProcedure, lcCmd, parms);

                while (dr.Read())
                {
                    // Same positional mapping as the other companion-count readers:
                    // Companion_Count lands in CompCount as text.
                    ldt.Rows.Add(dr["User_Id"], dr["FirstName"], dr["LastName"], dr["Companion_Count"]);
                }

                dr.Close();
                return ldt;
            }
            catch (Exception _Exception)
            {
                //			log error
                cErrorFlag = true;
                // This tag has no space before the colon, unlike most tags here, so a log parser
                // splitting on " :" would miss it.
                cErrorLog = "DB_GetUserWithCompCountAddByUserGroupIdNoComp_New:" + _Exception.Message;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(lcConnection);
            }
            // Null here always follows an exception.
            return null;
        }

        //GetUserWithCompCountAddByUserGroupIdNoComp
        public DataTable GetUserWithCompCountAddByUserGroupIdNoComp(int vUserId, int vEventId, int vGroupId)
        {
            SqlConnection lcConnection = null;
            try
            {
                ClearErrors();
                DataTable ldt = new DataTable();
                ldt.Columns.Add("UserId");
                ldt.Columns.Add("FirstName");
                ldt.Columns.Add("LastName");
                ldt.Columns.Add("CompCount");

                // Same procedure shape as the _New variant but without the @OccId parameter, so it
                // sends three ids.
                string lcCmd = "spGetUserWithCompCountAddByUserGroupIdNoComp";

                SqlParameter[] parms = new SqlParameter[3];
                parms[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                parms[0].Value = vUserId;
                parms[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[1].Value = vEventId;
                parms[2] = new SqlParameter("@GroupId", SqlDbType.BigInt);
                parms[2].Value = vGroupId;

                lcConnection = ocSql.OpenDatabaseConnection();

                SqlDataReader dr;
                dr = ocSql.ExecuteReader(lcConnection, CommandType.StoredProcedure, lcCmd, parms);

                while (dr.Read())
                {
                    // Each result row adds one table row; an empty result gives an empty table
                    // rather than null.
                    ldt.Rows.Add(dr["User_Id"], dr["FirstName"], dr["LastName"], dr["Companion_Count"]);
                }

                dr.Close();
                return ldt;
            }
            catch (Exception _Exception)
            {
                //			log error
                cErrorFlag = true;
                // On any exception the flag is set and the method falls through to return null.
                cErrorLog = "DB_GetUserWithCompCountAddByUserGroupIdNoComp :" + _Exception.Message;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(lcConnection);
            }
            return null;
        }

        //GetUserEventRole
        public int GetUserEventRole(int vUserId, int vEventId)
        {
            try
            {
                // No connection variable is kept here because the scalar call opens and closes its
                // own through the connection string.
                ClearErrors();

                string lcCmd = "spGetUserEventRole";

                SqlParameter[] parms = new SqlParameter[2];
                parms[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                parms[0].Value = vUserId;
                parms[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[1].Value = vEventId;

                // Convert.ToInt32 turns a null scalar into 0. A DBNull or non-numeric value throws
                // instead and is caught below.
                int lcResult = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, lcCmd, parms));
                return lcResult;
            }
            catch (Exception _Exception)
            {
                //			log error
                cErrorFlag = true;
                cErrorLog = "DB_GetUserEventRole :" + _Exception.Message;
                // 0 is returned on failure and also when the scalar was null, so only cErrorFlag
                // tells an error apart from a role of 0.
                return 0;
            }
        }

        //CheckMobileNumberWithDCode
        public DataTable CheckMobileNumberWithDCode(string vMobileNumber, string vDialingcode)
        {
             // ClearErrors runs here and again inside the try, both before any database work.
             ClearErrors();
            SqlConnection lcConnection = null;
            try
            {
                ClearErrors();
                // Six string columns; the last, Flag, is not filled from the procedure.
                DataTable ldt = new DataTable();
                ldt.Columns.Add("UserId");
                ldt.Columns.Add("MobileNo");
                ldt.Columns.Add("UserEmail");
                ldt.Columns.Add("HashKey");
                ldt.Columns.Add("UserRole");
                ldt.Columns.Add("Flag");

                string lcCmd = "spCheckMobileNumberWithDCode";

                SqlParameter[] parms = new SqlParameter[2];
                // Both strings are NVarChar(50); ADO.NET sends at most 50 characters of a longer
                // value.
                parms[0] = new SqlParameter("@MobileNo", SqlDbType.NVarChar, 50);
                parms[0].Value = vMobileNumber;
                parms[1] = new SqlParameter("@DialingCode", SqlDbType.NVarChar, 50);
                parms[1].Value = vDialingcode;

                lcConnection = ocSql.OpenDatabaseConnection();

                SqlDataReader dr;
                // The number and dialing code are passed separately, so the procedure matches them
                // as a pair.
                dr = ocSql.ExecuteReader(lcConnection, CommandType.StoredProcedure, lcCmd, parms);

                while (dr.Read())
                {
                    // Id, PhoneNumber and Role_Id fill UserId, MobileNo and UserRole. Flag gets
                    // the constant 0 on every row, so any other flag value must be set later by
                    // the caller.
                    ldt.Rows.Add(dr["Id"], dr["PhoneNumber"], dr["UserEmail"], dr["HashKey"], dr["Role_Id"], 0);
                }

                dr.Close();
                return ldt;
            }
            catch (Exception _Exception)
            {
                //			log error
                cErrorFlag = true;
                cErrorLog = "DB_CheckMobileNumberWithDCode :" + _Exception.Message;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(lcConnection);
            }
            // Null only after an exception; no matching user gives an empty table.
            return null;
        }

        // GetUserCompanions
        public DataTable GetUserCompanions(int vEventId, int vUserId)
        {
            SqlConnection lcConnection = null;
            try
            {
                ClearErrors();
                // GuestGroupId is the only typed column here, so it keeps an int value while the
                // others hold text.
                DataTable ldt = new DataTable();
                ldt.Columns.Add("UserId");
                ldt.Columns.Add("FirstName");
                ldt.Columns.Add("LastName");
                // Rows.Add converts Guest_Group_Id to int. DBNull stays null, but a value that
                // cannot become an int throws and the method returns null.
                ldt.Columns.Add("GuestGroupId", typeof(int));
                ldt.Columns.Add("CreatedName");
                ldt.Columns.Add("FavoriteFlag");

                string lcCmd = "spGetUserCompanions";

                SqlParameter[] parms = new SqlParameter[2];
                // The array lists the user before the event, opposite to the method's argument
                // order. The procedure binds these by name, so that is harmless.
                parms[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                parms[0].Value = vUserId;
                parms[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[1].Value = vEventId;

                lcConnection = ocSql.OpenDatabaseConnection();

                SqlDataReader dr;
                dr = ocSql.ExecuteReader(lcConnection, CommandType.StoredProcedure, lcCmd, parms);

                while (dr.Read())
                {
                    // CreatedName joins UFirstName and ULastName with one space. A DBNull part
                    // converts to empty text, so a creator with only the first name "Ann" gives
                    // "Ann ".
                    ldt.Rows.Add(dr["User_Id"], dr["FirstName"], dr["LastName"], dr["Guest_Group_Id"], dr["UFirstName"] + " " + dr["ULastName"], dr["FavoriteFlag"]);
                }

                dr.Close();
                return ldt;
            }
            catch (Exception _Exception)
            {
                //			log error
                cErrorFlag = true;
                cErrorLog = "DB_GetUserCompanions :" + _Exception.Message;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(lcConnection);
            }
            // Null only when an exception was caught.
            return null;
        }

        //GetGuestGroupCompCount
        public DataTable GetGuestGroupCompCount(int vGuestId, int vEventId)
        {
            SqlConnection lcConnection = null;
            try
            {
                ClearErrors();
                DataTable ldt = new DataTable();
                ldt.Columns.Add("UserId");
                ldt.Columns.Add("GroupId");
                // This column is named CopCount, not CompCount as in the methods above, and
                // callers must use that exact name.
                ldt.Columns.Add("CopCount");

                string lcCmd = "spGetGuestGroupCompCount";

                SqlParameter[] parms = new SqlParameter[2];
                parms[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                // The guest id argument is sent as @UserId.
                parms[0].Value = vGuestId;
                parms[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[1].Value = vEventId;

                lcConnection = ocSql.OpenDatabaseConnection();

                SqlDataReader dr;
                dr = ocSql.ExecuteReader(lcConnection, CommandType.StoredProcedure, lcCmd, parms);

                while (dr.Read())
                {
                    // User_Id, Guest_Group_Id and Companion_Count fill the three columns by
                    // position, all as text.
                    ldt.Rows.Add(dr["User_Id"], dr["Guest_Group_Id"], dr["Companion_Count"]);
                }

                dr.Close();
                return ldt;
            }
            catch (Exception _Exception)
            {
                //			log error
                cErrorFlag = true;
                cErrorLog = "DB_GetGuestGroupCompCount :" + _Exception.Message;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(lcConnection);
            }
            return null;
        }

        //GetEventHosts
        public DataTable GetEventHosts(int vEventId)
        {
            SqlConnection lcConnection = null;
            try
            {
                ClearErrors();
                DataTable ldt = new DataTable();
                // A one-column table of user ids as text; GetUserCompanionList and
                // GetEventGuestTotal return the same shape.
                ldt.Columns.Add("UserId");

                string lcCmd = "spGetEventHosts";

                SqlParameter[] parms = new SqlParameter[1];
                parms[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                // The event id is the only filter sent.
                parms[0].Value = vEventId;

                lcConnection = ocSql.OpenDatabaseConnection();

                SqlDataReader dr;
                dr = ocSql.ExecuteReader(lcConnection, CommandType.StoredProcedure, lcCmd, parms);

                while (dr.Read())
                {
                    // Adds one row per id returned by the procedure.
                    ldt.Rows.Add(dr["User_Id"]);
                }

                dr.Close();
                return ldt;
            }
            catch (Exception _Exception)
            {
                //			log error
                cErrorFlag = true;
                cErrorLog = "DB_GetEventHosts :" + _Exception.Message;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(lcConnection);
            }
            // Null only follows a caught exception.
            return null;
        }

        //GetUserCompanionList
        public DataTable GetUserCompanionList(int vUserId, int vEventId)
        {
            SqlConnection lcConnection = null;
            try
            {
                ClearErrors();
                DataTable ldt = new DataTable();
                // Only user ids are kept from the procedure's result.
                ldt.Columns.Add("UserId");

                string lcCmd = "spGetUserCompanionList";


                // Same user and event pair as GetUserCompanions, but only ids come back.
                SqlParameter[] parms = new SqlParameter[2];
                parms[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                parms[0].Value = vUserId;
                parms[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[1].Value = vEventId;

                lcConnection = ocSql.OpenDatabaseConnection();

                SqlDataReader dr;
                dr = ocSql.ExecuteReader(lcConnection, CommandType.StoredProcedure, lcCmd, parms);

                while (dr.Read())
                {
                    // Each returned User_Id becomes one single-cell row.
                    ldt.Rows.Add(dr["User_Id"]);
                }

                dr.Close();
                return ldt;
            }
            catch (Exception _Exception)
            {
                //			log error
                cErrorFlag = true;
                cErrorLog = "DB_GetUserCompanionList :" + _Exception.Message;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(lcConnection);
            }
            // An empty table means no companions; null means an exception.
            return null;
        }

        //GetUserCompanionsSearch
        public DataTable GetUserCompanionsSearch(int vEventId, int vOrderBy, string vSearchStr, int vUserId)
        {
            SqlConnection lcConnection = null;
            try
            {
                ClearErrors();
                DataTable ldt = new DataTable();
                ldt.Columns.Add("UserId");
                ldt.Columns.Add("FirstName");
                ldt.Columns.Add("LastName");
                // GuestGroupId is typed int here too, with the same conversion rule on add as in
                // GetUserCompanions.
                ldt.Columns.Add("GuestGroupId", typeof(int));
                ldt.Columns.Add("CreatedName");

                string lcCmd = "spGetUserCompanionsSearch";

                SqlParameter[] parms = new SqlParameter[4];

                parms[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[0].Value = vEventId;
                // @OrderBy is TinyInt, which holds 0 to 255, so a vOrderBy outside that range
                // cannot be sent and the method ends in the catch with null.
                parms[1] = new SqlParameter("@OrderBy", SqlDbType.TinyInt);
                parms[1].Value = vOrderBy;
                // The search text is NVarChar(50), so only its first 50 characters reach the
                // procedure.
                parms[2] = new SqlParameter("@SearchStr", SqlDbType.NVarChar, 50);
                parms[2].Value = vSearchStr;
                parms[3] = new SqlParameter("@UserId", SqlDbType.BigInt);
                parms[3].Value = vUserId;

                lcConnection = ocSql.OpenDatabaseConnection();

                SqlDataReader dr;
                dr = ocSql.ExecuteReader(lcConnection, CommandType.StoredProcedure, lcCmd, parms);

                while (dr.Read())
                {
                    // Same mapping as GetUserCompanions without FavoriteFlag; CreatedName again
                    // joins the two creator name parts with a space.
                    ldt.Rows.Add(dr["User_Id"], dr["FirstName"], dr["LastName"], dr["Guest_Group_Id"], dr["UFirstName"] + " " + dr["ULastName"]);
                }

                dr.Close();

                return ldt;
            }
            catch (Exception _Exception)
            {
                //			log error
                cErrorFlag = true;
                cErrorLog = "DB_GetUserCompanionsSearch :" + _Exception.Message;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(lcConnection);
            }
            // Null only after a caught exception.
            return null;
        }

        //CheckVenueExits
        public DataTable CheckVenueExits(string vVenueName)
        {
            SqlConnection lcConnection = null;
            try
            {
                ClearErrors();
                DataTable ldt = new DataTable();
                // Three string columns describing each matching venue.
                ldt.Columns.Add("VenueId");
                ldt.Columns.Add("VenueName");
                ldt.Columns.Add("VenueAddress");

                string lcCmd = "spCheckVenueExits";

                SqlParameter[] parms = new SqlParameter[1];
                // The name is NVarChar(100) here, while StoreVenueMaster sends it as NVarChar(50).
                parms[0] = new SqlParameter("@VenueName", SqlDbType.NVarChar, 100);
                parms[0].Value = vVenueName;


                lcConnection = ocSql.OpenDatabaseConnection();

                SqlDataReader dr;
                dr = ocSql.ExecuteReader(lcConnection, CommandType.StoredProcedure, lcCmd, parms);

                while (dr.Read())
                {
                    // Id, Venue_Name and Venue_Address fill VenueId, VenueName and VenueAddress by
                    // position.
                    ldt.Rows.Add(dr["Id"], dr["Venue_Name"], dr["Venue_Address"]);
                }

                dr.Close();
                // An empty table means the procedure found no venue for this name.
                return ldt;
            }
            catch (Exception _Exception)
            {
                //			log error
                cErrorFlag = true;
                cErrorLog = "DB_CheckVenueExits :" + _Exception.Message;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(lcConnection);
            }
            return null;
        }

        //StoreVenueMaster
        public bool StoreVenueMaster(string VenueName, string VenueAddress, string vCity, string vContactNo, string vVenuePhoto, int vCreatedBy)
        {
            try
            {
                ClearErrors();

                string lcCmd = "spStoreVenueMaster";

                // Seven parameters: the six arguments plus a creation timestamp built here.
                SqlParameter[] parms = new SqlParameter[7];
                parms[0] = new SqlParameter("@VenueName", SqlDbType.NVarChar, 50);
                parms[0].Value = VenueName;
                // With no size given, SqlClient sizes the parameter from the length of the value
                // passed.
                parms[1] = new SqlParameter("@VenueAddress", SqlDbType.NVarChar);
                parms[1].Value = VenueAddress;
                parms[2] = new SqlParameter("@City", SqlDbType.NVarChar, 50);
                parms[2].Value = vCity;
                parms[3] = new SqlParameter("@ContactNo", SqlDbType.NVarChar, 50);
                parms[3].Value = vContactNo;
                // The photo value is limited to 50 characters like the other sized strings.
                parms[4] = new SqlParameter("@VenuePhoto", SqlDbType.NVarChar, 50);
                parms[4].Value = vVenuePhoto;
                parms[5] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                parms[5].Value = vCreatedBy;
                parms[6] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                // CreatedOn is the local clock written as text with second precision. SqlClient
                // converts that string back to DateTime for the DateTime parameter, so fractional
                // seconds are dropped.
                parms[6].Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                // The affected-row count is ignored, so true means only that no exception was
                // thrown.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, lcCmd, parms);

                return true;
            }
            catch (Exception _Exception)
            {
                //			log error
                cErrorFlag = true;
                cErrorLog = "DB_StoreVenueMaster :" + _Exception.Message;
            }

            // Reached only from the catch, so false always means an exception.
            return false;
        }
        
        //GetVenueId
        public int GetVenueId(string VenueName, string VenueAddress, string vCity, string vContactNo, string vVenuePhoto, int vCreatedBy)
        {
            try
            {
                ClearErrors();

                string lcCmd = "spGetVenueId";

                // Sends the same six values StoreVenueMaster sends, without CreatedOn, and reads
                // one id back.
                SqlParameter[] parms = new SqlParameter[6];
                parms[0] = new SqlParameter("@VenueName", SqlDbType.NVarChar, 50);
                parms[0].Value = VenueName;
                // The address again has no explicit size and is sized from its value.
                parms[1] = new SqlParameter("@VenueAddress", SqlDbType.NVarChar);
                parms[1].Value = VenueAddress;
                parms[2] = new SqlParameter("@City", SqlDbType.NVarChar, 50);
                parms[2].Value = vCity;
                parms[3] = new SqlParameter("@ContactNo", SqlDbType.NVarChar, 50);
                parms[3].Value = vContactNo;
                parms[4] = new SqlParameter("@VenuePhoto", SqlDbType.NVarChar, 50);
                parms[4].Value = vVenuePhoto;
                parms[5] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                parms[5].Value = vCreatedBy;


                // As in GetUserEventRole, a null scalar becomes 0 while a DBNull or non-numeric
                // value throws into the catch.
                int lcResult = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, lcCmd, parms));
                return lcResult;
            }
            catch (Exception _Exception)
            {
                //			log error
                cErrorFlag = true;
                cErrorLog = "DB_GetVenueId :" + _Exception.Message;
            }
            // 0 covers both a failure and a null scalar; cErrorFlag separates the two.
            return 0;
        }

        //GetEventUserNoCompanion
        public DataTable GetEventUserNoCompanion(int vEventId, int vOrderBy, string vSearchStr)
        {
            SqlConnection lcConnection = null;
            try
            {
                ClearErrors();
                DataTable ldt = new DataTable();
                ldt.Columns.Add("UserId");
                ldt.Columns.Add("FirstName");
                ldt.Columns.Add("LastName");
                // GuestGroupId and CreatedBy are int columns, so their source values are converted
                // on add, and one that cannot convert ends the call with null.
                ldt.Columns.Add("GuestGroupId", typeof(int));
                ldt.Columns.Add("CreatedBy", typeof(int));
                ldt.Columns.Add("CreatedName");

                // No sp prefix, so this name must match the database procedure exactly.
                string lcCmd = "GetEventUserNoCompanion";                

                SqlParameter[] parms = new SqlParameter[3];
                parms[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[0].Value = vEventId;
                // The procedure parameters are named @Orderby and @SerchStr and are bound by those
                // exact names. Orderby is Int here, so it accepts values that the TinyInt @OrderBy
                // of GetUserCompanionsSearch cannot.
                parms[1] = new SqlParameter("@Orderby", SqlDbType.Int);
                parms[1].Value = vOrderBy;
                parms[2] = new SqlParameter("@SerchStr", SqlDbType.NVarChar, 50);
                parms[2].Value = vSearchStr;

                lcConnection = ocSql.OpenDatabaseConnection();

                SqlDataReader dr;
                dr = ocSql.ExecuteReader(lcConnection, CommandType.StoredProcedure, lcCmd, parms);

                while (dr.Read())
                {
                    // Six values by position; the last one is the creator's first and last name
                    // joined by a space.
                    ldt.Rows.Add(dr["User_Id"], dr["FirstName"], dr["LastName"], dr["Guest_Group_Id"], dr["CreatedBy"], dr["UFirstName"] + " " + dr["ULastName"]);
                }

                dr.Close();
                return ldt;
            }
            catch (Exception _Exception)
            {
                //			log error
                cErrorFlag = true;
                cErrorLog = "DB_GetEventUserNoCompanion :" + _Exception.Message;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(lcConnection);
            }
            // Null only after an exception.
            return null;
        }

        //GetUserDetailsNew
        public DataTable GetUserDetailsNew(int vUserId)
        {
            SqlConnection lcConnection = null;
            try
            {
                ClearErrors();
                DataTable ldt = new DataTable();
                // UserName holds a combined name, not a login.
                ldt.Columns.Add("UserId");
                ldt.Columns.Add("UserName");
                ldt.Columns.Add("MobileNumber");
                ldt.Columns.Add("Email");
                ldt.Columns.Add("DialingCode");

                string lcCmd = "spGetUserDetailsNew";

                SqlParameter[] parms = new SqlParameter[1];
                parms[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                // One BigInt user id is the only filter.
                parms[0].Value = vUserId;

                lcConnection = ocSql.OpenDatabaseConnection();

                SqlDataReader dr;
                dr = ocSql.ExecuteReader(lcConnection, CommandType.StoredProcedure, lcCmd, parms);

                while (dr.Read())
                {
                    // Id fills UserId and Dialing_Code fills DialingCode. UserName joins FirstName
                    // and LastName with a space, so a DBNull last name leaves a trailing space.
                    ldt.Rows.Add(dr["Id"], dr["FirstName"] + " " + dr["LastName"], dr["PhoneNumber"], dr["UserEmail"], dr["Dialing_Code"]);
                }

                dr.Close();
                return ldt;
            }
            catch (Exception _Exception)
            {
                //			log error
                cErrorFlag = true;
                cErrorLog = "DB_GetUserDetailsNew :" + _Exception.Message;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(lcConnection);
            }
            // Null only after an exception; an unknown id gives an empty table.
            return null;
        }

        //GetEventGuestTotal
        public DataTable GetEventGuestTotal(int vEventId)
        {
            SqlConnection lcConnection = null;
            try
            {
                ClearErrors();
                DataTable ldt = new DataTable();
                // One column of user ids; no total is computed in this method.
                ldt.Columns.Add("UserId");

                string lcCmd = "spGetEventGuestTotal";

                SqlParameter[] parms = new SqlParameter[1];
                parms[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[0].Value = vEventId;

                lcConnection = ocSql.OpenDatabaseConnection();

                SqlDataReader dr;
                dr = ocSql.ExecuteReader(lcConnection, CommandType.StoredProcedure, lcCmd, parms);

                while (dr.Read())
                {
                    // Each user id the procedure returns becomes one row.
                    ldt.Rows.Add(dr["User_Id"]);
                }

                dr.Close();
                return ldt;
            }
            catch (Exception _Exception)
            {
                //			log error
                cErrorFlag = true;
                cErrorLog = "DB_GetEventGuestTotal :" + _Exception.Message;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(lcConnection);
            }
            // Null only after an exception.
            return null;
        }

        //GetTopEventDate
        public DateTime GetTopEventDate(int vEventId)
        {
            // 1 January 1900 is the value returned when an exception is caught.
            DateTime ldt = new DateTime(1900, 1, 1);
            try
            {
                ClearErrors();
                string lcCmd = "spGetTopEventDate";

                SqlParameter[] parms = new SqlParameter[1];
                parms[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[0].Value = vEventId;

                // Convert.ToDateTime turns a null scalar into DateTime.MinValue, not the 1900
                // preset, so the two "no date" results differ.
                ldt = Convert.ToDateTime(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, lcCmd, parms));
                return ldt;
            }
            catch (Exception _Exception)
            {
                //			log error
                cErrorFlag = true;
                cErrorLog = "DB_GetTopEventDate :" + _Exception.Message;
                // Returns the preset date, because the assignment above did not complete when the
                // conversion or the call threw.
                return ldt;
            }
        }

        //CheckVenueNameAdd
        public DataTable CheckVenueNameAdd(string vVenueName, string vVenueAddress)
        {
            SqlConnection lcConnection = null;
            try
            {
                ClearErrors();
                DataTable ldt = new DataTable();
                // Same three-column venue shape as CheckVenueExits.
                ldt.Columns.Add("VenueId");
                ldt.Columns.Add("VenueName");
                ldt.Columns.Add("VenueAddress");

                string lcCmd = "spCheckVenueNameAdd";

                SqlParameter[] parms = new SqlParameter[2];
                // Name and address are both NVarChar(100), so values longer than 100 characters
                // are cut before matching.
                parms[0] = new SqlParameter("@VenueName", SqlDbType.NVarChar, 100);
                parms[0].Value = vVenueName;
                parms[1] = new SqlParameter("@VenueAddress", SqlDbType.NVarChar, 100);
                parms[1].Value = vVenueAddress;

                lcConnection = ocSql.OpenDatabaseConnection();

                SqlDataReader dr;
                dr = ocSql.ExecuteReader(lcConnection, CommandType.StoredProcedure, lcCmd, parms);

                while (dr.Read())
                {
                    // Id, Venue_Name and Venue_Address fill the columns by position.
                    ldt.Rows.Add(dr["Id"], dr["Venue_Name"], dr["Venue_Address"]);
                }

                dr.Close();
                return ldt;
            }
            catch (Exception _Exception)
            {
                //			log error
                cErrorFlag = true;
                cErrorLog = "DB_CheckVenueNameAdd :" + _Exception.Message;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(lcConnection);
            }
            // Null only after an exception; no match gives an empty table.
            return null;
        }

        //UpdateUserMobile
        public bool UpdateUserMobile(int vUserId, string vMobile, string vDialingCode)
        {
            try
            {
                ClearErrors();

                string lcCmd = "spUpdateUserMobile";

                // User id plus the number and dialing code, each of the two strings limited to 50
                // characters.
                SqlParameter[] parms = new SqlParameter[3];
                parms[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                parms[0].Value = vUserId;
                parms[1] = new SqlParameter("@Mobile", SqlDbType.NVarChar, 50);
                parms[1].Value = vMobile;
                parms[2] = new SqlParameter("@DialingCode", SqlDbType.NVarChar, 50);
                parms[2].Value = vDialingCode;

                // The row count is not checked, so true means only that the procedure ran without
                // an exception.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, lcCmd, parms);
                return true;
            }
            catch (Exception _Exception)
            {
                //			log error
                cErrorFlag = true;
                cErrorLog = "DB_UpdateUserMobile :" + _Exception.Message;
            }
            // False only after a caught exception.
            return false;
        }

        //UpdateUserDetailsFLA
        public bool UpdateUserDetailsFLA(int vUserId, string vFirstName, string vLastName, int vAdultStatus)
        {
            try
            {
                ClearErrors();

                string lcCmd = "spUpdateUserDetailsFLA";

                // First and last names go as NVarChar(100), and the adult status as Int.
                SqlParameter[] parms = new SqlParameter[4];
                parms[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                parms[0].Value = vUserId;
                parms[1] = new SqlParameter("@FirstName", SqlDbType.NVarChar, 100);
                parms[1].Value = vFirstName;
                parms[2] = new SqlParameter("@LastName", SqlDbType.NVarChar, 100);
                parms[2].Value = vLastName;
                parms[3] = new SqlParameter("@AdultStatus", SqlDbType.Int);
                // vAdultStatus is passed through as given, with no range check in this method.
                parms[3].Value = vAdultStatus;

                // As with the other non-queries, success means only that no exception was raised.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, lcCmd, parms);
                return true;
            }
            catch (Exception _Exception)
            {
                //			log error
                cErrorFlag = true;
                cErrorLog = "DB_UpdateUserDetailsFLA :" + _Exception.Message;
            }
            // False only from the catch path.
            return false;
        }

        //CheckEventGuestDelete
        public DataTable CheckEventGuestDelete(int vUserId, int vEventId)
        {
            SqlConnection lcConnection = null;
            try
            {
                ClearErrors();
                DataTable ldt = new DataTable();
                // DeletedBy holds a person's full name as text, not a user id.
                ldt.Columns.Add("DeletedBy");
                ldt.Columns.Add("DeletedOn");

                string lcCmd = "spCheckEventGuestDelete";

                SqlParameter[] parms = new SqlParameter[2];
                parms[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                parms[0].Value = vUserId;
                parms[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[1].Value = vEventId;

                lcConnection = ocSql.OpenDatabaseConnection();

                SqlDataReader dr;
                dr = ocSql.ExecuteReader(lcConnection, CommandType.StoredProcedure, lcCmd, parms);

                while (dr.Read())
                {
                    // DeletedBy joins FirstName and LastName with a space. DeletedOn is UpdatedOn
                    // rewritten as day-month-year text, and the colon in the custom format is the
                    // current culture's time separator. A DBNull UpdatedOn makes
                    // Convert.ToDateTime throw, so the whole call returns null.
                    ldt.Rows.Add(dr["FirstName"] + " " + dr["LastName"], Convert.ToDateTime(dr["UpdatedOn"]).ToString("dd-MM-yyyy HH:mm:ss"));
                }

                dr.Close();
                return ldt;
            }
            catch (Exception _Exception)
            {
                //			log error
                cErrorFlag = true;
                cErrorLog = "DB_CheckEventGuestDelete :" + _Exception.Message;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(lcConnection);
            }
            // Null only after an exception; a guest with no delete record gives an empty table.
            return null;
        }

       
    }
}
