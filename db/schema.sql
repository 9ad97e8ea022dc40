-- The database of the back end, in MariaDB's dialect: tables, then the master rows that the jobs read.
-- Loaded first, then procedures.sql (scripts/services builds it afresh for the tests).

-- Drinks that a guest may choose
CREATE TABLE DrinkMaster (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  Drink_Type VARCHAR(100) NOT NULL,
  Valid_Entry TINYINT NOT NULL DEFAULT 1
);
INSERT INTO DrinkMaster (Drink_Type) VALUES ('Soft drinks'), ('Juice'), ('Beer'), ('Wine'), ('Whisky');
