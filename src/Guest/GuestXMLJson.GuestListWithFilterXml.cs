/*
 * Builds three XML files for an event from data-access calls on ocGuest and saves each to the path
 * passed in. The first is a guest list grouped by first letter and filtered by occasion and
 * attendance status; the second is a master file of lookup lists plus the event's occasions; the
 * third is one guest's occasions with their status. Each method creates a fresh XmlDocument with a
 * UTF-8 declaration and one root element, appends child elements row by row, and calls Save only
 * after the whole tree is built. A null table from ocGuest is treated as failure and becomes an
 * exception carrying ocGuest.ErrorLog. Every method calls ClearErrors first and, on any exception,
 * sets cErrorFlag, stores the method name and message in cErrorLog, logs it with the event id and
 * returns false instead of throwing.
 */
using System;
using System.Data;
using System.Linq;
using System.Xml;

namespace Guest
{
    public partial class GuestXMLJson
    {
        /// <summary>
        /// Writes a Guests document in which guests are grouped by the first character of
        /// FirstName, in the order chosen by vOrderBy, and each guest's occasions are those matched
        /// by vFOccId. vFAttend picks the filter: 0 keeps only guests with a waiting row
        /// (GuestStatus '0'), 1 only attending ('1'), 2 only non-attending ('2'). Any other value
        /// keeps every guest and fills all three lists. Returns true once the file is saved at
        /// vFilePath.
        /// </summary>
        public bool GetGuestOccListWithFilterXML(int vEventId, int vOrderBy, string vFOccId, int vFAttend, string vSearchStr, string vFilePath)
        {
            try
            {

                ClearErrors();

                // vOrderBy and vSearchStr go to the query, but output order is set mainly by the
                // group key string walked below. The row order of this table only matters within
                // one group, through what Select returns.
                DataTable objGuests = ocGuest.GetEventUserOrderBy(vEventId, vOrderBy, vSearchStr);
                if (objGuests == null)
                {
                    // A null table is how ocGuest reports failure here; its ErrorLog text becomes
                    // the exception message, and the catch below prefixes it with the method name.
                    throw (new Exception(ocGuest.ErrorLog));
                }
                string strOrderByAlphabate = string.Empty;
                // vOrderBy 1 gives keys A to Z; any other value, including 0 or negatives, gives Z
                // to A.
                if (vOrderBy == 1)
                {
                    strOrderByAlphabate = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
                }
                else
                {
                    strOrderByAlphabate = "ZYXWVUTSRQPONMLKJIHGFEDCBA";
                }
                // Appends, after the 26 letters, the uppercased first character of each FirstName
                // that is a letter or digit and not already in the alphabet, once each. The lambda
                // runs inside Concat before += assigns, so it tests against the plain alphabet,
                // and Distinct drops repeats among the extras. Example with Anna, 3D, Émile and
                // élise under order 1: 'A' is skipped and '3' then 'É' are added, giving A through
                // Z followed by 3É. An empty FirstName yields '\0', which fails IsLetterOrDigit.
                strOrderByAlphabate += string.Concat(objGuests.Rows.Cast<DataRow>().Select(guest => char.ToUpper(Convert.ToString(guest["FirstName"]).FirstOrDefault())).Where(c => char.IsLetterOrDigit(c) && strOrderByAlphabate.IndexOf(c) < 0).Distinct());
                XmlDocument doc = new XmlDocument();

                XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", "utf-8", null);
                doc.AppendChild(dec);

                XmlElement root = doc.CreateElement("Guests");
                doc.AppendChild(root);


                // Each character is one group. A key with no matching guests writes nothing, so
                // unused letters leave no trace in the file.
                foreach (char iGrp in strOrderByAlphabate)
                {
                    string strAlpha = Convert.ToString(iGrp);
                    DataRow[] foundRows;
                    // LIKE with a trailing % is a prefix match on the key. Unless the table's
                    // CaseSensitive is set, the comparison ignores case, so "anna" falls under
                    // 'A'.
                    foundRows = objGuests.Select("FirstName LIKE '" + strAlpha + "%'");
                    if (foundRows.Length != 0)
                    {
                        // Counts guests actually kept in this group. Only the first kept guest
                        // (iTag 0) carries the key in its tag element and later ones get an empty
                        // tag, so the letter appears once per group.
                        Int32 iTag = 0;
                        foreach (DataRow dRow in foundRows)
                        {
                            // UserId must convert to Int32 because it feeds the per-guest queries;
                            // a non-numeric value throws and the whole call returns false.
                            Int32 iuserId = Convert.ToInt32(dRow["UserId"]);
                            string struserFName = Convert.ToString(dRow["FirstName"]);
                            string struserLName = Convert.ToString(dRow["LastName"]);
                            #region Guest

                            // The Guest element is attached before the filter result is known. If
                            // the chosen branch adds no children, it is removed again at the end
                            // of the loop body.
                            XmlElement aGuest = doc.CreateElement("Guest");
                            root.AppendChild(aGuest);

                            // The guest's occasion rows are narrowed by vFOccId. Their GuestStatus
                            // values '0', '1' and '2' drive every filter below, compared as quoted
                            // text in Select.
                            DataTable objGuestOU = ocGuest.GetUserAllOneOcc(iuserId, vEventId, vFOccId);
                            if (objGuestOU == null)
                            {
                                throw (new Exception(ocGuest.ErrorLog));
                            }

                            // vFAttend 0 writes the guest only when at least one occasion row has
                            // GuestStatus '0'. Those rows fill Waitings, while Attendings and
                            // NonAttendings stay empty.
                            if (vFAttend == 0)
                            {
                                #region All

                                DataRow[] foundWaiting;
                                foundWaiting = objGuestOU.Select("GuestStatus='0'");
                                if (foundWaiting.Length != 0)
                                {


                                    // Because iTag only advances for kept guests, a first row that
                                    // fails the filter does not take the group letter with it.
                                    if (iTag == 0)
                                    {
                                        XmlElement tag = doc.CreateElement("tag");
                                        tag.InnerText = strAlpha;
                                        aGuest.AppendChild(tag);
                                    }
                                    else
                                    {
                                        XmlElement tag = doc.CreateElement("tag");
                                        tag.InnerText = "";
                                        aGuest.AppendChild(tag);
                                    }

                                    #region  UserID and UserName
                                    XmlElement userid = doc.CreateElement("UserId");
                                    userid.InnerText = Convert.ToString(dRow["UserId"]);
                                    aGuest.AppendChild(userid);

       
                                    XmlElement username = doc.CreateElement("UserName");
                                    // UserName is FirstName, one space, LastName, so an empty last
                                    // name leaves a trailing space.
                                    username.InnerText = Convert.ToString(dRow["FirstName"]) + " " + Convert.ToString(dRow["LastName"]);
                                    aGuest.AppendChild(username);

                                    #endregion

                                    #region Parent

                                    // Runs one extra parent query for each guest that passes the
                                    // filter, on top of GetUserAllOneOcc. A null result aborts the
                                    // whole file.
                                    DataTable objGuestP = ocGuest.GetCompParentName(iuserId, vEventId);
                                    if (objGuestP == null)
                                    {
                                        throw (new Exception(ocGuest.ErrorLog));
                                    }

                                    Int32 iPUID = 0;
                                    string strPUName = string.Empty;
                                    // If several rows come back, the last one wins. With no rows,
                                    // ParentId stays 0 and ParentName empty, and both elements are
                                    // still written.
                                    foreach (DataRow dRow1 in objGuestP.Rows)
                                    {
                                        iPUID = Convert.ToInt32(dRow1["UserId"]);
                                        strPUName = Convert.ToString(dRow1["FirstName"]) + " " + Convert.ToString(dRow1["LastName"]);
                                    }

                                    XmlElement ParentId = doc.CreateElement("ParentId");
                                    ParentId.InnerText = Convert.ToString(iPUID);
                                    aGuest.AppendChild(ParentId);


                                    XmlElement ParentName = doc.CreateElement("ParentName");
                                    ParentName.InnerText = strPUName;
                                    aGuest.AppendChild(ParentName);


                                    #endregion

                                    #region Waitings
                                    // Writes one Waiting child per matched occasion row, each
                                    // holding OccId and OccName as text.
                                    XmlElement waitings = doc.CreateElement("Waitings");
                                    aGuest.AppendChild(waitings);
                                    foreach (DataRow dRow1 in foundWaiting)
                                    {
                                        Int32 iOccId = Convert.ToInt32(dRow1["OccId"]);
                                        string strOccName = Convert.ToString(dRow1["OccName"]);
                                        XmlElement waiting = doc.CreateElement("Waiting");
                                        waitings.AppendChild(waiting);
                                        XmlElement occid = doc.CreateElement("OccId");
                                        occid.InnerText = Convert.ToString(iOccId);
                                        waiting.AppendChild(occid);
                                        XmlElement occname = doc.CreateElement("OccName");
                                        occname.InnerText = Convert.ToString(strOccName);
                                        waiting.AppendChild(occname);
                                    }
                                    #endregion

                                    #region Attendings

                                    // Attendings and NonAttendings are written empty so every kept
                                    // guest has the same eight children in the same order in every
                                    // filter mode: tag, UserId, UserName, ParentId, ParentName,
                                    // Waitings, Attendings, NonAttendings.
                                    XmlElement attendings = doc.CreateElement("Attendings");

                                    aGuest.AppendChild(attendings);

                                    #endregion

                                    #region NonAttending

                                    XmlElement Nattendings = doc.CreateElement("NonAttendings");

                                    aGuest.AppendChild(Nattendings);
                                    #endregion

                                }


                                #endregion
                            }
                            else if (vFAttend == 1)
                            {
                                #region Attend
                                //Filters with Attenting
                                //-----------------------
                                DataRow[] foundAttend;
                                // vFAttend 1 uses the same shape as mode 0, but keeps the guest
                                // only when a row has GuestStatus '1', and those rows fill
                                // Attendings.
                                foundAttend = objGuestOU.Select("GuestStatus='1'");
                                if (foundAttend.Length != 0)
                                {
                                    if (iTag == 0)
                                    {
                                        XmlElement tag = doc.CreateElement("tag");
                                        tag.InnerText = strAlpha;
                                        aGuest.AppendChild(tag);
                                    }
                                    else
                                    {
                                        XmlElement tag = doc.CreateElement("tag");
                                        tag.InnerText = "";
                                        aGuest.AppendChild(tag);
                                    }
                                    #region  UserID and UserName

                                    XmlElement userid = doc.CreateElement("UserId");
                                    userid.InnerText = Convert.ToString(dRow["UserId"]);
                                    aGuest.AppendChild(userid);

                                    XmlElement username = doc.CreateElement("UserName");
                                    username.InnerText = Convert.ToString(dRow["FirstName"]) + " " + Convert.ToString(dRow["LastName"]);
                                    aGuest.AppendChild(username);

                                    #endregion

                                    #region Parent

                                    // Uses the same parent rule as mode 0: the last row wins, and
                                    // an empty result gives 0 and an empty name.
                                    DataTable objGuestP = ocGuest.GetCompParentName(iuserId, vEventId);
                                    if (objGuestP == null)
                                    {
                                        throw (new Exception(ocGuest.ErrorLog));
                                    }

                                    Int32 iPUID = 0;
                                    string strPUName = string.Empty;
                                    foreach (DataRow dRow1 in objGuestP.Rows)
                                    {
                                        iPUID = Convert.ToInt32(dRow1["UserId"]);
                                        strPUName = Convert.ToString(dRow1["FirstName"]) + " " + Convert.ToString(dRow1["LastName"]);
                                    }

                                    XmlElement ParentId = doc.CreateElement("ParentId");
                                    ParentId.InnerText = Convert.ToString(iPUID);
                                    aGuest.AppendChild(ParentId);

           
                                    XmlElement ParentName = doc.CreateElement("ParentName");
                                    ParentName.InnerText = strPUName;
                                    aGuest.AppendChild(ParentName);

                                    #endregion

                                    #region Waitings
                                    // Left empty in this mode, kept only for the fixed element
                                    // order.
                                    XmlElement waitings = doc.CreateElement("Waitings");
                                    aGuest.AppendChild(waitings);
                                    #endregion

                                    #region Attendings

                                    XmlElement attendings = doc.CreateElement("Attendings");
                                    aGuest.AppendChild(attendings);
                                    // Writes one Attending child per row with GuestStatus '1',
                                    // each holding OccId and OccName.
                                    foreach (DataRow dRow1 in foundAttend)
                                    {
                                        Int32 iOccId = Convert.ToInt32(dRow1["OccId"]);
                                        string strOccName = Convert.ToString(dRow1["OccName"]);
                                        XmlElement attending = doc.CreateElement("Attending");
                                        attendings.AppendChild(attending);
                                        XmlElement occid = doc.CreateElement("OccId");
                                        occid.InnerText = Convert.ToString(iOccId);
                                        attending.AppendChild(occid);
                                        XmlElement occname = doc.CreateElement("OccName");
                                        occname.InnerText = Convert.ToString(strOccName);
                                        attending.AppendChild(occname);
                                    }
                                    #endregion

                                    #region NonAttending

                                    XmlElement Nattendings = doc.CreateElement("NonAttendings");

                                    aGuest.AppendChild(Nattendings);
                                    #endregion

                                }

                                #endregion

                            }
                            else if (vFAttend == 2)
                            {
                                #region NonAttend
                                //Filters with Non-Attending
                                //---------------------------
                                DataRow[] foundNAttend;
                                // vFAttend 2 keeps the guest only when a row has GuestStatus '2'.
                                // Those rows fill NonAttendings, while Waitings and Attendings
                                // stay empty.
                                foundNAttend = objGuestOU.Select("GuestStatus='2'");
                                if (foundNAttend.Length != 0)
                                {
                                    if (iTag == 0)
                                    {
                                        XmlElement tag = doc.CreateElement("tag");
                                        tag.InnerText = strAlpha;
                                        aGuest.AppendChild(tag);
                                    }
                                    else
                                    {
                                        XmlElement tag = doc.CreateElement("tag");
                                        tag.InnerText = "";
                                        aGuest.AppendChild(tag);
                                    }

                                    #region  UserID and UserName

                                    XmlElement userid = doc.CreateElement("UserId");
                                    userid.InnerText = Convert.ToString(dRow["UserId"]);
                                    aGuest.AppendChild(userid);

                                    XmlElement username = doc.CreateElement("UserName");
                                    username.InnerText = Convert.ToString(dRow["FirstName"]) + " " + Convert.ToString(dRow["LastName"]);
                                    aGuest.AppendChild(username);
                                    #endregion

                                    #region Parent

                                    // Uses the same parent rule as the other modes.
                                    DataTable objGuestP = ocGuest.GetCompParentName(iuserId, vEventId);
                                    if (objGuestP == null)
                                    {
                                        throw (new Exception(ocGuest.ErrorLog));
                                    }

                                    Int32 iPUID = 0;
                                    string strPUName = string.Empty;
                                    foreach (DataRow dRow1 in objGuestP.Rows)
                                    {
                                        iPUID = Convert.ToInt32(dRow1["UserId"]);
                                        strPUName = Convert.ToString(dRow1["FirstName"]) + " " + Convert.ToString(dRow1["LastName"]);
                                    }

                                    XmlElement ParentId = doc.CreateElement("ParentId");
                                    ParentId.InnerText = Convert.ToString(iPUID);
                                    aGuest.AppendChild(ParentId);

   
                                    XmlElement ParentName = doc.CreateElement("ParentName");
                                    ParentName.InnerText = strPUName;
                                    aGuest.AppendChild(ParentName);

                                    #endregion

                                    #region Waitings
                                    XmlElement waitings = doc.CreateElement("Waitings");
                                    aGuest.AppendChild(waitings);
                                    #endregion

                                    #region Attendings

                                    XmlElement attendings = doc.CreateElement("Attendings");

                                    aGuest.AppendChild(attendings);
                                    #endregion

                                    #region NonAttending

                                    XmlElement Nattendings = doc.CreateElement("NonAttendings");
                                    aGuest.AppendChild(Nattendings);


                                    // Writes one NonAttending child per row with GuestStatus '2'.
                                    foreach (DataRow dRow1 in foundNAttend)
                                    {
                                        Int32 iOccId = Convert.ToInt32(dRow1["OccId"]);
                                        string strOccName = Convert.ToString(dRow1["OccName"]);
                                        XmlElement Nattending = doc.CreateElement("NonAttending");
                                        Nattendings.AppendChild(Nattending);
                                        XmlElement occid = doc.CreateElement("OccId");
                                        occid.InnerText = Convert.ToString(iOccId);
                                        Nattending.AppendChild(occid);
                                        XmlElement occname = doc.CreateElement("OccName");
                                        occname.InnerText = Convert.ToString(strOccName);
                                        Nattending.AppendChild(occname);
                                    }

                                    #endregion


                                }

                                #endregion
                            }
                            else
                            {
                                #region else

                                // Any other vFAttend value applies no status check, so every guest
                                // in the group is written. A guest with no occasion rows still
                                // appears, with all three lists empty.
                                if (iTag == 0)
                                {
                                    XmlElement tag = doc.CreateElement("tag");
                                    tag.InnerText = strAlpha;
                                    aGuest.AppendChild(tag);
                                }
                                else
                                {
                                    XmlElement tag = doc.CreateElement("tag");
                                    tag.InnerText = "";
                                    aGuest.AppendChild(tag);
                                }

                                #region  UserID and UserName

                                XmlElement userid = doc.CreateElement("UserId");
                                userid.InnerText = Convert.ToString(dRow["UserId"]);
                                aGuest.AppendChild(userid);

                                XmlElement username = doc.CreateElement("UserName");
                                username.InnerText = Convert.ToString(dRow["FirstName"]) + " " + Convert.ToString(dRow["LastName"]);
                                aGuest.AppendChild(username);

                                #endregion

                                #region Parent

                                // The parent query runs for every guest in this mode, since no
                                // guest is filtered out.
                                DataTable objGuestP = ocGuest.GetCompParentName(iuserId, vEventId);
                                if (objGuestP == null)
                                {
                                    throw (new Exception(ocGuest.ErrorLog));
                                }

                                Int32 iPUID = 0;
                                string strPUName = string.Empty;
                                foreach (DataRow dRow1 in objGuestP.Rows)
                                {
                                    iPUID = Convert.ToInt32(dRow1["UserId"]);
                                    strPUName = Convert.ToString(dRow1["FirstName"]) + " " + Convert.ToString(dRow1["LastName"]);
                                }

                                XmlElement ParentId = doc.CreateElement("ParentId");
                                ParentId.InnerText = Convert.ToString(iPUID);
                                aGuest.AppendChild(ParentId);

     
                                XmlElement ParentName = doc.CreateElement("ParentName");
                                ParentName.InnerText = strPUName;
                                aGuest.AppendChild(ParentName);

                                #endregion

                                #region Waitings
                                DataRow[] foundWaiting;
                                // All three status sets come from the same objGuestOU. A row whose
                                // GuestStatus is none of '0', '1' or '2' appears in no list.
                                foundWaiting = objGuestOU.Select("GuestStatus='0'");
                                XmlElement waitings = doc.CreateElement("Waitings");
                                aGuest.AppendChild(waitings);
                                // A guest can appear in several lists at once, one entry per
                                // occasion row, according to each row's status.
                                foreach (DataRow dRow1 in foundWaiting)
                                {
                                    Int32 iOccId = Convert.ToInt32(dRow1["OccId"]);
                                    string strOccName = Convert.ToString(dRow1["OccName"]);
                                    XmlElement waiting = doc.CreateElement("Waiting");
                                    waitings.AppendChild(waiting);
                                    XmlElement occid = doc.CreateElement("OccId");
                                    occid.InnerText = Convert.ToString(iOccId);
                                    waiting.AppendChild(occid);
                                    XmlElement occname = doc.CreateElement("OccName");
                                    occname.InnerText = Convert.ToString(strOccName);
                                    waiting.AppendChild(occname);
                                }
                                #endregion

                                #region Attendings

                                DataRow[] foundAttend;
                                // Selects attending rows from the same table as the waiting rows
                                // above.
                                foundAttend = objGuestOU.Select("GuestStatus='1'");
                                XmlElement attendings = doc.CreateElement("Attendings");
                                aGuest.AppendChild(attendings);
                                foreach (DataRow dRow1 in foundAttend)
                                {
                                    Int32 iOccId = Convert.ToInt32(dRow1["OccId"]);
                                    string strOccName = Convert.ToString(dRow1["OccName"]);
                                    XmlElement attending = doc.CreateElement("Attending");
                                    attendings.AppendChild(attending);
                                    XmlElement occid = doc.CreateElement("OccId");
                                    occid.InnerText = Convert.ToString(iOccId);
                                    attending.AppendChild(occid);
                                    XmlElement occname = doc.CreateElement("OccName");
                                    occname.InnerText = Convert.ToString(strOccName);
                                    attending.AppendChild(occname);
                                }
                                #endregion


                                #region NonAttending

                                DataRow[] foundNAttend;
                                // Selects non-attending rows the same way; this list comes last in
                                // the element order.
                                foundNAttend = objGuestOU.Select("GuestStatus='2'");
                                XmlElement Nattendings = doc.CreateElement("NonAttendings");
                                aGuest.AppendChild(Nattendings);
                                foreach (DataRow dRow1 in foundNAttend)
                                {
                                    Int32 iOccId = Convert.ToInt32(dRow1["OccId"]);
                                    string strOccName = Convert.ToString(dRow1["OccName"]);
                                    XmlElement Nattending = doc.CreateElement("NonAttending");
                                    Nattendings.AppendChild(Nattending);
                                    XmlElement occid = doc.CreateElement("OccId");
                                    occid.InnerText = Convert.ToString(iOccId);
                                    Nattending.AppendChild(occid);
                                    XmlElement occname = doc.CreateElement("OccName");
                                    occname.InnerText = Convert.ToString(strOccName);
                                    Nattending.AppendChild(occname);
                                }
                                #endregion

                                #endregion

                            }


                            // Only the three filtered branches can leave aGuest empty. Removing it
                            // and skipping iTag++ keeps the group letter on the first guest that
                            // is really written.
                            if (!aGuest.HasChildNodes)
                            {
                                root.RemoveChild(aGuest);
                                continue;
                            }

                            iTag++;

                            #endregion
                        }
                    }

                }

                // The file is written only after every group is processed, so an exception before
                // this point leaves the file at vFilePath untouched by this call.
                doc.Save(vFilePath);

                return true;
            }
            catch (Exception ex)
            {
                // Errors from ocGuest, DataRow conversions or Save all end here. The caller gets
                // false and can read cErrorFlag and cErrorLog; the logged text also carries the
                // event id.
                cErrorFlag = true;
                cErrorLog = "GetGuestOccListWithFilterXML :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                return false;
            }
        }

