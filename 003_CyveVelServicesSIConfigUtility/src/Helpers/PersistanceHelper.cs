/*
 * Stores entity settings in the SQLite table tblSetting and reads them back as DTOs. Each row
 * holds a token, an API address, an entity name, an organization id and an EntitySetting column of
 * JSON. That JSON is deserialized into EWSSettings, and an empty EWSSettings replaces a null
 * result. Readers swallow exceptions and set IsSuccess true only when rows were read.
 * AddUpdateClient uses GetEntities to look up ExchangeOrganizationId and chooses between an update
 * and an insert.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using CyveVel.Common.Constants;
using CyveVel.Common.Shared.Helpers;
using CyveVel.Common.Shared.Models;
using CyveVel.Services.SI.ConfigUtility.Constants;
using Newtonsoft.Json;

#endregion

namespace CyveVel.Services.SI.ConfigUtility.Helpers;

public class PersistanceHelper
{
    #region methods
    /// <summary>
    /// Returns the Token of the first row, or an empty string when the query returns null or no
    /// rows. With several entities, only the first row returned by SQLite counts.
    /// </summary>
    public static string GetClientToken()
    {
        var token = string.Empty;
        DataTable dts = SQLiteHelper.ExecuteQuery("Select Token from tblSetting");
        if (dts != null)
            if (dts.Rows.Count > 0)
                token = dts.Rows[0].GetStringValue("Token");

        return token;
    }

    public static SentItemServiceSettingDto GetEntityDetails(string entityName)
    {
        var item = new SentItemServiceSettingDto();
        try
        {
            // Doubling single quotes keeps a name such as a'b inside the SQL literal as a''b.
            var safeEntityName = entityName?.Replace("'", "''");
            // Only the first matching row is read; with no match, the returned item keeps its
            // defaults.
            var dt = SQLiteHelper.ExecuteQuery($"SELECT * FROM tblSetting where entityName='{safeEntityName}'");
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                item.Id = dr.GetIntValue("Id");
                item.ExchangeOrganizationId = dr.GetIntValue("ExchangeOrganizationId");
                item.AuthToken = dr.GetStringValue("Token");
                item.ApiUrl = dr.GetStringValue("ApiUrl");
                item.EntityName = dr.GetStringValue("EntityName");
                var entitySetting = dr.GetStringValue("EntitySetting");
                // When the JSON yields null, the next line supplies default settings, so callers
                // can read EntitySetting without a null check.
                item.EntitySetting = JsonConvert.DeserializeObject<EWSSettings>(entitySetting);
                if (item.EntitySetting == null)
                    item.EntitySetting = new EWSSettings();
                item.IsSuccess = true;
            }
        }
        catch (Exception ex)
        {
        }

        return item;
    }

    /// <summary>
    ///     to Get list of exchange Organizations
    /// </summary>
    /// <returns>List of Exchange organizations</returns>
    public static SentItemServiceList GetEntities(int entityId = 0)
    {
        var item = new SentItemServiceList();
        try
        {
            var query = "SELECT * FROM tblSetting";
            // An entityId of zero or less selects all rows; 7 appends " where
            // ExchangeOrganizationId=7". The value is an int, so no quoting is involved.
            if (entityId > 0) query += $" where ExchangeOrganizationId={entityId}";
            var dt = SQLiteHelper.ExecuteQuery(query);
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    var setting = new SentItemServiceSettingDto();
                    setting.Id = dr.GetIntValue("Id");
                    setting.ExchangeOrganizationId =
                        dr.GetIntValue("ExchangeOrganizationId");
                    setting.AuthToken = dr.GetStringValue("Token");
                    setting.EntityName = dr.GetStringValue("EntityName");
                    setting.ApiUrl = dr.GetStringValue("ApiUrl");
                    var entitySetting = dr.GetStringValue("EntitySetting");
                    setting.EntitySetting = JsonConvert.DeserializeObject<EWSSettings>(entitySetting);
                    if (setting.EntitySetting == null)
                        setting.EntitySetting = new EWSSettings();
                    setting.IsSuccess = true;
                    item.Entities.Add(setting);
                }

                // The list's IsSuccess is set only after at least one row; an empty table or a
                // failed query leaves an empty list.
                item.IsSuccess = true;
            }
        }
        catch (Exception ex)
        {
        }

        return item;
    }

    /// <summary>
    ///     to update jwt token any time
    /// </summary>
    public static bool UpdateJwtToken(string jwtToken)
    {
        // There is no WHERE clause, so every row receives the same token.
        var cmd = new SQLiteCommand("Update tblSetting  Set Token=@Param1");
        cmd.Parameters.Add(new SQLiteParameter("@Param1", jwtToken));
        return SQLiteHelper.ExecuteUpdateQuery(cmd);
    }

    /// <summary>
    ///     to Add new exchange Settings to config
    /// </summary>
    /// <param name="serverModel">Exchange Settings</param>
    public static bool AddUpdateClient(SentItemServiceSettingDto serverModel)
    {
        var isSuccess = false;
        // An existing row for the same ExchangeOrganizationId turns this into an update of that
        // row's Id; otherwise a new row is inserted. The parameters are named, so their order need
        // not follow the Param numbering.
        SentItemServiceSettingDto client = GetEntities(serverModel.ExchangeOrganizationId)?.Entities?.FirstOrDefault();
        if (client != null && client.IsSuccess)
        {
            var cmd = new SQLiteCommand(
                "Update tblSetting  Set Token=@Param1,  EntityName=@Param3, ExchangeOrganizationId=@Param4, ApiUrl=@Param6, EntitySetting=@Param5 where Id=@Param2");
            cmd.Parameters.Add(new SQLiteParameter("@Param1", serverModel.AuthToken));
            cmd.Parameters.Add(new SQLiteParameter("@Param2", client.Id));
            cmd.Parameters.Add(new SQLiteParameter("@Param3", serverModel.EntityName));
            cmd.Parameters.Add(new SQLiteParameter("@Param4", serverModel.ExchangeOrganizationId));
            cmd.Parameters.Add(new SQLiteParameter("@Param6", serverModel.ApiUrl));
            // EntitySetting is stored as JSON text, the form GetEntities and GetEntityDetails
            // deserialize.
            cmd.Parameters.Add(new SQLiteParameter("@Param5", JsonConvert.SerializeObject(serverModel.EntitySetting)));
            isSuccess = SQLiteHelper.ExecuteUpdateQuery(cmd);
        }
        else
        {
            // Id is omitted from the insert, and the remaining columns mirror the update branch.
            var cmd = new SQLiteCommand(
                "Insert into tblSetting (Token,EntityName,ExchangeOrganizationId,ApiUrl,EntitySetting) VALUES (@Param1,@Param3,@Param4,@Param6,@Param5)");
            cmd.Parameters.Add(new SQLiteParameter("@Param1", serverModel.AuthToken));
            cmd.Parameters.Add(new SQLiteParameter("@Param3", serverModel.EntityName));
            cmd.Parameters.Add(new SQLiteParameter("@Param4", serverModel.ExchangeOrganizationId));
            cmd.Parameters.Add(new SQLiteParameter("@Param6", serverModel.ApiUrl));
            cmd.Parameters.Add(new SQLiteParameter("@Param5", JsonConvert.SerializeObject(serverModel.EntitySetting)));
            isSuccess = SQLiteHelper.ExecuteUpdateQuery(cmd);
        }

        return isSuccess;
    }

    public static StatusDto DeleteEntity(string entityName)
    {
        // ErrorDetails is preset to the deletion error, so a false result from ExecuteUpdateQuery
        // still carries a message.
        var status = new StatusDto();
        status.ErrorDetails = UtilityMessages.EntityDeletionError;
        // Matches EntityName exactly, and every row with that name is removed.
        var cmd = new SQLiteCommand("Delete from tblSetting  where EntityName=@Param1");
        cmd.Parameters.Add(new SQLiteParameter("@Param1", entityName));
        status.IsSuccess = SQLiteHelper.ExecuteUpdateQuery(cmd);
        if (status.IsSuccess) status.ErrorDetails = UtilityMessages.EntityDeleted;
        return status;
    }

    public static StatusDto DeleteExistingEntities()
    {
        var status = new StatusDto();
        try
        {
            status.ErrorDetails = UtilityMessages.EntityDeletionError;
            // Removes every row. An exception leaves IsSuccess unset and keeps the preset error
            // message.
            var query = "Delete from tblSetting";
            status.IsSuccess = SQLiteHelper.ExecuteUpdateQuery(query);
            if (status.IsSuccess) status.ErrorDetails = UtilityMessages.EntityDeleted;
        }
        catch (Exception ex)
        {
        }

        return status;
    }
    #endregion
}
