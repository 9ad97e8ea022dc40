-- The database of the back end, in MariaDB's dialect: tables, then the master rows that the jobs read.
-- Loaded first, then procedures.sql (scripts/services builds it afresh for the tests).

-- Drinks that a guest may choose
CREATE TABLE DrinkMaster (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  Drink_Type VARCHAR(100) NOT NULL,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);
INSERT INTO DrinkMaster (Drink_Type) VALUES ('Soft drinks'), ('Juice'), ('Beer'), ('Wine'), ('Whisky');

-- The SMS gateway's account and address (SendSMS reads the last valid row); here the stand-in of stubs/Services
CREATE TABLE SMSSetting (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  UserName VARCHAR(100) NOT NULL,
  UserKey VARCHAR(200) NOT NULL,
  APIUrl VARCHAR(500) NOT NULL,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);
INSERT INTO SMSSetting (UserName, UserKey, APIUrl) VALUES ('wedding', 'YOUR_SMS_KEY', 'http://127.0.0.1:5090/sms');
