-- Schema of the Sent Items service's database (the file the registry value DatabasePath under
-- Software\CyveVel\Sent Items names): one row per entity.
-- EntitySetting: JSON of the entity's EWSSettings.
CREATE TABLE IF NOT EXISTS tblSetting (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Token TEXT NOT NULL DEFAULT '',
    ExchangeOrganizationId INTEGER NOT NULL DEFAULT 0,
    ApiUrl TEXT NOT NULL DEFAULT '',
    EntityName TEXT NOT NULL DEFAULT '',
    EntitySetting TEXT NOT NULL DEFAULT ''
);
