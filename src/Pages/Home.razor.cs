using System;
using BlazorBootstrap;
using DalviVik.Enum;
using DalviVik.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace DalviVik.Pages;

public partial class Home : ComponentBase
{
    private bool _snippetForceEnrollment;
    /// <summary>
    /// MarkupString is rendered as raw HTML without encoding, so these three fields must only hold
    /// markup meant to appear as-is on the page.
    /// </summary>
    private MarkupString _includingTheSnippetInHtml;
    private MarkupString _generatingTheHash;
    private MarkupString _exampleOfUserRegistrationForm;

    /// <summary>
    /// The section the menus last pointed at; its heading carries the member's name as its id.
    /// </summary>
    private ContentEnum _activeContent = ContentEnum.Introduction;
    private CodeLanguage _codeLanguage = CodeLanguage.C;
    private string _scrollTarget;

    private HashGeneratorCsharp _hashGeneratorCsharp;
    private GerarUrl _gerarUrl;
    private ValidationUrl _validationUrl;
    private ListValidations _listValidations;
    private ValidationDetailsUrl _validationDetailsUrl;
    private UpdateValidationStatus _validationUpdateStatus;
    private ListValidationsStatus _validationListStatus;
    private ForceManualReview _forceManualReview;

    private List<ToastMessage> messages = new List<ToastMessage>();

    private bool Loading { get; set; }
    private string Msg { get; set; } = string.Empty;
    private PersonInfo PersonInfoFromSnippetData { get; set; }
    private string WhatsAppHref { get; set; } = "https://wa.me/";

    /// <summary>
    /// The hash the generator or the registration example computed, or null before the first one.
    /// </summary>
    private string LastCheckHash => string.IsNullOrEmpty(_hash) ? null : _hash;

    private void ShowCSharpCode()
    {
        _codeLanguage = CodeLanguage.C;
    }

    private void ShowJavaScriptCode()
    {
        _codeLanguage = CodeLanguage.Js;
    }

    /// <summary>
    /// A section's kebab-case id makes it the active section, whose heading is scrolled to after
    /// the re-render; any other id is scrolled to as it is.
    /// </summary>
    private void ScrollTo(string id)
    {
        _scrollTarget = id;

        foreach (var content in System.Enum.GetValues<ContentEnum>())
        {
            if (content.ToString().ToKebabCase() == id)
            {
                _activeContent = content;
                _scrollTarget = content.ToString();
            }
        }
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (!_scriptAdded)
        {
            await InjectScriptAsync();

            if (_scriptAdded)
            {
                StateHasChanged();
            }
        }

        if (_scrollTarget != null)
        {
            var target = _scrollTarget;
            _scrollTarget = null;

            await Js.InvokeVoidAsync("scrollToElementById", target);
        }
    }

    /// <summary>
    /// Receives the person submitted in the registration example: hashes the CPF and simulates the
    /// registration with it.
    /// </summary>
    private async Task GetUserDataAsync(PersonInfo person)
    {
        Model = person;
        PersonInfoFromSnippetData = person;

        CriptografarSha256();

        Loading = true;

        await SimulateRegisterUser();

        Loading = false;
    }
}
