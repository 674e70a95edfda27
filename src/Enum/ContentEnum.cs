namespace DalviVik.Enum
{
    /// <summary>
    /// The page's sections. A member's kebab-case name is the id that ScrollTo receives for it.
    /// </summary>
    public enum ContentEnum
    {
        Introduction,
        SnippetInstallation,
        SnippetImplementation,
        IncludingTheSnippetInHtml,
        Hash,
        ExampleOfUserRegistrationForm,
        BelvaViaImplementationViaApi,
        GeneratingTheUrlForValidation,
        ValidationStatusCheck,
        ValidationDocumentOcr,
        ValidationListing,
        ValidationDetails,
        UpdateValidationStatus,
        ValidationListingStatus,
        ForceManualReview,
        WebViewsImplementation,
        WebHooks,
        UserRedirection
    }

    public enum CodeLanguage
    {
        C,
        Js
    }

    public enum Snippets
    {
        Webview
    }
}
