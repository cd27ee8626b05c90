-- The database, user, tables and stored procedures that the tests and the example use.
CREATE DATABASE IF NOT EXISTS synonor;
CREATE USER IF NOT EXISTS 'synonor'@'localhost' IDENTIFIED BY 'synonor';
GRANT ALL PRIVILEGES ON synonor.* TO 'synonor'@'localhost';
USE synonor;

-- One table per entity class, named as the class, key column Id.
CREATE TABLE IF NOT EXISTS Person (Id INT AUTO_INCREMENT PRIMARY KEY, Name VARCHAR(100) NOT NULL);
CREATE TABLE IF NOT EXISTS Tag (Id CHAR(36) PRIMARY KEY, Name VARCHAR(100) NOT NULL);

CREATE OR REPLACE PROCEDURE GetPerson(p_Id INT) SELECT * FROM Person WHERE Id = p_Id;
CREATE OR REPLACE PROCEDURE FindPersons(p_Name VARCHAR(100)) SELECT * FROM Person WHERE Name = p_Name;
CREATE OR REPLACE PROCEDURE AddPerson(p_Name VARCHAR(100)) INSERT INTO Person (Name) VALUES (p_Name);
CREATE OR REPLACE PROCEDURE UpdatePerson(p_Id INT, p_Name VARCHAR(100)) UPDATE Person SET Name = p_Name WHERE Id = p_Id;
CREATE OR REPLACE PROCEDURE DeletePerson(p_Id INT) DELETE FROM Person WHERE Id = p_Id;
