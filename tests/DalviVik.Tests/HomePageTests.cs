/*
 * End-to-end browser checks of the home page, run through Playwright against the site and API
 * processes that the shared fixture starts once. Each test opens its own page with OpenAsync,
 * fills bound inputs with SetAsync, clicks, and waits on rendered text, attributes or element
 * counts. Expected hashes come from SiteFixture.Hash, so the page and the test must key the HMAC
 * with the same private key; every test that hashes fills the private key before its hashing
 * click. Registration tests draw a fresh CPF from NewCpf, and two tests pass a list that collects
 * console and page errors.
 */
using Microsoft.Playwright;
using static Microsoft.Playwright.Assertions;

namespace DalviVik.Tests;

/// <summary>
/// Binds the class to the "site" collection, so xUnit injects the single SiteFixture instance, with
/// its processes and browser, and does not run these tests in parallel with the rest of that
/// collection.
/// </summary>
[Collection("site")]
public class HomePageTests
{
    readonly SiteFixture _site;

    public HomePageTests(SiteFixture site) => _site = site;

    [Fact]
    public async Task HomeShowsEverySectionTitleWithoutErrors()
    {
        var errors = new List<string>();
        var page = await _site.OpenAsync(errors);

        // Matches h1, h2 and h3 under .bd-content and returns their texts in document order; this
        // call does not wait, so it relies on OpenAsync having already waited for the first
        // render.
        var titles = await page.Locator(".bd-content h1, .bd-content h2, .bd-content h3").AllInnerTextsAsync();

        // Compares order and count exactly: a heading added, removed, renamed or moved in the page
        // fails this test, while Trim only absorbs surrounding whitespace.
        Assert.Equal(new[]
        {
            "Introduction", "Snippet Implementation", "Including the Snippet in HTML", "Generating the Hash",
            "Example of User Registration Form", "BelvaVia Implementation via API", "Generating the URL for validation",
            "Validation Status Check", "Validation Listing", "Validation Details", "Update Validation Status",
            "Validation Listing Status", "Force Manual Review", "WebViews Implementation",
            "Track BelvaVia validation response", "User Redirection"
        }, titles.Select(title => title.Trim()));
        // Any console error or uncaught page error raised while loading fails the test, even when
        // every heading rendered correctly.
        Assert.Empty(errors);
    }

    [Fact]
    public async Task LanguageSwitchReloadsInPortugueseAndBack()
    {
        var page = await _site.OpenAsync();

        // The first select on the page is taken as the language picker, and the option is chosen
        // by its value.
        await page.Locator("select").First.SelectOptionAsync("pt-BR");
        // Overrides the fixture's 20-second default with 60 seconds, giving the language change
        // time to finish before the first heading shows the translated title.
        await Expect(page.Locator("h1").First).ToHaveTextAsync("Introdução", new() { Timeout = 60000 });
        await Expect(page.Locator(".language-label")).ToContainTextAsync("Idioma");

        // Reloading in the same context checks that the chosen language survives a page load
        // instead of falling back to English.
        await page.ReloadAsync();
        await Expect(page.Locator("h1").First).ToHaveTextAsync("Introdução", new() { Timeout = 60000 });

        // Switching back must restore both the heading and the label, so the change is proven in
        // both directions.
        await page.Locator("select").First.SelectOptionAsync("en-US");
        await Expect(page.Locator("h1").First).ToHaveTextAsync("Introduction", new() { Timeout = 60000 });
        await Expect(page.Locator(".language-label")).ToContainTextAsync("Language");
    }

    [Fact]
    public async Task MenuLinksScrollToTheirSectionAndTabsSwitch()
    {
        var page = await _site.OpenAsync();

        // Clicks the side-nav link by its text, then requires the target section, found by its id,
        // to be scrolled into the viewport.
        await page.Locator("#bd-docs-nav a", new() { HasTextString = "Force Manual Review" }).ClickAsync();
        await Expect(page.Locator("#ForceManualReview")).ToBeInViewportAsync();

        // The same check through the table of contents, so both navigation lists are covered.
        await page.Locator("#bd-toc a", new() { HasTextString = "Validation Details" }).ClickAsync();
        await Expect(page.Locator("#ValidationDetails")).ToBeInViewportAsync();

        await page.Locator("#bd-docs-nav h6").ClickAsync();
        await Expect(page.Locator("#bd-docs-nav h6")).ToBeInViewportAsync();

        // Each tab must reveal its own pane; the text= locators match a substring of the visible
        // copy, one per language example.
        await page.ClickAsync("#home-tab");
        await Expect(page.Locator("text=in JavaScript.")).ToBeVisibleAsync();
        await page.ClickAsync("#profile-tab");
        await Expect(page.Locator("text=in C#.")).ToBeVisibleAsync();
    }

