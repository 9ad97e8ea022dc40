/*
 * Wraps guest, user, role and lookup-list stored procedures in methods of GuestDBHelper, each of
 * which builds a SqlParameter array by name and hands it to the shared ocSql helper. Writes go
 * through ExecuteNonQuery and return true. Id lookups go through ExecuteScalar and convert the
 * result to Int32. List reads open a connection, copy a SqlDataReader into a DataTable built on
 * the spot, and release the connection in finally. Every method calls ClearErrors first, and on
 * any exception it sets cErrorFlag and a tagged cErrorLog message and returns false, 0 or null
 * instead of throwing, so callers must read those fields before the next call clears them.
 */
using Core;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Guest
{
    public partial class GuestDBHelper
    {
        /// <summary>
        /// Inserts one guest through spStoreGuestData, sending all fifteen arguments as named
        /// parameters. It returns true whenever the call completes without an exception. It returns
        /// false, with cErrorFlag and cErrorLog set, when anything throws. The result therefore
        /// says nothing about how many rows the procedure touched.
        /// </summary>
        public Boolean StoreGuestData(int vUserId, string vFirstName, string vLastName, string vAddress, string vContactNo, string vEmail, int vGender, int vMenu, int vGroup, int vCreatedBy, DateTime vCreatedOn, int vGuestTypeId, int vAccountId, int vParentId, DateTime vDOB)
        {
            try
            {
                // Resets the shared error state first, so a failure left over from an earlier call
                // on this helper is not read as belonging to this one.
                ClearErrors();
                String cStoredProcedure = "spStoreGuestData";
                // Holds exactly the fifteen parameters filled below; adding a procedure parameter
                // means growing this count and filling the new slot.
                SqlParameter[] osqlParameter = new SqlParameter[15];
                // The int id is widened into a BigInt parameter, so any int value fits; the same
                // holds for the other BigInt ids in these methods.
                osqlParameter[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                osqlParameter[0].Value = vUserId;
                // String parameters carry an explicit size, and SqlClient sends at most that many
                // characters, so a 120-character first name reaches the procedure as its first
                // 100.
                osqlParameter[1] = new SqlParameter("@FirstName", SqlDbType.NVarChar, 100);
                // A null string leaves Value null, which SqlClient treats as the parameter not
                // being supplied rather than as SQL NULL.
                osqlParameter[1].Value = vFirstName;
                osqlParameter[2] = new SqlParameter("@LastName", SqlDbType.NVarChar, 100);
                osqlParameter[2].Value = vLastName;
                osqlParameter[3] = new SqlParameter("@Address", SqlDbType.NVarChar, 100);
                osqlParameter[3].Value = vAddress;
                osqlParameter[4] = new SqlParameter("@ContactNo", SqlDbType.NVarChar, 50);
                osqlParameter[4].Value = vContactNo;
                osqlParameter[5] = new SqlParameter("@Email", SqlDbType.NVarChar, 50);
                osqlParameter[5].Value = vEmail;
                osqlParameter[6] = new SqlParameter("@Gender", SqlDbType.Int);
                osqlParameter[6].Value = vGender;
                // The array puts the group before the menu, although the signature lists vMenu
                // first; a stored-procedure command matches parameters by name, so only each
                // name-to-value pairing matters.
                osqlParameter[7] = new SqlParameter("@GuestGroup", SqlDbType.Int);
                osqlParameter[7].Value = vGroup;
                osqlParameter[8] = new SqlParameter("@MenuType", SqlDbType.Int);
                osqlParameter[8].Value = vMenu;
                osqlParameter[9] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                osqlParameter[9].Value = vCreatedBy;
                osqlParameter[10] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                // The creation time is passed as text in year-month-day hour:minute:second form,
                // so fractions of a second are not carried into the DateTime parameter.
                osqlParameter[10].Value = vCreatedOn.ToString("yyyy-MM-dd HH:mm:ss");
                osqlParameter[11] = new SqlParameter("@GuestTypeId", SqlDbType.Int);
                osqlParameter[11].Value = vGuestTypeId;
                osqlParameter[12] = new SqlParameter("@AccountId", SqlDbType.BigInt);
                osqlParameter[12].Value = vAccountId;
                osqlParameter[13] = new SqlParameter("@ParentId", SqlDbType.BigInt);
                osqlParameter[13].Value = vParentId;
                osqlParameter[14] = new SqlParameter("@DOB", SqlDbType.DateTime);
                // Only the date part is formatted, so any time of day on vDOB is dropped before it
                // is sent.
                osqlParameter[14].Value = vDOB.ToString("yyyy-MM-dd");
                // Runs against a connection string rather than a connection held here, so this
                // method opens and closes no connection itself.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cStoredProcedure, osqlParameter);
                return true;
            }
            catch (Exception ex)
            {
                // Failures are reported through the shared fields instead of being rethrown, and
                // the method tag prefixed to the message shows which call failed.
                cErrorFlag = true;
                cErrorLog = "DB_StoreGuestData :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Asks spGetGuestId for a guest id from eight of the values StoreGuestData takes, under
        /// the same parameter names and sizes. A failure returns 0, so a caller must check
        /// cErrorFlag to tell an error from a zero result.
        /// </summary>
        public Int32 GetGuestId(string vFirstName, string vLastName, string vAddress, string vContactNo, string vEmail, string vGuestTypeId, int vCreatedBy, DateTime vCreatedOn)
        {
            try
            {
                ClearErrors();
                String cStoredProcedure = "spGetGuestId";
                SqlParameter[] osqlParameter = new SqlParameter[8];
                osqlParameter[0] = new SqlParameter("@FirstName", SqlDbType.NVarChar, 100);
                osqlParameter[0].Value = vFirstName;
                osqlParameter[1] = new SqlParameter("@LastName", SqlDbType.NVarChar, 100);
                osqlParameter[1].Value = vLastName;
                osqlParameter[2] = new SqlParameter("@Address", SqlDbType.NVarChar, 100);
                osqlParameter[2].Value = vAddress;
                osqlParameter[3] = new SqlParameter("@ContactNo", SqlDbType.NVarChar, 50);
                osqlParameter[3].Value = vContactNo;
                osqlParameter[4] = new SqlParameter("@Email", SqlDbType.NVarChar, 50);
                osqlParameter[4].Value = vEmail;
                osqlParameter[5] = new SqlParameter("@GuestTypeId", SqlDbType.Int);
                // vGuestTypeId arrives as a string while the parameter is Int, so the conversion
                // happens when the command runs; non-numeric text fails there, and the method
                // returns 0 with the error fields set.
                osqlParameter[5].Value = vGuestTypeId;
                osqlParameter[6] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                osqlParameter[6].Value = vCreatedBy;
                osqlParameter[7] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                osqlParameter[7].Value = vCreatedOn.ToString("yyyy-MM-dd HH:mm:ss");
                // Convert.ToInt32 turns a null scalar into 0 without an exception. A DBNull, or a
                // BigInt value above Int32.MaxValue, throws and lands in the catch, which also
                // returns 0.
                Int32 vOut = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, cStoredProcedure, osqlParameter));
                return vOut;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetGuestId :" + ex.Message;
                return 0;
            }
        }

        /// <summary>
        /// Reads one guest's details for an event into a 21-column DataTable, where the number
        /// beside each column is its index in every row. The table is empty when the procedure
        /// returns no rows and null when anything throws.
        /// </summary>
        public DataTable GetGuestDetailsById(int vUserId, int vEventId)
        {
            // Declared outside the try so that finally can reach it; it stays null if the
            // exception comes before the connection is opened.
            SqlConnection CONN = null;
            try
            {
                ClearErrors();
                // Columns are added without a type, so each one is a string column, and every
                // value stored below is converted to text, except DBNull, which stays DBNull.
                DataTable uGuestIdList = new DataTable();
                uGuestIdList.Columns.Add("UserId");//0
                uGuestIdList.Columns.Add("FirstName");//1
                uGuestIdList.Columns.Add("LastName");//2
                uGuestIdList.Columns.Add("ContactNo");//3
                uGuestIdList.Columns.Add("Email");//4
                uGuestIdList.Columns.Add("GuestGroupId");//5
                uGuestIdList.Columns.Add("GuestGroup");//6
                uGuestIdList.Columns.Add("InvitationStatus");//7
                uGuestIdList.Columns.Add("GuestStatus");//8
                uGuestIdList.Columns.Add("GuestTypeId");//9
                uGuestIdList.Columns.Add("GuestType");//10
                uGuestIdList.Columns.Add("RoleId");//11
                uGuestIdList.Columns.Add("RoleName");//12
                uGuestIdList.Columns.Add("DOB");//13
                uGuestIdList.Columns.Add("AdultStatus");//14
                uGuestIdList.Columns.Add("UpdatedOn");//15
                uGuestIdList.Columns.Add("GuestImage");//16
                uGuestIdList.Columns.Add("DiallingCode");//17
                uGuestIdList.Columns.Add("Address");//18
                uGuestIdList.Columns.Add("GenderId");//19
                uGuestIdList.Columns.Add("Gender");//20

                String cStoredProcedure = "spGetGuestDetailsById";
                SqlParameter[] osqlParameter = new SqlParameter[2];
                osqlParameter[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                osqlParameter[0].Value = vUserId;
                osqlParameter[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                osqlParameter[1].Value = vEventId;
                // The connection is opened here and passed to ExecuteReader, so it has to stay
                // open until the loop below has consumed the reader.
                CONN = ocSql.OpenDatabaseConnection();
                // If ExecuteReader throws, the reader is never set and only the connection is
                // released in finally.
                SqlDataReader pResult = null;
                pResult = ocSql.ExecuteReader(CONN,CommandType.StoredProcedure, cStoredProcedure, osqlParameter);
                // Read returns false once the rows run out, so a procedure returning no rows
                // leaves a table with its columns and no rows.
                while (pResult.Read())
                {

                    // Values are added by position, so their order must follow the column list
                    // above. Each name given to the reader must exist in the result set, or the
                    // indexer throws and the whole read fails. DOB and UpdateOn go through
                    // Convert.ToDateTime, so a NULL in either throws, and both are formatted day
                    // first, unlike the year-first text these methods send.
                    uGuestIdList.Rows.Add(pResult["User_Id"], pResult["FirstName"], pResult["LastName"], pResult["PhoneNumber"], pResult["UserEmail"], pResult["Guest_Group_Id"], pResult["Guest_Group"], pResult["Invitation_Status"], pResult["UserStatus"], pResult["UserType_Id"], pResult["Guest_Type"], pResult["Role_Id"], pResult["RoleName"], Convert.ToDateTime(pResult["DOB"]).ToString("dd-MM-yyyy"), pResult["Adult_Status"], Convert.ToDateTime(pResult["UpdateOn"]).ToString("dd-MM-yyyy HH:mm:ss"), pResult["UserImage"], pResult["Dialing_Code"], pResult["User_Address"], pResult["GenderId"], pResult["Gender"]);
                }

                // Closes the reader before the connection is handed back in finally.
                pResult.Close();

                return uGuestIdList;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetGuestDetailsById :" + ex.Message;
                // Failure is signalled by null, not by an empty table, which means a successful
                // read that found nothing.
                return null;
            }
            finally
            {
                // Runs on both success and failure, including when CONN is still null because
                // opening the connection threw.
                ocSql.CloseDatabaseConncetion(CONN);
            }
        }

        /// <summary>
        /// Reads the same guest-and-event pair as GetGuestDetailsById, through
        /// spGetEVGuestDetailsById, but into a 19-column layout. Address, GenderId and Gender move
        /// forward, and there is no DOB or dialling code, so a column index valid for one table
        /// does not carry over to the other.
        /// </summary>
        public DataTable GetEVGuestDetailsById(int vUserId, int vEventId)
        {
            SqlConnection CONN = null;
            try
            {
                ClearErrors();
                DataTable uGuestIdList = new DataTable();
                uGuestIdList.Columns.Add("UserId");//0
                uGuestIdList.Columns.Add("FirstName");//1
                uGuestIdList.Columns.Add("LastName");//2
                uGuestIdList.Columns.Add("Address");//3
                uGuestIdList.Columns.Add("ContactNo");//4
                uGuestIdList.Columns.Add("Email");//5
                uGuestIdList.Columns.Add("GuestGroupId");//6
                uGuestIdList.Columns.Add("GuestGroup");//7
                uGuestIdList.Columns.Add("GenderId");//8
                uGuestIdList.Columns.Add("Gender");//9
                uGuestIdList.Columns.Add("InvitationStatus");//10
                uGuestIdList.Columns.Add("GuestStatus");//11
                uGuestIdList.Columns.Add("GuestTypeId");//12
                uGuestIdList.Columns.Add("GuestType");//13
                uGuestIdList.Columns.Add("RoleId");//14
                uGuestIdList.Columns.Add("RoleName");//15
                uGuestIdList.Columns.Add("AdultStatus");//16
                uGuestIdList.Columns.Add("UpdatedOn");//17
                uGuestIdList.Columns.Add("GuestImage");//18

                String cStoredProcedure = "spGetEVGuestDetailsById";
                SqlParameter[] osqlParameter = new SqlParameter[2];
                osqlParameter[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                osqlParameter[0].Value = vUserId;
                osqlParameter[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                osqlParameter[1].Value = vEventId;
                CONN = ocSql.OpenDatabaseConnection();
                SqlDataReader pResult = null;
                pResult = ocSql.ExecuteReader(CONN, CommandType.StoredProcedure, cStoredProcedure, osqlParameter);
                while (pResult.Read())
                {
                    // UpdatedOn is the only value converted here, so a NULL in that column throws
                    // and the method returns null, while NULLs elsewhere pass through as DBNull.
                    uGuestIdList.Rows.Add(pResult["User_Id"], pResult["FirstName"], pResult["LastName"], pResult["User_Address"], pResult["PhoneNumber"], pResult["UserEmail"], pResult["Guest_Group_Id"], pResult["Guest_Group"], pResult["GenderId"], pResult["Gender"], pResult["Invitation_Status"], pResult["UserStatus"], pResult["UserType_Id"], pResult["Guest_Type"], pResult["Role_Id"], pResult["RoleName"], pResult["Adult_Status"], Convert.ToDateTime(pResult["UpdatedOn"]).ToString("dd-MM-yyyy HH:mm:ss"), pResult["UserImage"]);
                }

                pResult.Close();

                return uGuestIdList;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEVGuestDetailsById :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(CONN);
            }
        }

        /// <summary>
        /// Lists the guests of one event from spGetGuestData as an 11-column string table. No value
        /// is converted, so NULLs pass through as DBNull instead of failing the read.
        /// </summary>
        public DataTable GetGuestData(int vEventId)
        {
            SqlConnection CONN = null;
            try
            {
                ClearErrors();
                DataTable uGuestIdList = new DataTable();
                uGuestIdList.Columns.Add("UserId");//0
                uGuestIdList.Columns.Add("FirstName");//1
                uGuestIdList.Columns.Add("LastName");//2
                uGuestIdList.Columns.Add("Address");//3
                uGuestIdList.Columns.Add("ContactNo");//4
                uGuestIdList.Columns.Add("Email");//5
                uGuestIdList.Columns.Add("InvitationStatus");//6
                uGuestIdList.Columns.Add("GuestStatus");//7
                uGuestIdList.Columns.Add("CompCount");//8
                uGuestIdList.Columns.Add("GuestImage");//9
                uGuestIdList.Columns.Add("GuestType");//10

                String cStoredProcedure = "spGetGuestData";
                SqlParameter[] osqlParameter = new SqlParameter[1];
                osqlParameter[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                osqlParameter[0].Value = vEventId;
                CONN = ocSql.OpenDatabaseConnection();
                SqlDataReader pResult = null;
                pResult = ocSql.ExecuteReader(CONN, CommandType.StoredProcedure, cStoredProcedure, osqlParameter);
                // Each row read becomes one table row, with no filtering or reordering, so the
                // table holds what spGetGuestData returned, in its order.
                while (pResult.Read())
                {
                    // The table carries the guest type's name from Guest_Type but not its id, and
                    // CompCount is copied as returned.
                    uGuestIdList.Rows.Add(pResult["User_Id"], pResult["FirstName"], pResult["LastName"], pResult["User_Address"], pResult["PhoneNumber"], pResult["UserEmail"], pResult["Invitation_Status"], pResult["UserStatus"], pResult["CompCount"], pResult["UserImage"], pResult["Guest_Type"]);
                }

                pResult.Close();

                return uGuestIdList;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetGuestData :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(CONN);
            }
        }


        /// <summary>
        /// Loads the guest-type lookup list as id and name pairs from a procedure that takes no
        /// parameters.
        /// </summary>
        public DataTable GetGuestTypeMaster()
        {
            SqlConnection CONN = null;
            try
            {
                ClearErrors();
                DataTable GTypeList = new DataTable();
                GTypeList.Columns.Add("GTypeId");//0
                GTypeList.Columns.Add("GuestType");//1

                String cStoredProcedure = "spGetGuestTypeMaster";
                CONN = ocSql.OpenDatabaseConnection();
                SqlDataReader pResult = null;
                // This ExecuteReader call passes no parameter array, unlike the per-guest readers
                // above.
                pResult = ocSql.ExecuteReader(CONN, CommandType.StoredProcedure, cStoredProcedure);
                while (pResult.Read())
                {
                    // The result's Id and Guest_Type columns are renamed GTypeId and GuestType in
                    // the returned table.
                    GTypeList.Rows.Add(pResult["Id"], pResult["Guest_Type"]);
                }

                pResult.Close();

                return GTypeList;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetGuestTypeMaster :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(CONN);
            }
        }

        /// <summary>
        /// Adds one guest type by name through spStoreGuestType. The parameter size limits the name
        /// to 50 characters, and true means only that no exception was raised.
        /// </summary>
        public bool StoreGuestType(String vGuestType)
        {
            try
            {
                ClearErrors();
                String cStoredProcedure = "spStoreGuestType";
                SqlParameter[] osqlParameter = new SqlParameter[1];
                osqlParameter[0] = new SqlParameter("@GuestType", SqlDbType.NVarChar, 50);
                osqlParameter[0].Value = vGuestType;
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cStoredProcedure, osqlParameter);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "StoreGuestType :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Loads the relation lookup list, mapping the result's Id and Relation_Name to RelationId
        /// and RelationName.
        /// </summary>
        public DataTable GetRelationMaster()
        {
            SqlConnection CONN = null;
            try
            {
                ClearErrors();
                DataTable RelationList = new DataTable();
                RelationList.Columns.Add("RelationId");//0
                RelationList.Columns.Add("RelationName");//1

                String cStoredProcedure = "spGetRelationMaster";
                CONN = ocSql.OpenDatabaseConnection();
                SqlDataReader pResult = null;
                pResult = ocSql.ExecuteReader(CONN, CommandType.StoredProcedure, cStoredProcedure);
                while (pResult.Read())
                {
                    RelationList.Rows.Add(pResult["Id"], pResult["Relation_Name"]);
                }

                pResult.Close();

                return RelationList;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetRelationMaster :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(CONN);
            }
        }

        /// <summary>
        /// Loads the menu lookup list, mapping the result's Id and Menu_Type to MenuId and
        /// MenuName.
        /// </summary>
        public DataTable GetMenuMaster()
        {
            SqlConnection CONN = null;
            try
            {
                ClearErrors();
                DataTable MenuList = new DataTable();
                MenuList.Columns.Add("MenuId");//0
                MenuList.Columns.Add("MenuName");//1

                String cStoredProcedure = "spGetMenuMaster";
                CONN = ocSql.OpenDatabaseConnection();
                SqlDataReader pResult = null;
                pResult = ocSql.ExecuteReader(CONN, CommandType.StoredProcedure, cStoredProcedure);
                while (pResult.Read())
                {
                    MenuList.Rows.Add(pResult["Id"], pResult["Menu_Type"]);
                }

                pResult.Close();

                return MenuList;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetManuMaster :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(CONN);
            }
        }

        /// <summary>
        /// Loads the gender lookup list, mapping the result's Id and Gender to GenderId and
        /// GenderName.
        /// </summary>
        public DataTable GetGenderMaster()
        {
            SqlConnection CONN = null;

            try
            {
                ClearErrors();
                DataTable GenderList = new DataTable();
                GenderList.Columns.Add("GenderId");//0
                GenderList.Columns.Add("GenderName");//1

                String cStoredProcedure = "spGetGenderMaster";
                CONN = ocSql.OpenDatabaseConnection();
                SqlDataReader pResult = null;
                pResult = ocSql.ExecuteReader(CONN, CommandType.StoredProcedure, cStoredProcedure);
                while (pResult.Read())
                {
                    GenderList.Rows.Add(pResult["Id"], pResult["Gender"]);
                }

                pResult.Close();

                return GenderList;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetGenderMaster :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(CONN);
            }
        }

        /// <summary>
        /// Loads the full guest-group lookup list as id and name pairs, while the overload below
        /// filters by user and event instead.
        /// </summary>
        public DataTable GetGuestGroup()
        {
            SqlConnection CONN = null;

            try
            {
                ClearErrors();
                DataTable GGroupList = new DataTable();
                GGroupList.Columns.Add("GGroupId");//0
                GGroupList.Columns.Add("GGroupName");//1

                String cStoredProcedure = "spGetGuestGroup";
                CONN = ocSql.OpenDatabaseConnection();
                SqlDataReader pResult = null;
                pResult = ocSql.ExecuteReader(CONN, CommandType.StoredProcedure, cStoredProcedure);
                while (pResult.Read())
                {
                    GGroupList.Rows.Add(pResult["Id"], pResult["Guest_Group"]);
                }

                pResult.Close();

                return GGroupList;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetGuestGroup :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(CONN);
            }
        }

        /// <summary>
        /// Has the same name as the lookup above but calls a different procedure,
        /// spGetGuestGroupByUser, which returns group names and their creator for one user and
        /// event. The table has no group id, so the two overloads' tables cannot be swapped.
        /// </summary>
        public DataTable GetGuestGroup(int vUserId, int vEventId)
        {
            SqlConnection CONN = null;

            try
            {
                ClearErrors();
                DataTable GGroupList = new DataTable();
                GGroupList.Columns.Add("GroupName");//0
                GGroupList.Columns.Add("CreatedBy");//1

                String cStoredProcedure = "spGetGuestGroupByUser";
                SqlParameter[] osqlParameter = new SqlParameter[2];
                osqlParameter[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                osqlParameter[0].Value = vUserId;
                osqlParameter[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                osqlParameter[1].Value = vEventId;
                CONN = ocSql.OpenDatabaseConnection();
                SqlDataReader pResult = ocSql.ExecuteReader(CONN, CommandType.StoredProcedure, cStoredProcedure, osqlParameter);
                while (pResult.Read())
                {
                    // Group_Name and CreatedBy are copied as returned, so a NULL creator is kept
                    // as DBNull.
                    GGroupList.Rows.Add(pResult["Group_Name"], pResult["CreatedBy"]);
                }

                pResult.Close();

                return GGroupList;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                // Uses the same log tag as the parameterless overload.
                cErrorLog = "DB_GetGuestGroup :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(CONN);
            }
        }

        /// <summary>
        /// Loads the role lookup list, mapping the result's Id and RoleName to RoleId and RoleName.
        /// </summary>
        public DataTable GetRoleMaster()
        {
            SqlConnection CONN = null;

            try
            {
                ClearErrors();
                DataTable RoleList = new DataTable();
                RoleList.Columns.Add("RoleId");//0
                RoleList.Columns.Add("RoleName");//1

                String cStoredProcedure = "spGetRoleMaster";
                CONN = ocSql.OpenDatabaseConnection();
                SqlDataReader pResult = null;
                pResult = ocSql.ExecuteReader(CONN, CommandType.StoredProcedure, cStoredProcedure);
                while (pResult.Read())
                {
                    RoleList.Rows.Add(pResult["Id"], pResult["RoleName"]);
                }

                pResult.Close();

                return RoleList;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetRoleMaster :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(CONN);
            }
        }

        /// <summary>
        /// Stores a user record by phone number, email, hash key and two status values through
        /// spStoreUserMaster. It returns true when no exception occurs.
        /// </summary>
        public Boolean StoreUserMaster(String vPhoneNumber, int vUserStatus, String vUserEmail, String vHashKey, int vValidStatus)
        {
            try
            {
                ClearErrors();
                String cStoredProcedure = "spStoreUserMaster";
                SqlParameter[] osqlParameter = new SqlParameter[5];
                osqlParameter[0] = new SqlParameter("@PhoneNumber", SqlDbType.NVarChar, 50);
                osqlParameter[0].Value = vPhoneNumber;
                // UserStatus and ValidStatus are TinyInt parameters holding ints, so a value
                // outside 0 to 255 cannot be converted when the command runs, and that failure
                // returns false with the error fields set.
                osqlParameter[1] = new SqlParameter("@UserStatus", SqlDbType.TinyInt);
                osqlParameter[1].Value = vUserStatus;
                osqlParameter[2] = new SqlParameter("@UserEmail", SqlDbType.NVarChar, 100);
                osqlParameter[2].Value = vUserEmail;
                osqlParameter[3] = new SqlParameter("@HashKey", SqlDbType.NVarChar, 100);
                osqlParameter[3].Value = vHashKey;
                osqlParameter[4] = new SqlParameter("@ValidStatus", SqlDbType.TinyInt);
                osqlParameter[4].Value = vValidStatus;
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cStoredProcedure, osqlParameter);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_StoreUserMaster :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Takes the same five values as StoreUserMaster, with the same names, types and sizes, and
        /// asks spGetUserId for a user id. The Int32 conversion follows the same null, DBNull and
        /// overflow rules as GetGuestId.
        /// </summary>
        public Int32 GetUserId(String vPhoneNumber, int vUserStatus, String vUserEmail, String vHashKey, int vValidStatus)
        {
            try
            {
                ClearErrors();
                String cStoredProcedure = "spGetUserId";
                SqlParameter[] osqlParameter = new SqlParameter[5];
                osqlParameter[0] = new SqlParameter("@PhoneNumber", SqlDbType.NVarChar, 50);
                osqlParameter[0].Value = vPhoneNumber;
                osqlParameter[1] = new SqlParameter("@UserStatus", SqlDbType.TinyInt);
                osqlParameter[1].Value = vUserStatus;
                osqlParameter[2] = new SqlParameter("@UserEmail", SqlDbType.NVarChar, 100);
                osqlParameter[2].Value = vUserEmail;
                osqlParameter[3] = new SqlParameter("@HashKey", SqlDbType.NVarChar, 100);
                osqlParameter[3].Value = vHashKey;
                osqlParameter[4] = new SqlParameter("@ValidStatus", SqlDbType.TinyInt);
                osqlParameter[4].Value = vValidStatus;
                Int32 vOut = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, cStoredProcedure, osqlParameter));
                return vOut;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetUserId :" + ex.Message;
                return 0;
            }
        }

        /// <summary>
        /// Stores an OTP string for a user id through spStoreUserOTP; the parameter size limits the
        /// OTP to 50 characters.
        /// </summary>
        public Boolean StoreUserOTP(int vUserId, String vOTP)
        {
            try
            {
                ClearErrors();
                String cStoredProcedure = "spStoreUserOTP";
                SqlParameter[] osqlParameter = new SqlParameter[2];
                osqlParameter[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                osqlParameter[0].Value = vUserId;
                osqlParameter[1] = new SqlParameter("@OTP", SqlDbType.NVarChar, 50);
                osqlParameter[1].Value = vOTP;
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cStoredProcedure, osqlParameter);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_StoreUserOTP :" + ex.Message;
                return false;
            }
        }


        /// <summary>
        /// Reads the user id and OTP rows that spGetUIdOTP returns for one user, one table row per
        /// result row, with no filtering or ordering added here.
        /// </summary>
        public DataTable GetUIdOTP(int vUserId)
        {
            SqlConnection CONN = null;
            try
            {
                ClearErrors();
                DataTable OTPList = new DataTable();
                // These two columns carry no index notes; by insertion order UserId is index 0 and
                // OTP is index 1.
                OTPList.Columns.Add("UserId");
                OTPList.Columns.Add("OTP");

                String cStoredProcedure = "spGetUIdOTP";
                // The connection is opened before the parameters are built; if opening throws,
                // CONN stays null and finally receives null.
                CONN = ocSql.OpenDatabaseConnection();
                SqlParameter[] osqlParameter = new SqlParameter[1];
                osqlParameter[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                osqlParameter[0].Value = vUserId;

                SqlDataReader pResult = null;
                pResult = ocSql.ExecuteReader(CONN, CommandType.StoredProcedure, cStoredProcedure, osqlParameter);
                while (pResult.Read())
                {

                    OTPList.Rows.Add(pResult["User_Id"], pResult["OTP"]);
                }

                pResult.Close();

                return OTPList;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetUIdOTP :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(CONN);
            }
        }

        /// <summary>
        /// Updates a guest's details for one event through spUpdateGuestDetails. Unlike
        /// StoreGuestData, the timestamp is not an argument: UpdatedOn is taken from the local
        /// clock at the moment of the call.
        /// </summary>
        public Boolean UpdateGuestDetails(int vUserId, String vFirstName, String vLastName, String vAddress, int vGender, int vInvitationStatus, int vUpdatedBy, DateTime vDOB, int vCompCount, int vAdultStatus, int vEventId)
        {
            try
            {
                ClearErrors();
                String cStoredProcedure = "spUpdateGuestDetails";
                // There are twelve slots for eleven arguments, the extra one being the generated
                // UpdatedOn.
                SqlParameter[] osqlParameter = new SqlParameter[12];
                osqlParameter[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                osqlParameter[0].Value = vUserId;
                osqlParameter[1] = new SqlParameter("@FirstName", SqlDbType.NVarChar, 100);
                osqlParameter[1].Value = vFirstName;
                osqlParameter[2] = new SqlParameter("@LastName", SqlDbType.NVarChar, 100);
                osqlParameter[2].Value = vLastName;
                osqlParameter[3] = new SqlParameter("@Address", SqlDbType.NVarChar, 100);
                osqlParameter[3].Value = vAddress;
                osqlParameter[4] = new SqlParameter("@Gender", SqlDbType.Int);
                osqlParameter[4].Value = vGender;
                osqlParameter[5] = new SqlParameter("@InvitationStatus", SqlDbType.Int);
                osqlParameter[5].Value = vInvitationStatus;
                osqlParameter[6] = new SqlParameter("@DOB", SqlDbType.DateTime);
                osqlParameter[6].Value = vDOB.ToString("yyyy-MM-dd");
                osqlParameter[7] = new SqlParameter("@UpdatedBy", SqlDbType.BigInt);
                osqlParameter[7].Value = vUpdatedBy;
                osqlParameter[8] = new SqlParameter("@UpdatedOn", SqlDbType.DateTime);
                // DateTime.Now is local time, formatted to whole seconds in the same text form
                // StoreGuestData uses for CreatedOn.
                osqlParameter[8].Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                osqlParameter[9] = new SqlParameter("@AdultStatus", SqlDbType.Int);
                osqlParameter[9].Value = vAdultStatus;
                // CompCount comes after AdultStatus in the array, although the signature lists
                // vCompCount first; binding is by name, so the order here has no effect.
                osqlParameter[10] = new SqlParameter("@CompCount", SqlDbType.Int);
                osqlParameter[10].Value = vCompCount;
                osqlParameter[11] = new SqlParameter("@EventId", SqlDbType.BigInt);
                osqlParameter[11].Value = vEventId;
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cStoredProcedure, osqlParameter);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_UpdateGuestDetails :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns the table id that spGetTableIdByEventId finds for an event and account. The
        /// result is 0 both on failure and when the call yields null, so cErrorFlag is the only way
        /// to tell a missing table from an error.
        /// </summary>
        public Int32 GetTableIdByEventId(int vEventId, int vAccountId)
        {
            try
            {
                ClearErrors();
                String cStoredProcedure = "spGetTableIdByEventId";
                SqlParameter[] osqlParameter = new SqlParameter[2];
                osqlParameter[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                osqlParameter[0].Value = vEventId;
                osqlParameter[1] = new SqlParameter("@AccountId", SqlDbType.BigInt);
                osqlParameter[1].Value = vAccountId;
                // An id above Int32.MaxValue throws in Convert.ToInt32 and is reported as an error
                // with a result of 0.
                Int32 vOut = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, cStoredProcedure, osqlParameter));
                return vOut;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetTableIdByEventId :" + ex.Message;
                return 0;
            }
        }

        /// <summary>
        /// Reads the bride details for an event into an eight-column string table. Adult_Status is
        /// stored as returned, so a NULL there passes through as DBNull.
        /// </summary>
        public DataTable GetBrideDetails(int vEventId)
        {
            SqlConnection CONN = null;
            try
            {
                ClearErrors();
                DataTable BrideList = new DataTable();
                BrideList.Columns.Add("UserId");
                BrideList.Columns.Add("FirstName");
                BrideList.Columns.Add("LastName");
                BrideList.Columns.Add("Address");
                BrideList.Columns.Add("ContactNo");
                BrideList.Columns.Add("Email");
                BrideList.Columns.Add("AdultStatus");
                BrideList.Columns.Add("DialingCode");

                String cStoredProcedure = "spGetBrideDetails";
                SqlParameter[] osqlParameter = new SqlParameter[1];
                osqlParameter[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                osqlParameter[0].Value = vEventId;
                CONN = ocSql.OpenDatabaseConnection();
                SqlDataReader pResult = null;
                pResult = ocSql.ExecuteReader(CONN, CommandType.StoredProcedure, cStoredProcedure, osqlParameter);
                while (pResult.Read())
                {
                    // The result's User_Address, PhoneNumber and Dialing_Code fill the Address,
                    // ContactNo and DialingCode columns by position.
                    BrideList.Rows.Add(pResult["User_Id"], pResult["FirstName"], pResult["LastName"], pResult["User_Address"], pResult["PhoneNumber"], pResult["UserEmail"], pResult["Adult_Status"], pResult["Dialing_Code"]);
                }

                pResult.Close();

                return BrideList;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetBrideDetails :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(CONN);
            }
        }



        /// <summary>
        /// Mirrors GetBrideDetails, using spGetGroomDetails and the same eight columns.
        /// </summary>
        public DataTable GetGroomDetails(int vEventId)
        {
            SqlConnection CONN = null;
            try
            {
                ClearErrors();
                DataTable GroomList = new DataTable();
                GroomList.Columns.Add("UserId");
                GroomList.Columns.Add("FirstName");
                GroomList.Columns.Add("LastName");
                GroomList.Columns.Add("Address");
                GroomList.Columns.Add("ContactNo");
                GroomList.Columns.Add("Email");
                GroomList.Columns.Add("AdultStatus");
                GroomList.Columns.Add("DialingCode");

                String cStoredProcedure = "spGetGroomDetails";
                SqlParameter[] osqlParameter = new SqlParameter[1];
                osqlParameter[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                osqlParameter[0].Value = vEventId;
                CONN = ocSql.OpenDatabaseConnection();
                SqlDataReader pResult = null;
                pResult = ocSql.ExecuteReader(CONN, CommandType.StoredProcedure, cStoredProcedure, osqlParameter);
                while (pResult.Read())
                {
                    // Unlike in the bride reader, Adult_Status goes through Convert.ToInt32 first,
                    // so a NULL there throws and the method returns null; the number is then
                    // stored as text in the untyped column.
                    GroomList.Rows.Add(pResult["User_Id"], pResult["FirstName"], pResult["LastName"], pResult["User_Address"], pResult["PhoneNumber"], pResult["UserEmail"], Convert.ToInt32(pResult["Adult_Status"]), pResult["Dialing_Code"]);
                }

                pResult.Close();

                return GroomList;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetGroomDetails :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(CONN);
            }
        }

        /// <summary>
        /// Links a user to a role for one event through spStoreUserRole, sending all three ids as
        /// BigInt. True means the call raised no exception.
        /// </summary>
        public Boolean StoreUserRole(int vUserId, int vRoleId, int vEventId)
        {
            try
            {
                ClearErrors();
                String cStoredProcedure = "spStoreUserRole";
                SqlParameter[] osqlParameter = new SqlParameter[3];
                osqlParameter[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                osqlParameter[0].Value = vUserId;
                osqlParameter[1] = new SqlParameter("@RoleId", SqlDbType.BigInt);
                osqlParameter[1].Value = vRoleId;
                osqlParameter[2] = new SqlParameter("@EventId", SqlDbType.BigInt);
                osqlParameter[2].Value = vEventId;
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cStoredProcedure, osqlParameter);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_StoreUserRole :" + ex.Message;
                return false;
            }
        }

    }




}