        /// <summary>
        /// Writes a Masters document with six lookup lists and the occasions of vEventId. Each
        /// occasion is flagged by whether CheckEventTable returned rows for it.
        /// </summary>
        public bool MasterXML(string vFilePath, Int32 vEventId)
        {
            try
            {
                ClearErrors();
                XmlDocument doc = new XmlDocument();

                XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", "utf-8", null);
                doc.AppendChild(dec);

                XmlElement root = doc.CreateElement("Masters");
                doc.AppendChild(root);

                #region Menu,Gender. Group Type,Role and Guest Type

                // All six lookup tables are fetched before any element is built, so a null from
                // any of them aborts before the tree grows. The write order below, with Relations
                // first, differs from this fetch order.
                DataTable dtMenu = ocGuest.GetMenuMaster();
                if (dtMenu == null)
                {
                    throw (new Exception(ocGuest.ErrorLog));
                }

                DataTable dtRelation = ocGuest.GetRelationMaster();
                if (dtRelation == null)
                {
                    throw (new Exception(ocGuest.ErrorLog));
                }

                DataTable dtGender = ocGuest.GetGenderMaster();
                if (dtGender == null)
                {
                    throw (new Exception(ocGuest.ErrorLog));
                }

                DataTable dtGroup = ocGuest.GetGuestGroup();
                if (dtGroup == null)
                {
                    throw (new Exception(ocGuest.ErrorLog));
                }

                DataTable dtRole = ocGuest.GetRoleMaster();
                if (dtRole == null)
                {
                    throw (new Exception(ocGuest.ErrorLog));
                }
                DataTable dtGType = ocGuest.GetGuestTypeMaster();
                if (dtGType == null)
                {
                    throw (new Exception(ocGuest.ErrorLog));
                }



                // Each lookup list holds one child per row, with an id and a name element copied
                // as text from columns of the same names.
                XmlElement relation = doc.CreateElement("Relations");
                root.AppendChild(relation);

                foreach (DataRow dRow in dtRelation.Rows)
                {
                    XmlElement rel = doc.CreateElement("Relation");
                    relation.AppendChild(rel);
                    XmlElement relId = doc.CreateElement("RelationId");
                    relId.InnerText = Convert.ToString(dRow["RelationId"]);
                    rel.AppendChild(relId);
                    XmlElement relName = doc.CreateElement("RelationName");
                    relName.InnerText = Convert.ToString(dRow["RelationName"]);
                    rel.AppendChild(relName);
                }


                XmlElement menu = doc.CreateElement("Menus");
                root.AppendChild(menu);

                // Menus are written second even though the menu table was fetched first.
                foreach (DataRow dRow in dtMenu.Rows)
                {
                    XmlElement mn = doc.CreateElement("Menu");
                    menu.AppendChild(mn);
                    XmlElement mnId = doc.CreateElement("MenuId");
                    mnId.InnerText = Convert.ToString(dRow["MenuId"]);
                    mn.AppendChild(mnId);
                    XmlElement mnName = doc.CreateElement("MenuName");
                    mnName.InnerText = Convert.ToString(dRow["MenuName"]);
                    mn.AppendChild(mnName);
                }

                XmlElement gender = doc.CreateElement("Genders");
                root.AppendChild(gender);

                foreach (DataRow dRow in dtGender.Rows)
                {
                    XmlElement gen = doc.CreateElement("Gender");
                    gender.AppendChild(gen);
                    XmlElement genId = doc.CreateElement("GenderId");
                    genId.InnerText = Convert.ToString(dRow["GenderId"]);
                    gen.AppendChild(genId);
                    XmlElement genName = doc.CreateElement("GenderName");
                    genName.InnerText = Convert.ToString(dRow["GenderName"]);
                    gen.AppendChild(genName);
                }

                XmlElement group = doc.CreateElement("GroupTypes");
                root.AppendChild(group);

                // Group elements use the column names GGroupId and GGroupName unchanged.
                foreach (DataRow dRow in dtGroup.Rows)
                {
                    XmlElement grp = doc.CreateElement("GroupType");
                    group.AppendChild(grp);
                    XmlElement grpId = doc.CreateElement("GGroupId");
                    grpId.InnerText = Convert.ToString(dRow["GGroupId"]);
                    grp.AppendChild(grpId);
                    XmlElement grpName = doc.CreateElement("GGroupName");
                    grpName.InnerText = Convert.ToString(dRow["GGroupName"]);
                    grp.AppendChild(grpName);
                }

                XmlElement role = doc.CreateElement("Roles");
                root.AppendChild(role);

                foreach (DataRow dRow in dtRole.Rows)
                {
                    XmlElement rol = doc.CreateElement("Role");
                    role.AppendChild(rol);
                    XmlElement rolId = doc.CreateElement("RoleId");
                    rolId.InnerText = Convert.ToString(dRow["RoleId"]);
                    rol.AppendChild(rolId);
                    XmlElement rolName = doc.CreateElement("RoleName");
                    rolName.InnerText = Convert.ToString(dRow["RoleName"]);
                    rol.AppendChild(rolName);
                }

                // Guest types are written last among the lookup lists.
                XmlElement gstType = doc.CreateElement("GuestTypes");
                root.AppendChild(gstType);

                foreach (DataRow dRow in dtGType.Rows)
                {
                    XmlElement gst = doc.CreateElement("GuestType");
                    gstType.AppendChild(gst);
                    XmlElement gstId = doc.CreateElement("GTypeId");
                    gstId.InnerText = Convert.ToString(dRow["GTypeId"]);
                    gst.AppendChild(gstId);
                    XmlElement gstName = doc.CreateElement("GuestTypeName");
                    // The GuestType column is written under the element name GuestTypeName, unlike
                    // the other lists, where element and column names match.
                    gstName.InnerText = Convert.ToString(dRow["GuestType"]);
                    gst.AppendChild(gstName);
                }



                #endregion

                // Returns the occasions of the event. Each row becomes one Occ element and costs
                // one extra CheckEventTable query.
                DataTable dtStatus = ocGuest.GetEventMaster(vEventId);
                if (dtStatus == null)
                {
                    throw (new Exception(ocGuest.ErrorLog));
                }

                XmlElement events = doc.CreateElement("Events");
                root.AppendChild(events);

                foreach (DataRow dRow in dtStatus.Rows)
                {
                    Int32 iOccId = Convert.ToInt32(dRow["OccId"]);

                    Int32 iVenueId = Convert.ToInt32(dRow["VenueId"]);
                    string strVenueName = Convert.ToString(dRow["VenueName"]);
                    string strOccName = Convert.ToString(dRow["OccName"]);
                    // Convert.ToDateTime throws on a value it cannot convert, including DBNull.
                    // That sends the whole call to the catch, and no file is written.
                    DateTime odtOccDate = Convert.ToDateTime(dRow["OccDate"]);
                    DateTime odtOccTime = Convert.ToDateTime(dRow["OccTime"]);
                    string strDiscription = Convert.ToString(dRow["Discription"]);
                    string strOccImage = Convert.ToString(dRow["OccImage"]);
                    string strOccImagename = string.Empty;

                    // ImageURL is empty when OccImage is empty; otherwise it is GetURL() plus
                    // Eventimage//, the OccId, // and the file name. For example, occasion 12 with
                    // a.jpg gives GetURL() + "Eventimage//12//a.jpg".
                    if (strOccImage != "")
                    {
                        string ImageSourceFolder = ocComm.GetURL() + "Eventimage//" + iOccId;

                        strOccImagename = ImageSourceFolder + "//" + strOccImage;
                    }

                    // Only whether rows come back matters here; the result sets TableStatus below.
                    DataTable dtTblStatus = ocGuest.CheckEventTable(iOccId, vEventId);
                    if (dtTblStatus == null)
                    {
                        throw (new Exception(ocGuest.ErrorLog));
                    }

                    XmlElement evt = doc.CreateElement("Occ");
                    events.AppendChild(evt);
                    XmlElement evtId = doc.CreateElement("OccId");
                    evtId.InnerText = Convert.ToString(iOccId);
                    evt.AppendChild(evtId);
                    XmlElement evtvenueId = doc.CreateElement("VenueId");
                    evtvenueId.InnerText = Convert.ToString(iVenueId);
                    evt.AppendChild(evtvenueId);
                    XmlElement evtvenueName = doc.CreateElement("VenueName");
                    evtvenueName.InnerText = Convert.ToString(strVenueName);
                    evt.AppendChild(evtvenueName);
                    XmlElement evtName = doc.CreateElement("OccName");
                    evtName.InnerText = Convert.ToString(strOccName);
                    evt.AppendChild(evtName);
                    XmlElement evtDate = doc.CreateElement("OccDate");
                    // Uses fixed patterns independent of culture: day-month-year with dashes, and
                    // a 24-hour time, so 2:05 PM becomes 14:05.
                    evtDate.InnerText = Convert.ToDateTime(odtOccDate).ToString("dd-MM-yyyy");
                    evt.AppendChild(evtDate);
                    XmlElement evtTime = doc.CreateElement("OccTime");
                    evtTime.InnerText = Convert.ToDateTime(odtOccTime).ToString("HH:mm");
                    evt.AppendChild(evtTime);
                    XmlElement evtDiscription = doc.CreateElement("Discription");
                    evtDiscription.InnerText = Convert.ToString(strDiscription);
                    evt.AppendChild(evtDiscription);
                    XmlElement evtIMG = doc.CreateElement("ImageURL");
                    evtIMG.InnerText = Convert.ToString(strOccImagename);
                    evt.AppendChild(evtIMG);

                    // TableStatus is "1" when CheckEventTable returned at least one row for this
                    // occasion and "0" otherwise; only the row count is used.
                    if (dtTblStatus.Rows.Count > 0)
                    {
                        XmlElement evtTBL = doc.CreateElement("TableStatus");
                        evtTBL.InnerText = "1";
                        evt.AppendChild(evtTBL);
                    }
                    else
                    {
                        XmlElement evtTBL = doc.CreateElement("TableStatus");
                        evtTBL.InnerText = "0";
                        evt.AppendChild(evtTBL);
                    }
                }



                // As in the guest list, the file is saved only after every occasion has been
                // processed.
                doc.Save(vFilePath);
                return true;
            }
            catch (Exception ex)
            {
                // Failures here use the same error path as the guest list, prefixed with
                // MasterXML.
                cErrorFlag = true;
                cErrorLog = "MasterXML :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                return false;
            }
        }

