/*
 * Runs the Sent Items service configuration window. On construction it themes the panel, shows the
 * build number and release date from the registry, and fills the entity list from storage. Picking
 * an entity loads its name, API URL and Auth Token into the text boxes and clears the status icon.
 * Validate, Save and Delete each call one internal method that returns a StatusDto, and ShowStatus
 * turns that result into the icon and the message. Saving and deleting reload the list.
 */
#region

using CyveVel.Common.Shared.Models;
using CyveVel.Services.SI.ConfigUtility.Constants;
using CyveVel.Services.SI.ConfigUtility.Helpers;
using CyveVel.Services.SI.ConfigUtility.ServiceClient;

#endregion

namespace CyveVel.Services.SI.ConfigUtility;

/// <summary>
/// The utility's main window: the stored entities of the Sent Items service, each with its name,
/// API URL and Auth Token. Each button runs one method, which returns the message to show.
/// </summary>
public partial class Configurations : Form
{
    public Configurations()
    {
        InitializeComponent();
        UtilityHelper.SetFormTheme(pnlMain);
        var reg = RegistryHelper.GetRegData();
        lblVersion.Text = $"Build No: {reg.AppVersion}    Release Date: {reg.ReleaseDate}";
        // With no name passed, nothing is selected, so the text boxes stay empty until an entity
        // is picked.
        LoadEntities();
    }

    #region Events

