-- Schema of the publishing agent's database (the file the registry value DatabasePath under
-- Software\CyveVel\Agent names). SQLiteHelper.UpdateDB adds tblSetting.Info and tblMailboxes.

-- The agent's single settings row (Id 1).
-- DCSetting: JSON of CyveVelLib.DCSetting (DomainControllers, Username, Password encrypted with
-- CryptoHelper, SecurityType, IsGCEnabled) plus OrganizationalUnits, a ';'-separated list of DNs.
-- JsonEmailDelimiter: JSON of the custom delimiters (TextDelimiters, HTMLDelimiters).
CREATE TABLE IF NOT EXISTS tblSetting (
    Id INTEGER PRIMARY KEY,
    Token TEXT NOT NULL DEFAULT '',
    DCSetting TEXT NOT NULL DEFAULT '',
    JsonEmailDelimiter TEXT NOT NULL DEFAULT '',
    IsSignatureStampingEnabled INTEGER NOT NULL DEFAULT 1,
    IsSentItemsEnabled INTEGER NOT NULL DEFAULT 0,
    IsSplitMessage INTEGER NOT NULL DEFAULT 0,
    IsOrganizationLevel INTEGER NOT NULL DEFAULT 0,
    IsDebugEnabled INTEGER NOT NULL DEFAULT 0,
    EntityLicenseQuota INTEGER NOT NULL DEFAULT -1
);
INSERT OR IGNORE INTO tblSetting (Id) VALUES (1);

-- Type: 1 signature, 2 disclaimer.
CREATE TABLE IF NOT EXISTS tblRules (
    ReferenceId INTEGER PRIMARY KEY,
    OrganizationReferenceId INTEGER NOT NULL DEFAULT 0,
    Organization TEXT NOT NULL DEFAULT '',
    IsEnabled INTEGER NOT NULL DEFAULT 0,
    Priority INTEGER NOT NULL DEFAULT 0,
    IsStopProcessing INTEGER NOT NULL DEFAULT 0,
    IsAppliedOnTop INTEGER NOT NULL DEFAULT 0,
    IsLogicalAND INTEGER NOT NULL DEFAULT 0,
    IsContainBodyCondition INTEGER NOT NULL DEFAULT 0,
    Type INTEGER NOT NULL DEFAULT 0,
    SigHtml TEXT NOT NULL DEFAULT '',
    SigText TEXT NOT NULL DEFAULT '',
    SigRtf TEXT NOT NULL DEFAULT ''
);

CREATE TABLE IF NOT EXISTS tblRuleConditions (
    ReferenceId INTEGER PRIMARY KEY,
    RuleReferenceId INTEGER NOT NULL,
    Field TEXT NOT NULL DEFAULT '',
    Operator TEXT NOT NULL DEFAULT '',
    Value TEXT NOT NULL DEFAULT '',
    IsException INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS tblBanners (
    ReferenceId INTEGER PRIMARY KEY,
    IsEnabled INTEGER NOT NULL DEFAULT 0,
    BannerHtml TEXT NOT NULL DEFAULT '',
    BannerText TEXT NOT NULL DEFAULT ''
);

-- Senders the banner is not applied to.
CREATE TABLE IF NOT EXISTS tblBannerExceptions (
    BannerReferenceId INTEGER NOT NULL,
    Email TEXT NOT NULL
);

CREATE TABLE IF NOT EXISTS tblOrganizationLicenses (
    OrganizationReferenceId INTEGER PRIMARY KEY,
    Count INTEGER NOT NULL
);

-- Signatures the transport agent applied, waiting to be pushed to the control server.
CREATE TABLE IF NOT EXISTS tblSentSignatures (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    RuleReferenceId INTEGER NOT NULL DEFAULT 0,
    Sender TEXT NOT NULL DEFAULT '',
    DateSent TEXT NOT NULL DEFAULT ''
);

CREATE TABLE IF NOT EXISTS tblTextToHtmlSettings (
    OrganizationReferenceId INTEGER PRIMARY KEY,
    IsEnabled INTEGER NOT NULL DEFAULT 0
);

-- The entity's exceptional SMTP addresses (UpdateExceptionalSMTPS).
CREATE TABLE IF NOT EXISTS tblExceptionalSMTPs (
    SMTP TEXT PRIMARY KEY
);
