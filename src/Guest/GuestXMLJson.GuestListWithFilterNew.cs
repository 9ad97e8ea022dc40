/*
 * Builds a guest list for one event, grouped under first-character headings, and returns whatever
 * giveJson produces from an object whose single "Guests" key holds the entries. Guest rows come
 * from ocGuest.GetEventUserOrderBy. A heading string is built from the alphabet in the requested
 * direction plus any other letter or digit that starts a first name, and each heading pulls its
 * rows with a LIKE filter. For each guest, ocGuest supplies a companion count, a parent name, the
 * guest's occurrences by GuestStatus '0', '1' or '2', and the table for each occurrence. vFAttend
 * picks one status to filter on, and any failed lookup throws to a single catch that returns an
 * empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using Google.Apis.Auth.OAuth2;

using System.Linq.Expressions;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using Jayrock.Json;
using Jayrock.Json.Conversion;

namespace Guest
{
    public partial class GuestXMLJson
    {
        #region "Public Function"
        /// <summary>
        /// vOrderBy equal to 1 gives A-to-Z headings and any other value gives Z-to-A. vEventId,
        /// vSearchStr and vFOccId are passed unchanged to ocGuest lookups. vFAttend 0, 1 or 2 keeps
        /// only guests with at least one occurrence in status '0', '1' or '2', and any other value
        /// keeps every guest. On success the result is the giveJson string. On any exception it is
        /// string.Empty, with cErrorFlag and cErrorLog set by the catch.
        /// </summary>
        public string GetGuestOccListJsonWithFilterNew(int vEventId, int vOrderBy, string vFOccId, int vFAttend, string vSearchStr)
        {
            try
            {
                ClearErrors();

                DataTable dtGuest = ocGuest.GetEventUserOrderBy(vEventId, vOrderBy, vSearchStr);
                // A null table marks a failed lookup. The throw carries ocGuest.ErrorLog to the
                // catch below, so no partial list is ever returned.
                if (dtGuest == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                string vOrderString = string.Empty;

                // Only the exact value 1 means ascending; 0, 2 and negative values all produce the
                // reversed alphabet.
                if (vOrderBy == 1)
                {
                    vOrderString = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
                }
                else
                {
                    vOrderString = "ZYXWVUTSRQPONMLKJIHGFEDCBA";
                }
                // Appends extra headings for first names that do not start with A to Z, such as
                // digits or accented letters like 'É'. Each name is reduced to its upper-cased
                // first character. An empty FirstName yields '\0' from FirstOrDefault, which fails
                // IsLetterOrDigit, so such guests, like those starting with a space or
                // punctuation, get no heading and never appear in the output. The lambda reads
                // vOrderString before the += completes, so IndexOf tests only against the 26 base
                // letters. Distinct stops '7' from being added once per guest named "7even", "7th"
                // and so on.
                vOrderString += string.Concat(dtGuest.Rows.Cast<DataRow>().Select(guest => char.ToUpper(Convert.ToString(guest["FirstName"]).FirstOrDefault())).Where(c => char.IsLetterOrDigit(c) && vOrderString.IndexOf(c) < 0).Distinct());

                // main collects one dictionary per listed guest across all headings, so the output
                // order is heading order first.
                var main = new List<Dictionary<string, object>>();
                Dictionary<string, object> sub;
                Dictionary<string, object> cm4;

                // Each heading character is handled in turn, so the order of this string is the
                // order of the groups in the output.
                foreach (var v in vOrderString)
                {

                    string vStr = Convert.ToString(v);

                    // vStr is always one letter or digit here, so it cannot break the quotes of
                    // the filter expression. Matching follows dtGuest.CaseSensitive, which
                    // defaults to false for a DataTable, so "anna" falls under the upper-cased
                    // heading 'A'.
                    DataRow[] dr = dtGuest.Select("FirstName LIKE '" + vStr + "%'");
                    if (dr.Length > 0)
                    {
                        // i counts the guests actually added under the current heading. Only the
                        // first of them gets the heading character in "tag" and the rest get "",
                        // so a client can draw one heading per group.
                        int i = 0;
                        foreach (DataRow drow in dr)
                        {
                            // A null UserId makes Convert.ToInt32 throw, which aborts the whole
                            // list through the catch.
                            int vUserId = Convert.ToInt32(drow["UserId"]);
                            string vFirstName = Convert.ToString(drow["FirstName"]);
                            string vLastName = Convert.ToString(drow["LastName"]);

                            // A fresh dictionary for each row. It stays empty when the row is
                            // filtered out, and the sub.Count check at the end of the loop relies
                            // on that.
                            sub = new Dictionary<string, object>();

                            // A count of zero may be a real zero or a failed lookup, so only then
                            // is ocGuest.ErrorFlag consulted. A non-zero count is accepted without
                            // checking the flag.
                            int vCompCount = ocGuest.GetGuestCompCount(vUserId, vEventId);
                            if (vCompCount == 0)
                            {
                                if (ocGuest.ErrorFlag)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                            }

                            // Fetches the guest's occurrences for the event, with vFOccId passed
                            // through as given. Each row must have OccId, OccName and GuestStatus
                            // columns, which the Select calls and loops below read.
                            DataTable dtOcc = ocGuest.GetUserAllOneOcc(vUserId, vEventId,vFOccId);
                            if (dtOcc == null)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }

                            // Branch 0 lists the guest only if some occurrence has GuestStatus
                            // '0', and then fills only "Waiting". "Attending" and "NonAttending"
                            // are still added as empty lists, so every entry carries the same
                            // keys.
                            if (vFAttend == 0)
                            {
                                // Wait

                                DataRow[] drOcc = dtOcc.Select("GuestStatus='0'");
                                // Without a matching occurrence nothing is added to sub, so the
                                // guest is skipped and does not count toward i.
                                if (drOcc.Length > 0)
                                {
                                    // Example: under heading 'B', Bob has no waiting occurrence,
                                    // so he is skipped and i stays 0; the next qualifying guest,
                                    // Ben, then receives tag "B".
                                    if (i == 0)
                                    {
                                        sub.Add("tag", vStr);
                                    }
                                    else
                                    {
                                        sub.Add("tag", "");
                                    }
                                    // Every value placed in sub is a string or a list, including
                                    // UserId and CompCount. UserName joins first and last name
                                    // with one space, so an empty last name leaves a trailing
                                    // space, and DBNull columns convert to "".
                                    sub.Add("UserId", Convert.ToString(drow["UserId"]));
                                    sub.Add("UserName", Convert.ToString(drow["FirstName"]) + " " + Convert.ToString(drow["LastName"]));
                                    sub.Add("CompCount", Convert.ToString(vCompCount));

                                    // The parent lookup runs only for guests who will be listed,
                                    // after the occurrence filter has passed.
                                    DataTable dtPar = ocGuest.GetCompParentName(vUserId, vEventId);
                                    if (dtPar == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }

                                    // If dtPar has no rows, the entry gets ParentId "0" and
                                    // ParentName "". If it has several, each pass overwrites the
                                    // values and the last row wins.
                                    int vParId = 0;
                                    string vParName = string.Empty;
                                    foreach (DataRow dr8 in dtPar.Rows)
                                    {
                                        vParId = Convert.ToInt32(dr8["UserId"]);
                                        vParName = Convert.ToString(dr8["FirstName"]) + " " + Convert.ToString(dr8["LastName"]);
                                    }

                                    sub.Add("ParentId", Convert.ToString(vParId));
                                    sub.Add("ParentName", vParName);
                                    // Holds one dictionary per waiting occurrence, each with
                                    // OccId, OccName, TableId and TableName as strings.
                                    var cm = new List<Dictionary<string, string>>();
                                    foreach (DataRow dr1 in drOcc)
                                    {
                                        int vOccId = Convert.ToInt32(dr1["OccId"]);
                                        string vOccName = Convert.ToString(dr1["OccName"]);
                                        Dictionary<string, string> Waiting;
                                        Waiting = new Dictionary<string, string>();
                                        Waiting.Add("OccId", Convert.ToString(vOccId));
                                        Waiting.Add("OccName", Convert.ToString(vOccName));


                                        // One table lookup per occurrence, so a guest with three
                                        // waiting occurrences costs three calls. A null result
                                        // aborts the whole list.
                                        DataTable dtT = ocGuest.GetUserOccEventTable(vUserId, vEventId, vOccId);
                                        if (dtT == null)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }
                                        // With no table row both table fields are empty strings,
                                        // unlike ParentId, which falls back to "0".
                                        if (dtT.Rows.Count == 0)
                                        {
                                            Waiting.Add("TableId", "");
                                            Waiting.Add("TableName", "");
                                        }
                                        else
                                        {
                                            int vTableId = 0;
                                            string vTableName = string.Empty;
                                            foreach (DataRow dr5 in dtT.Rows)
                                            {
                                                // With several table rows the loop keeps
                                                // overwriting, so only the last TableId and
                                                // TableName reach the entry.
                                                vTableId = Convert.ToInt32(dr5["TableId"]);
                                                vTableName = Convert.ToString(dr5["TableName"]);

                                            }
                                            Waiting.Add("TableId", Convert.ToString(vTableId));
                                            Waiting.Add("TableName", vTableName);

                                        }

                                        cm.Add(Waiting);

                                    }
                                    sub.Add("Waiting", cm);

                                    var cm2 = new List<Dictionary<string, string>>();
                                    sub.Add("Attending", cm2);
                                    var cm3 = new List<Dictionary<string, string>>();
                                    sub.Add("NonAttending", cm3);

                                    // Reached only inside the Length check, so main holds just
                                    // guests with a matching occurrence.
                                    main.Add(sub);
                                }
                            }
                            else if (vFAttend == 1)
                            {
                                // Attending
                                DataRow[] drOcc = dtOcc.Select("GuestStatus='1'");
                                // Branch 1 has the same shape as branch 0 but for status '1'. The
                                // guest is listed only with at least one attending occurrence,
                                // only "Attending" is filled, and "Waiting" and "NonAttending" are
                                // empty lists.
                                if (drOcc.Length > 0)
                                {
                                    if (i == 0)
                                    {
                                        sub.Add("tag", vStr);
                                    }
                                    else
                                    {
                                        sub.Add("tag", "");
                                    }
                                    sub.Add("UserId", Convert.ToString(drow["UserId"]));
                                    sub.Add("UserName", Convert.ToString(drow["FirstName"]) + " " + Convert.ToString(drow["LastName"]));
                                    sub.Add("CompCount", Convert.ToString(vCompCount));

                                    DataTable dtPar = ocGuest.GetCompParentName(vUserId, vEventId);
                                    if (dtPar == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }

                                    int vParId = 0;
                                    string vParName = string.Empty;
                                    foreach (DataRow dr6 in dtPar.Rows)
                                    {
                                        vParId = Convert.ToInt32(dr6["UserId"]);
                                        vParName = Convert.ToString(dr6["FirstName"]) + " " + Convert.ToString(dr6["LastName"]);
                                    }

                                    sub.Add("ParentId", Convert.ToString(vParId));
                                    sub.Add("ParentName", vParName);
                                    var cm1 = new List<Dictionary<string, string>>();
                                    sub.Add("Waiting", cm1);
                                    var cm = new List<Dictionary<string, string>>();
                                    // The parent and table lookups follow the same rules as in the
                                    // waiting branch: fallbacks on empty results, last row wins,
                                    // and null aborts.
                                    foreach (DataRow dr2 in drOcc)
                                    {
                                        int vOccId = Convert.ToInt32(dr2["OccId"]);
                                        string vOccName = Convert.ToString(dr2["OccName"]);
                                        Dictionary<string, string> Attend;
                                        Attend = new Dictionary<string, string>();
                                        Attend.Add("OccId", Convert.ToString(vOccId));
                                        Attend.Add("OccName", Convert.ToString(vOccName));

                                        DataTable dtT = ocGuest.GetUserOccEventTable(vUserId, vEventId, vOccId);
                                        if (dtT == null)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }
                                        if (dtT.Rows.Count == 0)
                                        {
                                            Attend.Add("TableId", "");
                                            Attend.Add("TableName", "");
                                        }
                                        else
                                        {
                                            int vTableId = 0;
                                            string vTableName = string.Empty;
                                            foreach (DataRow dr5 in dtT.Rows)
                                            {
                                                vTableId = Convert.ToInt32(dr5["TableId"]);
                                                vTableName = Convert.ToString(dr5["TableName"]);

                                            }
                                            Attend.Add("TableId", Convert.ToString(vTableId));
                                            Attend.Add("TableName", vTableName);

                                        }
                                        cm.Add(Attend);
                                    }
                                    // The keys are added in the order Waiting, Attending,
                                    // NonAttending here as in the other branches, so each entry
                                    // holds all three lists.
                                    sub.Add("Attending", cm);
                                    var cm2 = new List<Dictionary<string, string>>();
                                    sub.Add("NonAttending", cm2);
                                    main.Add(sub);
                                }
                            }
                            else if (vFAttend == 2)
                            {
                                // Non-Attending
                                DataRow[] drOcc = dtOcc.Select("GuestStatus='2'");
                                // Branch 2 repeats the pattern for status '2', filling only
                                // "NonAttending" and leaving the other two lists empty.
                                if (drOcc.Length > 0)
                                {
                                    if (i == 0)
                                    {
                                        sub.Add("tag", vStr);
                                    }
                                    else
                                    {
                                        sub.Add("tag", "");
                                    }
                                    sub.Add("UserId", Convert.ToString(drow["UserId"]));
                                    sub.Add("UserName", Convert.ToString(drow["FirstName"]) + " " + Convert.ToString(drow["LastName"]));
                                    sub.Add("CompCount", Convert.ToString(vCompCount));

                                    DataTable dtPar = ocGuest.GetCompParentName(vUserId, vEventId);
                                    if (dtPar == null)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }

                                    int vParId = 0;
                                    string vParName = string.Empty;
                                    foreach (DataRow dr6 in dtPar.Rows)
                                    {
                                        vParId = Convert.ToInt32(dr6["UserId"]);
                                        vParName = Convert.ToString(dr6["FirstName"]) + " " + Convert.ToString(dr6["LastName"]);
                                    }

                                    sub.Add("ParentId", Convert.ToString(vParId));
                                    sub.Add("ParentName", vParName);
                                    var cm1 = new List<Dictionary<string, string>>();
                                    sub.Add("Waiting", cm1);
                                    var cm2 = new List<Dictionary<string, string>>();
                                    sub.Add("Attending", cm2);
                                    var cm = new List<Dictionary<string, string>>();
                                    // Each non-attending occurrence gets its own table lookup,
                                    // exactly as in the other status branches.
                                    foreach (DataRow dr3 in drOcc)
                                    {
                                        int vOccId = Convert.ToInt32(dr3["OccId"]);
                                        string vOccName = Convert.ToString(dr3["OccName"]);
                                        Dictionary<string, string> NonAttend;
                                        NonAttend = new Dictionary<string, string>();
                                        NonAttend.Add("OccId", Convert.ToString(vOccId));
                                        NonAttend.Add("OccName", Convert.ToString(vOccName));

                                        DataTable dtT = ocGuest.GetUserOccEventTable(vUserId, vEventId, vOccId);
                                        if (dtT == null)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }
                                        if (dtT.Rows.Count == 0)
                                        {
                                            NonAttend.Add("TableId", "");
                                            NonAttend.Add("TableName", "");
                                        }
                                        else
                                        {
                                            int vTableId = 0;
                                            string vTableName = string.Empty;
                                            foreach (DataRow dr5 in dtT.Rows)
                                            {
                                                vTableId = Convert.ToInt32(dr5["TableId"]);
                                                vTableName = Convert.ToString(dr5["TableName"]);

                                            }
                                            NonAttend.Add("TableId", Convert.ToString(vTableId));
                                            NonAttend.Add("TableName", vTableName);

                                        }
                                        cm.Add(NonAttend);
                                    }
                                    sub.Add("NonAttending", cm);
                                    // As in the other filtered branches, the guest is added only
                                    // when at least one status-'2' occurrence exists.
                                    main.Add(sub);
                                }
                            }
                            else
                            {
                                // For any vFAttend other than 0, 1 or 2, every guest matched by
                                // the heading is listed, even one with no occurrences at all, in
                                // which case all three lists are empty. i therefore advances on
                                // every row, and only the first row of each heading is tagged.
                                if (i == 0)
                                {
                                    sub.Add("tag", vStr);
                                }
                                else
                                {
                                    sub.Add("tag", "");
                                }
                                sub.Add("UserId", Convert.ToString(drow["UserId"]));
                                sub.Add("UserName", Convert.ToString(drow["FirstName"]) + " " + Convert.ToString(drow["LastName"]));
                                sub.Add("CompCount", Convert.ToString(vCompCount));

                                DataTable dtPar = ocGuest.GetCompParentName(vUserId, vEventId);
                                if (dtPar == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }

                                int vParId = 0;
                                string vParName = string.Empty;
                                foreach (DataRow dr8 in dtPar.Rows)
                                {
                                    vParId = Convert.ToInt32(dr8["UserId"]);
                                    vParName = Convert.ToString(dr8["FirstName"]) + " " + Convert.ToString(dr8["LastName"]);
                                }

                                sub.Add("ParentId", Convert.ToString(vParId));
                                sub.Add("ParentName", vParName);
                                #region "Waiting"
                                {
                                    // The surrounding braces scope cm and drOcc to this region, so
                                    // the Attend and Non-Attend regions can declare the same
                                    // names.
                                    var cm = new List<Dictionary<string, string>>();

                                    // The three lists are built independently from dtOcc. An
                                    // occurrence lands in the list matching its GuestStatus, and
                                    // one with any other status value appears in none of them.
                                    DataRow[] drOcc = dtOcc.Select("GuestStatus='0'");
                                    // Wait
                                    foreach (DataRow dr1 in drOcc)
                                    {
                                        int vOccId = Convert.ToInt32(dr1["OccId"]);
                                        string vOccName = Convert.ToString(dr1["OccName"]);
                                        Dictionary<string, string> Waiting;
                                        Waiting = new Dictionary<string, string>();
                                        Waiting.Add("OccId", Convert.ToString(vOccId));
                                        Waiting.Add("OccName", Convert.ToString(vOccName));


                                        DataTable dtT = ocGuest.GetUserOccEventTable(vUserId, vEventId, vOccId);
                                        if (dtT == null)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }
                                        if (dtT.Rows.Count == 0)
                                        {
                                            Waiting.Add("TableId", "");
                                            Waiting.Add("TableName", "");
                                        }
                                        else
                                        {
                                            int vTableId = 0;
                                            string vTableName = string.Empty;
                                            foreach (DataRow dr5 in dtT.Rows)
                                            {
                                                vTableId = Convert.ToInt32(dr5["TableId"]);
                                                vTableName = Convert.ToString(dr5["TableName"]);

                                            }
                                            Waiting.Add("TableId", Convert.ToString(vTableId));
                                            Waiting.Add("TableName", vTableName);

                                        }

                                        cm.Add(Waiting);
                                    }

                                    // An empty list is still added when the guest has no waiting
                                    // occurrences, keeping the entry's shape fixed.
                                    sub.Add("Waiting", cm);
                                }
                                #endregion
                                #region "Attend"
                                {
                                    var cm = new List<Dictionary<string, string>>();

                                    // Same loop as the Waiting region, reading status '1' rows
                                    // from the same dtOcc.
                                    DataRow[] drOcc = dtOcc.Select("GuestStatus='1'");
                                    // Attending
                                    foreach (DataRow dr1 in drOcc)
                                    {
                                        int vOccId = Convert.ToInt32(dr1["OccId"]);
                                        string vOccName = Convert.ToString(dr1["OccName"]);
                                        Dictionary<string, string> Attend;
                                        Attend = new Dictionary<string, string>();
                                        Attend.Add("OccId", Convert.ToString(vOccId));
                                        Attend.Add("OccName", Convert.ToString(vOccName));

                                        DataTable dtT = ocGuest.GetUserOccEventTable(vUserId, vEventId, vOccId);
                                        if (dtT == null)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }
                                        if (dtT.Rows.Count == 0)
                                        {
                                            Attend.Add("TableId", "");
                                            Attend.Add("TableName", "");
                                        }
                                        else
                                        {
                                            int vTableId = 0;
                                            string vTableName = string.Empty;
                                            foreach (DataRow dr5 in dtT.Rows)
                                            {
                                                vTableId = Convert.ToInt32(dr5["TableId"]);
                                                vTableName = Convert.ToString(dr5["TableName"]);

                                            }
                                            Attend.Add("TableId", Convert.ToString(vTableId));
                                            Attend.Add("TableName", vTableName);

                                        }
                                        cm.Add(Attend);
                                    }

                                    // The Attending list may be empty, but it is always present.
                                    sub.Add("Attending", cm);
                                }
                                #endregion
                                #region "Non-Attend"
                                {
                                    var cm = new List<Dictionary<string, string>>();

                                    // Status '2' rows form the non-attending list, with the same
                                    // table fallback and last-row rules.
                                    DataRow[] drOcc = dtOcc.Select("GuestStatus='2'");
                                    // Non-Attending
                                    foreach (DataRow dr1 in drOcc)
                                    {
                                        int vOccId = Convert.ToInt32(dr1["OccId"]);
                                        string vOccName = Convert.ToString(dr1["OccName"]);
                                        Dictionary<string, string> NonAttend;
                                        NonAttend = new Dictionary<string, string>();
                                        NonAttend.Add("OccId", Convert.ToString(vOccId));
                                        NonAttend.Add("OccName", Convert.ToString(vOccName));

                                        DataTable dtT = ocGuest.GetUserOccEventTable(vUserId, vEventId, vOccId);
                                        if (dtT == null)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }
                                        if (dtT.Rows.Count == 0)
                                        {
                                            NonAttend.Add("TableId", "");
                                            NonAttend.Add("TableName", "");
                                        }
                                        else
                                        {
                                            int vTableId = 0;
                                            string vTableName = string.Empty;
                                            foreach (DataRow dr5 in dtT.Rows)
                                            {
                                                vTableId = Convert.ToInt32(dr5["TableId"]);
                                                vTableName = Convert.ToString(dr5["TableName"]);

                                            }
                                            NonAttend.Add("TableId", Convert.ToString(vTableId));
                                            NonAttend.Add("TableName", vTableName);

                                        }
                                        cm.Add(NonAttend);
                                        
                                    }

                                    // After this line sub holds all nine keys: tag, UserId,
                                    // UserName, CompCount, ParentId, ParentName and the three
                                    // lists.
                                    sub.Add("NonAttending", cm);
                                }
                                #endregion
                                // Added without any condition, so in this branch sub is never
                                // empty and i always advances.
                                main.Add(sub);
                            }

                            // sub.Count is non-zero exactly when the row was added to main, so i
                            // advances only for listed guests and the next tag decision stays
                            // correct.
                            if (sub.Count > 0) i++;
                        }
                    }
                }


                // Wraps the list under the single key "Guests". With no qualifying guests the list
                // is empty rather than missing, so a caller can tell an empty result from a
                // failure, which returns "".
                cm4 = new Dictionary<string, object>();
                cm4.Add("Guests", main);

                // Serialization is left to giveJson, and its string is returned as is.
                return giveJson(cm4);


            }
            catch (Exception ex)
            {
                // Any exception ends here, including Convert failures on null ids and every thrown
                // ocGuest.ErrorLog message.
                cErrorFlag = true;
                // The method name is prefixed so the stored message shows which list builder
                // failed.
                cErrorLog = "GetGuestOccListJsonWithFilterNew :" + ex.Message;

                // The event id is appended only for the copy passed to objErr.GetErrorMessage;
                // cErrorLog keeps the message without it.
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                // Callers must treat an empty string as failure and read cErrorLog for the reason.
                return string.Empty;
            }
        }
        #endregion
    }
}
