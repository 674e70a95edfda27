/*
 * Holds a Home.PersonInfo that the form fills and, on submit, passes it to the parent through
 * OncallbackFromExampleUserForm.
 */
using DalviVik.Resources;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace DalviVik.Pages
{
    public partial class UserForm
    {
        [Inject] IStringLocalizer<Resource> Localizer { get; set; }

        [Parameter]
        public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// Receives the submitted person; the home page registers it.
        /// </summary>
        [Parameter]
        public EventCallback<Home.PersonInfo> OncallbackFromExampleUserForm { get; set; }

        /// <summary>
        /// Created once with the component, so every submit passes _person with its values at that
        /// moment.
        /// </summary>
        Home.PersonInfo _person = new Home.PersonInfo();

        private async Task SubmitAsync()
        {
            // When no handler is bound, InvokeAsync completes without doing anything.
            await OncallbackFromExampleUserForm.InvokeAsync(_person);
        }
    }
}
