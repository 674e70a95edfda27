using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using BlazorBootstrap;
using DalviVik.Services;
using Microsoft.AspNetCore.Components;

namespace DalviVik.Pages;

[Route("/")]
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
    private bool _scriptAdded;
    private bool _publicKeyIsReadOnly;
    private string _belvaViaValidationStatusCompleteUrl;
    private bool _forceEnrollment;
    private bool _onboarding;

    private DateTime? _checkSessionStartTimestamp;

    private DateTime _filterFrom;
    private DateTime _filterTo;
    private int _filterSkip;
    private int _filterStatus;
    private bool _isLoadingCallValidationDetailsApi;
    private int _cooldownMinutes;


    /// <summary>
    /// Each API call has its own loading flag, so one call's busy state never affects another's.
    /// </summary>
    private bool _isLoadingCallUpdateValidationStatusApi;

    private bool _isLoadingCallDocumentForceStatusApi;
}
