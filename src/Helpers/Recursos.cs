/*
 * Maps page sections and snippets to their localized texts from the Resource class. GetTitlePage
 * picks a section title through a switch on the enum, and GetSnippetDescription wraps a snippet's
 * description in a task that has already finished, so neither does any work beyond one property
 * read.
 */
using DalviVik.Enum;
using DalviVik.Resources;

namespace DalviVik.Helpers
{
    /// <summary>
    /// Localized texts of the page's sections, read through the Resource class in the current UI
    /// culture.
    /// </summary>
    public static class Recursos
    {
        /// <summary>
        /// Sixteen of the eighteen sections have a title here; SnippetInstallation,
        /// ValidationDocumentOcr and any number cast to the enum outside its members fall to the
        /// default arm and get an empty string.
        /// </summary>
        public static string GetTitlePage(ContentEnum content)
        {
            // WebHooks reads a track-validation-response title key rather than a key named after
            // the member itself.
            return content switch
            {
                ContentEnum.Introduction => Resource.Introduction_Title,
                ContentEnum.SnippetImplementation => Resource.Snippet_implementation_title,
                ContentEnum.IncludingTheSnippetInHtml => Resource.Including_the_Snippet_in_HTML_title,
                ContentEnum.Hash => Resource.Generating_the_Hash_title,
                ContentEnum.ExampleOfUserRegistrationForm => Resource.Example_of_User_Registration_Form_title,
                ContentEnum.BelvaViaImplementationViaApi => Resource.BelvaVia_Implementation_via_API_Title,
                ContentEnum.GeneratingTheUrlForValidation => Resource.Generating_the_URL_for_validation_title,
                ContentEnum.ValidationStatusCheck => Resource.Validation_Status_Check_title,
                ContentEnum.ValidationListing => Resource.Validation_Listing_title,
                ContentEnum.ValidationDetails => Resource.Validation_Details_title,
                ContentEnum.UpdateValidationStatus => Resource.Update_Validation_Status_title,
                ContentEnum.ValidationListingStatus => Resource.Validation_Listing_Status_title,
                ContentEnum.ForceManualReview => Resource.Force_Manual_Review_title,
                ContentEnum.WebViewsImplementation => Resource.WebViews_implementation_title,
                ContentEnum.WebHooks => Resource.Track_BelvaVia_validation_response_title,
                ContentEnum.UserRedirection => Resource.User_Redirection_Title,
                _ => string.Empty
            };
        }

        /// <summary>
        /// Already completed, so callers may read Result on the browser's single thread.
        /// </summary>
        public static Task<string> GetSnippetDescription(Snippets snippet)
        {
            // Only Webview has a description; every other value gives an empty string inside the
            // completed task.
            return Task.FromResult(snippet switch
            {
                Snippets.Webview => Resource.BelvaVia_Implementation_via_WebViews,
                _ => string.Empty
            });
        }
    }
}
