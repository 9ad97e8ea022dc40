/*
 * Sits between callers and DataGuests. It adds a sort order to the guest listing, turns insert
 * failures into a false result, and lets updates and deletes through only when the given password
 * matches the "UserPWD" app setting.
 */
using System;
using System.Web;
using System.Configuration;
using System.Data;
using System.Data.OleDb;
using Microsoft.VisualBasic;

namespace nsGuest
{
    public class DataBusiness
    {
        public DataBusiness()
        {
        }

        public DataView GetGuest(string strSortField, string strDirection)
        {
            DataGuests myDataGuests = new DataGuests();
            DataView dv = myDataGuests.GetGuest();
            // DataView.Sort takes "column direction", so ("submit_date", "DESC") gives
            // "submit_date DESC".
            dv.Sort = strSortField + " " + strDirection;
            return dv;
        }

        public bool InsertGuest(string strTitle, string strBody, string strName,
                                string strEmail, DateTime dtmSubmit_Date)
        {
            // strBody can be null
            try
            {
                DataGuests myDataGuests = new DataGuests();
                myDataGuests.InsertGuest(strTitle, strBody, strName, strEmail, dtmSubmit_Date);
                return true;
            }
            catch (Exception ex)
            {
                // Any exception from the insert, whether connection or constraint, is swallowed
                // and reported only as false.
                return false;
            }
        }

        public bool UpdateGuest(int intId, string strReback, string strUserPWD)
        {
            // The comparison is binary, so it is case-sensitive. On a mismatch no database work is
            // done. Exceptions from DataGuests.UpdateGuest are not caught here.
            if (Strings.StrComp(strUserPWD, ConfigurationSettings.AppSettings["UserPWD"], CompareMethod.Binary) == 0)
            {
                DataGuests myDataGuests = new DataGuests();
                myDataGuests.UpdateGuest(intId, strReback);
                return true;
            }
            else
                return false;
        }

        public bool DeleteGuest(int intId, string strUserPWD)
        {
            // Same password rule as UpdateGuest. Exceptions from DataGuests.DeleteGuest reach the
            // caller.
            if (Strings.StrComp(strUserPWD, ConfigurationSettings.AppSettings["UserPWD"], CompareMethod.Binary) == 0)
            {
                DataGuests myDataGuests = new DataGuests();
                myDataGuests.DeleteGuest(intId);
                return true;
            }
            else
                return false;
        }
    }
}
