/*
 * Builds the JSON text answers for an event's guest-group operations: moving guests into a group,
 * adding, editing and deleting group master records, and reporting per-group guest counts. Each
 * public method clears errors and calls data methods on ocGuest. Those calls signal failure by
 * returning null, false or zero with ErrorFlag set, and the method turns that into an exception.
 * The method's catch block records cErrorFlag and cErrorLog, passes the message with the event id
 * to objErr, and returns a failure result. The two move methods share one flow: collect distinct
 * guest ids in a one-column DataTable, let roles 1 to 3 through directly, and for any other role
 * check group access and remaining capacity before calling UpdateGuestGroup once per collected id.
 * Results are dictionaries handed to giveJson, mostly with "success" and "data" keys.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;

namespace Guest
{
    public partial class GuestXMLJson
    {
        #region Methods
        /// <summary>
        /// Moves the guests in vGuestIds (ids joined by '_') into vGroupId together with their
        /// companion family. For a primary guest, that means the guest and its companions. For a
        /// companion, it means the guest, its parent and the parent's companions. Returns JSON with
        /// success "1", or "0" plus a message when access or capacity blocks the move or an error
        /// occurs.
        /// </summary>
        public string GuestGroupMoveConfirm(int vEventId, string vGuestIds, int vGroupId, int vCreatedBy)
        {
            Dictionary<string, string> cTitleArray;
            try
            {
                ClearErrors();
                // A role of zero is only an error when ocGuest.ErrorFlag is set. Otherwise zero
                // falls through to the default branch of the switch below and gets the full access
                // and capacity check.
                int vRole = ocGuest.GetUserEventRole(vCreatedBy, vEventId);
                if (vRole == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                // Works as a set of the ids to move: every add is preceded by a Select on the same
                // id, so each guest is stored once and updated once even if listed twice or
                // reached through several companions.
                DataTable cGroupMovedIds = new DataTable();
                cGroupMovedIds.Columns.Add("GuestId", typeof(Int32));
                // Counts companions that GetGuestCompCount reports but that are not returned as
                // rows by GetUserCompanions, so capacity includes people who have no id in
                // cGroupMovedIds.
                int cTotalCount = 0;
                // A part that is not a valid Int32 makes Convert.ToInt32 throw, which ends in the
                // catch block before any guest is updated.
                String[] vGuestDetail = vGuestIds.Split('_');
                if (vGuestDetail.Length > 0)
                {
                    for (int i = 0; i <= vGuestDetail.Length - 1; i++)
                    {
                        int vGuestId = Convert.ToInt32(vGuestDetail[i]);                        
                        // Any returned row marks this guest as someone's companion, and UserId is
                        // the parent; with several rows the last one wins, and no rows leaves 0.
                        DataTable cUnderCompanionUser = ocGuest.GetCompParentName(vGuestId, vEventId);
                        if (cUnderCompanionUser == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                        int vUnderCompanionUser = 0;
                        foreach (DataRow dr0 in cUnderCompanionUser.Rows)
                        {
                            vUnderCompanionUser = Convert.ToInt32(dr0["UserId"]);
                        }
                        // Zero means the guest is not under a parent, so the guest itself is
                        // treated as the head of its companion group.
                        if (vUnderCompanionUser == 0)
                        {
                            DataRow[] drArr;
                            // The filter compares the Int32 column with a quoted literal; the
                            // DataColumn expression engine converts the literal for the
                            // comparison.
                            drArr = cGroupMovedIds.Select("GuestId='" + vGuestId + "'");
                            if (drArr.Length == 0)
                            {
                                cGroupMovedIds.Rows.Add(new object[] { vGuestId });
                                // A count of zero is valid for a guest without companions, so it
                                // is treated as a failure only when ErrorFlag is set.
                                int cCompCount = ocGuest.GetGuestCompCount(vGuestId, vEventId);
                                if (cCompCount == 0)
                                {
                                    if (ocGuest.ErrorFlag)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                }
                                DataTable cUserCompanions = ocGuest.GetUserCompanions(vEventId, vGuestId);
                                if (cUserCompanions == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                                int cCompCount1 = 0;
                                // cCompCount1 counts every companion row, including ones already
                                // in the set, so the subtraction below matches the rows
                                // GetUserCompanions returned, not the rows newly added.
                                foreach (DataRow dr5 in cUserCompanions.Rows)
                                {
                                    int vUserIdComp = Convert.ToInt32(dr5["UserId"]);
                                    drArr = cGroupMovedIds.Select("GuestId='" + vUserIdComp + "'");
                                    if (drArr.Length == 0)
                                    {
                                        cGroupMovedIds.Rows.Add(new object[] { vUserIdComp });
                                    }
                                    cCompCount1++;
                                }
                                // Example: GetGuestCompCount gives 3 and two companion rows come
                                // back, so 1 is added here. The move then weighs 1 guest plus 2
                                // companion rows plus this 1, giving 4.
                                cTotalCount += cCompCount - cCompCount1;//Already comp will be added later
                            }
                        }
                        else
                        {
                            // The guest is a companion of vUnderCompanionUser, so the whole family
                            // of that parent is moved with it and counted from the parent's
                            // numbers.
                            DataRow[] drArr;
                            // If this companion is already in the set, for example because its
                            // parent appeared earlier in the list, the family was already
                            // collected and nothing is added or counted again.
                            drArr = cGroupMovedIds.Select("GuestId='" + vGuestId + "'");
                            if (drArr.Length == 0)
                            {
                                cGroupMovedIds.Rows.Add(new object[] { vGuestId });
                                // The parent may already be present from an earlier entry in the
                                // list, so it is added only when missing.
                                drArr = cGroupMovedIds.Select("GuestId='" + vUnderCompanionUser + "'");
                                if (drArr.Length == 0)
                                {
                                    cGroupMovedIds.Rows.Add(new object[] { vUnderCompanionUser });
                                }
                                // Counts are taken from the parent, not from the companion that
                                // was listed.
                                int cCompCount = ocGuest.GetGuestCompCount(vUnderCompanionUser, vEventId);
                                if (cCompCount == 0)
                                {
                                    if (ocGuest.ErrorFlag)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                }
                                DataTable cUserCompanions = ocGuest.GetUserCompanions(vEventId, vUnderCompanionUser);
                                if (cUserCompanions == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                                int cCompCount1 = 0;
                                foreach (DataRow dr5 in cUserCompanions.Rows)
                                {
                                    int vUserIdComp = Convert.ToInt32(dr5["UserId"]);
                                    drArr = cGroupMovedIds.Select("GuestId='" + vUserIdComp + "'");
                                    if (drArr.Length == 0)
                                    {
                                        cGroupMovedIds.Rows.Add(new object[] { vUserIdComp });
                                    }
                                    cCompCount1++;
                                }
                                // Same formula as the primary branch, applied to the parent's
                                // reported companion count and returned rows.
                                cTotalCount += cCompCount - cCompCount1;//Already comp will be added later
                            }
                        }
                    }
                }
                // True means the collected guests may be written to the group. It becomes true for
                // roles 1 to 3, or when the group has room; every other path returns a failure
                // before reaching the update loop.
                Boolean cCapacityExceed = false;
                // Roles 1, 2 and 3 bypass both the access check and the capacity limit.
                switch (vRole)
                {
                    case 1:
                    case 2:
                    case 3:
                        cCapacityExceed = true;
                        break;
                    default:
                        //Check Access In UserGroup 
                        DataTable cAccess = ocGuest.CheckGroupAccess(vEventId, vCreatedBy, vGroupId);
                        if (cAccess == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                        int vAccess = 0;
                        int vAllowedCount = 0;
                        foreach (DataRow drAccess in cAccess.Rows)
                        {
                            vAccess = Convert.ToInt32(drAccess["Access"]);
                            vAllowedCount = Convert.ToInt32(drAccess["AllowedCount"]);
                        }
                        if (vAccess == 1)
                        {
                            // An AllowedCount of zero or below refuses every move for this user
                            // into this group, whatever the size of the move.
                            if (vAllowedCount > 0)
                            {
                                //Added Users
                                DataTable cUsersWCAdded = ocGuest.GetUserWithCompCountAddByUserGroupIdNoComp(vCreatedBy, vEventId, vGroupId);
                                if (cUsersWCAdded == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                                int vAddCount = 0;
                                foreach (DataRow drAddUG in cUsersWCAdded.Rows)
                                {
                                    int vguestid = Convert.ToInt32(drAddUG["UserId"]);
                                    int vCompCount1 = Convert.ToInt32(drAddUG["CompCount"]);
                                    if (vCompCount1 == 0)
                                    {
                                        vAddCount++;
                                    }
                                    else
                                    {
                                        vAddCount += vCompCount1 + 1;
                                    }
                                }
                                // Example: AllowedCount 10 with added rows of CompCount 0 and 2
                                // gives vAddCount 1 + 3 = 4 and cRemainingCount 6. A move of 5 ids
                                // plus cTotalCount 1 equals 6 and fits, while 7 would be refused.
                                int cRemainingCount = vAllowedCount - vAddCount;
                                int vMoveCount = cGroupMovedIds.Rows.Count + cTotalCount;
                                // The comparison is inclusive, so a move that fills the group
                                // exactly is accepted.
                                if (vMoveCount <= cRemainingCount)
                                {
                                    cCapacityExceed = true;
                                }
                                else
                                {
                                    cTitleArray = new Dictionary<string, string>()
                                    {
                                        {"success","0" },
                                        {"data","User can not move Guest in this group" }
                                    };
                                    return giveJson(cTitleArray);
                                }
                            }
                            else
                            {
                                cTitleArray = new Dictionary<string, string>()
                                {
                                    {"success","0" },
                                    {"data","User has not allowed count" }
                                };
                                return giveJson(cTitleArray);
                            }
                        }
                        else
                        {
                            cTitleArray = new Dictionary<string, string>()
                            {
                                {"success","0" },
                                {"data","User has not group Access" }
                            };
                            return giveJson(cTitleArray);
                        }
                        break;
                }
                if (cCapacityExceed)
                {
                    // Ids are updated one by one. A failing update throws partway through, and
                    // this method does not undo the ids updated before it.
                    foreach (DataRow drU in cGroupMovedIds.Rows)
                    {
                        int vGuest = Convert.ToInt32(drU["GuestId"]);
                        Boolean flag1 = ocGuest.UpdateGuestGroup(vEventId, vGuest, vGroupId);
                        if (!flag1)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }
                }
                cTitleArray = new Dictionary<string, string>()
                    {
                        {"success","1" },
                        {"data","" }
                    };
                return giveJson(cTitleArray);
            }
            catch (System.Exception e)
            {
                // The prefixed message is kept in cErrorLog, sent to objErr together with the
                // event id, and returned as the data of a success "0" answer.
                cErrorFlag = true;
                cErrorLog = "GuestGroupMoveConfirm :" + e.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                cTitleArray = new Dictionary<string, string>()
                    {
                        {"success","0" },
                        {"data",cErrorLog }
                    };

                return giveJson(cTitleArray);
            }
        }

        /// <summary>
        /// Moves only the listed guests into vGroupId, without companion expansion, and releases
        /// every chair each moved guest holds in the event. Access and capacity are checked as in
        /// GuestGroupMoveConfirm, but only against the listed ids.
        /// </summary>
        public string GetGroupOnlyMove(int vEventId, string vGuestIds, int vGroupId, int vCreatedBy)
        {
            Dictionary<string, string> cTitleArray;
            try
            {
                ClearErrors();
                // As in the other move method, zero without ErrorFlag is a valid role that takes
                // the default branch and the access check.
                int vRole = ocGuest.GetUserEventRole(vCreatedBy, vEventId);
                if (vRole == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                // Duplicate ids in vGuestIds are collapsed here, so a guest listed twice is
                // counted and updated once.
                DataTable cGroupMovedIds = new DataTable();
                cGroupMovedIds.Columns.Add("GuestId", typeof(Int32));
                String[] vGuestDetail = vGuestIds.Split('_');
                if (vGuestDetail.Length > 0)
                {
                    for (int i = 0; i <= vGuestDetail.Length - 1; i++)
                    {
                        int vGuestId = Convert.ToInt32(vGuestDetail[i]);
                        DataRow[] drArr;
                        drArr = cGroupMovedIds.Select("GuestId='" + vGuestId + "'");
                        if (drArr.Length == 0)
                        {
                            cGroupMovedIds.Rows.Add(new object[] { vGuestId });
                        }
                    }
                }
                Boolean cCapacityExceed = false;
                switch (vRole)
                {
                    case 1:
                    case 2:
                    case 3:
                        cCapacityExceed = true;
                        break;
                    default:
                        //Check Access In UserGroup 
                        DataTable cAccess = ocGuest.CheckGroupAccess(vEventId, vCreatedBy, vGroupId);
                        if (cAccess == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                        int vAccess = 0;
                        int vAllowedCount = 0;
                        foreach (DataRow drAccess in cAccess.Rows)
                        {
                            vAccess = Convert.ToInt32(drAccess["Access"]);
                            vAllowedCount = Convert.ToInt32(drAccess["AllowedCount"]);
                        }
                        if (vAccess == 1)
                        {
                            if (vAllowedCount > 0)
                            {
                                //Added Users
                                DataTable cUsersWCAdded = ocGuest.GetUserWithCompCountAddByUserGroupIdNoComp(vCreatedBy, vEventId, vGroupId);
                                if (cUsersWCAdded == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                                int vAddCount = 0;
                                foreach (DataRow drAddUG in cUsersWCAdded.Rows)
                                {
                                    int vguestid = Convert.ToInt32(drAddUG["UserId"]);
                                    int vCompCount1 = Convert.ToInt32(drAddUG["CompCount"]);
                                    if (vCompCount1 == 0)
                                    {
                                        vAddCount++;
                                    }
                                    else
                                    {
                                        vAddCount += vCompCount1 + 1;
                                    }
                                }
                                int cRemainingCount = vAllowedCount - vAddCount;
                                // Example: "4_4_9" gives 2 distinct ids, so with cRemainingCount 2
                                // the move is accepted, and with 1 it is refused.
                                int vMoveCount = cGroupMovedIds.Rows.Count;
                                if (vMoveCount <= cRemainingCount)
                                {
                                    cCapacityExceed = true;
                                }
                                else
                                {
                                    cTitleArray = new Dictionary<string, string>()
                                    {
                                        {"success","0" },
                                        {"data","User can not move Guest in this group" }
                                    };
                                    return giveJson(cTitleArray);
                                }
                            }
                            else
                            {
                                cTitleArray = new Dictionary<string, string>()
                                {
                                    {"success","0" },
                                    {"data","User has not allowed count" }
                                };
                                return giveJson(cTitleArray);
                            }
                        }
                        else
                        {
                            cTitleArray = new Dictionary<string, string>()
                            {
                                {"success","0" },
                                {"data","User has not group Access" }
                            };
                            return giveJson(cTitleArray);
                        }
                        break;
                }
                if (cCapacityExceed)
                {
                    foreach (DataRow drU in cGroupMovedIds.Rows)
                    {
                        int vGuest = Convert.ToInt32(drU["GuestId"]);
                        // The group is changed before the chairs are released. A failure in the
                        // chair loop therefore leaves this guest in the new group with some chairs
                        // still held.
                        Boolean flag1 = ocGuest.UpdateGuestGroup(vEventId, vGuest, vGroupId);
                        if (!flag1)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                        //Unassigned Guests
                        DataTable gSet = ocGuest.CheckGuestEventChair(vGuest, vEventId);
                        if (gSet == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                        foreach (DataRow dr1 in gSet.Rows)
                        {
                            int chairId = Convert.ToInt32(dr1["ChairId"]);
                            int tableId = Convert.ToInt32(dr1["TableId"]);
                            int guestId = Convert.ToInt32(dr1["GuestId"]);
                            Boolean fset = ocGuest.UpdateChairUserByChairId(chairId);
                            if (!fset)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                    }
                }
                cTitleArray = new Dictionary<string, string>()
                    {
                        {"success","1" },
                        {"data","" }
                    };
                return giveJson(cTitleArray);
            }
            catch (System.Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetGroupOnlyMove :" + e.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                cTitleArray = new Dictionary<string, string>()
                    {
                        {"success","0" },
                        {"data",cErrorLog }
                    };
                return giveJson(cTitleArray);
            }
        }

        /// <summary>
        /// Passes the group master data straight to ocGuest and wraps the outcome. True gives
        /// success "1" with data "true". False with ErrorFlag goes through the catch block with a
        /// prefixed message. False without ErrorFlag returns success "0" with ocGuest.ErrorLog as
        /// the data, unprefixed.
        /// </summary>
        public string AddEditGuestGroupMaster(int EventGroupId, string GroupName, int UserId, int vEventId, int vGroupId)
        {
            Dictionary<string, string> cTitleArray;
            try
            {
                ClearErrors();
                Boolean flag = ocGuest.AddEditGuestGroupMaster(EventGroupId, GroupName, UserId, vEventId, vGroupId);
                if (!flag)
                {
                    // Checking the flag separates a failed data call from a refusal that ocGuest
                    // reports only through its message.
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    cTitleArray = new Dictionary<string, string>()
                    {
                        {"success","0" },
                        {"data",ocGuest.ErrorLog }
                    };
                    return giveJson(cTitleArray);
                }
                else
                {
                    cTitleArray = new Dictionary<string, string>()
                    {
                        {"success","1" },
                        {"data","true" }
                    };
                    return giveJson(cTitleArray);
                }
            }
            catch (System.Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "AddEditGuestGroupMaster :" + e.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                cTitleArray = new Dictionary<string, string>()
                    {
                        {"success","0" },
                        {"data",cErrorLog }
                    };
                return giveJson(cTitleArray);
            }
        }

        /// <summary>
        /// Same outcome mapping as AddEditGuestGroupMaster: true means success, and false is split
        /// on ErrorFlag into the exception path or a plain refusal carrying ocGuest.ErrorLog.
        /// </summary>
        public string DeleteGuestGroupMaster(int EventGroupId, int UserId, int vEventId)
        {
            Dictionary<string, string> cTitleArray;
            try
            {
                ClearErrors();
                Boolean flag = ocGuest.DeleteGuestGroupMaster(EventGroupId, UserId, vEventId);
                if (!flag)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    cTitleArray = new Dictionary<string, string>()
                    {
                        {"success","0" },
                        {"data",ocGuest.ErrorLog }
                    };
                    return giveJson(cTitleArray);
                }
                else
                {
                    cTitleArray = new Dictionary<string, string>()
                    {
                        {"success","1" },
                        {"data","true" }
                    };
                    return giveJson(cTitleArray);
                }
            }
            catch (System.Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "DeleteGuestGroupMaster :" + e.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                cTitleArray = new Dictionary<string, string>()
                    {
                        {"success","0" },
                        {"data",cErrorLog }
                    };

                return giveJson(cTitleArray);
            }
        }

        /// <summary>
        /// For each group the user can access, counts guests in one occasion state chosen by
        /// vFAttend. Values 0, 1 and 2 match UserStatus '0', '1' and '2' in GetGroupUserOccStatus.
        /// Any other value counts the rows of GetGroupUserNotInviteOcc. Returns JSON {"Guests":
        /// [...]} holding only groups with a count above zero.
        /// </summary>
        public string GetEventOccGroupFilterCount(int userid, int vOccId, int vEventId, int vFAttend)
        {
            try
            {
                ClearErrors();
                DataTable vUserGroups = ocGuest.GetUserGroupAccess(userid, vEventId);
                if (vUserGroups == null)
                {
                    throw new System.Exception(ocGuest.ErrorLog);
                }
                List<Dictionary<string, Object>> eventGh = new List<Dictionary<string, Object>>();
                foreach (DataRow dr in vUserGroups.Rows)
                {
                    var list = new Dictionary<string, Object>();
                    int vgroupId = Convert.ToInt32(dr["GroupId"]);
                    string vgroupName = Convert.ToString(dr["GroupName"]);
                    // All values are stored as strings, so the JSON carries GroupId and TotalCount
                    // as text.
                    list.Add("GroupId", Convert.ToString(vgroupId));
                    list.Add("GroupName", vgroupName);

                    // This query is run even when vFAttend selects the not-invited branch, which
                    // ignores its result.
                    DataTable dtRes = ocGuest.GetGroupUserOccStatus(vgroupId, vEventId, vOccId, userid);
                    if (dtRes == null)
                    {
                        throw new System.Exception(ocGuest.ErrorLog);
                    }
                    Boolean cAdd = false;
                    if (vFAttend == 0)//Attend
                    {
                        // Example: status rows '0', '0', '2' give a Count of 2 for vFAttend 0, 0
                        // for vFAttend 1, and 1 for vFAttend 2.
                        DataRow[] statusDR = dtRes.Select("UserStatus='0'");
                        int Count = statusDR.Length;
                        if (Count > 0)
                        {
                            cAdd = true;
                            list.Add("TotalCount", Convert.ToString(Count));
                        }
                    }
                    else if (vFAttend == 1)//not attend
                    {
                        DataRow[] statusDR = dtRes.Select("UserStatus='1'");
                        int Count = statusDR.Length;
                        if (Count > 0)
                        {
                            cAdd = true;
                            list.Add("TotalCount", Convert.ToString(Count));
                        }
                    }
                    else if (vFAttend == 2)//not Confirm
                    {
                        DataRow[] statusDR = dtRes.Select("UserStatus='2'");
                        int Count = statusDR.Length;
                        if (Count > 0)
                        {
                            cAdd = true;
                            list.Add("TotalCount", Convert.ToString(Count));
                        }
                    }
                    else//not Invite
                    {
                        // The not-invited count is the plain row count of a separate query, not a
                        // status filter on dtRes.
                        DataTable dtRes1 = ocGuest.GetGroupUserNotInviteOcc(vgroupId, vEventId, vOccId, userid);
                        if (dtRes1 == null)
                        {
                            throw new System.Exception(ocGuest.ErrorLog);
                        }
                        int Count = dtRes1.Rows.Count;
                        if (Count > 0)
                        {
                            cAdd = true;
                            list.Add("TotalCount", Convert.ToString(Count));
                        }

                    }


                    // Groups with no matching guests are left out, so the "Guests" list can be
                    // empty when no group qualifies.
                    if (cAdd)
                    {
                        eventGh.Add(list);
                    }
                }
                Dictionary<string, Object> cTitleArray = new Dictionary<string, object>()
                {
                    {"Guests",eventGh},
                };
                return giveJson(cTitleArray);
            }
            catch (System.Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetEventOccGroupFilterCount :" + e.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                // On error this method returns an empty string, not a JSON failure object, so
                // callers have to treat empty text as failure.
                return string.Empty;
            }
        }

        /// <summary>
        /// Reports, for each group the user can access, the allowed, added and remaining counts,
        /// plus a total remaining count across all groups. The per-group added count and the total
        /// use different counting rules, described at each loop.
        /// </summary>
        public string GetEventUserGroupRemCount(int vUserId, int vEventId)
        {
            try
            {
                ClearErrors();
                int vRole = ocGuest.GetUserEventRole(vUserId, vEventId);
                if (vRole == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                DataTable vUserGroups = ocGuest.GetUserGroupAccess(vUserId, vEventId);
                if (vUserGroups == null)
                {
                    throw new System.Exception(ocGuest.ErrorLog);
                }
                List<Dictionary<string, Object>> eventGh = new List<Dictionary<string, Object>>();
                foreach (DataRow dr in vUserGroups.Rows)
                {
                    int groupId = Convert.ToInt32(dr["GroupId"]);
                    String groupName = Convert.ToString(dr["GroupName"]);
                    int vAllowedCount = Convert.ToInt32(dr["AllowedCount"]);
                    // The event group id is mapped to a group id so that group 1 can be singled
                    // out below. Zero is an error only when ErrorFlag is set.
                    int vGroupId = ocGuest.GetGroupIdByEventGroupId(groupId);
                    if (vGroupId == 0)
                    {
                        if (ocGuest.ErrorFlag)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }
                    var list = new Dictionary<string, Object>();
                    list.Add("GroupId", Convert.ToString(groupId));
                    list.Add("GroupName", groupName);
                    list.Add("AllowedCount", Convert.ToString(vAllowedCount));

                    DataTable cUsersWCAdded = ocGuest.GetUserWithCompCountAddByUserGroupId(vUserId, vEventId, groupId);
                    if (cUsersWCAdded == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    int vAddCount = 0;
                    // Here every returned row counts as one, with no companion weighting, unlike
                    // the total computed in the second loop.
                    foreach (DataRow drAddUG in cUsersWCAdded.Rows)
                    {
                        vAddCount++;
                    }
                    // Example: AllowedCount 10 with 4 rows gives 6. Nothing stops the result from
                    // going negative when more rows exist than are allowed.
                    int cRemainingCount = vAllowedCount - vAddCount;

                    list.Add("AddedCount", Convert.ToString(vAddCount));
                    // Roles 1 to 3 always see 0 remaining per group. For other roles, the group
                    // that maps to id 1 also shows 0, and every other group shows its computed
                    // remainder.
                    switch (vRole)
                    {
                        case 1:
                        case 2:
                        case 3:
                            list.Add("RemainingCount", Convert.ToString(0));
                            break;
                        default:
                            if (vGroupId == 1)
                            {
                                list.Add("RemainingCount", Convert.ToString(0));
                            }
                            else
                            {
                                list.Add("RemainingCount", Convert.ToString(cRemainingCount));
                            }
                            break;
                    }
                    eventGh.Add(list);
                }
                // The second pass recounts with companion weighting (a row with CompCount n costs
                // n + 1) and sums the remainders of all groups, including the group shown as 0
                // above.
                int cTotalCount = 0;
                foreach (DataRow dr in vUserGroups.Rows)
                {
                    int groupId = Convert.ToInt32(dr["GroupId"]);
                    int vAllowedCount = Convert.ToInt32(dr["AllowedCount"]);
                    DataTable cUsersWCAdded = ocGuest.GetUserWithCompCountAddByUserGroupIdNoComp(vUserId, vEventId, groupId);
                    if (cUsersWCAdded == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    int vAddCount = 0;
                    foreach (DataRow drAddUG in cUsersWCAdded.Rows)
                    {
                        int vCompCount1 = Convert.ToInt32(drAddUG["CompCount"]);
                        if (vCompCount1 == 0)
                        {
                            vAddCount++;
                        }
                        else
                        {
                            vAddCount += vCompCount1 + 1;
                        }
                    }
                    // Example: groups allowed 10 and 5 with weighted counts 4 and 7 give 6 + (-2)
                    // = 4, so an overfilled group lowers the total.
                    cTotalCount += vAllowedCount - vAddCount;
                }
                Dictionary<string, Object> cTitleArray = new Dictionary<string, object>()
                {
                    {"Groups",eventGh},
                };
                // For roles 1 to 3 the top-level RemainingCount is 0, even though cTotalCount has
                // already been computed.
                switch (vRole)
                {
                    case 1:
                    case 2:
                    case 3:
                        cTitleArray.Add("RemainingCount", Convert.ToString(0));
                        break;
                    default:
                        cTitleArray.Add("RemainingCount", Convert.ToString(cTotalCount));
                        break;
                }
                return giveJson(cTitleArray);
            }
            catch (System.Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetEventUserGroupRemCount :" + e.Message;
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                // On error this method returns the error text itself rather than JSON, unlike the
                // methods that wrap the message in a success "0" object.
                return cErrorLog;
            }
        }
        #endregion
    }
}