    private void cmbEntities_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Also fires when LoadEntities sets SelectedItem, so a save refills the fields from
        // storage.
        if (cmbEntities.SelectedItem is not ComboBoxItem item) return;
        var entity = PersistanceHelper.GetEntityDetails(item.Value);
        // An entity that cannot be read leaves the previous field values in place.
        if (!entity.IsSuccess) return;
        textEntityName.Text = entity.EntityName;
        textApiUrl.Text = entity.ApiUrl;
        textAuthToken.Text = entity.AuthToken;
        UtilityHelper.ClearIcon(pbStatus);
    }

    private void btnValidate_Click(object sender, EventArgs e)
    {
        ShowStatus(ValidateToken());
    }

    private void btnSave_Click(object sender, EventArgs e)
    {
        ShowStatus(SaveEntity());
    }

    private void btnDelete_Click(object sender, EventArgs e)
    {
        // Delete works from the list selection, not from the text boxes; with nothing selected it
        // shows the missing-fields message.
        if (cmbEntities.SelectedItem is not ComboBoxItem item)
        {
            ShowStatus(new StatusDto { ErrorDetails = UtilityMessages.MissingRequiredFields });
            return;
        }

        // Only a Yes answer deletes; No shows no status at all.
        if (MessageBox.Show(this, string.Format(UtilityMessages.DeleteEntity, item.Value), Text,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            ShowStatus(DeleteEntity(item.Value));
    }

    private void toolTip_Draw(object sender, DrawToolTipEventArgs e)
    {
        UtilityHelper.ToolTipDraw(e);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Checks that the hub answers at the API URL, then that the server accepts the Auth Token.
    /// </summary>
    internal StatusDto ValidateToken()
    {
        // Starts as a failure carrying the missing-fields message, so the early return shows it as
        // an error.
        var status = new StatusDto { ErrorDetails = UtilityMessages.MissingRequiredFields };
        if (!HasRequiredFields()) return status;
        var token = textAuthToken.Text.Trim();
        var apiUrl = textApiUrl.Text.Trim();
        try
        {
            var serviceClient = new CyveVelServiceClient(token, apiUrl);
            // The hub is checked first, so a wrong URL reports a connection error rather than an
            // invalid token.
            var hubStatus = serviceClient.CheckHubStatus();
            if (!hubStatus.IsSuccess)
            {
                status.ErrorDetails = UtilityMessages.UnableToConnect + hubStatus.ErrorDetails;
            }
            else
            {
                var tokenStatus = serviceClient.ValidateToken(token);
                status.IsSuccess = tokenStatus.IsSuccess;
                // On failure the server's text is shown, falling back to InvalidToken when that
                // text is empty.
                status.ErrorDetails = tokenStatus.IsSuccess ? UtilityMessages.TokenValidated
                    : string.IsNullOrEmpty(tokenStatus.ErrorDetails) ? UtilityMessages.InvalidToken : tokenStatus.ErrorDetails;
            }
        }
        catch (Exception ex)
        {
            status.ErrorDetails = UtilityMessages.ValidationError;
            // The exception goes to the entity log with the URL as input, while the user sees only
            // ValidationError.
            EntityExceptionHelper.CommitLog(new ExceptionLogDto
            {
                DateAdded = DateTime.UtcNow,
                ExceptionType = ex.GetType().Name,
                ExpceptionObj = ex,
                ExceptionMsg = ex.Message,
                InputParams = apiUrl,
                StackTrace = ex.StackTrace,
                MethodName = nameof(ValidateToken)
            }, token, apiUrl);
        }

        // Audited on both outcomes, but not on the missing-fields early return.
        AuditLogHelper.CommitLog(nameof(ValidateToken), status.IsSuccess);
        return status;
    }

    /// <summary>
    /// Stores the entity under the organization id the token carries: an entity with that id is
    /// updated, else a new one is added (replacing every stored entity unless the registry allows
    /// multiple entities).
    /// </summary>
    internal StatusDto SaveEntity()
    {
        var status = new StatusDto { ErrorDetails = UtilityMessages.MissingRequiredFields };
        if (!HasRequiredFields()) return status;
        var token = textAuthToken.Text.Trim();
        // The organization id inside the decrypted token, not the entity name, decides between add
        // and update.
        var organizationId = Common.Shared.Helpers.JWTHelper
            .DecodeEntityJWT(Common.Shared.Helpers.EncryptionHelper.AESDecrypt(token)).Id;
        // Id 0 would match every stored entity (GetEntities(0) lists them all).
        if (organizationId == 0)
        {
            status.ErrorDetails = UtilityMessages.InvalidToken;
            return status;
        }

        // True when no stored entity has this id. For example, saving a token for id 42 twice
        // first adds the entity and then updates it.
        var isNew = !PersistanceHelper.GetEntities(organizationId).Entities.Any();
        // In single-entity mode a new organization clears every stored entity first, so at most
        // one remains.
        if (isNew && !RegistryHelper.GetRegData().IsMultipleEntities) PersistanceHelper.DeleteExistingEntities();
        var entityName = textEntityName.Text.Trim();
        status.IsSuccess = PersistanceHelper.AddUpdateClient(new SentItemServiceSettingDto
        {
            AuthToken = token,
            ApiUrl = textApiUrl.Text.Trim(),
            EntityName = entityName,
            ExchangeOrganizationId = organizationId,
            EntitySetting = new EWSSettings()
        });
        // Picks one of four messages from isNew and the save result.
        status.ErrorDetails = isNew
            ? status.IsSuccess ? UtilityMessages.EntityAdded : UtilityMessages.EntityAddError
            : status.IsSuccess ? UtilityMessages.EntityUpdated : UtilityMessages.EntityUpdateError;
        LoadEntities(entityName);
        AuditLogHelper.CommitLog(isNew ? "AddEntity" : "UpdateEntity", status.IsSuccess);
        return status;
    }

    /// <summary>
    /// Deletes the named entity; the caller has asked the user to confirm.
    /// </summary>
    internal StatusDto DeleteEntity(string entityName)
    {
        var status = PersistanceHelper.DeleteEntity(entityName);
        status.ErrorDetails = status.IsSuccess ? UtilityMessages.EntityDeleted : UtilityMessages.EntityDeletionError;
        LoadEntities();
        // Cleared after the reload, since no item is selected any more.
        textEntityName.Text = textApiUrl.Text = textAuthToken.Text = string.Empty;
        AuditLogHelper.CommitLog(nameof(DeleteEntity), status.IsSuccess);
        return status;
    }

    private bool HasRequiredFields()
    {
        // Whitespace-only text counts as missing.
        return !string.IsNullOrWhiteSpace(textEntityName.Text) && !string.IsNullOrWhiteSpace(textApiUrl.Text) &&
               !string.IsNullOrWhiteSpace(textAuthToken.Text);
    }

    private void LoadEntities(string selectedEntity = null)
    {
        // Clearing drops the current selection; a name that is not in the stored list leaves
        // nothing selected.
        cmbEntities.Items.Clear();
        foreach (var entity in PersistanceHelper.GetEntities().Entities)
        {
            var item = new ComboBoxItem(entity.EntityName);
            cmbEntities.Items.Add(item);
            if (entity.EntityName == selectedEntity) cmbEntities.SelectedItem = item;
        }
    }

    private void ShowStatus(StatusDto status)
    {
        UtilityHelper.SetIcon(pbStatus, isSuccess: status.IsSuccess);
        UtilityHelper.DisplayError(lblMessage, status.ErrorDetails, toolTip, status.IsSuccess);
    }

    #endregion
}
