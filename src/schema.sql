-- The database and table that the connection loop's workload uses.
CREATE DATABASE BrireNor;
USE BrireNor;
CREATE TABLE InsertCount (Id int IDENTITY(1,1) PRIMARY KEY);
