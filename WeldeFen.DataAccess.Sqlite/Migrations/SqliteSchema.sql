-- Project database schema for the local SQLite file. Every statement may run again on an existing
-- file: SQLiteMigrationService runs the whole script on each start.
-- GUID, DATETIME and BOOLEAN are the declared types System.Data.SQLite maps back to Guid, DateTime and bool.
CREATE TABLE IF NOT EXISTS [User] (
    Id GUID NOT NULL PRIMARY KEY,
    FirstName TEXT,
    LastName TEXT,
    Email TEXT,
    Password TEXT
);

CREATE TABLE IF NOT EXISTS Project (
    Id GUID NOT NULL PRIMARY KEY,
    Name TEXT,
    OwnerId GUID,
    Customer TEXT,
    Created DATETIME
);

-- Deleting a project (with PRAGMA foreign_keys = ON) takes its members and data with it.
CREATE TABLE IF NOT EXISTS ProjectUser (
    Id GUID NOT NULL PRIMARY KEY,
    UserId GUID,
    ProjectId GUID REFERENCES Project (Id) ON DELETE CASCADE,
    InvitationAccepted BOOLEAN NOT NULL DEFAULT 0,
    InvitationDate DATETIME
);

CREATE TABLE IF NOT EXISTS projectdata (
    Id GUID NOT NULL PRIMARY KEY,
    ProjectId GUID REFERENCES Project (Id) ON DELETE CASCADE,
    JsonData TEXT,
    LastUpdated DATETIME,
    LastUpdatedBy GUID
);
