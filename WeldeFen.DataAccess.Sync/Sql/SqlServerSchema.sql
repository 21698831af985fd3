-- Project database schema for the central SQL Server database, the T-SQL twin of 003's
-- SqliteSchema.sql. Every statement may run again on an existing database.
IF OBJECT_ID(N'[User]', N'U') IS NULL
CREATE TABLE [User] (
    Id UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    FirstName NVARCHAR(MAX),
    LastName NVARCHAR(MAX),
    Email NVARCHAR(450),
    Password NVARCHAR(MAX)
);

IF OBJECT_ID(N'[Project]', N'U') IS NULL
CREATE TABLE Project (
    Id UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    Name NVARCHAR(450),
    OwnerId UNIQUEIDENTIFIER,
    Customer NVARCHAR(MAX),
    Created DATETIME2
);

-- Deleting a project takes its members and data with it.
IF OBJECT_ID(N'[ProjectUser]', N'U') IS NULL
CREATE TABLE ProjectUser (
    Id UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    UserId UNIQUEIDENTIFIER,
    ProjectId UNIQUEIDENTIFIER REFERENCES Project (Id) ON DELETE CASCADE,
    InvitationAccepted BIT NOT NULL DEFAULT 0,
    InvitationDate DATETIME2
);

IF OBJECT_ID(N'[projectdata]', N'U') IS NULL
CREATE TABLE projectdata (
    Id UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    ProjectId UNIQUEIDENTIFIER REFERENCES Project (Id) ON DELETE CASCADE,
    JsonData NVARCHAR(MAX),
    LastUpdated DATETIME2,
    LastUpdatedBy UNIQUEIDENTIFIER
);
