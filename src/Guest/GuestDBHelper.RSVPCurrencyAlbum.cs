/*
 * Reads and writes event data through SQL Server stored procedures: currency lookups, occasion
 * tables and seating, RSVP templates and scheduled guests, album access, guest groups,
 * per-occasion menu and drink choices, and SMS settings. Methods come in two shapes. Scalar and
 * non-query calls hand ocSql a connection string from ocSql.connString(). List calls open a
 * connection with ocSql.OpenDatabaseConnection, copy each reader row into a DataTable with fixed
 * column names, and pass the connection to CloseDatabaseConncetion in a finally block. Each method
 * calls ClearErrors first and never lets an exception escape: it sets the shared cErrorFlag and
 * cErrorLog fields and returns 0, String.Empty, false or null, so callers must check the result or
 * the flag.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Core;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Guest
{
    public partial class GuestDBHelper
    {
        public int GetCurrencyId(string vCountryCode)
        {
            try
            {
                ClearErrors();
                string Query = "spGetCurrencyId";
                SqlParameter[] aprm = new SqlParameter[1];
                // The NVarChar parameter is declared 50 characters long. Its name @CurCode must
                // match the procedure's parameter name, since the C# argument name is never sent.
                aprm[0] = new SqlParameter("@CurCode", SqlDbType.NVarChar, 50);
                aprm[0].Value = vCountryCode;

                // Only a connection string is passed, so no SqlConnection is held in this method
                // and nothing needs closing in a finally block, unlike the DataTable readers
                // below.
                int vResult = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, Query, aprm));
                return vResult;
            }
            catch (Exception ex)
            {
                // The exception is swallowed here. The flag is raised and cErrorLog gets the
                // message behind a "DB_GetCurrencyId :" tag, which is the only way a caller can
                // see why 0 was returned.
                cErrorFlag = true;
                cErrorLog = "DB_GetCurrencyId :" + ex.Message;
                return 0;
            }
        }

        /// <summary>
        /// Returns the scalar from spGetCurrencySymbol through Convert.ToString. A missing row
        /// (null) and a SQL NULL (DBNull) both become String.Empty, the same value the catch
        /// returns, so an empty result alone does not show a failure.
        /// </summary>
        public String GetCurrencySymbol(int vEventId)
        {
            try
            {
                ClearErrors();
                string Query = "spGetCurrencySymbol";
                SqlParameter[] aprm = new SqlParameter[1];
                // The int event id is sent as BigInt. Widening int to bigint keeps every value, so
                // any int id reaches the procedure unchanged.
                aprm[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                aprm[0].Value = vEventId;

                string vResult = Convert.ToString(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, Query, aprm));
                return vResult;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetCurrencySymbol :" + ex.Message;
                return String.Empty;
            }
        }

        /// <summary>
        /// Copies each row of spGetCurrCodeSymbol into a three-column table, renaming Country_Id to
        /// CountryId, Country_Code to CurrencyCode and Currency_Symbol to CurSymbol. No rows gives
        /// an empty table and a failure gives null, so callers can tell the two apart.
        /// </summary>
        public DataTable GetCurrCodeSymbol(int vEventId)
        {
            // Declared outside the try so the finally block can reach it. It stays null if an
            // exception occurs before OpenDatabaseConnection returns.
            SqlConnection oconn = null;
            try
            {
                ClearErrors();
                // Columns added without a type are string columns, so each value is stored in
                // string form; a numeric id of 7 is kept as "7".
                DataTable dt = new DataTable();
                dt.Columns.Add("CountryId");
                dt.Columns.Add("CurrencyCode");
                dt.Columns.Add("CurSymbol");

                string Query = "spGetCurrCodeSymbol";
                SqlParameter[] aprm = new SqlParameter[1];
                aprm[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                aprm[0].Value = vEventId;

                oconn = ocSql.OpenDatabaseConnection();
                // The reader depends on oconn. Every row is copied into dt inside the loop, so the
                // returned table stays usable after the finally block closes the connection.
                SqlDataReader dr = ocSql.ExecuteReader(oconn, CommandType.StoredProcedure, Query, aprm);
                while (dr.Read())
                {
                    // Rows.Add fills columns by position, so the argument order must follow the
                    // Columns.Add order above. A reader column name that the result set lacks
                    // throws IndexOutOfRangeException, which is caught, so the whole method
                    // returns null.
                    dt.Rows.Add(dr["Country_Id"], dr["Country_Code"], dr["Currency_Symbol"]);
                }
                dr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetCurrCodeSymbol :" + ex.Message;
                return null;
            }
            finally
            {
                // Finally runs after both the return in try and the return in catch, so the
                // connection reaches CloseDatabaseConncetion on success and on failure.
                ocSql.CloseDatabaseConncetion(oconn);
            }
        }

        /// <summary>
        /// Lists the tables of one occasion in an event. The reader's Id becomes TableId and
        /// EventTable_Id becomes OccTableId, so the two id columns come from different source
        /// fields.
        /// </summary>
        public DataTable GetOccEventHeadTable(int vOccId, int vEventId)
        {
            SqlConnection oconn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("TableId");
                dt.Columns.Add("OccTableId");
                dt.Columns.Add("TableName");
                dt.Columns.Add("TableTypeId");
                dt.Columns.Add("TableType");
                dt.Columns.Add("NoOfChairs");

                string Query = "spGetOccEventHeadTable";
                // With CommandType.StoredProcedure, SqlClient binds parameters by name, so
                // @EventId being first here, while vOccId is the first argument, does no harm.
                SqlParameter[] aprm = new SqlParameter[2];
                aprm[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                aprm[0].Value = vEventId;
                aprm[1] = new SqlParameter("@OccId", SqlDbType.BigInt);
                aprm[1].Value = vOccId;

                oconn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(oconn, CommandType.StoredProcedure, Query, aprm);
                while (dr.Read())
                {
                    dt.Rows.Add(dr["Id"], dr["EventTable_Id"], dr["Table_Name"], dr["Table_Type_Id"], dr["Table_Type"], dr["Chairs_per_Table"]);
                }
                dr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetOccEventHeadTable :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oconn);
            }
        }

        /// <summary>
        /// Lists the guests at one table of an occasion. Guest_Id is stored under UserId, and all
        /// five columns are strings.
        /// </summary>
        public DataTable GetOccTableDetails(int vTableId, int vOccId, int vEventId)
        {
            SqlConnection oconn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("TableId");
                dt.Columns.Add("UserId");
                dt.Columns.Add("FirstName");
                dt.Columns.Add("LastName");
                dt.Columns.Add("AdultStatus");

                string Query = "spGetOccTableDetails";
                SqlParameter[] aprm = new SqlParameter[3];
                aprm[0] = new SqlParameter("@TableId", SqlDbType.BigInt);
                aprm[0].Value = vTableId;
                aprm[1] = new SqlParameter("@OccId", SqlDbType.BigInt);
                aprm[1].Value = vOccId;
                aprm[2] = new SqlParameter("@EventId", SqlDbType.BigInt);
                aprm[2].Value = vEventId;

                oconn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(oconn, CommandType.StoredProcedure, Query, aprm);
                while (dr.Read())
                {
                    // The order Table_Id, Guest_Id, FirstName, LastName, Adult_Status must match
                    // the five Columns.Add calls above.
                    dt.Rows.Add(dr["Table_Id"], dr["Guest_Id"], dr["FirstName"], dr["LastName"], dr["Adult_Status"]);
                }
                dr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "db_GetOccTableDetails :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oconn);
            }
        }

        /// <summary>
        /// Returns the guest ids tied to one RSVP schedule of an event, in a single int-typed
        /// column.
        /// </summary>
        public DataTable GetRSVPSchGuest(int vRSVPSchId, int vEventId)
        {
            SqlConnection oconn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                // This is the only typed column in the table. Each Guest_Id is converted to int
                // when added. A value outside the int range cannot be stored, so the add fails and
                // the method returns null.
                dt.Columns.Add("GuestId", typeof(int));

                string Query = "spGetRSVPSchGuest";
                SqlParameter[] aprm = new SqlParameter[2];
                aprm[0] = new SqlParameter("@RSVPSchId", SqlDbType.BigInt);
                aprm[0].Value = vRSVPSchId;
                aprm[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                aprm[1].Value = vEventId;

                oconn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(oconn, CommandType.StoredProcedure, Query, aprm);
                while (dr.Read())
                {
                    dt.Rows.Add(dr["Guest_Id"]);
                }
                dr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetRSVPSchGuest :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oconn);
            }
        }

        /// <summary>
        /// Reads every row spGetRSVPTemplate returns, into TemplateId, TemplateText and Flag. No
        /// parameters are built.
        /// </summary>
        public DataTable GetRSVPDefaultTemplate()
        {
            SqlConnection oconn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("TemplateId");
                dt.Columns.Add("TemplateText");
                dt.Columns.Add("Flag");

                string Query = "spGetRSVPTemplate";

                oconn = ocSql.OpenDatabaseConnection();
                // Null is passed as the parameter array because the procedure is called with no
                // arguments.
                SqlDataReader dr = ocSql.ExecuteReader(oconn, CommandType.StoredProcedure, Query, null);
                while (dr.Read())
                {
                    dt.Rows.Add(dr["Id"], dr["RSVPTemplate"], dr["Flag"]);
                }
                dr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetRSVPDefaultTemplate :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oconn);
            }
        }

        /// <summary>
        /// Calls spStoreRSVPEventTemp with five values. It returns true whenever ExecuteNonQuery
        /// returns without throwing, whatever the row count, and false only on an exception. What
        /// vFlag and vType mean is decided by the procedure.
        /// </summary>
        public bool StoreRSVPEventTemp(int vEventId, string vRSVPTemplate, int vCreatedBy, int vFlag, int vType)
        {
            try
            {
                ClearErrors();
                string Query = "spStoreRSVPEventTemp";
                SqlParameter[] aprm = new SqlParameter[5];
                aprm[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                aprm[0].Value = vEventId;
                // No size is given, so SqlClient takes the size from the value and the template
                // text is not cut to a fixed length.
                aprm[1] = new SqlParameter("@RSVPTemplate", SqlDbType.NVarChar);
                aprm[1].Value = vRSVPTemplate;
                aprm[2] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                aprm[2].Value = vCreatedBy;
                aprm[3] = new SqlParameter("@Flag", SqlDbType.Int);
                aprm[3].Value = vFlag;
                aprm[4] = new SqlParameter("@Type", SqlDbType.Int);
                aprm[4].Value = vType;

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, Query, aprm);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_StoreRSVPEventTemp :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Same scalar pattern as GetCurrencyId. Name and event go in, the first column comes back
        /// as int, and 0 means no match or a failure.
        /// </summary>
        public int GetEventGroupIdByGroupName(int vEventId, string vGroupName)
        {
            try
            {
                ClearErrors();
                string Query = "spGetEventGroupIdByGroupName";
                SqlParameter[] aprm = new SqlParameter[2];
                aprm[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                aprm[0].Value = vEventId;
                aprm[1] = new SqlParameter("@GroupName", SqlDbType.NVarChar, 50);
                aprm[1].Value = vGroupName;

                int vResult = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, Query, aprm));
                return vResult;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEventGroupIdByGroupName :" + ex.Message;
                return 0;
            }
        }

        /// <summary>
        /// Lists users' album access for one album and event, filtered by vSearchStr. The filtering
        /// happens in spGetAlbumUserAccess. UserId and GroupId are int-typed, and the like, comment
        /// and upload values are kept as strings.
        /// </summary>
        public DataTable GetAlbumUserAccess(int vAlbumId, int vEventId, string vSearchStr)
        {
            SqlConnection oconn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("AlbumId");
                dt.Columns.Add("UserId", typeof(int));
                dt.Columns.Add("UserName");
                dt.Columns.Add("LikeFlag");
                dt.Columns.Add("CommentFlag");
                dt.Columns.Add("UploadFlag");
                dt.Columns.Add("GroupId", typeof(int));
                dt.Columns.Add("GroupName");

                string Query = "spGetAlbumUserAccess";
                SqlParameter[] aprm = new SqlParameter[3];
                aprm[0] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                aprm[0].Value = vAlbumId;
                aprm[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                aprm[1].Value = vEventId;
                aprm[2] = new SqlParameter("@SearchStr", SqlDbType.NVarChar, 50);
                aprm[2].Value = vSearchStr;

                oconn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(oconn, CommandType.StoredProcedure, Query, aprm);
                while (dr.Read())
                {
                    // UserName joins FirstName and LastName with one space. A DBNull part turns
                    // into an empty string, so a missing last name leaves a trailing space instead
                    // of failing.
                    dt.Rows.Add(dr["Album_Id"], dr["UserId"], dr["FirstName"] + " " + dr["LastName"], dr["Album_Like"], dr["AlbumComment"], dr["Photo_Upload"], dr["Guest_Group_Id"], dr["Group_Name"]);
                }
                dr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetAlbumUserAccess :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oconn);
            }
        }

        /// <summary>
        /// Runs spChangeUCompStatus for one guest in an event. The caller supplies both the user
        /// who made the change and its time. Returns true if no exception was thrown.
        /// </summary>
        public bool ChangeUCompStatus(int vGuestId, int vEventId, int vCreatedby, DateTime vCreatedOn)
        {
            try
            {
                ClearErrors();
                string Query = "spChangeUCompStatus";
                SqlParameter[] aprm = new SqlParameter[4];
                aprm[0] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                aprm[0].Value = vGuestId;
                aprm[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                aprm[1].Value = vEventId;
                aprm[2] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                aprm[2].Value = vCreatedby;
                aprm[3] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                // The DateTime is sent as "yyyy-MM-dd HH:mm:ss" text for a DateTime parameter, so
                // fractions of a second are dropped: 14:05:09.750 arrives as 14:05:09.
                aprm[3].Value = vCreatedOn.ToString("yyyy-MM-dd HH:mm:ss");

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, Query, aprm);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_ChangeUCompStatus :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Copies Parent_Id and Valid_Entry rows for a user in an event into ParentId and
        /// ParentStatus. An empty table means the procedure returned no rows.
        /// </summary>
        public DataTable CheckUserParent(int vUserId, int vEventId)
        {
            SqlConnection oconn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("ParentId");
                dt.Columns.Add("ParentStatus");

                string Query = "spCheckUserParent";
                SqlParameter[] aprm = new SqlParameter[2];
                aprm[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                aprm[0].Value = vUserId;
                aprm[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                aprm[1].Value = vEventId;

                oconn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(oconn, CommandType.StoredProcedure, Query, aprm);
                while (dr.Read())
                {
                    dt.Rows.Add(dr["Parent_Id"], dr["Valid_Entry"]);
                }
                dr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_CheckUserParent :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oconn);
            }
        }

        /// <summary>
        /// Returns who last changed a guest's entry and when. DeletedBy is the joined first and
        /// last name, and DeletedOn is formatted from UpdatedOn.
        /// </summary>
        public DataTable GetEventGuestDelete(int vUserId, int vEventId)
        {
            SqlConnection oconn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("DeletedBy");
                dt.Columns.Add("DeletedOn");

                string Query = "spGetEventGuestDelete";
                SqlParameter[] aprm = new SqlParameter[2];
                aprm[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                aprm[0].Value = vUserId;
                aprm[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                aprm[1].Value = vEventId;

                oconn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(oconn, CommandType.StoredProcedure, Query, aprm);
                while (dr.Read())
                {
                    // DeletedOn uses "dd-MM-yyyy HH:mm:ss", day first with 24-hour time. A NULL
                    // UpdatedOn makes Convert.ToDateTime throw, which drops the whole table and
                    // returns null, not just that row.
                    dt.Rows.Add(dr["FirstName"] + " " + dr["LastName"], Convert.ToDateTime(dr["UpdatedOn"]).ToString("dd-MM-yyyy HH:mm:ss"));
                }
                dr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEventGuestDelete :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oconn);
            }
        }

        /// <summary>
        /// Lists the groups spGetUserOwnGroup returns for a user in an event, as GroupId and
        /// GroupName strings.
        /// </summary>
        public DataTable GetUserOwnGroup(int vUserId, int vEventId)
        {
            SqlConnection oconn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("GroupId");
                dt.Columns.Add("GroupName");

                string Query = "spGetUserOwnGroup";
                SqlParameter[] aprm = new SqlParameter[2];
                aprm[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                aprm[0].Value = vUserId;
                aprm[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                aprm[1].Value = vEventId;

                oconn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(oconn, CommandType.StoredProcedure, Query, aprm);
                while (dr.Read())
                {
                    dt.Rows.Add(dr["Guest_Group_Id"], dr["Group_Name"]);
                }
                dr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetUserOwnGroup :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oconn);
            }
        }

        /// <summary>
        /// Lists a guest's occasions in the order the procedure returns them, with venue, image and
        /// the guest's joined name. UserId, OccId and VenueId are int-typed, and the other columns
        /// are strings.
        /// </summary>
        public DataTable GetGuestOccassionOrderWise(int vUserId, int vEventId)
        {
            SqlConnection oconn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("UserId", typeof(int));
                dt.Columns.Add("OccId", typeof(int));
                dt.Columns.Add("OccName");
                dt.Columns.Add("OccDate");
                dt.Columns.Add("OccTime");
                dt.Columns.Add("VenueId", typeof(int));
                dt.Columns.Add("VenueName");
                dt.Columns.Add("EventImage");
                // OccTableId is filled from the reader's Id column, not from a table-id column.
                dt.Columns.Add("OccTableId");
                dt.Columns.Add("UserName");
                dt.Columns.Add("Venue_Address");

                string Query = "spGetGuestOccassionOrderWise";
                SqlParameter[] aprm = new SqlParameter[2];
                aprm[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                aprm[0].Value = vUserId;
                aprm[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                aprm[1].Value = vEventId;

                oconn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(oconn, CommandType.StoredProcedure, Query, aprm);
                while (dr.Read())
                {
                    // Occ_Date becomes day-first "dd-MM-yyyy" text and Occ_Time becomes "HH:mm",
                    // so seconds are lost. A NULL in either column throws, and the whole method
                    // returns null.
                    dt.Rows.Add(dr["User_Id"], dr["Occ_Id"], dr["Occ_Name"], Convert.ToDateTime(dr["Occ_Date"]).ToString("dd-MM-yyyy"), Convert.ToDateTime(dr["Occ_Time"]).ToString("HH:mm"), dr["Venue_Id"], dr["Venue_Name"], dr["Event_Image"], dr["Id"], dr["FirstName"] + " " + dr["LastName"], dr["Venue_Address"]);
                }
                dr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetGuestOccassionOrderWise :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oconn);
            }
        }

        /// <summary>
        /// Lists every occasion of an event in the procedure's order. The reader's Id becomes
        /// OccId, and Event_Image is stored as ImageName.
        /// </summary>
        public DataTable GetEventOccOrderWise(int vEventId)
        {
            SqlConnection oconn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("OccId");
                dt.Columns.Add("OccName");
                // These two columns are DateTime-typed, yet the loop below adds formatted strings,
                // so the column parses each string back. OccDate keeps only the date at midnight.
                // OccTime keeps hour and minute, seconds dropped, and its date part does not come
                // from the data.
                dt.Columns.Add("OccDate", typeof(DateTime));
                dt.Columns.Add("OccTime", typeof(DateTime));
                dt.Columns.Add("ImageName");
                dt.Columns.Add("VenueId");
                dt.Columns.Add("VenueName");

                string Query = "spGetEventOccOrderWise";
                SqlParameter[] aprm = new SqlParameter[1];
                aprm[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                aprm[0].Value = vEventId;

                oconn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(oconn, CommandType.StoredProcedure, Query, aprm);
                while (dr.Read())
                {
                    dt.Rows.Add(dr["Id"], dr["Occ_Name"], Convert.ToDateTime(dr["Occ_Date"]).ToString("yyyy-MM-dd"), Convert.ToDateTime(dr["Occ_Time"]).ToString("HH:mm"), dr["Event_Image"], dr["Venue_Id"], dr["Venue_Name"]);
                }
                dr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEventOccOrderWise :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oconn);
            }
        }

        /// <summary>
        /// Lists a user's occasions for a given guest type, with status and count. Id becomes GETId
        /// and Comp_Count becomes CompCount, while OccId and GuestStatus are int-typed.
        /// </summary>
        public DataTable GetUserAllOccOrderWise(int vUserId, int vEventId, int vGuestType)
        {
            SqlConnection oconn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("GETId");
                dt.Columns.Add("OccId", typeof(int));
                dt.Columns.Add("OccName");
                dt.Columns.Add("GuestStatus", typeof(int));
                dt.Columns.Add("CompCount");

                string Query = "spGetUserAllOccOrderWise";
                SqlParameter[] aprm = new SqlParameter[3];
                aprm[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                aprm[0].Value = vUserId;
                aprm[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                aprm[1].Value = vEventId;
                aprm[2] = new SqlParameter("@GuestType", SqlDbType.Int);
                aprm[2].Value = vGuestType;

                oconn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(oconn, CommandType.StoredProcedure, Query, aprm);
                while (dr.Read())
                {
                    dt.Rows.Add(dr["Id"], dr["Occ_Id"], dr["Occ_Name"], dr["Guest_Status"], dr["Comp_Count"]);
                }
                dr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetUserAllOccOrderWise :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oconn);
            }
        }

        /// <summary>
        /// Lists each guest's menu choice for one occasion. GuestName is the joined first and last
        /// name, and MenuId is int-typed.
        /// </summary>
        public DataTable GetOccwiseGuestMenu(int vOccId, int vEventId)
        {
            SqlConnection oconn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("GuestId", typeof(int));
                dt.Columns.Add("GuestName");
                // Typed columns allow DBNull by default, so a NULL MenuId from the procedure is
                // stored as DBNull instead of causing a failure.
                dt.Columns.Add("MenuId", typeof(int));
                dt.Columns.Add("MenuName");

                string Query = "spGetOccwiseGuestMenu";
                SqlParameter[] aprm = new SqlParameter[2];
                aprm[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                aprm[0].Value = vOccId;
                aprm[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                aprm[1].Value = vEventId;

                oconn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(oconn, CommandType.StoredProcedure, Query, aprm);
                while (dr.Read())
                {
                    dt.Rows.Add(dr["User_Id"], dr["FirstName"] + " " + dr["LastName"], dr["MenuId"], dr["Menu_Type"]);
                }
                dr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetOccwiseGuestMenu :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oconn);
            }
        }

        /// <summary>
        /// Same shape as GetOccwiseGuestMenu, reading DrinkId and Drink_Type instead of the menu
        /// fields.
        /// </summary>
        public DataTable GetOccwiseGuestDrink(int vOccId, int vEventId)
        {
            SqlConnection oconn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("GuestId", typeof(int));
                dt.Columns.Add("GuestName");
                dt.Columns.Add("DrinkId", typeof(int));
                dt.Columns.Add("DrinkName");

                string Query = "spGetOccwiseGuestDrink";
                SqlParameter[] aprm = new SqlParameter[2];
                aprm[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                aprm[0].Value = vOccId;
                aprm[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                aprm[1].Value = vEventId;

                oconn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(oconn, CommandType.StoredProcedure, Query, aprm);
                while (dr.Read())
                {
                    dt.Rows.Add(dr["User_Id"], dr["FirstName"] + " " + dr["LastName"], dr["DrinkId"], dr["Drink_Type"]);
                }
                dr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetOccwiseGuestDrink :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oconn);
            }
        }

        /// <summary>
        /// Returns an integer count from spGetUserGroupOldAllowCount for a user, event and group. 0
        /// comes back for no rows and for a failure.
        /// </summary>
        public int GetUserGroupOldAllowCount(int vUserId, int vEventId, int vGroupId)
        {
            try
            {
                ClearErrors();
                string Query = "spGetUserGroupOldAllowCount";
                SqlParameter[] aprm = new SqlParameter[3];
                aprm[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                aprm[0].Value = vUserId;
                aprm[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                aprm[1].Value = vEventId;
                // The parameter is spelled @GrupId. It is bound by that exact name, so it must
                // stay as the procedure declares it.
                aprm[2] = new SqlParameter("@GrupId", SqlDbType.BigInt);
                aprm[2].Value = vGroupId;

                int vResult = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, Query, aprm));
                return vResult;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetUserGroupOldAllowCount :" + ex.Message;
                return 0;
            }
        }

        /// <summary>
        /// Runs spUpdateGroupAccessInvalidGrId for a user, event and group. Returns true if
        /// ExecuteNonQuery does not throw.
        /// </summary>
        public bool UpdateGroupAccessInvalidGrId(int vUserId, int vEventId, int vGroupId, int vUpdatedBy)
        {
            try
            {
                ClearErrors();
                string Query = "spUpdateGroupAccessInvalidGrId";
                SqlParameter[] aprm = new SqlParameter[5];
                aprm[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                aprm[0].Value = vUserId;
                aprm[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                aprm[1].Value = vEventId;
                aprm[2] = new SqlParameter("@GroupId", SqlDbType.BigInt);
                aprm[2].Value = vGroupId;
                aprm[3] = new SqlParameter("@UpdatedBy", SqlDbType.BigInt);
                aprm[3].Value = vUpdatedBy;
                aprm[4] = new SqlParameter("@UpdatedOn", SqlDbType.DateTime);
                // Unlike ChangeUCompStatus, the time is taken from this machine's local clock at
                // call time. It is formatted to whole seconds, so 10:15:30.400 is stored as
                // 10:15:30.
                aprm[4].Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, Query, aprm);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_UpdateGroupAccessInvalidGrId :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Reads every row of spGetSMSSetting into UserName, UserKey and APIUrl, copied unchanged.
        /// No rows gives an empty table, and a failure returns null with the error fields set.
        /// </summary>
        public DataTable GetSMSSetting()
        {
            SqlConnection oconn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("UserName");
                dt.Columns.Add("UserKey");
                dt.Columns.Add("APIUrl");

                string Query = "spGetSMSSetting";

                oconn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(oconn, CommandType.StoredProcedure, Query, null);
                while (dr.Read())
                {
                    dt.Rows.Add(dr["UserName"], dr["UserKey"], dr["APIUrl"]);
                }
                dr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetSMSSetting :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oconn);
            }
        }
    }
}
