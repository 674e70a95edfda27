using DalviVik.Resources;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace DalviVik.Pages
{
    public partial class SnippetLink
    {
        /// <summary>
        /// Set by the framework after construction, so it is null inside a constructor.
        /// </summary>
        [Inject] IStringLocalizer<Resource> Localizer { get; set; }
    }
}
