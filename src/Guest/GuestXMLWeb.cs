/*
 * Creates a new event for a user and a partner from web input, then reports the outcome as a JSON
 * string. The same flow seeds the event's guest groups, budget, roles, guests, occasions, tasks
 * and RSVP templates. A second method writes an XML file of per-group guest counts for one user in
 * one event. Each step calls a shared helper and turns a reported failure into an exception
 * carrying that helper's ErrorLog, so a single catch per method sets this object's ErrorFlag and
 * ErrorLog, logs the text and returns a failure result. The event id produced by the first insert
 * feeds almost every later call, so the steps must run in the order shown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using ErrorHandler;
using Common;
using Jayrock.Json;
using Jayrock.Json.Conversion;
using Microsoft.Win32;
using Budgets;
using Event;

namespace Guest
{
	public partial class GuestXMLWeb
	{
		/// <summary>
		/// Set true only by the catch blocks and reset by ClearErrors, so after a call it reflects
		/// that call alone.
		/// </summary>
		private Boolean cErrorFlag;
		/// <summary>
		/// Holds the failing method's name prefix plus the exception message, e.g. "EventEntryPoint
		/// :" followed by the helper's error text.
		/// </summary>
		private String cErrorLog;

        /// <summary>
        /// Database helper behind most reads and writes. After each call its ErrorFlag or ErrorLog
        /// is inspected, or its return value is checked, to decide whether to throw.
        /// </summary>
        private GuestDBHelper ocGuest;
        /// <summary>
        /// Guest writer for calls that also carry web detail text, a session id and an image value.
        /// </summary>
        private GuestWeb ocGuestWeb;        
        private EventMgnt ocEvent;      
        /// <summary>
        /// Used only to store default budget lines when a non-zero budget amount is given.
        /// </summary>
        private BudgetMgntXML ocBudget;

        /// <summary>
        /// Called first inside each public operation so that a previous failure does not leak into
        /// the next result.
        /// </summary>
        public void ClearErrors()
		{
			cErrorFlag = false;
			cErrorLog = string.Empty;
		}

		public Boolean ErrorFlag
		{
			get{ return cErrorFlag;}
			set{cErrorFlag = value;}
		}

		public string ErrorLog
		{
			get {return cErrorLog;}
			set {cErrorLog = value;}
		}
		/// <summary>
		/// Receives the composed error text in both catch blocks, tagged "Wedding".
		/// </summary>
		ErrorHandlerClass objErr = new ErrorHandlerClass();
        clsComman ocComm = new clsComman();

        /// <summary>
        /// Builds one instance of each helper. They live as long as this object, so their own error
        /// fields carry over between calls.
        /// </summary>
        public GuestXMLWeb()
        {
            ocGuest = new GuestDBHelper();
            ocGuestWeb = new GuestWeb();
            ocBudget = new BudgetMgntXML();
            ocEvent = new EventMgnt();   
        }

        /// <summary>
        /// Serialises with Jayrock. For example, a dictionary of success "1", AccountId "42" and
        /// data "" becomes a JSON object with those three string members. Every return path of
        /// EventEntryPointWeb goes through here.
        /// </summary>
        private string giveJson(object convertme)
        {
            string convertedoutput = JsonConvert.ExportToString(convertme);
            return convertedoutput;
        }

        /// <summary>
		/// EventEntryPoint
		/// </summary>
		public string EventEntryPointWeb(string vUserName,string vUserPhone, string vUserCountryCode, string vUserType,
                                 string vPartnerName, string vPartnerPhone, string vPartnerCountryCode, string vPartnerType,
                                 string vEventType, string vEventSubType, string vBudgetAmt, string vCurrencyCode, string OccList,
                                 int vUserId,string userDetail,string partnerDetail,string userimage,string partnerimage,string sesionid,int vEventTypeId)
		{           
			// Any step that reports failure throws, so the caller always receives JSON (success
			// "0" with the error text) rather than an exception.
			try 
			{
				ClearErrors();
				
				int CurrencyId = 0;

                // An empty code leaves CurrencyId at 0. A lookup returning 0 without the helper's
                // error flag set is also accepted, and 0 is passed on to the event insert.
                if (vCurrencyCode != "")
                { 
                    CurrencyId = ocGuest.GetCurrencyId(vCurrencyCode);
                    if (CurrencyId == 0)
                    {
                        if (ocGuest.ErrorFlag)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }
                }

                // The response always has the keys success, AccountId and data, and the catch
                // block builds the same shape.
                Dictionary<string, string> dict1 = new Dictionary<string, string>();

                // Identical phone numbers are rejected before any write, with success "0",
                // AccountId "0" and a message in data. The currency lookup has already run at this
                // point.
                if (vUserPhone == vPartnerPhone)
                {
                    dict1.Add("success", "0");
                    dict1.Add("AccountId", Convert.ToString(0));
                    dict1.Add("data", "User Number and Partner Number Can't be same");
                    return giveJson(dict1);
                }

                string cFirstName = string.Empty;
                string cPartner = string.Empty;
                string cLastName = string.Empty;
                string cPartnerLastName = string.Empty;
                string cEventName;
                DateTime dEventDate, dEventTime;
                Boolean bReturn;
                int nEventId;
                DataTable dt;
                Boolean bRoleFlag;
                DataTable dtUserDetail;
                string cUserFname, cUserLname, cUserAddress;
                int nGenderId, InvitationStatus, AdultStatus;

                Int32 EventGroupId;
                DateTime dGuestDate;
                DateTime dMainDate;

                // Splits at the first space only. "Anna Maria Lee" gives first name "Anna" and
                // last name "Maria Lee". A name with no space keeps the whole text as the first
                // name and an empty last name.
                if (vUserName.Contains(" "))
                {
                    int a = vUserName.IndexOf(" ");
                    cFirstName = vUserName.Substring(0, a);
                    cLastName = vUserName.Substring(a + 1);
                }
                else
                {
                    cFirstName = vUserName;
                    cLastName = "";
                }
                if (vPartnerName.Contains(" "))
                {
                    int a = vPartnerName.IndexOf(" ");
                    cPartner = vPartnerName.Substring(0, a);
                    cPartnerLastName = vPartnerName.Substring(a + 1);
                }
                else
                {
                    cPartner = vPartnerName;
                    cPartnerLastName = "";
                }
                // Built from the two first names, e.g. "Anna-Raj". It is passed twice to the
                // insert and to the id lookup.
                cEventName = cFirstName + "-" + cPartner;

                // dEventDate is the creation moment. It is later the lower bound for task release
                // dates and the creation date given to each task. The value 1900-01-01 serves
                // throughout as the "no date set" marker.
                dEventDate = DateTime.Now;
                dEventTime = new DateTime(1900, 1, 1);

                // vBudgetAmt, vEventType and vEventSubType are converted here. Non-numeric text
                // throws a FormatException, which the catch turns into a failure response before
                // anything is stored.
                bReturn = ocGuest.StoreEventInfo(cEventName, dEventTime.Date, Convert.ToDouble(vBudgetAmt), vUserId, cEventName, Convert.ToInt32(vEventType), dEventDate, CurrencyId, Convert.ToInt32(vEventSubType));
                if (!bReturn)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }


                // The new id is found by looking up the same values used for the insert, so those
                // arguments must match exactly. A result of 0 with no helper error is not treated
                // as failure, and 0 then flows into later steps.
                nEventId = ocGuest.GetEventInfoId(cEventName, dEventTime.Date, Convert.ToDouble(vBudgetAmt), cEventName, Convert.ToInt32(vEventType), vUserId, dEventDate, CurrencyId,Convert.ToInt32(vEventSubType));
                if (nEventId == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }

                }
                // Each default guest group is copied into the new event for this user, passing its
                // GGroupId along so later lookups by default group id (1 and 2 below) can find the
                // event's copy.
                dt = ocGuest.GetGuestGroup();
                if (dt == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                foreach (DataRow row in dt.Rows)
                {

                    int ggroupid = Convert.ToInt32(row["GGroupId"]);
                    string ggroupname = Convert.ToString(row["GGroupName"]);
                    bReturn = ocGuest.AddEditGuestGroupMaster(0, ggroupname,vUserId, nEventId, ggroupid);
                    if (!bReturn)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                // Default budget lines are stored only for a non-zero amount. OccList and the
                // event type go along with the amount.
                if (Convert.ToDouble(vBudgetAmt) != 0)
                {
                    bReturn = ocBudget.StoreBudgetDefault(Convert.ToDouble(vBudgetAmt), vUserId, nEventId, OccList, Convert.ToInt32(vEventType));
                    if (!bReturn)
                    {
                        throw new Exception(ocBudget.ErrorLog);
                    }
                }

              
                // The creator is given role 1 in the new event.
                bRoleFlag = ocGuest.StoreUserRole(vUserId, 1, nEventId);
                if (!bRoleFlag)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // If several rows come back, the last row's values win. If none come back, the
                // fields stay empty or 0 and are stored that way.
                dtUserDetail = ocGuest.GetUserDetailsByUserId(vUserId);
                if (dtUserDetail == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                cUserFname = string.Empty;
                cUserLname = string.Empty;
                cUserAddress = string.Empty;
                nGenderId = 0;
                InvitationStatus = 0;
                AdultStatus = 0;

               
               
                String DialingCode = string.Empty;
                foreach (DataRow row in dtUserDetail.Rows)
                {
                    cUserFname = Convert.ToString(row["FirstName"]);
                    cUserLname = Convert.ToString(row["LastName"]);
                    cUserAddress = Convert.ToString(row["UserAddress"]);
                    nGenderId = Convert.ToInt32(row["GenderId"]);
                    InvitationStatus = Convert.ToInt32(row["InvitationStatus"]);
                    AdultStatus = Convert.ToInt32(row["AdultStatus"]);
                    DialingCode = Convert.ToString(row["DialingCode"]);
                }
               

                

                  // Stores the creator as a guest of the event, using the profile fields read
                  // above together with userDetail, the session id and userimage.
                  bReturn = ocGuestWeb.StoreEventGuestweb(vUserId, nEventId, 
                                                        cUserFname, cUserLname, 
                                                        cUserAddress, nGenderId, 
                                                        AdultStatus, vUserId, 
                                                        DialingCode,userDetail,sesionid,userimage);

                  if (!bReturn)
                  {
                      throw new Exception(ocGuestWeb.ErrorLog);
                  }
                

                // Finds the event's copy of default group 1 and links the creator to it as a user
                // event.
                EventGroupId = ocGuest.GetEventGroupIdByGroupId(nEventId, 1);
                if (EventGroupId == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }

                bReturn = ocGuest.StoreUserEvent(vUserId, nEventId, 0, 1, EventGroupId);
                if (!bReturn)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }



                // Placeholder guest date passed to both guest inserts below.
                dGuestDate = new DateTime(1900, 1, 1);

                // The event's copy of default group 2 receives both the user's and the partner's
                // guest records. EventGroupId is reused for both.
                EventGroupId = ocGuest.GetEventGroupIdByGroupId(nEventId, 2);
                if (EventGroupId == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                // When the phone is not yet in the event, a new guest row is created. Otherwise
                // the existing row's name, country code and detail are updated and its type is
                // reset. With several matches, the last row is the one updated.
                dt = ocGuest.CheckPhNoInEvent(vUserPhone, nEventId);
                if (dt == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                if (dt.Rows.Count == 0)
                {
                    // StoreGuestData returns an int. A result of 0 counts as failure only when the
                    // helper's error flag is set.
                    int a = ocGuestWeb.StoreGuestData(cFirstName, cLastName, "", vUserPhone, "", 0, 0, EventGroupId, 1, vUserId, nEventId, Convert.ToInt32(vUserType), 0, dGuestDate, "", 0, 2, vUserCountryCode, userDetail, sesionid, userimage);
                    if (a == 0)
                    {
                        if (ocGuestWeb.ErrorFlag)
                        {
                            throw new Exception(ocGuestWeb.ErrorLog);
                        }
                    }
                }
                else
                {
                    int UserId = 0;
                    int EventId = 0;
                    int GuestType = 0;

                    foreach (DataRow row in dt.Rows)
                    {
                        UserId = Convert.ToInt32(row["UserId"]);
                        EventId = Convert.ToInt32(row["EventId"]);
                        GuestType = Convert.ToInt32(row["GuestType"]);
                    }

                    bReturn = ocGuestWeb.UpdateEventGuestUserName(UserId, EventId, cFirstName, cLastName, vUserCountryCode, userDetail);
                    if (!bReturn)
                    {
                        throw new Exception(ocGuestWeb.ErrorLog);
                    }

                    bReturn = ocGuest.UpdateUserType(UserId, EventId, Convert.ToInt32(vUserType), EventGroupId, GuestType);
                    if (!bReturn)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }


                }

                // The partner goes through the same insert-or-update path, using the partner's
                // name parts, phone, type, country code, detail and image.
                dt = ocGuest.CheckPhNoInEvent(vPartnerPhone, nEventId);
                if (dt == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                if (dt.Rows.Count == 0)
                {
                    int a = ocGuestWeb.StoreGuestData(cPartner, cPartnerLastName, "", vPartnerPhone, "", 0, 0, EventGroupId, 1, vUserId, nEventId, Convert.ToInt32(vPartnerType), 0, dGuestDate, "", 0, 2, vPartnerCountryCode, partnerDetail, sesionid, partnerimage);
                    if (a == 0)
                    {
                        if (ocGuestWeb.ErrorFlag)
                        {
                            throw new Exception(ocGuestWeb.ErrorLog);
                        }
                    }
                }
                else
                {
                    int UserId = 0;
                    int EventId = 0;
                    int GuestType = 0;


                    foreach (DataRow row in dt.Rows)
                    {
                        UserId = Convert.ToInt32(row["UserId"]);
                        EventId = Convert.ToInt32(row["EventId"]);
                        GuestType = Convert.ToInt32(row["GuestType"]);
                    }

                    bReturn = ocGuestWeb.UpdateEventGuestUserName(UserId, EventId, cPartner, cPartnerLastName, vPartnerCountryCode, partnerDetail);
                    if (!bReturn)
                    {
                        throw new Exception(ocGuestWeb.ErrorLog);
                    }

                    bReturn = ocGuest.UpdateUserType(UserId, EventId, Convert.ToInt32(vPartnerType), EventGroupId, GuestType);
                    if (!bReturn)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }



                    // dMainDate tracks the earliest dated occasion. The 1900-01-01 value means
                    // none has been seen yet.
                    dMainDate = new DateTime(1900, 1, 1);
                    // OccList must be a JSON array of objects. Each element is turned back into
                    // text and parsed again as an object so its fields can be read by key.
                    JsonArray jsonList = JsonConvert.Import<JsonArray>(OccList);
                    // Numbers the undated occasions in order, starting at 1.
                    int iEventOcc = 1;    
                    
                    for (int i = 0; i < jsonList.Length; i++)
                    {
                        JsonObject jsonlist1 = JsonConvert.Import<JsonObject>(Convert.ToString(jsonList[i]));
                        string cOccasionName = Convert.ToString(jsonlist1["OccasionName"]);
                        // Parsed with Convert.ToDateTime under the current culture. A date of
                        // 1900-01-01 marks an occasion that has only a year, month and days text.
                        DateTime dOccasionDate = Convert.ToDateTime(Convert.ToString(jsonlist1["OccasionDate"]));
                        int nYear = Convert.ToInt32(jsonlist1["Year"]);
                        string cMonth = Convert.ToString(jsonlist1["Month"]);
                        string Days = Convert.ToString(jsonlist1["Days"]);
                        string IsMain = Convert.ToString(jsonlist1["IsMain"]);
                        string cOccasionAddress = Convert.ToString(jsonlist1["OccasionAddress"]);
                        string cOccasionState = Convert.ToString(jsonlist1["OccasionState"]);
                        string cOccasionCity = Convert.ToString(jsonlist1["OccasionCity"]);
                        string cOccasionCountry = Convert.ToString(jsonlist1["OccasionCountry"]) ;
                        int nEventVenueId = Convert.ToInt32(jsonlist1["VenueId"]);
                        string nVenue = Convert.ToString(jsonlist1["VenueName"]);

                        
                        int localEventdate = 0;                        

                        DateTime d;
                        Boolean bNewEvent;
                        int nNewEventId;
                        DataTable dtEventHost;                        
                        DataTable dtbridegroom;

                        // The first dated occasion sets dMainDate, and any earlier one replaces
                        // it. For example, occasions on day 10 and then day 8 of the same month
                        // leave dMainDate on day 8.
                        if (dOccasionDate.ToString("yyyy-MM-dd") != "1900-01-01")
                        {
                            if (dMainDate.ToString("yyyy-MM-dd") == "1900-01-01")
                            {
                                dMainDate = dOccasionDate.Date;
                            }
                            if (dMainDate.Date > dOccasionDate.Date)
                            {
                                dMainDate = dOccasionDate.Date;
                            }
                        }
                        else
                        {
                            // Undated occasions store their year, month and days text against the
                            // parent event instead.
                            bReturn = ocGuest.StoreEventYearMonthDays(nEventId, nYear, cMonth, Days, vUserId);
                            if (!bReturn)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }                           

                        }                                               


                       // add venue

                        if (nEventVenueId == 0)
                        {
                            // With no venue id, a venue name is matched by name and address. An
                            // existing match is reused (the last row if several match); otherwise
                            // a new venue is stored and its id looked up. No id and no name leaves
                            // the venue at 0.
                            if (nVenue != "")
                            {
                                DataTable dtChkVenueIdAdd = ocGuest.CheckVenueNameAdd(nVenue, cOccasionAddress);
                                if (dtChkVenueIdAdd == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                                if (dtChkVenueIdAdd.Rows.Count == 0)
                                {
                                    bReturn = ocGuest.StoreVenueMaster(
                                        nVenue, cOccasionAddress, "", "", "", vUserId);
                                    if (!bReturn)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                    nEventVenueId = ocGuest.GetVenueId(nVenue, cOccasionAddress, "", "", "", vUserId);
                                    if (nEventVenueId == 0)
                                    {
                                        if (ocGuest.ErrorFlag)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }
                                    }
                                }
                                else
                                {
                                    foreach (DataRow row in dtChkVenueIdAdd.Rows)
                                    {
                                        nEventVenueId = Convert.ToInt32(row["VenueId"]);
                                    }
                                }
                            }
                        }


                        // Dated occasions pass 0. Undated ones pass their sequence number, so
                        // dated, undated, undated gives 0, 1, 2.
                        localEventdate = 0;
                        if (dOccasionDate.ToString("yyyy-MM-dd") == "1900-01-01")
                        {
                            localEventdate = iEventOcc;
                        }                        

                        // The current time is truncated to whole seconds. The same value goes to
                        // both the insert and the id lookup below, so the lookup can match the row
                        // just stored.
                        d = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                        dEventTime = new DateTime(1900, 1, 1, 0, 0, 0);

                        // IsMain must be integer text such as "1" or "0". Other text throws and
                        // fails the whole request.
                        bNewEvent = ocGuest.StoreEventMaster(nEventVenueId, dOccasionDate, dEventTime, cOccasionName, "", vUserId, d, nEventId, Convert.ToInt32(IsMain), localEventdate);
                        if (!bNewEvent)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                        nNewEventId = ocGuest.GetEventMasterId(nEventVenueId, dOccasionDate, dEventTime, cOccasionName, "", vUserId, d, nEventId);
                        if (nNewEventId == 0)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }

                        
                       
                        
                        // Every host of the parent event, each host's companions, and every bride
                        // or groom row get an attendance record with status 0 for the new
                        // occasion. A user listed more than once is stored once per listing.
                        dtEventHost = ocGuest.GetEventHosts(nEventId);
                        if (dtEventHost == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }

                        foreach (DataRow row in dtEventHost.Rows)
                        {
                            int hostid = Convert.ToInt32(row["UserId"]);
                            bReturn = ocGuest.StoreGuestEventAtten(nNewEventId, hostid, 0);
                            if (!bReturn)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                            DataTable dtComps = ocGuest.GetUserCompanionList(hostid, nEventId);
                            if (dtComps == null)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                            foreach (DataRow ro in dtComps.Rows)
                            {                                
                                int hostid1 = Convert.ToInt32(ro["UserId"]);
                                bReturn = ocGuest.StoreGuestEventAtten(nNewEventId, hostid1, 0);
                                if (!bReturn)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                            }
                        }

                        // The bride and groom rows are added after the hosts and their companions,
                        // using the same attendance call.
                        dtbridegroom = ocGuest.GetEventBrideGroom(nEventId);
                        if (dtbridegroom == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                        foreach (DataRow row in dtbridegroom.Rows)
                        {
                            int hostid = Convert.ToInt32(row["UserId"]);
                            bReturn = ocGuest.StoreGuestEventAtten(nNewEventId, hostid, 0);
                            if (!bReturn)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                        // The sequence number advances only after an undated occasion, so dated
                        // occasions do not consume numbers.
                        if (dOccasionDate.ToString("yyyy-MM-dd") == "1900-01-01")
                        {
                            iEventOcc = iEventOcc + 1;
                        }
                    }

                    // When at least one occasion had a real date, the event takes the earliest
                    // one, and default tasks are scheduled backwards from it.
                    if (dMainDate.ToString("yyyy-MM-dd") != "1900-01-01")
                    {                       
                        bReturn = ocGuest.UpdateEventDate(nEventId, dMainDate.Date);
                        if (!bReturn)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }

                       

                        DataTable dtday = ocGuest.GetTaskListDefault(vEventTypeId);
                        if (dtday == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                        foreach (DataRow row in dtday.Rows)
                        {

                            int nTaskdayId = Convert.ToInt32(row["TaskId"]);
                            int taskdays = Convert.ToInt32(row["TaskDays"]);
                            string taskname = Convert.ToString(row["TaskName"]);
                            int categoryid = Convert.ToInt32(row["CategoryId"]);
                            DateTime releaseDate;

                            // Release equals the main date minus TaskDays, but never earlier than
                            // the creation day. For example, a main date 30 days ahead with
                            // TaskDays 45 gives 15 days ago, which is replaced by today's date.
                            releaseDate = dMainDate.AddDays(-taskdays);
                            if (releaseDate.Date < dEventDate.Date)
                            {
                                releaseDate = dEventDate.Date;
                            }

                            // Placeholder for the task's remaining unset date arguments.
                            DateTime stdate = new DateTime(1900, 1, 1, 0, 0, 0);
                            bReturn = ocGuest.StoreTaskMgnt(taskname, 0, releaseDate, categoryid, "", vUserId, 0, vUserId, dEventDate, nEventId, stdate, nTaskdayId,stdate,stdate);
                            if (!bReturn)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                    }
                    else
                    { 
                        // Without any dated occasion, every default task gets the 1900-01-01
                        // placeholder for release and for the other date arguments.
                        dEventTime =  new DateTime(1900, 1, 1, 0, 0, 0);
                        DataTable dtday2 = ocGuest.GetTaskListDefault(vEventTypeId);
                        if (dtday2 == null)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                        foreach (DataRow row in dtday2.Rows)
                        {

                            int nTaskdayId = Convert.ToInt32(row["TaskId"]);
                            int taskdays = Convert.ToInt32(row["TaskDays"]);
                            string taskname = Convert.ToString(row["TaskName"]);
                            int categoryid = Convert.ToInt32(row["CategoryId"]);                            

                            bReturn = ocGuest.StoreTaskMgnt(taskname, 0, dEventTime, categoryid, "", vUserId, 0, vUserId, dEventDate, nEventId, dEventTime, nTaskdayId, dEventTime, dEventTime);
                            if (!bReturn)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                    }

                    // Copies each default RSVP template into the event. secondflag mirrors flag
                    // only for 1 or 2, so a flag of 3 is stored with a secondflag of 0.
                    DataTable dtTemp = ocGuest.GetRSVPDefaultTemplate();
                    if (dtTemp == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    if (dtTemp.Rows.Count > 0)
                    {
                        foreach (DataRow row in dtTemp.Rows)
                        {

                            int nTempId = Convert.ToInt32(row["TemplateId"]);
                            string cTempText = Convert.ToString(row["TemplateText"]);
                            int flag = Convert.ToInt32(row["Flag"]);
                            int secondflag = 0;
                            if (flag == 1)
                            {
                                secondflag = 1;
                            }
                            if (flag == 2)
                            {
                                secondflag = 2;
                            }
                            bReturn = ocGuest.StoreRSVPEventTemp(nEventId, cTempText, vUserId, flag, secondflag);
                            if (!bReturn)
                            {
                                throw new Exception(ocGuest.ErrorLog);
                            }
                        }
                    }

                          // On success, AccountId carries the new event id and data is empty.
                          dict1.Add("success", "1");
                          dict1.Add("AccountId", Convert.ToString(nEventId));
                          dict1.Add("data", "");
                          return giveJson(dict1);
				}
			catch(Exception ex)
			{
				// Records the error, logs it and returns the failure JSON with the error text in
				// data. Nothing here reverses steps that completed before the failure, so rows
				// written up to that point remain.
				cErrorFlag = true;
				cErrorLog = "EventEntryPoint :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog, "Wedding");

                Dictionary<string, string> dict1 = new Dictionary<string, string>();
                dict1.Add("success", "0");
                dict1.Add("AccountId", Convert.ToString(0));
                dict1.Add("data", cErrorLog);
                return giveJson(dict1);
			}

   }

       
        /// <summary>
        /// Writes an XML file with one Group element per accessible group (GroupId, GroupName,
        /// AllowedCount, AddedCount, RemCount) and a total RemainingCount under the Data root. It
        /// returns true after saving, or false with ErrorFlag and ErrorLog set.
        /// </summary>
        public Boolean GetEventUserGroupRemCountXML(int vUserId, int vEventId,string filepath)
        {
            try
            {
                ClearErrors();
                // A role of 0 with no helper error is allowed and falls into the branches that
                // show real counts, like any role other than 1, 2 or 3.
                int nRoleId = ocGuest.GetUserEventRole(vUserId, vEventId);
                if (nRoleId == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }



                // One row per group the user may fill in this event, each with its allowed count.
                DataTable dt = ocGuest.GetUserGroupAccess(vUserId,vEventId);

                if (dt == null)
                {
                    throw new Exception(ocGuest.ErrorLog);

                }

                XmlDocument xmlDoc = new XmlDocument();
                XmlDeclaration xmldecl;
                xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                xmlDoc.AppendChild(xmldecl);

                XmlElement oRootElement = xmlDoc.CreateElement("Data");

                xmlDoc.AppendChild(oRootElement);

                XmlElement oGroupElement = xmlDoc.CreateElement("Groups");

                oRootElement.AppendChild(oGroupElement);

                int remcountssum = 0;

                foreach (DataRow row in dt.Rows)
                {
                    int nGroupId = Convert.ToInt32(row["GroupId"]);
                    string cGroupName = Convert.ToString(row["GroupName"]);
                    int allowedCount = Convert.ToInt32(row["AllowedCount"]);

                    XmlElement oGroup = xmlDoc.CreateElement("Group");
                    oGroupElement.AppendChild(oGroup);

                    XmlElement oGroupId = xmlDoc.CreateElement("GroupId");
                    oGroupId.InnerText = Convert.ToString(nGroupId);
                    oGroup.AppendChild(oGroupId);

                    XmlElement oGroupName = xmlDoc.CreateElement("GroupName");
                    oGroupName.InnerText = cGroupName;
                    oGroup.AppendChild(oGroupName);


                    XmlElement AllowedCount = xmlDoc.CreateElement("AllowedCount");
                    // For roles 1, 2 and 3, AllowedCount, RemCount and the total RemainingCount
                    // are written as 0. Other roles see the actual figures.
                    if (nRoleId == 1 || nRoleId == 2 || nRoleId == 3)
                    {
                        AllowedCount.InnerText = "0";
                    }
                    else
                    {
                        AllowedCount.InnerText = Convert.ToString(allowedCount);
                    }
                    oGroup.AppendChild(AllowedCount);

                    // Lists the users this user added to the group, each with a companion count.
                    DataTable dtAddCount = ocGuest.GetUserWithCompCountAddByUserGroupIdNoComp(vUserId, vEventId, nGroupId);
                    if (dtAddCount == null)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                    int AddedCount = 0;
                    int localcount = 0;
                    // AddedCount counts guests, while localcount counts seats including
                    // companions. Rows with CompCount 0 and 2 give an AddedCount of 2 and a
                    // localcount of 1 + 3 = 4, so an allowed count of 10 leaves a RemCount of 6.
                    // For role 4, AddedCount also adds the number of companion rows found for each
                    // guest who has companions.
                    foreach (DataRow row1 in dtAddCount.Rows)
                    {

                        int userId = Convert.ToInt32(row1["UserId"]);
                        int compcount = Convert.ToInt32(row1["CompCount"]);

                        if (compcount == 0)
                        {
                            AddedCount = AddedCount + 1;
                            localcount = localcount + 1;

                        }
                        else
                        {
                            AddedCount = AddedCount + 1;
                            localcount = localcount + 1 + compcount;
                            if (nRoleId == 4)
                            {
                                DataTable dtComps = ocGuest.GetGuestCompanions(userId, vEventId, 0);
                                if (dtComps == null)
                                {
                                    throw new Exception(ocGuest.ErrorLog);
                                }
                                AddedCount = AddedCount + dtComps.Rows.Count;
                            }
                        }
                    }
                    // Goes negative when more seats are used than allowed, and is written that
                    // way.
                    var remcount = allowedCount - localcount;
                    XmlElement AddCount = xmlDoc.CreateElement("AddedCount");
                    AddCount.InnerText = Convert.ToString(AddedCount);
                    oGroup.AppendChild(AddCount);
                    XmlElement RemCount = xmlDoc.CreateElement("RemCount");


                    if (nRoleId == 1 || nRoleId == 2 || nRoleId == 3)
                    {
                        RemCount.InnerText = "0";
                    }
                    else
                    {
                        RemCount.InnerText = Convert.ToString(remcount);
                    }
                    oGroup.AppendChild(RemCount);
                    // The running total is summed for every role. Only its output below is forced
                    // to 0 for roles 1, 2 and 3.
                    remcountssum = remcountssum + remcount;
                }
                XmlElement oGroupAdd = xmlDoc.CreateElement("RemainingCount");
                if (nRoleId == 1 || nRoleId == 2 || nRoleId == 3)
                {
                    oGroupAdd.InnerText = "0";
                }
                else
                {
                    oGroupAdd.InnerText = Convert.ToString(remcountssum);
                }
                oRootElement.AppendChild(oGroupAdd);

                //Save XmlDocument
                xmlDoc.Save(filepath);

                // Reached only after the file has been saved. XmlDocument.Save replaces any
                // existing file at that path.
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, including a helper error or a save error, sets the error fields,
                // logs the text and returns false. In that case no file is written by this call.
                cErrorFlag = true;
                cErrorLog = "GetEventUserGroupRemCountXML :" + ex.Message;
                objErr.GetErrorMessage(cErrorLog, Convert.ToString("Wedding"));
                return false;
            }

        }      
	}
}
