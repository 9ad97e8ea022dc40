-- The stored procedures that GuestDBHelper and its neighbours call, named as the code names them.
-- Parameters are named as the callers send them, without '@'; columns are qualified with their table's alias.
DELIMITER //

-- GuestDBHelper.GetDrinkTypeJson: the drink types
CREATE PROCEDURE spGetDrinkTypeJson()
BEGIN
  SELECT d.Id, d.Drink_Type FROM DrinkMaster d WHERE d.Valid_Entry = 1 ORDER BY d.Id;
END //

-- GuestDBHelper.GetSMSSetting (GuestXMLJson.SendSMS): the SMS gateway's account and address
CREATE PROCEDURE spGetSMSSetting()
BEGIN
  SELECT s.UserName, s.UserKey, s.APIUrl FROM SMSSetting s WHERE s.Valid_Entry = 1 ORDER BY s.Id;
END //

DELIMITER ;