    [Fact]
    public async Task HashGeneratorGivesTheHmacOrTheErrorForANonNumericDocument()
    {
        var page = await _site.OpenAsync();
        // The private key goes in first so the page's HMAC uses the same key as SiteFixture.Hash.
        await SiteFixture.SetAsync(page, "#userPrivateKey", SiteFixture.PrivateKey);

        // A digits-only document must produce the HMAC exactly as SiteFixture.Hash formats it, as
        // uppercase hex.
        await SiteFixture.SetAsync(page, "#testDocument", "52998224725");
        await page.ClickAsync("#generateHashButton");
        await Expect(page.Locator(".bd-content")).ToContainTextAsync(SiteFixture.Hash("52998224725"));

        // The same number with dots and a dash must produce the numeric-only error message instead
        // of a hash.
        await SiteFixture.SetAsync(page, "#testDocument", "529.982.247-25");
        await page.ClickAsync("#generateHashButton");
        await Expect(page.Locator(".bd-content")).ToContainTextAsync("Erro: certifique-se de que informou apenas caracteres numéricos");
    }

    [Fact]
    public async Task PublicKeyInjectsTheWidgetOnceAndBecomesReadOnly()
    {
        var page = await _site.OpenAsync();

        // Entering the public key alone must set the body data attribute and lock the field.
        await SiteFixture.SetAsync(page, "#publicKey", SiteFixture.PublicKey);

        await Expect(page.Locator("body")).ToHaveAttributeAsync("data-belvavia-key", SiteFixture.PublicKey);
        // A readonly attribute with an empty value is how the locked state shows up in the DOM.
        await Expect(page.Locator("#publicKey")).ToHaveAttributeAsync("readonly", "");
        // After switching tabs, the widget script, matched by its src, must still be present
        // exactly once rather than injected again.
        await page.ClickAsync("#home-tab");
        Assert.Equal(1, await page.Locator("script[src*='belvavia.js']").CountAsync());
    }

    [Fact]
    public async Task RegistrationShowsTheIdentityLookupAndTheFinalStatus()
    {
        // A fresh valid CPF keeps this test's validations apart from any left by earlier tests
        // against the same API process.
        var cpf = SiteFixture.NewCpf();
        var page = await _site.OpenAsync();
        // Public key, private key and token are all set before generating the URL or submitting,
        // since the hash uses the private key and the lookup needs the token.
        await SiteFixture.SetAsync(page, "#publicKey", SiteFixture.PublicKey);
        await SiteFixture.SetAsync(page, "#userPrivateKey", SiteFixture.PrivateKey);
        await SiteFixture.SetAsync(page, "#exatoApiToken", SiteFixture.ApiToken);

        // The validation of this CPF waits until the page's own force-review section decides it.
        await SiteFixture.SetAsync(page, "#gerarUrlCpf", cpf);
        // The generated API response must carry the HMAC of this CPF, the same value the test
        // computes locally.
        await page.ClickAsync("#gerarUrlButton");
        await Expect(page.Locator("#gerar-url-api-response .api-response")).ToContainTextAsync(SiteFixture.Hash(cpf));

        await SiteFixture.SetAsync(page, "#userFormCpf", cpf);
        await SiteFixture.SetAsync(page, "#userFormFullName", "Maria Silva");
        await SiteFixture.SetAsync(page, "#userFormEmail", "maria@example.com");
        await SiteFixture.SetAsync(page, "#userFormPhoneNumber", "+55 11 99999 0000");
        await page.ClickAsync("#userFormSubmit");

        // While the poll waits, the page already shows the lookup and the pending status.
        await Expect(page.Locator("#registrationStatus")).ToHaveTextAsync("AGUARDANDO_VALIDACAO");
        // Form values are URL-encoded in the lookup URL: spaces become %20, the at sign %40 and
        // the plus %2B, while the spaces inside the phone number are dropped.
        await Expect(page.Locator("#identityValidationUrl")).ToContainTextAsync($"cpf={cpf}&full_name=Maria%20Silva&email=maria%40example.com&phone_number=%2B5511999990000&format=json");
        // The lookup response is shown as JSON text containing the FullName property.
        await Expect(page.Locator("#identityValidationResponse")).ToContainTextAsync("\"FullName\": \"Maria Silva\"");
        // The visible spinner shows the status wait is still running.
        await Expect(page.Locator(".spinner-border")).ToBeVisibleAsync();

        // The force-review section must target the same CPF for the pending status to settle.
        await SiteFixture.SetAsync(page, "#forceCpf", cpf);
        await page.ClickAsync("#forceManualReviewButton");
        await Expect(page.Locator("#registrationStatus")).ToHaveTextAsync("REQUER_VALIDACAO_MANUAL");
        // The final status URL also carries the CPF's HMAC.
        await Expect(page.Locator("#registrationStatusUrl")).ToContainTextAsync(SiteFixture.Hash(cpf));
        // The phone number reappears in the content with its spaces kept, unlike in the lookup
        // URL.
        await Expect(page.Locator(".bd-content")).ToContainTextAsync("PhoneNumber: +55 11 99999 0000");
        // No spinner may remain once the final status has arrived.
        await Expect(page.Locator(".spinner-border")).ToHaveCountAsync(0);
    }

