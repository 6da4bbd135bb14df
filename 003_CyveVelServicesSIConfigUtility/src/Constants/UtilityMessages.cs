/*
 * Groups fixed user-facing message texts as compile-time constants. Any assembly that references
 * them gets the text copied in at build time, so editing a text only takes effect in callers once
 * they are rebuilt.
 */
namespace CyveVel.Services.SI.ConfigUtility.Constants
{
    public static class UtilityMessages
    {
        /// <summary>
        /// A composite format string whose {0} needs an argument, for example
        /// string.Format(DeleteEntity, "Sales") yields "Are you sure you want to delete Sales
        /// entity?"; shown unformatted, the braces appear literally.
        /// </summary>
        public const string DeleteEntity = "Are you sure you want to delete {0} entity?";
        public const string EntityDisabled = "Entity disabled on server.";
        public const string EntityDeleted = "Entity deleted successfully";
        public const string EntityDeletionError = "Error occurred while deleting entity.";
        public const string EntityAdded = "Entity added successfully";
        public const string EntityAddError = "Error occurred while adding entity.";
        public const string EntityUpdated = "Entity updated successfully";
        public const string EntityUpdateError = "Error occurred while updating entity.";
        public const string MissingRequiredFields = "Please fill all the required fileds.";
        public const string EWSConnected = "EWS connected successfully.";        
        public const string ErrorEWSConnected = "Error occurred while connecting EWS.";        
        /// <summary>
        /// Ends with a trailing space, so text joined directly after it stays separated.
        /// </summary>
        public const string UnableToConnect = "Unable to connect to Hub server. ";        
        public const string HUBNotConnected = "Hub not connected, please try again.";
        public const string EntityNotFound = "Entity not found on server.";
        public const string TokenValidated = "Token validated successfully.";        
        public const string InvalidToken = "Invalid Auth Token, please provide a valid Auth Token.";        
        public const string ValidationError = "Error occurred while validating Auth Token.";        
        /// <summary>
        /// Also ends with a space, keeping any text appended after it apart from the sentence.
        /// </summary>
        public const string Error = "Error occurred while saving entity settings. ";        
        public const string SettingSaved = "Settings saved successfully.";        
    }
}