        /// <summary>
        /// Writes a GuestOcc document with one GuestDetails element per occasion row returned for
        /// vUserId in vEventId, including the user's status for that occasion.
        /// </summary>
        public bool GetGuestOccassionXML(int vUserId, int vEventId, string vFilePath)
        {
            try
            {
                ClearErrors();
                DataTable objGuestOcc = ocGuest.GetGuestOccassion(vUserId, vEventId);
                if (objGuestOcc == null)
                {
                    throw (new Exception(ocGuest.ErrorLog));
                }

                XmlDocument doc = new XmlDocument();

                XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", "utf-8", null);
                doc.AppendChild(dec);

                XmlElement root = doc.CreateElement("GuestOcc");
                doc.AppendChild(root);

                // Each row gives one GuestDetails element with ten children, ending with
                // GuestStatus and OccTableId.
                foreach (DataRow dRow in objGuestOcc.Rows)
                {
                    XmlElement event1 = doc.CreateElement("GuestDetails");
                    root.AppendChild(event1);

                    XmlElement Uid = doc.CreateElement("UserId");
                    Uid.InnerText = Convert.ToString(dRow["UserId"]);
                    event1.AppendChild(Uid);
                    XmlElement Usrname = doc.CreateElement("UserName");
                    Usrname.InnerText = Convert.ToString(dRow["UserName"]);
                    event1.AppendChild(Usrname);

                    XmlElement occId = doc.CreateElement("OccId");
                    occId.InnerText = Convert.ToString(dRow["OccId"]);
                    event1.AppendChild(occId);
                    // OccId is converted to Int32 for the image path and the status lookup; a
                    // non-numeric value throws and ends in the catch.
                    Int32 iOccId = Convert.ToInt32(dRow["OccId"]);

                    XmlElement occName = doc.CreateElement("OccName");
                    occName.InnerText = Convert.ToString(dRow["OccName"]);
                    event1.AppendChild(occName);

                    XmlElement occDate = doc.CreateElement("OccDate");
                    // OccDate and OccTime are written with Convert.ToString, so the text follows
                    // the column's type and the current culture, unlike the fixed formats in
                    // MasterXML.
                    occDate.InnerText = Convert.ToString(dRow["OccDate"]);
                    event1.AppendChild(occDate);

                    XmlElement occTime = doc.CreateElement("OccTime");
                    occTime.InnerText = Convert.ToString(dRow["OccTime"]);
                    event1.AppendChild(occTime);

                    XmlElement venueId = doc.CreateElement("VenueId");
                    venueId.InnerText = Convert.ToString(dRow["VenueId"]);
                    event1.AppendChild(venueId);

                    XmlElement venueName = doc.CreateElement("VenueName");
                    venueName.InnerText = Convert.ToString(dRow["VenueName"]);
                    event1.AppendChild(venueName);

                    // Builds the image path the same way as MasterXML, but from the EventImage
                    // column; empty means no ImageURL text.
                    string strOccImage = Convert.ToString(dRow["EventImage"]);
                    string strOccImagename = string.Empty;

                    if (strOccImage != "")
                    {
                        string ImageSourceFolder = ocComm.GetURL() + "Eventimage//" + iOccId;

                        strOccImagename = ImageSourceFolder + "//" + strOccImage;
                    }

                    XmlElement EventImg = doc.CreateElement("ImageURL");
                    EventImg.InnerText = Convert.ToString(strOccImagename);
                    event1.AppendChild(EventImg);

                    // GetGuestOccStatus returns an int rather than null, so 0 is ambiguous.
                    // ErrorFlag is checked only then, to tell a failure from a real status 0; a
                    // nonzero result is written without checking ErrorFlag.
                    Int32 iGuestStatus = ocGuest.GetGuestOccStatus(iOccId, vUserId);
                    if (iGuestStatus == 0)
                    {
                        if (ocGuest.ErrorFlag)
                        {
                            throw (new Exception(ocGuest.ErrorLog));
                        }
                    }

                    XmlElement guestStatus = doc.CreateElement("GuestStatus");
                    guestStatus.InnerText = Convert.ToString(iGuestStatus);
                    event1.AppendChild(guestStatus);

                    XmlElement occTableId = doc.CreateElement("OccTableId");
                    // OccTableId is copied as text, so an empty column value gives an empty
                    // element.
                    occTableId.InnerText = Convert.ToString(dRow["OccTableId"]);
                    event1.AppendChild(occTableId);

                }

                // Saving only at the end means an exception on any row leaves the file at
                // vFilePath untouched by this call.
                doc.Save(vFilePath);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                // The log text is prefixed with this method's name so it can be told apart from
                // the other two writers.
                cErrorLog = "GetGuestOccassionXML :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                return false;
            }
        }


    }
}
