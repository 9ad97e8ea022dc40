/*
 * Wraps stored procedures behind methods that do one of three things: read rows into a freshly
 * built DataTable, run a command for its side effect, or fetch a single scalar value. Every method
 * first calls ClearErrors. If anything throws, it sets cErrorFlag, writes a message with a
 * method-specific prefix into cErrorLog and returns a fallback value: null for tables, false for
 * commands, 0 for counts and string.Empty for the event name. Reader methods open their own
 * connection through ocSql, copy each row into fixed columns and close the connection in finally.
 * Command and scalar methods pass ocSql a connection string instead of an open connection. Callers
 * should check cErrorFlag after each call, because 0 and an empty string can also be genuine
 * results.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Core;
using Common;

namespace Guest
{
    public partial class GuestDBHelper
    {
        #region UI
        /// <summary>
        /// Reads mail template rows for one event and template id. The output names differ from the
        /// reader's: Id goes to ETempId, Email_Subject to ETampSubject and Email_Body to
        /// ETempTitle, so callers must read the body from ETempTitle. If no rows come back, the
        /// result is an empty table with these three columns. Any failure gives null instead, so
        /// callers can tell "nothing found" apart from "error".
        /// </summary>
        public DataTable GetMailTemplateDetails(int vEventId,int vETempId)
        {
            // Declared outside try so that finally can reach it. It stays null if
            // OpenDatabaseConnection throws, and finally then passes that null on.
            SqlConnection oSqlConn = null;

            try
            {
                // Resets the error state before any work, so cErrorFlag and cErrorLog describe
                // only this call and not an earlier failure.
                ClearErrors();
                DataTable dt = new DataTable();
                // A column added by name alone is string-typed, so each reader value is stored
                // converted to text, while DBNull stays DBNull.
                dt.Columns.Add("ETempId");
                dt.Columns.Add("ETampSubject");
                dt.Columns.Add("ETempTitle");

                string Proc = "spGetMailTemplateDetails";
                // Both int ids are sent as BigInt. Widening an int to a 64-bit value cannot
                // overflow, so any int argument can be sent unchanged.
                SqlParameter[] sqlParams = new SqlParameter[2]
                {
                     new SqlParameter("@EventId",SqlDbType.BigInt){Value = vEventId},
                     new SqlParameter("@ETempId",SqlDbType.BigInt){Value = vETempId}
                };
                
                oSqlConn = ocSql.OpenDatabaseConnection();
                // The reader is tied to oSqlConn, so it has to be read to the end and closed
                // before finally closes that connection.
                SqlDataReader oDr = ocSql.ExecuteReader(oSqlConn, CommandType.StoredProcedure, Proc, sqlParams);
                while (oDr.Read())
                {
                    // Values are read by column name. If the procedure returns no column with a
                    // name used here, the indexer throws and the method returns null, discarding
                    // any rows already added.
                    dt.Rows.Add(oDr["Id"],oDr["Email_Subject"],oDr["Email_Body"]);
                }
                oDr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                // Only the exception's message is kept, not its type, stack or inner exception.
                // The prefix lets a failure be traced to this method from cErrorLog alone.
                cErrorLog = "DB_GetMailTemplateDetails :" + ex.Message;
                return null;
            }
            finally
            {
                // Runs on both success and failure after the return value is computed, so the
                // connection is released whether the method hands back the table or null.
                ocSql.CloseDatabaseConncetion(oSqlConn);
            }
        }

        /// <summary>
        /// Runs spGuestMenuInvalid for one guest and menu id. True means only that nothing threw.
        /// The helper's return value is discarded, so true does not say whether any row matched.
        /// </summary>
        public Boolean GuestMenuInvalid(int vGuestId, int vMenuId)
        {
            try
            {
                ClearErrors();
                string Proc = "spGuestMenuInvalid";
                SqlParameter[] sqlParams = new SqlParameter[2]
                {
                     new SqlParameter("@GuestId",SqlDbType.BigInt){Value = vGuestId},
                     new SqlParameter("@MenuId",SqlDbType.BigInt){Value = vMenuId}
                };

                // Passes ocSql.connString() instead of an open connection, so this method has no
                // connection of its own to close and needs no finally block.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, Proc, sqlParams);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GuestMenuInvalid :" + ex.Message;
                return false;
            }
        }

        public Boolean GuestDrinkInvalid(int vGuestId, int vDrinkId)
        {
            try
            {
                ClearErrors();
                string Proc = "spGuestDrinkInvalid";
                SqlParameter[] sqlParams = new SqlParameter[2]
                {
                     new SqlParameter("@GuestId",SqlDbType.BigInt){Value = vGuestId},
                     new SqlParameter("@DrinkId",SqlDbType.BigInt){Value = vDrinkId}
                };

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, Proc, sqlParams);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GuestDrinkInvalid :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Stores a notification entry for a user through spStoreUserNotification. Like the other
        /// commands, true reports only that no exception reached this method.
        /// </summary>
        public Boolean StoreUserNotification(int vUserId, int vNotiTypeId, int vStatus)
        {
            try
            {
                ClearErrors();
                string Proc = "spStoreUserNotification";
                // @NotiStatus is declared as TinyInt, which holds 0 to 255, so vStatus must stay
                // in that range even though the parameter is an int.
                SqlParameter[] sqlParams = new SqlParameter[3]
                {
                     new SqlParameter("@UserId",SqlDbType.BigInt){Value = vUserId},
                     new SqlParameter("@NotiTypeId",SqlDbType.BigInt){Value = vNotiTypeId},
                     new SqlParameter("@NotiStatus",SqlDbType.TinyInt){Value = vStatus}
                };

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, Proc, sqlParams);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_StoreUserNotification :" + ex.Message;
                return false;
            }
        }
        
        /// <summary>
        /// Lists every notification type, with the reader's Id in NotiId and Notification_Type in
        /// NotiType.
        /// </summary>
        public DataTable GetNotificationMaster()
        {
            SqlConnection oSqlConn = null;

            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("NotiId");
                dt.Columns.Add("NotiType");

                string Proc = "spGetNotificationMaster";

                oSqlConn = ocSql.OpenDatabaseConnection();
                // The procedure takes no arguments, so null is passed as the parameter list.
                SqlDataReader oDr = ocSql.ExecuteReader(oSqlConn, CommandType.StoredProcedure, Proc, null);
                while (oDr.Read())
                {
                    dt.Rows.Add(oDr["Id"], oDr["Notification_Type"]);
                }
                oDr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetNotificationMaster :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oSqlConn);
            }
        }
        
        /// <summary>
        /// Returns the rows spGetUserNotification gives for one user, each with user id, type id,
        /// type name and status. An empty table means the procedure returned nothing for that user,
        /// and null means the call failed.
        /// </summary>
        public DataTable GetUserNotification(int vUserId)
        {
            SqlConnection oSqlConn = null;

            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("UserId");
                dt.Columns.Add("NotiTypeId");
                dt.Columns.Add("NotiTypeName");
                dt.Columns.Add("NotiStatus");

                string Proc = "spGetUserNotification";
                SqlParameter[] sqlParams = new SqlParameter[1]
                {
                    new SqlParameter("@UserId",SqlDbType.BigInt){Value = vUserId},
                };

                oSqlConn = ocSql.OpenDatabaseConnection();
                SqlDataReader oDr = ocSql.ExecuteReader(oSqlConn, CommandType.StoredProcedure, Proc, sqlParams);
                while (oDr.Read())
                {
                    // NotiStatus goes into a string column, so a stored status of 1 arrives as the
                    // text "1" and must be parsed before any numeric comparison.
                    dt.Rows.Add(oDr["User_Id"], oDr["NotiType_Id"], oDr["Notification_Type"], oDr["NotiStatus"]);
                }
                oDr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetUserNotification :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oSqlConn);
            }
        }

        
        /// <summary>
        /// Returns the scalar result of spCheckUserRSVPNoti for one user as an int.
        /// </summary>
        public int CheckUserRSVPNoti(int vUserId)
        {
            try
            {
                ClearErrors();
                string Proc = "spCheckUserRSVPNoti";
                SqlParameter[] sqlParams = new SqlParameter[1]
                    {
                         new SqlParameter("@UserId",SqlDbType.BigInt){Value = vUserId}
                    };

                // Convert.ToInt32 turns a null scalar into 0 but throws on DBNull or non-numeric
                // text, and the catch then also returns 0. So 0 can mean "none", "no result" or
                // "failed", and only cErrorFlag tells the last case apart.
                int Cnt = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, Proc, sqlParams));
                return Cnt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_CheckUserRSVPNoti :" + ex.Message;
                return 0;
            }
        }

        /// <summary>
        /// Same shape as CheckUserRSVPNoti, using spCheckUserAttNotAttNoti. Null results and
        /// failures both come back as 0 in the same way.
        /// </summary>
        public int CheckUserAttNotAttNoti(int vUserId)
        {
            try
            {
                ClearErrors();
                string Proc = "spCheckUserAttNotAttNoti";
                SqlParameter[] sqlParams = new SqlParameter[1]
                    {
                         new SqlParameter("@UserId",SqlDbType.BigInt){Value = vUserId}
                    };

                int Cnt = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, Proc, sqlParams));
                return Cnt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_CheckUserAttNotAttNoti :" + ex.Message;
                return 0;
            }
        }        
        
        /// <summary>
        /// Fetches one event's name as a single scalar value.
        /// </summary>
        public string GetEventName(int vEventId)
        {
            try
            {
                ClearErrors();
                string Proc = "spGetEventName";
                SqlParameter[] sqlParams = new SqlParameter[1]
                    {
                         new SqlParameter("@EventId",SqlDbType.BigInt){Value = vEventId}
                    };

                // Convert.ToString gives string.Empty for both a null and a DBNull result, which
                // is also what the catch returns. An event id with no name and a failed call
                // therefore look alike unless cErrorFlag is checked.
                string EventName = Convert.ToString(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, Proc, sqlParams));
                return EventName;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEventName :" + ex.Message;
                return string.Empty;
            }
        }

        /// <summary>
        /// Reads an occasion's id, name, date, time and event id into string columns. Unlike
        /// GetOccAllDetails, it applies no date or time format, so the text follows the default
        /// conversion of whatever values the procedure returns.
        /// </summary>
        public DataTable GetOccDeatils(int vOccId)
        {
            SqlConnection oSqlConn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("OccId");
                dt.Columns.Add("OccName");
                dt.Columns.Add("OccDate");
                dt.Columns.Add("OccTime");
                dt.Columns.Add("EventId");
                
                
                string Proc = "spGetOccDetails";
                SqlParameter[] sqlParams = new SqlParameter[1]
                {
                     new SqlParameter("@OccId",SqlDbType.BigInt){Value = vOccId}
                };
                
                oSqlConn = ocSql.OpenDatabaseConnection();
                SqlDataReader oDr = ocSql.ExecuteReader(oSqlConn, CommandType.StoredProcedure, Proc, sqlParams);
                while (oDr.Read())
                {
                    dt.Rows.Add(oDr["Id"], oDr["Occ_Name"],oDr["Occ_Date"],oDr["Occ_Time"],oDr["Event_Id"]);
                }
                oDr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetOccDeatils :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oSqlConn);
            }
        }

        public Boolean UpdateSendnotyFlag(int vEventId, int vUserId)
        {
            try
            {
                ClearErrors();
                string Proc = "sp_UpdateSendNotyFlag";
                SqlParameter[] sqlParams = new SqlParameter[2]
                {
                     new SqlParameter("@EventId",SqlDbType.BigInt){Value = vEventId},
                     new SqlParameter("@GuestId",SqlDbType.BigInt){Value = vUserId}
                };

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, Proc, sqlParams);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_UpdateSendNotyFlag :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Takes only vEventId and reads every row sp_GetGuestDataById returns for that event,
        /// building a display name from two reader columns.
        /// </summary>
        public DataTable GetGuestDataById(int vEventId)
        {
            SqlConnection oSqlConn = null;

            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("GuestId");
                dt.Columns.Add("GuestName");
                dt.Columns.Add("EventId");

                string Proc = "sp_GetGuestDataById";
                SqlParameter[] sqlParams = new SqlParameter[1]
                {
                     new SqlParameter("@EventId",SqlDbType.BigInt){Value = vEventId}
                    };

                oSqlConn = ocSql.OpenDatabaseConnection();
                SqlDataReader oDr = ocSql.ExecuteReader(oSqlConn, CommandType.StoredProcedure, Proc, sqlParams);
                while (oDr.Read())
                {
                    // FirstName and LastName are joined with one space. Concatenating objects
                    // turns DBNull into an empty string, so a first name "Ann" with a null last
                    // name becomes "Ann " with a trailing space.
                    dt.Rows.Add(oDr["GuestId"], oDr["FirstName"] + " " + oDr["LastName"],oDr["EventId"]);
                }
                oDr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetGuestDataById :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oSqlConn);
            }
        }

        /// <summary>
        /// Returns the host rows for an event, each with a combined display name.
        /// </summary>
        public DataTable GetEventHost(int vEventId)
        {
            SqlConnection oSqlConn = null;

            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                // UserId is typed int here, unlike most columns in this file, so callers can cast
                // it directly. A value too large for int would make Rows.Add throw, and the method
                // would return null.
                dt.Columns.Add("UserId",typeof(int));
                dt.Columns.Add("UserName");
                
                string Proc = "spGetEventHost";
                SqlParameter[] sqlParams = new SqlParameter[1]
                {
                    new SqlParameter("@EventId",SqlDbType.BigInt){Value = vEventId}
                    };

                oSqlConn = ocSql.OpenDatabaseConnection();
                SqlDataReader oDr = ocSql.ExecuteReader(oSqlConn, CommandType.StoredProcedure, Proc, sqlParams);
                while (oDr.Read())
                {
                    // Uses the same name joining as GetGuestDataById, so a missing last name
                    // leaves a trailing space.
                    dt.Rows.Add( oDr["User_Id"], oDr["FirstName"] + " " + oDr["LastName"]);
                }
                oDr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEventHost :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oSqlConn);
            }
        }

        /// <summary>
        /// Lists the rows matching a table id, occasion id and event id, keeping FirstName and
        /// LastName in separate columns. The reader's Guest_Id lands in the column named UserId.
        /// </summary>
        public DataTable GetGuestIdByOccTableIdOccId(int vOccTableId,int vOccId,int vEventId)
        {
            SqlConnection oSqlConn = null;

            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("UserId");
                dt.Columns.Add("FirstName");
                dt.Columns.Add("LastName");

                string Proc = "spGetGuestIdByOccTableIdOccId";
                SqlParameter[] sqlParams = new SqlParameter[3]
                {
                    new SqlParameter("@OccTableId",SqlDbType.BigInt){Value = vOccTableId},
                    new SqlParameter("@OccId",SqlDbType.BigInt){Value = vOccId},
                    new SqlParameter("@EventId",SqlDbType.BigInt){Value = vEventId}
                };
                

                oSqlConn = ocSql.OpenDatabaseConnection();
                SqlDataReader oDr = ocSql.ExecuteReader(oSqlConn, CommandType.StoredProcedure, Proc, sqlParams);
                while (oDr.Read())
                {
                    dt.Rows.Add(oDr["Guest_Id"],oDr["FirstName"], oDr["LastName"]);
                }
                oDr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetGuestIdByOccTableIdOccId :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oSqlConn);
            }
        }

        /// <summary>
        /// Calls spUpdateUserEventInvalid for a user and event. As with the other commands, true
        /// reports only that nothing threw.
        /// </summary>
        public Boolean UpdateUserEventInvalid(int vUserId,int vEventId)
        {
            try
            {
                ClearErrors();
                string Proc = "spUpdateUserEventInvalid";
                SqlParameter[] sqlParams = new SqlParameter[2]
                    {
                         new SqlParameter("@UserId",SqlDbType.BigInt){Value = vUserId},
                         new SqlParameter("@EventId",SqlDbType.BigInt){Value = vEventId}
                    };

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, Proc, sqlParams);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_UpdateUserEventInvalid :" + ex.Message;
                return false;
            }
        }

        public DataTable CheckGuestEventChair(int vUserId, int vEventId)
        {
            SqlConnection oSqlConn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("ChairId");
                dt.Columns.Add("TableId");
                dt.Columns.Add("GuestId");
                
                string Proc = "spCheckGuestEventChair";
                SqlParameter[] sqlParams = new SqlParameter[2]
                    {
                        new SqlParameter("@GuestId",SqlDbType.BigInt){Value = vUserId},
                        new SqlParameter("@EventId",SqlDbType.BigInt){Value = vEventId}
                    };

                oSqlConn = ocSql.OpenDatabaseConnection();
                SqlDataReader oDr = ocSql.ExecuteReader(oSqlConn, CommandType.StoredProcedure, Proc, sqlParams);
                while (oDr.Read())
                {
                    // ChairId comes from the reader's Id column, and TableId and GuestId come from
                    // Table_Id and Guest_Id.
                    dt.Rows.Add(oDr["Id"], oDr["Table_Id"], oDr["Guest_Id"]);
                }
                oDr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_CheckGuestEventChair :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oSqlConn);
            }
        }

        public DataTable CheckGuestEventOccChair(int vUserId, int vEventId, int vOccId)
        {
            SqlConnection oSqlConn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("ChairId");
                dt.Columns.Add("TableId");
                dt.Columns.Add("GuestId");
                
                string Proc = "spCheckGuestEventOccChair";
                SqlParameter[] sqlParams = new SqlParameter[3]
                    {
                        new SqlParameter("@GuestId",SqlDbType.BigInt){Value = vUserId},
                        new SqlParameter("@EventId",SqlDbType.BigInt){Value = vEventId},
                        new SqlParameter("@OccId",SqlDbType.BigInt){Value = vOccId}
                    };

                oSqlConn = ocSql.OpenDatabaseConnection();
                SqlDataReader oDr = ocSql.ExecuteReader(oSqlConn, CommandType.StoredProcedure, Proc, sqlParams);
                while (oDr.Read())
                {
                    dt.Rows.Add(oDr["Id"], oDr["Table_Id"], oDr["Guest_Id"]);
                }
                oDr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_CheckGuestEventOccChair :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oSqlConn);
            }
        }

        /// <summary>
        /// Runs spUpdateChairInvalid for one chair id. True means no exception occurred, not that a
        /// chair row was changed.
        /// </summary>
        public Boolean UpdateChairInvalid(int vChairId)
        {
            try
            {
                ClearErrors();
                string Proc = "spUpdateChairInvalid";
                SqlParameter[] sqlParams = new SqlParameter[1]
                    {
                         new SqlParameter("@ChairId",SqlDbType.BigInt){Value = vChairId}
                    };

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, Proc, sqlParams);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_UpdateChairInvalid :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Runs spUpdateChairUserByChairId with only a chair id. No user id is sent, so what
        /// changes on that chair is decided inside the procedure.
        /// </summary>
        public Boolean UpdateChairUserByChairId(int vChairId)
        {
            try
            {
                ClearErrors();
                string Proc = "spUpdateChairUserByChairId";
                SqlParameter[] sqlParams = new SqlParameter[1]
                    {
                         new SqlParameter("@ChairId",SqlDbType.BigInt){Value = vChairId}
                    };

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, Proc, sqlParams);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_UpdateChairUserByChairId :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Reads the rows of spGetOccDressCodeMan for an occasion. Id, Occasion_Id, ManDressCode_Id
        /// and Dress_Code become OccDressId, OccId, DressCodeId and DressCode.
        /// </summary>
        public DataTable GetOccDressCodeMan(int vOccId)
        {
            SqlConnection oSqlConn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("OccDressId");
                dt.Columns.Add("OccId");
                dt.Columns.Add("DressCodeId");
                dt.Columns.Add("DressCode");
                
                string Proc = "spGetOccDressCodeMan";
                SqlParameter[] sqlParams = new SqlParameter[1]
                {
                     new SqlParameter("@OccId",SqlDbType.BigInt){Value = vOccId}
                };

                oSqlConn = ocSql.OpenDatabaseConnection();
                SqlDataReader oDr = ocSql.ExecuteReader(oSqlConn, CommandType.StoredProcedure, Proc, sqlParams);
                while (oDr.Read())
                {
                    dt.Rows.Add(oDr["Id"], oDr["Occasion_Id"],oDr["ManDressCode_Id"],oDr["Dress_Code"]);
                }
                oDr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetOccDressCodeMan :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oSqlConn);
            }
        }

        /// <summary>
        /// Mirrors GetOccDressCodeMan with identical output columns, so both lists can be bound the
        /// same way. Only the procedure name GetOccDressCodeWoman and the source column
        /// WomanDressCode_Id differ.
        /// </summary>
        public DataTable GetOccDressCodeWoman(int vOccId)
        {
            SqlConnection oSqlConn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("OccDressId");
                dt.Columns.Add("OccId");
                dt.Columns.Add("DressCodeId");
                dt.Columns.Add("DressCode");

                // This procedure name has no sp prefix, unlike its counterpart, so it must be
                // called exactly as written here.
                string Proc = "GetOccDressCodeWoman";
                SqlParameter[] sqlParams = new SqlParameter[1]
                {
                     new SqlParameter("@OccId",SqlDbType.BigInt){Value = vOccId}
                };

                oSqlConn = ocSql.OpenDatabaseConnection();
                SqlDataReader oDr = ocSql.ExecuteReader(oSqlConn, CommandType.StoredProcedure, Proc, sqlParams);
                while (oDr.Read())
                {
                    dt.Rows.Add(oDr["Id"], oDr["Occasion_Id"], oDr["WomanDressCode_Id"], oDr["Dress_Code"]);
                }
                oDr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetOccDressCodeWoman :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oSqlConn);
            }
        }

        /// <summary>
        /// Reads one occasion of an event together with its venue id, venue name and event image,
        /// formatting the date and time as text.
        /// </summary>
        public DataTable GetOccAllDetails(int vOccId,int vEventId)
        {
            SqlConnection oSqlConn = null;

            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("OccId");
                dt.Columns.Add("OccName");
                dt.Columns.Add("OccDate");
                dt.Columns.Add("OccTime");
                dt.Columns.Add("VenueId");
                dt.Columns.Add("VenueName");
                dt.Columns.Add("EventImage"); 
                
                string Proc = "spGetOccAllDetails";
                SqlParameter[] sqlParams = new SqlParameter[2]
                {
                     new SqlParameter("@OccId",SqlDbType.BigInt){Value = vOccId},
                     new SqlParameter("@EventId",SqlDbType.BigInt){Value = vEventId}
                };

                oSqlConn = ocSql.OpenDatabaseConnection();
                SqlDataReader oDr = ocSql.ExecuteReader(oSqlConn, CommandType.StoredProcedure, Proc, sqlParams);
                while (oDr.Read())
                {
                    // Occ_Date becomes "yyyy-MM-dd" and Occ_Time keeps only its 24-hour "HH:mm"
                    // part, so a stored time of 18:30:45 yields "18:30" whatever its date part.
                    // Both values pass through Convert.ToDateTime first, which throws on DBNull,
                    // so a single null date or time makes the whole call return null.
                    dt.Rows.Add(oDr["Id"], oDr["Occ_Name"],Convert.ToDateTime(oDr["Occ_Date"]).ToString("yyyy-MM-dd"),
                        Convert.ToDateTime(oDr["Occ_Time"]).ToString("HH:mm"),oDr["Venue_Id"],oDr["Venue_Name"],oDr["Event_Image"]);
                }
                oDr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetOccAllDetails :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oSqlConn);
            }
        }

        /// <summary>
        /// Lists the occasions of an event with venue, name, date, time, description and image.
        /// </summary>
        public DataTable GetEventMaster(int vEventId)
        {
            SqlConnection oSqlConn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                // OccId, VenueId, OccDate and OccTime are typed, so the DataTable converts each
                // added value into int or DateTime. Any value that cannot convert makes Rows.Add
                // throw, and the method then returns null.
                dt.Columns.Add("OccId", typeof(int));
                dt.Columns.Add("VenueId", typeof(int));
                dt.Columns.Add("VenueName");
                dt.Columns.Add("OccName");
                dt.Columns.Add("OccDate",typeof(DateTime));
                dt.Columns.Add("OccTime", typeof(DateTime));
                dt.Columns.Add("Discription");
                dt.Columns.Add("OccImage");


                string Proc = "spGetEventMaster";
                oSqlConn = ocSql.OpenDatabaseConnection();
                SqlParameter[] sqlParams = new SqlParameter[1]
                {
                     new SqlParameter("@EventId",SqlDbType.BigInt){Value = vEventId}
                };
                SqlDataReader oDr = ocSql.ExecuteReader(oSqlConn, CommandType.StoredProcedure, Proc, sqlParams);
                while (oDr.Read())
                {
                    // Dates are formatted to strings and then stored into DateTime columns, which
                    // parse them back. OccDate ends at midnight of its day. OccTime keeps its
                    // date, hour and minute but loses seconds, so 18:30:45 becomes 18:30:00.
                    // DBNull in either source column throws in Convert.ToDateTime.
                    dt.Rows.Add(oDr["Id"], oDr["Venue_Id"], oDr["Venue_Name"], oDr["Occ_Name"],Convert.ToDateTime(oDr["Occ_Date"]).ToString("yyyy-MM-dd"),
                        Convert.ToDateTime(oDr["Occ_Time"]).ToString("yyyy-MM-dd HH:mm"), oDr["Discription"], oDr["Event_Image"]);
                }
                oDr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEventMaster :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oSqlConn);
            }
        }

        /// <summary>
        /// Returns the rows of spGetEventBrideGroom for an event, with names kept separate and
        /// UserType_Id copied as text into UserType. Callers tell the returned people apart by that
        /// value. UserId is int-typed, as in GetEventHost.
        /// </summary>
        public DataTable GetEventBrideGroom(int vEventId)
        {
            SqlConnection oSqlConn = null;

            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("UserId",typeof(int));
                dt.Columns.Add("FirstName");
                dt.Columns.Add("LastName");
                dt.Columns.Add("UserType");

                string Proc = "spGetEventBrideGroom";
                SqlParameter[] sqlParams = new SqlParameter[1]
                {
                    new SqlParameter("@EventId",SqlDbType.BigInt){Value = vEventId}
                    };

                oSqlConn = ocSql.OpenDatabaseConnection();
                SqlDataReader oDr = ocSql.ExecuteReader(oSqlConn, CommandType.StoredProcedure, Proc, sqlParams);
                while (oDr.Read())
                {
                    // UserType is a string column, so a type id of 2 must be compared as "2", not
                    // as a number.
                    dt.Rows.Add(oDr["User_Id"], oDr["FirstName"], oDr["LastName"],oDr["UserType_Id"]);
                }
                oDr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEventBrideGroom :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oSqlConn);
            }
        }

        /// <summary>
        /// Reads the country list with dialing codes, mapping Country to CountryName. The procedure
        /// takes no parameters, so null is passed.
        /// </summary>
        public DataTable GetCountryMaster()
        {
            SqlConnection oSqlConn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("CountryId");
                dt.Columns.Add("CountryName");
                dt.Columns.Add("Dialing");


                string Proc = "spGetCountryMaster";
                oSqlConn = ocSql.OpenDatabaseConnection();
                SqlDataReader oDr = ocSql.ExecuteReader(oSqlConn, CommandType.StoredProcedure, Proc, null);
                while (oDr.Read())
                {
                    dt.Rows.Add(oDr["Id"], oDr["Country"], oDr["Dialing"]);
                }
                oDr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetCountryMaster :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oSqlConn);
            }
        }

        /// <summary>
        /// Calls spDeleteCompanion for a user and event. True means the procedure ran without an
        /// exception reaching this method, not that any row was deleted.
        /// </summary>
        public Boolean DeleteCompanion(int vUserId, int vEventId)
        {
            try
            {
                ClearErrors();
                string Proc = "spDeleteCompanion";
                SqlParameter[] sqlParams = new SqlParameter[2]
                    {
                         new SqlParameter("@UserId",SqlDbType.BigInt){Value = vUserId},
                         new SqlParameter("@EventId",SqlDbType.BigInt){Value = vEventId}
                    };

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, Proc, sqlParams);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_DeleteCompanion " + ex.Message;
                return false;
            }
        }
        #endregion

    }
}
