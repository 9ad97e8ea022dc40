/*
 * Builds an XML file that lists the guests of one group in one event, narrowed by their answer
 * status per occurrence, and saves it to pfilepath. GetGuestOccListFilterGroupXML first picks its
 * guest source by the caller's event role. Role 4 gets a caller-specific list with each guest
 * followed by their companions; any other role gets the event's full ordered list. It then keeps
 * only the rows of the requested group, sorted by first name. For each kept guest it queries
 * companion counts, occurrence rows, parent companion and seating through ocGuest, and writes a
 * User element when the vFAttend filter admits that guest. Any failed lookup becomes an exception
 * caught at the end, which sets cErrorFlag and cErrorLog and returns false.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;

namespace Guest {
    public partial class GuestXMLWeb
    {


        /// <summary>
        /// filterした状態の人がグループで表示する&全員
        /// 自分のもの
        /// vEventID:EventID
        /// vOrderBy:並び替え
        /// vFOccId:OccID
        /// vFAttend:出欠状況（0：未回答、1：出席、2：欠席、4：出欠情報なし、その他：すべて）
        /// vGroupId:SGroup.GroupID
        /// vLUserId:自分のID
        /// pFilePath:XMLが保存されるハードディスク内のパス
        /// </summary>
        /// <param name="vEventId"></param>
        /// <param name="vOrderBy"></param>
        /// <param name="vFOccId"></param>
        /// <param name="vFAttend"></param>
        /// <param name="vGroupId"></param>
        /// <param name="vLUserId"></param>
        /// <param name="pfilepath"></param>
        /// <returns></returns>
        public bool GetGuestOccListFilterGroupXML(int vEventId, int vOrderBy, string vFOccId, int vFAttend, int vGroupId, int vLUserId, string pfilepath)
        {
            // Every failure below lands in the single catch at the end of the method. That
            // includes an explicit throw carrying ocGuest.ErrorLog, a Convert on a DBNull column,
            // and a write error from Save. The method therefore never throws to its caller and
            // reports problems only through its bool result and cErrorLog.
            try
            {
                //初期化
                ClearErrors();

                //省略
                string vAlpha = string.Empty;

                //権限を取得

                int cGuestEventRole = ocGuest.GetUserEventRole(vLUserId, vEventId);
                // A role of 0 can be a real answer or a failed lookup, so the code throws only
                // when ocGuest.ErrorFlag is also set. With the flag clear, role 0 falls through
                // and is handled like any role other than 4, which means it reads the event-wide
                // guest list in the else branch.
                if (cGuestEventRole == 0)
                {
                    if (ocGuest.ErrorFlag) throw new Exception(ocGuest.ErrorLog);
                }

                 
                // The empty table made here is kept only on the role-4 path. The else branch
                // replaces it with whatever GetEventUserOrderBy returns, so the five-column schema
                // declared below applies to role 4 alone.
                DataTable cDataTable = new DataTable();
                // Role 4 takes its guests from GetEventUserAddLUser, which is also given the
                // caller's id, instead of from the event-wide list. It then expands each listed
                // guest with that guest's companions.
                if (cGuestEventRole == 4)
                {
                    cDataTable.Columns.Add("UserId");
                    cDataTable.Columns.Add("FirstName");
                    cDataTable.Columns.Add("LastName");
                    // GuestGroupId is typed Int32, so the later group filter compares integers.
                    // For vGroupId 7 the filter is GuestGroupId='7', and the quoted literal is
                    // converted to the column's type. The other four columns are added without a
                    // type and therefore hold strings.
                    cDataTable.Columns.Add("GuestGroupId", typeof(Int32));
                    cDataTable.Columns.Add("CreatedName");

                    DataTable cBotDataTable = ocGuest.GetEventUserAddLUser(vEventId, vOrderBy, vAlpha, vLUserId);
                    // A null table, not an empty one, is the failure signal. An empty table simply
                    // produces a group with GroupCount 0 and no Users element.
                    if (cBotDataTable == null) throw new Exception(ocGuest.ErrorLog);

                    // Each listed user is copied first and is immediately followed by that user's
                    // companions. For users A and B, where A has companions A1 and A2, the rows
                    // become A, A1, A2, B. This order is later replaced by the FirstName sort in
                    // the group Select.
                    foreach (DataRow cDataRow in cBotDataTable.Rows)
                    {
                        // Convert.ToInt32 throws on a DBNull UserId or GuestGroupId, which aborts
                        // the whole export through the catch. Convert.ToString turns a DBNull name
                        // into an empty string instead.
                        Int32 vRUserId = Convert.ToInt32(cDataRow["UserId"]);
                        string vRFirstName = Convert.ToString(cDataRow["FirstName"]);
                        string vRLastName = Convert.ToString(cDataRow["LastName"]);
                        Int32 vRGroupId = Convert.ToInt32(cDataRow["GuestGroupId"]);
                        string vRCreatedName = Convert.ToString(cDataRow["CreatedName"]);
                        // Values are added by position, so they must stay in the same order as the
                        // five columns declared above.
                        cDataTable.Rows.Add(vRUserId, vRFirstName, vRLastName, vRGroupId, vRCreatedName);

                        // One companion query runs for each listed user, so the number of calls
                        // grows with the list. A null table aborts the export, while an empty one
                        // adds no rows.
                        DataTable vCompDataTable = ocGuest.GetUserCompanions(vEventId, vRUserId);
                        if (vCompDataTable == null) throw new Exception(ocGuest.ErrorLog);
                        foreach (DataRow vCompRow in vCompDataTable.Rows)
                        {
                            Int32 vCUserId = Convert.ToInt32(vCompRow["UserId"]);
                            string vCFirstName = Convert.ToString(vCompRow["FirstName"]);
                            string vCLastName = Convert.ToString(vCompRow["LastName"]);
                            Int32 vCGroupId = Convert.ToInt32(vCompRow["GuestGroupId"]);
                            string vCCreatedName = Convert.ToString(vCompRow["CreatedName"]);
                            // Each companion keeps its own GuestGroupId. A companion whose group
                            // differs from its host's is therefore dropped by the later group
                            // filter, even when its host is kept.
                            cDataTable.Rows.Add(vCUserId, vCFirstName, vCLastName, vCGroupId, vCCreatedName);
                        }

                        
                    }


                }
                else
                {
                    // Every role other than 4 uses the event's full ordered guest list as
                    // returned, including role 0 without an error flag. That table must contain
                    // the UserId, FirstName, LastName, GuestGroupId and CreatedName columns,
                    // because the filter and the per-guest code below read them by name.
                    cDataTable = ocGuest.GetEventUserOrderBy(vEventId, vOrderBy, vAlpha);
                    if (cDataTable == null) throw new Exception(ocGuest.ErrorLog);
                }


                //xmlドキュメント
                XmlDocument objXmlDoc;

                //XmlDeclaration
                XmlDeclaration objXmlDeclaration;


                //初期化
                objXmlDoc = new XmlDocument();

                //XmlDeclarationオブジェクトを作成
                objXmlDeclaration = objXmlDoc.CreateXmlDeclaration(
                    "1.0", "utf-8", null);

                
                //ドキュメントに追加
                objXmlDoc.AppendChild(objXmlDeclaration);

                //ルート要素を作成
                XmlElement objRootNode;
                // The document has a single root, Groups. It holds the echoed FAttend filter value
                // and exactly one Group element, the one for vGroupId.
                objRootNode = objXmlDoc.CreateElement("Groups");
                objXmlDoc.AppendChild(objRootNode);

                //フィルタしたもの
                XmlElement vRFAttend = objXmlDoc.CreateElement("FAttend");
                // The raw filter number is written as given, including values outside 0, 1, 2 and
                // 4 that fall to the unfiltered branch. A reader of the file can therefore tell
                // which rule produced the User list.
                vRFAttend.InnerText = vFAttend.ToString();
                objRootNode.AppendChild(vRFAttend);

                //グループ
                string vRGroupName = ocGuest.GetGroupName(vGroupId, vEventId);
                // An empty name is treated as a failed lookup. A group whose stored name is empty
                // therefore also makes the method return false, and no file is written.
                if (vRGroupName == string.Empty) throw new Exception(ocGuest.ErrorLog);

                //フィルタされた
                DataRow[] vGroupDataRow1 = cDataTable.Select("GuestGroupId='" + vGroupId + "'", "FirstName ASC");

                //ゲストの欄を追加
                XmlElement objGroupNode = objXmlDoc.CreateElement("Group");
                // The group's rows were selected just above with a filter such as GuestGroupId='7'
                // for vGroupId 7 and sorted by FirstName ascending. That sort fixes the order of
                // the User elements appended under this Group.
                objRootNode.AppendChild(objGroupNode);

                //グループ情報
                XmlElement objGroupIdNode = objXmlDoc.CreateElement("GroupId");
                XmlElement objGroupNameNode = objXmlDoc.CreateElement("GroupName");

                // GroupId and GroupName are appended before their text is set. This works because
                // InnerText is assigned afterwards on the same element objects that already sit in
                // the tree.
                objGroupNode.AppendChild(objGroupIdNode);
                objGroupNode.AppendChild(objGroupNameNode);

                //中身を入れる
                objGroupIdNode.InnerText = Convert.ToString(vGroupId);
                objGroupNameNode.InnerText = Convert.ToString(vRGroupName);

                //グループの人数
                Int32 vGroupDataRowCount1 = vGroupDataRow1.Length;
                // GroupCount is the number of group rows before the attendance filter, so it can
                // exceed the number of User elements written. For example, a group of 5 guests
                // where only 2 have an unanswered occurrence gives, under vFAttend 0, GroupCount 5
                // and two User entries.
                XmlElement objAttendCount = objXmlDoc.CreateElement("GroupCount");
                objGroupNode.AppendChild(objAttendCount);
                objAttendCount.InnerText = Convert.ToString(vGroupDataRowCount1);




                //出欠のフィルタ
                if (vGroupDataRow1.Length != 0)
                {
                    //配列の数値をインクリメントする
                    Int32 i = 0;

                    //ゲストユーザの情報をグループの下に作る
                    XmlElement oUsersNode = objXmlDoc.CreateElement("Users");
                    // Users is created only when the group has at least one row; an empty group
                    // yields Group with GroupId, GroupName, GroupCount 0 and no Users child. The
                    // Users element can still end up with no children when the attendance filter
                    // admits no guest.
                    objGroupNode.AppendChild(oUsersNode);


                    // Each guest costs several ocGuest calls: two counts and the occurrence table,
                    // then, inside the branches that emit the guest, the parent lookup, an
                    // optional deletion check and one seating query per listed occurrence.
                    foreach (DataRow drGuestResults in vGroupDataRow1)
                    {
                        // vRGuestId keys all later per-guest queries. The UserId and name written
                        // to the XML are read again from drGuestResults, so both come from the
                        // same row.
                        Int32 vRGuestId = Convert.ToInt32(drGuestResults["UserId"]);
                        String vRGuestFirstName = Convert.ToString(drGuestResults["FirstName"]);
                        String vRGuestLastName = Convert.ToString(drGuestResults["LastName"]);

                        //コンパニオンをカウントする
                        Int32 vCGuestCount
                        = ocGuest.GetGuestCompCount(vRGuestId, vEventId);
                        // A count of 0 means either no companions or a failed call. The export
                        // therefore fails only when ocGuest.ErrorFlag is raised. The count is
                        // computed for every guest, even one the filter later drops.
                        if (vCGuestCount == 0)
                        {
                            if (ocGuest.ErrorFlag) throw new Exception(ocGuest.ErrorLog);
                        }

                        //追加した人をカウントする
                        Int32 vParentCount
                        = ocGuest.GetParentCompCount(vRGuestId, vEventId);
                        // The count written to AddedCompCount uses the same pattern. Zero with a
                        // raised error flag aborts the export, while zero alone is written as 0.
                        if (vParentCount == 0)
                        {
                            if (ocGuest.ErrorFlag) throw new Exception(ocGuest.ErrorLog);
                        }

                        //ゲスト情報
                        DataTable vOccDataTable = ocGuest.GetUserAllOneOcc(vRGuestId, vEventId, vFOccId);
                        // vFOccId is passed unchanged to the occurrence query. Every branch below
                        // reads GuestStatus, OccId and OccName from the returned rows. The
                        // vFAttend 4 branch tests only whether this table has any rows.
                        if (vOccDataTable == null) throw new Exception(ocGuest.ErrorLog);

                        //大人かの条件
                        Int32 vAdultStatus = 0;
                        // vAdultStatus is set to 0 just above, so this check runs for every guest.
                        // It throws whenever ocGuest.ErrorFlag is set at this point, and every
                        // AdultStatus element written below holds 0.
                        if (vAdultStatus == 0)
                        {
                            if (ocGuest.ErrorFlag) throw new Exception(ocGuest.ErrorLog);
                        }




                        // Under vFAttend 0, a guest is written only if at least one occurrence row
                        // has GuestStatus 0. Only those occurrences are listed, under Waitings;
                        // the other two lists are written empty.
                        if (vFAttend == 0)
                        {
                            // GuestStatus is compared with the literal '0'. A guest whose three
                            // occurrences have statuses 0, 1 and 0 yields two Waiting entries here
                            // and no Attending entries.
                            DataRow[] _WaitingDataRow = vOccDataTable.Select("GuestStatus='0'");
                            if (_WaitingDataRow.Length != 0)
                            {

                                //一人の情報を作る
                                XmlElement objMemberNode = objXmlDoc.CreateElement("User");
                                // The User element is attached to Users before its children are
                                // built. Children appended to it later are still part of the saved
                                // document.
                                oUsersNode.AppendChild(objMemberNode);

                                //UserId
                                XmlElement objMemberId = objXmlDoc.CreateElement("UserId");
                                objMemberId.InnerText = Convert.ToString(drGuestResults["UserId"]);
                                objMemberNode.AppendChild(objMemberId);

                                //Name
                                XmlElement objMemberName = objXmlDoc.CreateElement("UserName");
                                // UserName is FirstName and LastName joined by one space. A DBNull
                                // LastName becomes an empty string, which leaves a trailing space,
                                // as in 'Ann '.
                                objMemberName.InnerText
                                = Convert.ToString(drGuestResults["FirstName"])
                                + " "
                                + Convert.ToString(drGuestResults["LastName"]);
                                objMemberNode.AppendChild(objMemberName);

                                //ゲストの同伴者
                                XmlElement objCompInGroup = objXmlDoc.CreateElement("CompCount");
                                // CompCount carries the companion count taken before the branch.
                                // It does not depend on which occurrences are listed for this
                                // guest.
                                objCompInGroup.InnerText = Convert.ToString(vCGuestCount);
                                objMemberNode.AppendChild(objCompInGroup);

                                //登録者名
                                XmlElement objCreatedBy = objXmlDoc.CreateElement("CratedBy");
                                // The creator name is copied straight from the group row's
                                // CreatedName column, as the column that both guest sources must
                                // supply.
                                objCreatedBy.InnerText = Convert.ToString(drGuestResults["CreatedName"]);
                                objMemberNode.AppendChild(objCreatedBy);

                                //追加されたゲスト
                                XmlElement objAddedCompCount = objXmlDoc.CreateElement("AddedCompCount");
                                objAddedCompCount.InnerText = Convert.ToString(vParentCount);
                                objMemberNode.AppendChild(objAddedCompCount);

                                //大人か
                                XmlElement objAdultStatus = objXmlDoc.CreateElement("AdultStatus");
                                objAdultStatus.InnerText = Convert.ToString(vAdultStatus);
                                objMemberNode.AppendChild(objAdultStatus);


                                //コンパニオンIDと名前
                                DataTable vCompParentNameDataTable
                                    = ocGuest.GetCompParentName(vRGuestId, vEventId);
                                // GetCompParentName can return several rows, and the loop keeps
                                // only the last row's id and name. No rows leaves the id at 0 and
                                // the name empty.
                                if (vCompParentNameDataTable == null) throw new Exception(ocGuest.ErrorLog);
                                Int32 vCompParentId = 0;
                                string vCompParentName = string.Empty;
                                foreach (DataRow cDataRow in vCompParentNameDataTable.Rows)
                                {
                                    vCompParentId = Convert.ToInt32(cDataRow["UserId"]);
                                    vCompParentName = Convert.ToString(cDataRow["FirstName"])
                                        + " " + Convert.ToString(cDataRow["LastName"]);
                                }
                                // ParentId, ParentName and DelFlag are appended first and filled
                                // by the branch below. Every emitted User therefore has all three
                                // elements, whichever case applies.
                                XmlElement vParentIdElement = objXmlDoc.CreateElement("ParentId");
                                objMemberNode.AppendChild(vParentIdElement);
                                XmlElement vParentNameElement = objXmlDoc.CreateElement("ParentName");
                                objMemberNode.AppendChild(vParentNameElement);
                                XmlElement vDelFlagElement = objXmlDoc.CreateElement("DelFlag");
                                objMemberNode.AppendChild(vDelFlagElement);
                                // A parent id of 0 means no parent row was found, so no deletion
                                // check runs. The output is then ParentId 0, an empty ParentName
                                // and DelFlag 0.
                                if (vCompParentId != 0)
                                {
                                    DataTable vDeletedGuestDataTable
                                        = ocGuest.CheckEventGuestDelete(vCompParentId, vEventId);
                                    // A null result from CheckEventGuestDelete is a failed call
                                    // and aborts the export. An empty result is a valid answer and
                                    // is handled by the branch below.
                                    if (vDeletedGuestDataTable == null)
                                        throw new Exception(ocGuest.ErrorLog);

                                    // An empty result overwrites the looked-up id and name with 0
                                    // and the fixed text DeletedGuest, and sets DelFlag to 1. If
                                    // any row is present, the real id and name are kept with
                                    // DelFlag 0.
                                    if (vDeletedGuestDataTable.Rows.Count == 0)
                                    {
                                        vParentIdElement.InnerText = "0";
                                        vParentNameElement.InnerText = "DeletedGuest";
                                        vDelFlagElement.InnerText = "1";
                                    }
                                    else
                                    {
                                        vParentIdElement.InnerText = Convert.ToString(vCompParentId);
                                        vParentNameElement.InnerText = vCompParentName;
                                        vDelFlagElement.InnerText = "0";
                                    }
                                }
                                else
                                {
                                    // The no-parent case and the kept-parent case both write
                                    // DelFlag 0. A reader can tell them apart only because
                                    // ParentId is 0 and ParentName is empty in the no-parent case.
                                    vParentIdElement.InnerText = Convert.ToString(vCompParentId);
                                    vParentNameElement.InnerText = vCompParentName;
                                    vDelFlagElement.InnerText = "0";
                                }


                                //0未回答,1出席,2キャンセル

                                //未回答
                                XmlElement WaitingsElement = objXmlDoc.CreateElement("Waitings");
                                // Waitings holds one Waiting per unanswered occurrence. Each has
                                // OccId and OccName, plus TableId and TableName elements that the
                                // seating lookup fills.
                                objMemberNode.AppendChild(WaitingsElement);
                                foreach (DataRow dRow in _WaitingDataRow)
                                {

                                    XmlElement WaitingElement = objXmlDoc.CreateElement("Waiting");
                                    WaitingsElement.AppendChild(WaitingElement);

                                    // OccId must convert to an integer because it keys the seating
                                    // lookup. A DBNull OccId throws and aborts the whole file.
                                    Int32 vOccId = Convert.ToInt32(dRow["OccId"]);
                                    string vOccName = Convert.ToString(dRow["OccName"]);

                                    XmlElement OccIdElement1 = objXmlDoc.CreateElement("OccId");
                                    OccIdElement1.InnerText = Convert.ToString(vOccId);
                                    WaitingElement.AppendChild(OccIdElement1);

                                    XmlElement OccNameElement1 = objXmlDoc.CreateElement("OccName");
                                    OccNameElement1.InnerText = Convert.ToString(vOccName);
                                    WaitingElement.AppendChild(OccNameElement1);

                                    XmlElement TableIdElement1 = objXmlDoc.CreateElement("TableId");
                                    WaitingElement.AppendChild(TableIdElement1);

                                    XmlElement TableNameElement1 = objXmlDoc.CreateElement("TableName");
                                    WaitingElement.AppendChild(TableNameElement1);


                                    //情報入れ込む
                                    DataTable vTableId = ocGuest.GetUserOccEventTable(
                                        vRGuestId, vEventId, vOccId);
                                    // One seating query runs per listed occurrence, and a null
                                    // result aborts the export. When no rows come back, both table
                                    // elements stay in place with empty text.
                                    if (vTableId == null)
                                        throw new Exception(ocGuest.ErrorLog);
                                    if (vTableId.Rows.Count == 0)
                                    {
                                        TableIdElement1.InnerText = "";
                                        TableNameElement1.InnerText = "";
                                    }
                                    else
                                    {
                                        Int32 vRTableId = 0;
                                        string vRTableName = string.Empty;
                                        // If several seating rows come back, the loop keeps the
                                        // TableId and TableName of the last one. Exactly one table
                                        // per occurrence is written.
                                        foreach (DataRow rDataRow in vTableId.Rows)
                                        {
                                            vRTableId = Convert.ToInt32(rDataRow["TableId"]);
                                            vRTableName = Convert.ToString(rDataRow["TableName"]);
                                        }
                                        TableIdElement1.InnerText = Convert.ToString(vRTableId);
                                        TableNameElement1.InnerText = vRTableName;
                                    }
                                }

                                // Attendings and the closing list are written with no children
                                // here. The User element thus still carries three list containers
                                // after Waitings, as in the other branches.
                                XmlElement objAttendingsElement = objXmlDoc.CreateElement("Attendings");
                                objMemberNode.AppendChild(objAttendingsElement);

                                XmlElement NotAttendingsElement = objXmlDoc.CreateElement("NonAttendings");
                                objMemberNode.AppendChild(NotAttendingsElement);




                            }

                        }
                        else if (vFAttend == 1)
                        {
                            // Under vFAttend 1, the code mirrors the 0 branch but selects
                            // GuestStatus 1. Only guests with at least one such occurrence appear,
                            // and only those occurrences are listed under Attendings.
                            DataRow[] _AttendingDataRow = vOccDataTable.Select("GuestStatus='1'");
                            if (_AttendingDataRow.Length != 0)
                            {
                                //一人の情報を作る
                                XmlElement objMemberNode2 = objXmlDoc.CreateElement("User");
                                // The children of this User come in the same order as in the 0
                                // branch: UserId, UserName, CompCount, CratedBy, AddedCompCount,
                                // AdultStatus, ParentId, ParentName, DelFlag, then the three
                                // lists.
                                oUsersNode.AppendChild(objMemberNode2);

                                //UserId
                                XmlElement objMemberId2 = objXmlDoc.CreateElement("UserId");
                                objMemberId2.InnerText = Convert.ToString(drGuestResults["UserId"]);
                                objMemberNode2.AppendChild(objMemberId2);

                                //Name
                                XmlElement objMemberName2 = objXmlDoc.CreateElement("UserName");
                                objMemberName2.InnerText
                                = Convert.ToString(drGuestResults["FirstName"])
                                + " "
                                + Convert.ToString(drGuestResults["LastName"]);
                                objMemberNode2.AppendChild(objMemberName2);

                                //ゲストの同伴者
                                XmlElement objCompInGroup2 = objXmlDoc.CreateElement("CompCount");
                                objCompInGroup2.InnerText = Convert.ToString(vCGuestCount);
                                objMemberNode2.AppendChild(objCompInGroup2);

                                //登録者名
                                XmlElement objCreatedBy2 = objXmlDoc.CreateElement("CratedBy");
                                objCreatedBy2.InnerText = Convert.ToString(drGuestResults["CreatedName"]);
                                objMemberNode2.AppendChild(objCreatedBy2);

                                //追加されたゲスト
                                XmlElement objAddedCompCount2 = objXmlDoc.CreateElement("AddedCompCount");
                                objAddedCompCount2.InnerText = Convert.ToString(vParentCount);
                                objMemberNode2.AppendChild(objAddedCompCount2);

                                //大人か
                                XmlElement objAdultStatus2 = objXmlDoc.CreateElement("AdultStatus");
                                objAdultStatus2.InnerText = Convert.ToString(vAdultStatus);
                                objMemberNode2.AppendChild(objAdultStatus2);

                                //コンパニオンIDと名前
                                DataTable vCompParentNameDataTable
                                    = ocGuest.GetCompParentName(vRGuestId, vEventId);
                                // The parent lookup repeats the 0 branch: the last returned row
                                // wins, and an id of 0 skips the deletion check below.
                                if (vCompParentNameDataTable == null) throw new Exception(ocGuest.ErrorLog);
                                Int32 vCompParentId = 0;
                                string vCompParentName = string.Empty;
                                foreach (DataRow cDataRow in vCompParentNameDataTable.Rows)
                                {
                                    vCompParentId = Convert.ToInt32(cDataRow["UserId"]);
                                    vCompParentName = Convert.ToString(cDataRow["FirstName"])
                                        + " " + Convert.ToString(cDataRow["LastName"]);
                                }
                                XmlElement vParentIdElement = objXmlDoc.CreateElement("ParentId");
                                objMemberNode2.AppendChild(vParentIdElement);
                                XmlElement vParentNameElement = objXmlDoc.CreateElement("ParentName");
                                objMemberNode2.AppendChild(vParentNameElement);
                                XmlElement vDelFlagElement = objXmlDoc.CreateElement("DelFlag");
                                objMemberNode2.AppendChild(vDelFlagElement);
                                // A nonzero id triggers the deletion check. An empty answer
                                // rewrites the parent as 0, DeletedGuest and DelFlag 1.
                                if (vCompParentId != 0)
                                {
                                    DataTable vDeletedGuestDataTable
                                        = ocGuest.CheckEventGuestDelete(vCompParentId, vEventId);
                                    if (vDeletedGuestDataTable == null)
                                        throw new Exception(ocGuest.ErrorLog);

                                    if (vDeletedGuestDataTable.Rows.Count == 0)
                                    {
                                        vParentIdElement.InnerText = "0";
                                        vParentNameElement.InnerText = "DeletedGuest";
                                        vDelFlagElement.InnerText = "1";
                                    }
                                    else
                                    {
                                        vParentIdElement.InnerText = Convert.ToString(vCompParentId);
                                        vParentNameElement.InnerText = vCompParentName;
                                        vDelFlagElement.InnerText = "0";
                                    }
                                }
                                else
                                {
                                    vParentIdElement.InnerText = Convert.ToString(vCompParentId);
                                    vParentNameElement.InnerText = vCompParentName;
                                    vDelFlagElement.InnerText = "0";
                                }

                                //0未回答,1出席,2キャンセル

                                XmlElement WaitingsElement = objXmlDoc.CreateElement("Waitings");
                                // Waitings is written empty and placed before Attendings, so the
                                // list order matches the other branches.
                                objMemberNode2.AppendChild(WaitingsElement);

                                XmlElement AttendingsElement = objXmlDoc.CreateElement("Attendings");
                                objMemberNode2.AppendChild(AttendingsElement);
                                // Each attended occurrence gets one Attending entry. Its TableId
                                // and TableName come from the seating query for this guest and
                                // that OccId.
                                foreach (DataRow dRow2 in _AttendingDataRow)
                                {
                                    XmlElement AttendingElement = objXmlDoc.CreateElement("Attending");
                                    AttendingsElement.AppendChild(AttendingElement);
                                    Int32 vOccId = Convert.ToInt32(dRow2["OccId"]);
                                    string vOccName = Convert.ToString(dRow2["OccName"]);

                                    XmlElement OccIdElement2 = objXmlDoc.CreateElement("OccId");
                                    OccIdElement2.InnerText = Convert.ToString(vOccId);
                                    AttendingElement.AppendChild(OccIdElement2);

                                    XmlElement OccNameElement2 = objXmlDoc.CreateElement("OccName");
                                    OccNameElement2.InnerText = Convert.ToString(vOccName);
                                    AttendingElement.AppendChild(OccNameElement2);

                                    XmlElement TableIdElement1 = objXmlDoc.CreateElement("TableId");
                                    AttendingElement.AppendChild(TableIdElement1);

                                    XmlElement TableNameElement1 = objXmlDoc.CreateElement("TableName");
                                    AttendingElement.AppendChild(TableNameElement1);

                                    //情報入れ込む
                                    DataTable vTableId = ocGuest.GetUserOccEventTable(
                                        vRGuestId, vEventId, vOccId);
                                    // A null seating result aborts the export. An empty one leaves
                                    // TableId and TableName present but blank.
                                    if (vTableId == null)
                                        throw new Exception(ocGuest.ErrorLog);
                                    if (vTableId.Rows.Count == 0)
                                    {
                                        TableIdElement1.InnerText = "";
                                        TableNameElement1.InnerText = "";
                                    }
                                    else
                                    {
                                        Int32 vRTableId = 0;
                                        string vRTableName = string.Empty;
                                        // When several seating rows exist, the last row's values
                                        // are the ones written.
                                        foreach (DataRow rDataRow in vTableId.Rows)
                                        {
                                            vRTableId = Convert.ToInt32(rDataRow["TableId"]);
                                            vRTableName = Convert.ToString(rDataRow["TableName"]);
                                        }
                                        TableIdElement1.InnerText = Convert.ToString(vRTableId);
                                        TableNameElement1.InnerText = vRTableName;
                                    }
                                }


                                // The closing list is attached last and has no children in this
                                // branch.
                                XmlElement NotAttendingsElement2 = objXmlDoc.CreateElement("NonAttendings");
                                objMemberNode2.AppendChild(NotAttendingsElement2);

                            }
                        }
                        else if (vFAttend == 2)
                        {
                            // Under vFAttend 2, the code selects GuestStatus 2. A guest is written
                            // only if at least one occurrence has that status, and the Waitings
                            // and Attendings lists come out empty.
                            DataRow[] _NotAttendingDataRow = vOccDataTable.Select("GuestStatus='2'");

                            if (_NotAttendingDataRow.Length != 0)
                            {
                                //一人の情報を作る
                                XmlElement objMemberNode3 = objXmlDoc.CreateElement("User");
                                // The User element is appended before it is filled, as in the
                                // other branches. Guests without a status-2 occurrence add nothing
                                // under Users.
                                oUsersNode.AppendChild(objMemberNode3);

                                //UserId
                                XmlElement objMemberId3 = objXmlDoc.CreateElement("UserId");
                                objMemberId3.InnerText = Convert.ToString(drGuestResults["UserId"]);
                                objMemberNode3.AppendChild(objMemberId3);

                                //Name
                                XmlElement objMemberName3 = objXmlDoc.CreateElement("UserName");
                                objMemberName3.InnerText
                                = Convert.ToString(drGuestResults["FirstName"])
                                + " "
                                + Convert.ToString(drGuestResults["LastName"]);
                                objMemberNode3.AppendChild(objMemberName3);

                                //ゲストの同伴者
                                XmlElement objCompInGroup3 = objXmlDoc.CreateElement("CompCount");
                                objCompInGroup3.InnerText = Convert.ToString(vCGuestCount);
                                objMemberNode3.AppendChild(objCompInGroup3);

                                //登録者名
                                XmlElement objCreatedBy3 = objXmlDoc.CreateElement("CratedBy");
                                objCreatedBy3.InnerText = Convert.ToString(drGuestResults["CreatedName"]);
                                objMemberNode3.AppendChild(objCreatedBy3);

                                //追加されたゲスト
                                XmlElement objAddedCompCount3 = objXmlDoc.CreateElement("AddedCompCount");
                                objAddedCompCount3.InnerText = Convert.ToString(vParentCount);
                                objMemberNode3.AppendChild(objAddedCompCount3);

                                //大人か
                                XmlElement objAdultStatus3 = objXmlDoc.CreateElement("AdultStatus");
                                objAdultStatus3.InnerText = Convert.ToString(vAdultStatus);
                                objMemberNode3.AppendChild(objAdultStatus3);


                                //コンパニオンIDと名前
                                DataTable vCompParentNameDataTable
                                    = ocGuest.GetCompParentName(vRGuestId, vEventId);
                                // Only the last parent row is kept. With no rows, the id stays 0,
                                // and the else branch below writes 0, an empty name and DelFlag 0.
                                if (vCompParentNameDataTable == null) throw new Exception(ocGuest.ErrorLog);
                                Int32 vCompParentId = 0;
                                string vCompParentName = string.Empty;
                                foreach (DataRow cDataRow in vCompParentNameDataTable.Rows)
                                {
                                    vCompParentId = Convert.ToInt32(cDataRow["UserId"]);
                                    vCompParentName = Convert.ToString(cDataRow["FirstName"])
                                        + " " + Convert.ToString(cDataRow["LastName"]);
                                }
                                XmlElement vParentIdElement = objXmlDoc.CreateElement("ParentId");
                                objMemberNode3.AppendChild(vParentIdElement);
                                XmlElement vParentNameElement = objXmlDoc.CreateElement("ParentName");
                                objMemberNode3.AppendChild(vParentNameElement);
                                XmlElement vDelFlagElement = objXmlDoc.CreateElement("DelFlag");
                                objMemberNode3.AppendChild(vDelFlagElement);
                                // The deletion check runs only for a nonzero parent id. An empty
                                // result is written as ParentId 0, ParentName DeletedGuest and
                                // DelFlag 1.
                                if (vCompParentId != 0)
                                {
                                    DataTable vDeletedGuestDataTable
                                        = ocGuest.CheckEventGuestDelete(vCompParentId, vEventId);
                                    if (vDeletedGuestDataTable == null)
                                        throw new Exception(ocGuest.ErrorLog);

                                    if (vDeletedGuestDataTable.Rows.Count == 0)
                                    {
                                        vParentIdElement.InnerText = "0";
                                        vParentNameElement.InnerText = "DeletedGuest";
                                        vDelFlagElement.InnerText = "1";
                                    }
                                    else
                                    {
                                        vParentIdElement.InnerText = Convert.ToString(vCompParentId);
                                        vParentNameElement.InnerText = vCompParentName;
                                        vDelFlagElement.InnerText = "0";
                                    }
                                }
                                else
                                {
                                    vParentIdElement.InnerText = Convert.ToString(vCompParentId);
                                    vParentNameElement.InnerText = vCompParentName;
                                    vDelFlagElement.InnerText = "0";
                                }

                                //0未回答,1出席,2キャンセル

                                XmlElement WaitingsElement = objXmlDoc.CreateElement("Waitings");
                                objMemberNode3.AppendChild(WaitingsElement);

                                XmlElement AttendingsElement = objXmlDoc.CreateElement("Attendings");
                                objMemberNode3.AppendChild(AttendingsElement);

                                // Here NotAttendings is the list that receives entries, and it is
                                // created after the two empty lists.
                                XmlElement NotAttendingsElement = objXmlDoc.CreateElement("NotAttendings");
                                objMemberNode3.AppendChild(NotAttendingsElement);
                                // Each status-2 occurrence becomes one NotAttending entry with
                                // OccId, OccName and the seating fields.
                                foreach (DataRow dRow3 in _NotAttendingDataRow)
                                {
                                    XmlElement NotAttendingElement = objXmlDoc.CreateElement("NotAttending");
                                    NotAttendingsElement.AppendChild(NotAttendingElement);

                                    Int32 vOccId = Convert.ToInt32(dRow3["OccId"]);
                                    string vOccName = Convert.ToString(dRow3["OccName"]);

                                    XmlElement OccIdElement3 = objXmlDoc.CreateElement("OccId");
                                    OccIdElement3.InnerText = Convert.ToString(vOccId);
                                    NotAttendingElement.AppendChild(OccIdElement3);

                                    XmlElement OccNameElement3 = objXmlDoc.CreateElement("OccName");
                                    OccNameElement3.InnerText = Convert.ToString(vOccName);
                                    NotAttendingElement.AppendChild(OccNameElement3);

                                    XmlElement TableIdElement1 = objXmlDoc.CreateElement("TableId");
                                    NotAttendingElement.AppendChild(TableIdElement1);

                                    XmlElement TableNameElement1 = objXmlDoc.CreateElement("TableName");
                                    NotAttendingElement.AppendChild(TableNameElement1);

                                    //情報入れ込む
                                    DataTable vTableId = ocGuest.GetUserOccEventTable(
                                        vRGuestId, vEventId, vOccId);
                                    // One seating query runs per listed occurrence. Null aborts
                                    // the export, and no rows leave the table fields blank.
                                    if (vTableId == null)
                                        throw new Exception(ocGuest.ErrorLog);
                                    if (vTableId.Rows.Count == 0)
                                    {
                                        TableIdElement1.InnerText = "";
                                        TableNameElement1.InnerText = "";
                                    }
                                    else
                                    {
                                        Int32 vRTableId = 0;
                                        string vRTableName = string.Empty;
                                        // If the seating query returns more than one row, the last
                                        // row decides the written table.
                                        foreach (DataRow rDataRow in vTableId.Rows)
                                        {
                                            vRTableId = Convert.ToInt32(rDataRow["TableId"]);
                                            vRTableName = Convert.ToString(rDataRow["TableName"]);
                                        }
                                        TableIdElement1.InnerText = Convert.ToString(vRTableId);
                                        TableNameElement1.InnerText = vRTableName;
                                    }

                                }

                            }
                        }
                        else if (vFAttend == 4)
                        {
                            // Under vFAttend 4, the code admits only guests for whom
                            // GetUserAllOneOcc returned no rows at all. Because such a guest has
                            // no occurrences, all three lists are written empty.
                            if (vOccDataTable.Rows.Count == 0)
                            {
                                //一人の情報を作る
                                XmlElement objMemberNode = objXmlDoc.CreateElement("User");
                                // The User element is added only inside this test, so a guest with
                                // at least one occurrence row is left out entirely under filter 4.
                                oUsersNode.AppendChild(objMemberNode);

                                //UserId
                                XmlElement objMemberId = objXmlDoc.CreateElement("UserId");
                                objMemberId.InnerText = Convert.ToString(drGuestResults["UserId"]);
                                objMemberNode.AppendChild(objMemberId);

                                //Name
                                XmlElement objMemberName = objXmlDoc.CreateElement("UserName");
                                objMemberName.InnerText
                                = Convert.ToString(drGuestResults["FirstName"])
                                + " "
                                + Convert.ToString(drGuestResults["LastName"]);
                                objMemberNode.AppendChild(objMemberName);

                                //ゲストの同伴者
                                XmlElement objCompInGroup = objXmlDoc.CreateElement("CompCount");
                                objCompInGroup.InnerText = Convert.ToString(vCGuestCount);
                                objMemberNode.AppendChild(objCompInGroup);

                                //登録者名
                                XmlElement objCreatedBy = objXmlDoc.CreateElement("CratedBy");
                                objCreatedBy.InnerText = Convert.ToString(drGuestResults["CreatedName"]);
                                objMemberNode.AppendChild(objCreatedBy);

                                //追加されたゲスト
                                XmlElement objAddedCompCount = objXmlDoc.CreateElement("AddedCompCount");
                                objAddedCompCount.InnerText = Convert.ToString(vParentCount);
                                objMemberNode.AppendChild(objAddedCompCount);


                                //コンパニオンIDと名前
                                DataTable vCompParentNameDataTable
                                    = ocGuest.GetCompParentName(vRGuestId, vEventId);
                                // The parent lookup keeps the last returned row. A missing parent
                                // leaves the id at 0, which skips the deletion check.
                                if (vCompParentNameDataTable == null) throw new Exception(ocGuest.ErrorLog);
                                Int32 vCompParentId = 0;
                                string vCompParentName = string.Empty;
                                foreach (DataRow cDataRow in vCompParentNameDataTable.Rows)
                                {
                                    vCompParentId = Convert.ToInt32(cDataRow["UserId"]);
                                    vCompParentName = Convert.ToString(cDataRow["FirstName"])
                                        + " " + Convert.ToString(cDataRow["LastName"]);
                                }
                                XmlElement vParentIdElement = objXmlDoc.CreateElement("ParentId");
                                objMemberNode.AppendChild(vParentIdElement);
                                XmlElement vParentNameElement = objXmlDoc.CreateElement("ParentName");
                                objMemberNode.AppendChild(vParentNameElement);
                                XmlElement vDelFlagElement = objXmlDoc.CreateElement("DelFlag");
                                objMemberNode.AppendChild(vDelFlagElement);
                                // For a nonzero parent id, an empty deletion-check result replaces
                                // the parent with 0, DeletedGuest and DelFlag 1.
                                if (vCompParentId != 0)
                                {
                                    DataTable vDeletedGuestDataTable
                                        = ocGuest.CheckEventGuestDelete(vCompParentId, vEventId);
                                    if (vDeletedGuestDataTable == null)
                                        throw new Exception(ocGuest.ErrorLog);

                                    if (vDeletedGuestDataTable.Rows.Count == 0)
                                    {
                                        vParentIdElement.InnerText = "0";
                                        vParentNameElement.InnerText = "DeletedGuest";
                                        vDelFlagElement.InnerText = "1";
                                    }
                                    else
                                    {
                                        vParentIdElement.InnerText = Convert.ToString(vCompParentId);
                                        vParentNameElement.InnerText = vCompParentName;
                                        vDelFlagElement.InnerText = "0";
                                    }
                                }
                                else
                                {
                                    vParentIdElement.InnerText = Convert.ToString(vCompParentId);
                                    vParentNameElement.InnerText = vCompParentName;
                                    vDelFlagElement.InnerText = "0";
                                }
                                // The three lists are created empty because this branch is reached
                                // only when the occurrence table has no rows.
                                XmlElement WaitingsElement = objXmlDoc.CreateElement("Waitings");
                                objMemberNode.AppendChild(WaitingsElement);

                                XmlElement AttendingsElement = objXmlDoc.CreateElement("Attendings");
                                objMemberNode.AppendChild(AttendingsElement);

                                XmlElement NotAttendingsElement = objXmlDoc.CreateElement("NotAttendings");
                                objMemberNode.AppendChild(NotAttendingsElement);

                            }

                        }
                        else
                        {
                            //一人の情報を作る
                            XmlElement objMemberNode = objXmlDoc.CreateElement("User");
                            // Any vFAttend value other than 0, 1, 2 or 4, such as 3 or -1, lands
                            // here, and every guest of the group is written unconditionally. A
                            // guest with no occurrence rows still appears, with all three lists
                            // empty.
                            oUsersNode.AppendChild(objMemberNode);

                            //UserId
                            XmlElement objMemberId = objXmlDoc.CreateElement("UserId");
                            objMemberId.InnerText = Convert.ToString(drGuestResults["UserId"]);
                            objMemberNode.AppendChild(objMemberId);

                            //Name
                            XmlElement objMemberName = objXmlDoc.CreateElement("UserName");
                            objMemberName.InnerText
                            = Convert.ToString(drGuestResults["FirstName"])
                            + " "
                            + Convert.ToString(drGuestResults["LastName"]);
                            objMemberNode.AppendChild(objMemberName);

                            //ゲストの同伴者
                            XmlElement objCompInGroup = objXmlDoc.CreateElement("CompCount");
                            objCompInGroup.InnerText = Convert.ToString(vCGuestCount);
                            objMemberNode.AppendChild(objCompInGroup);

                            //登録者名
                            XmlElement objCreatedBy = objXmlDoc.CreateElement("CratedBy");
                            objCreatedBy.InnerText = Convert.ToString(drGuestResults["CreatedName"]);
                            objMemberNode.AppendChild(objCreatedBy);

                            //追加されたゲスト
                            XmlElement objAddedCompCount = objXmlDoc.CreateElement("AddedCompCount");
                            objAddedCompCount.InnerText = Convert.ToString(vParentCount);
                            objMemberNode.AppendChild(objAddedCompCount);

                            //大人か
                            XmlElement objAdultStatus = objXmlDoc.CreateElement("AdultStatus");
                            objAdultStatus.InnerText = Convert.ToString(vAdultStatus);
                            objMemberNode.AppendChild(objAdultStatus);

                            //コンパニオンIDと名前
                            DataTable vCompParentNameDataTable
                                = ocGuest.GetCompParentName(vRGuestId, vEventId);
                            // The parent lookup keeps the last row, and a missing parent leaves id
                            // 0 and an empty name.
                            if (vCompParentNameDataTable == null) throw new Exception(ocGuest.ErrorLog);
                            Int32 vCompParentId = 0;
                            string vCompParentName = string.Empty;
                            foreach (DataRow cDataRow in vCompParentNameDataTable.Rows)
                            {
                                vCompParentId = Convert.ToInt32(cDataRow["UserId"]);
                                vCompParentName = Convert.ToString(cDataRow["FirstName"])
                                    + " " + Convert.ToString(cDataRow["LastName"]);
                            }
                            XmlElement vParentIdElement = objXmlDoc.CreateElement("ParentId");
                            objMemberNode.AppendChild(vParentIdElement);
                            XmlElement vParentNameElement = objXmlDoc.CreateElement("ParentName");
                            objMemberNode.AppendChild(vParentNameElement);
                            XmlElement vDelFlagElement = objXmlDoc.CreateElement("DelFlag");
                            objMemberNode.AppendChild(vDelFlagElement);
                            // A nonzero parent id leads to the deletion check, with the same
                            // DeletedGuest and DelFlag rewrite as the filtered branches.
                            if (vCompParentId != 0)
                            {
                                DataTable vDeletedGuestDataTable
                                    = ocGuest.CheckEventGuestDelete(vCompParentId, vEventId);
                                if (vDeletedGuestDataTable == null)
                                    throw new Exception(ocGuest.ErrorLog);

                                if (vDeletedGuestDataTable.Rows.Count == 0)
                                {
                                    vParentIdElement.InnerText = "0";
                                    vParentNameElement.InnerText = "DeletedGuest";
                                    vDelFlagElement.InnerText = "1";
                                }
                                else
                                {
                                    vParentIdElement.InnerText = Convert.ToString(vCompParentId);
                                    vParentNameElement.InnerText = vCompParentName;
                                    vDelFlagElement.InnerText = "0";
                                }
                            }
                            else
                            {
                                vParentIdElement.InnerText = Convert.ToString(vCompParentId);
                                vParentNameElement.InnerText = vCompParentName;
                                vDelFlagElement.InnerText = "0";
                            }
                            //0未回答,1出席,2キャンセル


                            //未回答
                            DataRow[] _WaitingDataRow = vOccDataTable.Select("GuestStatus='0'");
                            // The three lists are filled in turn from separate Selects on the same
                            // occurrence table. An occurrence whose GuestStatus is not 0, 1 or 2
                            // appears in none of them.
                            XmlElement WaitingsElement = objXmlDoc.CreateElement("Waitings");
                            objMemberNode.AppendChild(WaitingsElement);

                            foreach (DataRow dRow in _WaitingDataRow)
                            {

                                // OccName is read before OccId here. The order does not matter,
                                // but a DBNull OccId still throws and aborts the export.
                                String vRCOccName = Convert.ToString(dRow["OccName"]);
                                Int32 vRCOccId = Convert.ToInt32(dRow["OccId"]);

                                XmlElement WaitingElement = objXmlDoc.CreateElement("Waiting");
                                WaitingsElement.AppendChild(WaitingElement);

                                XmlElement OccIdElement1 = objXmlDoc.CreateElement("OccId");
                                OccIdElement1.InnerText = Convert.ToString(vRCOccId);
                                WaitingElement.AppendChild(OccIdElement1);

                                XmlElement OccNameElement1 = objXmlDoc.CreateElement("OccName");
                                OccNameElement1.InnerText = Convert.ToString(vRCOccName);
                                WaitingElement.AppendChild(OccNameElement1);

                                XmlElement TableIdElement1 = objXmlDoc.CreateElement("TableId");
                                WaitingElement.AppendChild(TableIdElement1);

                                XmlElement TableNameElement1 = objXmlDoc.CreateElement("TableName");
                                WaitingElement.AppendChild(TableNameElement1);

                                //情報入れ込む
                                DataTable vTableId = ocGuest.GetUserOccEventTable(vRGuestId, vEventId, vRCOccId);

                                // A null seating result aborts the export. An empty one leaves
                                // TableId and TableName blank for this Waiting.
                                if (vTableId == null)
                                    throw new Exception(ocGuest.ErrorLog);
                                if (vTableId.Rows.Count == 0)
                                {
                                    TableIdElement1.InnerText = "";
                                    TableNameElement1.InnerText = "";
                                }
                                else
                                {
                                    Int32 vRTableId = 0;
                                    string vRTableName = string.Empty;
                                    // Only the last seating row's id and name are written for the
                                    // occurrence.
                                    foreach (DataRow rDataRow in vTableId.Rows)
                                    {
                                        vRTableId = Convert.ToInt32(rDataRow["TableId"]);
                                        vRTableName = Convert.ToString(rDataRow["TableName"]);
                                    }
                                    TableIdElement1.InnerText = Convert.ToString(vRTableId);
                                    TableNameElement1.InnerText = vRTableName;
                                }
                            }



                            //出席
                            DataRow[] _AttendingDataRow = vOccDataTable.Select("GuestStatus='1'");
                            // Attendings collects the occurrences with GuestStatus 1. It is
                            // created even when there are none, so the element is always present
                            // in this branch.
                            XmlElement AttendingsElement = objXmlDoc.CreateElement("Attendings");
                            objMemberNode.AppendChild(AttendingsElement);

                            // Each attended occurrence becomes an Attending entry with OccId,
                            // OccName and its seating, built the same way as the Waiting entries
                            // above.
                            foreach (DataRow dRow in _AttendingDataRow)
                            {

                                String vRCOccName = Convert.ToString(dRow["OccName"]);
                                Int32 vRCOccId = Convert.ToInt32(dRow["OccId"]);

                                XmlElement AttendingElement = objXmlDoc.CreateElement("Attending");
                                AttendingsElement.AppendChild(AttendingElement);

                                XmlElement OccIdElement2 = objXmlDoc.CreateElement("OccId");
                                OccIdElement2.InnerText = Convert.ToString(vRCOccId);
                                AttendingElement.AppendChild(OccIdElement2);

                                XmlElement OccNameElement2 = objXmlDoc.CreateElement("OccName");
                                OccNameElement2.InnerText = Convert.ToString(vRCOccName);
                                AttendingElement.AppendChild(OccNameElement2);

                                XmlElement TableIdElement1 = objXmlDoc.CreateElement("TableId");
                                AttendingElement.AppendChild(TableIdElement1);

                                XmlElement TableNameElement1 = objXmlDoc.CreateElement("TableName");
                                AttendingElement.AppendChild(TableNameElement1);

                                //情報入れ込む
                                DataTable vTableId = ocGuest.GetUserOccEventTable(vRGuestId, vEventId, vRCOccId);
                                // Null from the seating query aborts the export. No rows leave
                                // both table fields blank.
                                if (vTableId == null)
                                    throw new Exception(ocGuest.ErrorLog);
                                if (vTableId.Rows.Count == 0)
                                {
                                    TableIdElement1.InnerText = "";
                                    TableNameElement1.InnerText = "";
                                }
                                else
                                {
                                    Int32 vRTableId = 0;
                                    string vRTableName = string.Empty;
                                    // When several seating rows come back, the last one's TableId
                                    // and TableName are written.
                                    foreach (DataRow rDataRow in vTableId.Rows)
                                    {
                                        vRTableId = Convert.ToInt32(rDataRow["TableId"]);
                                        vRTableName = Convert.ToString(rDataRow["TableName"]);
                                    }
                                    TableIdElement1.InnerText = Convert.ToString(vRTableId);
                                    TableNameElement1.InnerText = vRTableName;
                                }
                            }




                            //キャンセル
                            DataRow[] _NotAttendingDataRow = vOccDataTable.Select("GuestStatus='2'");
                            // NotAttendings collects the occurrences with GuestStatus 2, and it is
                            // always present even when empty.
                            XmlElement NotAttendingsElement = objXmlDoc.CreateElement("NotAttendings");
                            objMemberNode.AppendChild(NotAttendingsElement);

                            // Each cancelled occurrence becomes a NotAttending entry, in the order
                            // the Select returns the rows.
                            foreach (DataRow dRow in _NotAttendingDataRow)
                            {

                                String vRCOccName = Convert.ToString(dRow["OccName"]);
                                Int32 vRCOccId = Convert.ToInt32(dRow["OccId"]);

                                XmlElement NotAttendingElement = objXmlDoc.CreateElement("NotAttending");
                                NotAttendingsElement.AppendChild(NotAttendingElement);


                                XmlElement OccIdElement3 = objXmlDoc.CreateElement("OccId");
                                OccIdElement3.InnerText = Convert.ToString(vRCOccId);
                                NotAttendingElement.AppendChild(OccIdElement3);

                                XmlElement OccNameElement3 = objXmlDoc.CreateElement("OccName");
                                OccNameElement3.InnerText = Convert.ToString(vRCOccName);
                                NotAttendingElement.AppendChild(OccNameElement3);


                                XmlElement TableIdElement1 = objXmlDoc.CreateElement("TableId");
                                NotAttendingElement.AppendChild(TableIdElement1);

                                XmlElement TableNameElement1 = objXmlDoc.CreateElement("TableName");
                                NotAttendingElement.AppendChild(TableNameElement1);

                                //情報入れ込む
                                DataTable vTableId = ocGuest.GetUserOccEventTable(vRGuestId, vEventId, vRCOccId);
                                // One seating query runs per cancelled occurrence. Null aborts the
                                // export, and an empty result writes blank table fields.
                                if (vTableId == null)
                                    throw new Exception(ocGuest.ErrorLog);
                                if (vTableId.Rows.Count == 0)
                                {
                                    TableIdElement1.InnerText = "";
                                    TableNameElement1.InnerText = "";
                                }
                                else
                                {
                                    Int32 vRTableId = 0;
                                    string vRTableName = string.Empty;
                                    // The last seating row wins when more than one is returned.
                                    foreach (DataRow rDataRow in vTableId.Rows)
                                    {
                                        vRTableId = Convert.ToInt32(rDataRow["TableId"]);
                                        vRTableName = Convert.ToString(rDataRow["TableName"]);
                                    }
                                    TableIdElement1.InnerText = Convert.ToString(vRTableId);
                                    TableNameElement1.InnerText = vRTableName;
                                }
                            }




                        }

                        //カウント
                        i++;
                    }
                }


                //ファイルを出力する
                objXmlDoc.Save(pfilepath);

                //成功
                return true;

            }
            catch (Exception e)
            {
                // The catch is the only place this method sets cErrorFlag and cErrorLog. Save is
                // the last step of the try, so any earlier failure leaves pfilepath unwritten.
                cErrorFlag = true;
                // The log combines the method name with the exception message. For the explicit
                // throws above, that message is the ocGuest.ErrorLog text in effect at the time.
                cErrorLog = "GetGuestOccListFilterGroupXML :" + e.Message;
                // False is the only failure signal to the caller, which must read cErrorLog for
                // the reason.
                return false;
            }
        }

    }



}