    [Fact]
    public async Task RegistrationWithAFormattedCpfAndEmptyFieldsEndsWithTheHashError()
    {
        var errors = new List<string>();
        var page = await _site.OpenAsync(errors);
        await SiteFixture.SetAsync(page, "#publicKey", SiteFixture.PublicKey);
        await SiteFixture.SetAsync(page, "#userPrivateKey", SiteFixture.PrivateKey);
        await SiteFixture.SetAsync(page, "#exatoApiToken", SiteFixture.ApiToken);
        // A numeric document left in the generator must not let the formatted CPF be hashed.
        await SiteFixture.SetAsync(page, "#testDocument", "52998224725");

        // The formatted CPF goes into the form with email and phone left empty.
        await SiteFixture.SetAsync(page, "#userFormCpf", "529.982.247-25");
        await SiteFixture.SetAsync(page, "#userFormFullName", "Maria Silva");
        await page.ClickAsync("#userFormSubmit");

        // The hash failure becomes the registration status instead of a pending value.
        await Expect(page.Locator("#registrationStatus")).ToHaveTextAsync("Erro: Hash não gerada.");
        // The lookup URL still shows the CPF as typed and empty email= and phone_number=
        // parameters.
        await Expect(page.Locator("#identityValidationUrl")).ToContainTextAsync("cpf=529.982.247-25&full_name=Maria%20Silva&email=&phone_number=&format=json");
        // No spinner may remain after the hash error.
        await Expect(page.Locator(".spinner-border")).ToHaveCountAsync(0);
        // Neither the formatted input nor the empty fields may raise a console or page error.
        Assert.Empty(errors);
    }

    [Fact]
    public async Task RegistrationWithoutTokenShowsTheTokenError()
    {
        var page = await _site.OpenAsync();
        await SiteFixture.SetAsync(page, "#publicKey", SiteFixture.PublicKey);
        // No token is filled, and each OpenAsync context starts with empty storage, so none
        // carries over from earlier tests.
        await SiteFixture.SetAsync(page, "#userPrivateKey", SiteFixture.PrivateKey);

        await SiteFixture.SetAsync(page, "#userFormCpf", SiteFixture.NewCpf());
        await SiteFixture.SetAsync(page, "#userFormFullName", "Maria Silva");
        await page.ClickAsync("#userFormSubmit");

        await Expect(page.Locator("#identityValidationResponse")).ToContainTextAsync("Erro: informe seu token de API");
        // The spinner is expected to stay visible after the token error.
        await Expect(page.Locator(".spinner-border")).ToBeVisibleAsync();
    }

    [Fact]
    public async Task WebhookSectionShowsTheCurlExampleAndSamples()
    {
        var page = await _site.OpenAsync();

        // These checks need no input: the static webhook sample must show a null
        // identity_validation_id.
        await Expect(page.Locator("#webhookSample")).ToContainTextAsync("\"identity_validation_id\": null");
        // The code block holding the curl example must show the notification endpoint with its
        // literal {TOKEN} placeholder.
        await Expect(page.Locator("code", new() { HasTextString = "curl -X 'POST'" })).ToContainTextAsync("https://api.bravelin.example/belvavia/send-notification?token={TOKEN}");
        await Expect(page.Locator("pre", new() { HasTextString = "NotificationResponses" })).ToBeVisibleAsync();
    }
}
