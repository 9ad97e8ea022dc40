/*
 * Writes an XML file that lists every menu and every drink from the master tables, each with a
 * count of the guest selections recorded for one occasion and event. The two master tables and the
 * two selection tables for that occasion and event are all loaded first, and a null result for any
 * of them aborts the build. The output has a Data root holding a Menus section followed by a
 * Drinks section. Any failure, including one while saving, is caught, recorded in the error fields
 * and passed to objErr, and the method then returns false.
 */
#region NameSpace
using System;
using System.Data;
using System.Xml;
using ErrorHandler;
using Common;
#endregion
namespace Guest
{
	public partial class GuestXMLWeb
	{
        /// <summary>
        /// Returns true only after the file has been saved to vFilePath. On failure it returns
        /// false with cErrorFlag set and the reason held in cErrorLog.
        /// </summary>
        public bool GetOccMenuDrinkUserCountXML(int vOccId, int vEventId, string vFilePath)
        {
            try
            {
                ClearErrors();
                DataTable dtMenu = ocGuest.GetMenuMaster();
                if (dtMenu == null)
                {
                    // A null table means the lookup failed, so its ErrorLog text becomes the
                    // exception message, which the catch block then prefixes with this method's
                    // name.
                    throw new Exception(ocGuest.ErrorLog);
                }

                DataTable dtDrink = ocGuest.GetDrinkMaster();
                if (dtDrink == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                // Each row in this table counts as one user for the menu whose MenuId it carries.
                DataTable dtOccMenu = ocGuest.GetOccwiseGuestMenu(vOccId, vEventId);
                if (dtOccMenu == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                DataTable dtOccDrink = ocGuest.GetOccwiseGuestDrink(vOccId, vEventId);
                if (dtOccDrink == null)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }

                XmlDocument xmlDoc = new XmlDocument();

                XmlDeclaration docNode = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                xmlDoc.AppendChild(docNode);
                XmlElement node2 = xmlDoc.CreateElement("Data");
                xmlDoc.AppendChild(node2);

                XmlElement node3 = xmlDoc.CreateElement("Menus");
                node2.AppendChild(node3);

                foreach (DataRow dr in dtMenu.Rows)
                {
                    XmlElement node4 = xmlDoc.CreateElement("Menu");
                    node3.AppendChild(node4);

                    Int32 mMenuId = Convert.ToInt32(dr["MenuId"]);
                    String mMenu = Convert.ToString(dr["MenuName"]);

                    // The count comes from the number of matching rows. For example, three rows
                    // with MenuId 5 give a UserCount of 3, and a menu that nobody picked still
                    // appears with a count of 0.
                    DataRow[] drOcc = dtOccMenu.Select("MenuId='" + mMenuId + "'");

                    XmlElement node5 = xmlDoc.CreateElement("MenuId");
                    node5.InnerText = Convert.ToString(mMenuId);
                    node4.AppendChild(node5);

                    XmlElement node6 = xmlDoc.CreateElement("MenuName");
                    node6.InnerText = Convert.ToString(mMenu);
                    node4.AppendChild(node6);

                    XmlElement node7 = xmlDoc.CreateElement("UserCount");
                    node7.InnerText = Convert.ToString(drOcc.Length);
                    node4.AppendChild(node7);
                }

                XmlElement node8 = xmlDoc.CreateElement("Drinks");
                node2.AppendChild(node8);

                foreach (DataRow dr in dtDrink.Rows)
                {
                    XmlElement node9 = xmlDoc.CreateElement("Drink");
                    node8.AppendChild(node9);

                    Int32 mDrinkId = Convert.ToInt32(dr["DrinkId"]);
                    String mDrink = Convert.ToString(dr["DrinkType"]);

                    DataRow[] drOcc = dtOccDrink.Select("DrinkId='" + mDrinkId + "'");

                    XmlElement node10 = xmlDoc.CreateElement("DrinkId");
                    node10.InnerText = Convert.ToString(mDrinkId);
                    node9.AppendChild(node10);

                    XmlElement node11 = xmlDoc.CreateElement("DrinkName");
                    node11.InnerText = Convert.ToString(mDrink);
                    node9.AppendChild(node11);

                    // Drink counts use the element name xUserCount rather than the UserCount used
                    // for menus, so readers of the file must look for that name.
                    XmlElement node12 = xmlDoc.CreateElement("xUserCount");
                    node12.InnerText = Convert.ToString(drOcc.Length);
                    node9.AppendChild(node12);
                }

                // If the path is invalid or cannot be written, the exception is caught below and
                // the method returns false.
                xmlDoc.Save(vFilePath);

                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetOccMenuDrinkUserCountXML :" + ex.Message;
                // The event id is added only to the text passed to objErr, while cErrorLog keeps
                // the message without it.
                objErr.GetErrorMessage(cErrorLog + " Event Id :" + vEventId, "Wedding");
                return false;
            }
        }
	}
}
