/*
 * Runs the SQL for the guest table over OLE DB, using the connection string from the "strConn" app
 * setting. Each method makes its own connection. The write methods open it just before running
 * their command and close it right after. GetGuest leaves opening and closing to the data
 * adapter's Fill.
 */
using System;
using System.Web;
using System.Configuration;
using System.Data;
using System.Data.OleDb;
using Microsoft.VisualBasic;

namespace nsGuest
{
    public class DataGuests
    {
        /// <summary>
        /// Read once in the constructor, so a new DataGuests picks up the current config value.
        /// </summary>
        private string _strConn;
        public DataGuests()
        {
            _strConn = ConfigurationSettings.AppSettings["strConn"];
        }

        public DataView GetGuest()
        {
            OleDbConnection myConn = new OleDbConnection(_strConn);
            string strSql = "Select * From guest";
            OleDbDataAdapter myDataAdapter = new OleDbDataAdapter(strSql, myConn);
            DataSet myDataSet = new DataSet();
            // Fill opens the closed connection itself and closes it again after loading the rows.
            myDataAdapter.Fill(myDataSet, "guest");
            DataView dv = myDataSet.Tables["guest"].DefaultView;
            // The view belongs to a DataSet made in this call, so sorting it in DataBusiness
            // affects nothing else.
            return dv;
        }

        public void InsertGuest(string strTitle, string strBody, string strName, string strEmail, DateTime dtmSubmit_Date)
        {
            // strBody can be null
            OleDbConnection myConn = new OleDbConnection(_strConn);
            // OLE DB binds parameters by position, not by name, so the Add calls below must follow
            // the order of the placeholders in this SQL.
            string strSql = "Insert Into guest(title,body,name,email,submit_date) " +
                            "Values(@title,@body,@name,@email,@submit_date)";
            OleDbCommand myCommand = new OleDbCommand(strSql, myConn);
            myCommand.Parameters.Add(new OleDbParameter("@title", OleDbType.WChar, 100));
            myCommand.Parameters["@title"].Value = strTitle;
            myCommand.Parameters.Add(new OleDbParameter("@body", OleDbType.WChar, 4000));
            // An empty body is stored as a database NULL rather than an empty string.
            if (Strings.StrComp(strBody, "", CompareMethod.Binary) != 0)
                myCommand.Parameters["@body"].Value = strBody;
            else
                myCommand.Parameters["@body"].Value = DBNull.Value;
            myCommand.Parameters.Add(new OleDbParameter("@name", OleDbType.WChar, 30));
            myCommand.Parameters["@name"].Value = strName;
            myCommand.Parameters.Add(new OleDbParameter("@email", OleDbType.WChar, 100));
            // An empty email is stored as NULL in the same way as the body.
            if (Strings.StrComp(strEmail, "", CompareMethod.Binary) != 0)
                myCommand.Parameters["@email"].Value = strEmail;
            else
                myCommand.Parameters["@email"].Value = DBNull.Value;
            myCommand.Parameters.Add(new OleDbParameter("@submit_date", OleDbType.Date));
            myCommand.Parameters["@submit_date"].Value = dtmSubmit_Date;
            myConn.Open();
            myCommand.ExecuteNonQuery();
            myConn.Close();
        }

        public void DeleteGuest(int intId)
        {
            OleDbConnection myConn = new OleDbConnection(_strConn);
            // The integer is written straight into the SQL text, so id 5 gives "Delete from guest
            // Where id=5".
            string strSql = "Delete from guest " +
                            "Where id=" + intId;
            OleDbCommand myCommand = new OleDbCommand(strSql, myConn);
            myConn.Open();
            myCommand.ExecuteNonQuery();
            myConn.Close();
        }

        public void UpdateGuest(int intId, string strReback)
        {
            OleDbConnection myConn = new OleDbConnection(_strConn);
            string strSql = "Update guest Set reback=@reback Where id=@id";
            OleDbCommand myCommand = new OleDbCommand(strSql, myConn);
            // @reback is added before @id to match the order of the placeholders in the SQL, since
            // binding is positional.
            myCommand.Parameters.Add(new OleDbParameter("@reback", OleDbType.WChar, 1000));
            myCommand.Parameters["@reback"].Value = strReback;
            myCommand.Parameters.Add(new OleDbParameter("@id", OleDbType.Integer));
            myCommand.Parameters["@id"].Value = intId;
            myConn.Open();
            myCommand.ExecuteNonQuery();
            myConn.Close();
        }
    }
}
