/*
 * Drives the site's API sections in a browser with Playwright against the local API host, and each
 * test opens its own page through the shared SiteFixture. Helpers fill a section's inputs, click
 * its button, wait for the API reply and return the locator where the page prints that reply.
 * Tests then check the rendered JSON text and the request URL the page shows. Validations created
 * through GenerateUrlAsync stay in the API host's memory for the whole collection. Each test
 * therefore draws a CPF from SiteFixture.NewCpf and builds its external ids from it, and its
 * checks on counts and statuses rely on no other test having touched that CPF.
 */
using System.Text.Json;
using Microsoft.Playwright;
using static Microsoft.Playwright.Assertions;

namespace DalviVik.Tests;

/// <summary>
/// The API sections, through the page against the stand-in API.
/// </summary>
[Collection("site")]
public class ApiSectionsTests
{
    readonly SiteFixture _site;

    public ApiSectionsTests(SiteFixture site) => _site = site;

    /// <summary>
    /// The default is the key the tests expect the API host to accept; any other value makes calls
    /// that send this key get an unknown-key failure back.
    /// </summary>
    async Task<IPage> OpenWithKeyAsync(string publicKey = SiteFixture.PublicKey)
    {
        var page = await _site.OpenAsync();
        await SiteFixture.SetAsync(page, "#publicKey", publicKey);
        return page;
    }

    /// <summary>
    /// Generates a validation URL through its section and returns the validation's id.
    /// </summary>
    static async Task<string> GenerateUrlAsync(IPage page, string cpf, string externalId = "")
    {
        await SiteFixture.SetAsync(page, "#gerarUrlCpf", cpf);
        await SiteFixture.SetAsync(page, "#gerarUrlExternalId", externalId);
        // Waits on the gerar-url.json reply itself, because the new validation's id appears only
        // in that reply.
        var reply = await page.RunAndWaitForResponseAsync(() => page.ClickAsync("#gerarUrlButton"), response => response.Url.Contains("gerar-url.json"));
        using var json = JsonDocument.Parse(await reply.TextAsync());
        var id = json.RootElement.GetProperty("url").GetString().Split('/').Last();
        // Waiting until the page shows the id makes sure the page has finished rendering this
        // reply before the caller fills the next section.
        await Expect(page.Locator("#gerar-url-api-response .api-response")).ToContainTextAsync(id);
        return id;
    }

    /// <summary>
    /// Clicks a section's button and waits for the API's reply; the page shows it right after.
    /// </summary>
    static async Task<ILocator> ClickAsync(IPage page, string button, string responseId)
    {
        // The predicate skips the site's own files, scripts and CORS preflight OPTIONS requests,
        // so the wait ends on the actual API reply and not on an asset that happens to load after
        // the click.
        await page.RunAndWaitForResponseAsync(() => page.ClickAsync(button),
            response => !response.Url.StartsWith(SiteFixture.SiteUrl) && !response.Url.EndsWith(".js") && response.Request.Method != "OPTIONS");
        // Expect retries on this locator, so callers can assert while the page is still rendering
        // the reply.
        return page.Locator($"#{responseId} .api-response");
    }

    static async Task AssertStatusByIdAsync(IPage page, string id, string status)
    {
        await SiteFixture.SetAsync(page, "#checkId", id);
        var response = await ClickAsync(page, "#checkByIdButton", "validation-entity-status-response");
        // Checks both the raw JSON and the separately rendered status element, since the page
        // shows the status in two places.
        await Expect(response).ToContainTextAsync($"\"Status\": \"{status}\"");
        await Expect(page.Locator("#validation-entity-status-response .api-status")).ToHaveTextAsync(status);
    }

    [Fact]
    public async Task GenerateUrlShowsTheCallAndTheCreatedValidation()
    {
        var cpf = SiteFixture.NewCpf();
        var page = await OpenWithKeyAsync();
        await SiteFixture.SetAsync(page, "#gerarUrlRedirectUrl", "https://partner.example/done?step=2&lang=pt");
        await page.CheckAsync("#gerarUrlForceEnrollment");

        var id = await GenerateUrlAsync(page, cpf, "ext-gen");

        // The shown call keeps the page's parameter order and percent-encodes the redirect URL, so
        // the ?, & and = inside it are not read as extra query parameters.
        await Expect(page.Locator("#gerar-url-api-response .api-url")).ToContainTextAsync(
            $"/belvavia/gerar-url.json?identity_key_id={SiteFixture.PublicKey}&cpf={cpf}&external_id=ext-gen&force_enrollment=true&onboarding=false&redirect_url=https%3A%2F%2Fpartner.example%2Fdone%3Fstep%3D2%26lang%3Dpt");
        var response = page.Locator("#gerar-url-api-response .api-response");
        await Expect(response).ToContainTextAsync("\"success\": true");
        await Expect(response).ToContainTextAsync($"\"cpf_number\": \"{cpf}\"");
        await Expect(response).ToContainTextAsync("\"redirect_url\": \"https://partner.example/done?step=2&lang=pt\"");
        // Passes only while SiteFixture.Hash computes the same value as the API host's HMAC of the
        // CPF under its private key.
        await Expect(response).ToContainTextAsync($"\"document_hmac_hash\": \"{SiteFixture.Hash(cpf)}\"");
        // A new validation starts as AGUARDANDO_VALIDACAO unless the API host already holds a
        // force rule for its CPF.
        await AssertStatusByIdAsync(page, id, "AGUARDANDO_VALIDACAO");
    }

    [Fact]
    public async Task UnknownPublicKeyShowsTheFailedReply()
    {
        var page = await OpenWithKeyAsync("unknown-key");

        await SiteFixture.SetAsync(page, "#gerarUrlCpf", SiteFixture.NewCpf());
        var response = await ClickAsync(page, "#gerarUrlButton", "gerar-url-api-response");

        // The API host answers an unknown identity_key_id with success false in a normal reply, so
        // the page still shows it. Only the presence of a message is checked, not its text.
        await Expect(response).ToContainTextAsync("\"success\": false");
        await Expect(response).ToContainTextAsync("\"message\": \"");
    }

    [Fact]
    public async Task StatusCheckByHashWithTimestampByIdAndByExternalId()
    {
        var cpf = SiteFixture.NewCpf();
        var page = await OpenWithKeyAsync();
        var id = await GenerateUrlAsync(page, cpf, "ext-status-" + cpf);
        var status = page.Locator("#validation-entity-status-response .api-status");

        await SiteFixture.SetAsync(page, "#checkHash", SiteFixture.Hash(cpf));
        // An hour back lies before the validation's creation, so the API host's timestamp >= since
        // match holds. For example, a validation made at 12:00 is found with 11:00.
        await SiteFixture.SetAsync(page, "#checkSessionStartTimestamp", DateTime.UtcNow.AddHours(-1).ToString("yyyy-MM-ddTHH:mm"));
        var response = await ClickAsync(page, "#checkByHashButton", "validation-entity-status-response");
        await Expect(response).ToContainTextAsync("\"Success\": true");
        await Expect(status).ToHaveTextAsync("AGUARDANDO_VALIDACAO");
        await Expect(page.Locator("#validation-entity-status-response .api-url")).ToContainTextAsync("&ex_belvavia_session_start_timestamp=");

        // A session started later than the validation finds nothing.
        await SiteFixture.SetAsync(page, "#checkSessionStartTimestamp", DateTime.UtcNow.AddHours(1).ToString("yyyy-MM-ddTHH:mm"));
        // With 13:00 as the start, a validation made at 12:00 fails timestamp >= since, so nothing
        // matches.
        response = await ClickAsync(page, "#checkByHashButton", "validation-entity-status-response");
        await Expect(response).ToContainTextAsync("\"Success\": false");

        await AssertStatusByIdAsync(page, id, "AGUARDANDO_VALIDACAO");

        // A lookup by external id also needs the public key. The API host returns the newest
        // validation with that external id.
        await SiteFixture.SetAsync(page, "#checkExternalId", "ext-status-" + cpf);
        response = await ClickAsync(page, "#checkByExternalIdButton", "validation-entity-status-response");
        await Expect(response).ToContainTextAsync("\"Status\": \"AGUARDANDO_VALIDACAO\"");
        await Expect(page.Locator("#validation-entity-status-response .api-url")).ToContainTextAsync($"public_key_id={SiteFixture.PublicKey}");
    }

    [Fact]
    public async Task StatusCheckOfAnUnknownHashFails()
    {
        var page = await OpenWithKeyAsync();

        // This hash belongs to a CPF that this test never sent to gerar-url, so no stored
        // validation carries it.
        await SiteFixture.SetAsync(page, "#checkHash", SiteFixture.Hash(SiteFixture.NewCpf()));
        var response = await ClickAsync(page, "#checkByHashButton", "validation-entity-status-response");

        await Expect(response).ToContainTextAsync("\"Success\": false");
    }

    [Fact]
    public async Task ListingFiltersAndMasksTheBiometricFields()
    {
        var cpf = SiteFixture.NewCpf();
        var page = await OpenWithKeyAsync();
        var id = await GenerateUrlAsync(page, cpf);

        await SiteFixture.SetAsync(page, "#listToken", SiteFixture.ApiToken);
        await SiteFixture.SetAsync(page, "#listCpf", cpf);
        // Option 0 is AGUARDANDO_VALIDACAO in the API host's status numbering, which is the state
        // of the validation just created.
        await page.SelectOptionAsync("#listStatus", "0");
        var response = await ClickAsync(page, "#listValidationsButton", "list-validations-response");

        await Expect(response).ToContainTextAsync($"\"Id\": \"{id}\"");
        // total_records counts every match before paging, so 1 means this CPF has exactly one
        // validation in the API host.
        await Expect(response).ToContainTextAsync("\"total_records\": 1");
        // The API host fills these fields with sample strings; the page shows them replaced by
        // this text.
        await Expect(response).ToContainTextAsync("\"CapturaFacialImage\": \"informação ocultada\"");
        await Expect(response).ToContainTextAsync("\"ProcessarDocumentoIdScan\": \"informação ocultada\"");
        await Expect(page.Locator("#list-validations-response .api-url")).ToContainTextAsync($"&take=1&cpf={cpf}&status=0");

        // Option 1 is APROVADO, and the untouched validation is still waiting, so the filtered
        // count drops to 0.
        await page.SelectOptionAsync("#listStatus", "1");
        response = await ClickAsync(page, "#listValidationsButton", "list-validations-response");
        await Expect(response).ToContainTextAsync("\"total_records\": 0");

        // A wrong token gets the listing's failure reply, which uses a lowercase success field.
        await SiteFixture.SetAsync(page, "#listToken", "wrong-token");
        response = await ClickAsync(page, "#listValidationsButton", "list-validations-response");
        await Expect(response).ToContainTextAsync("\"success\": false");
    }

    [Fact]
    public async Task DetailsMaskTheFacialFields()
    {
        var cpf = SiteFixture.NewCpf();
        var page = await OpenWithKeyAsync();
        var id = await GenerateUrlAsync(page, cpf);

        await SiteFixture.SetAsync(page, "#detailsToken", SiteFixture.ApiToken);
        await SiteFixture.SetAsync(page, "#detailsId", id);
        var response = await ClickAsync(page, "#validationDetailsButton", "validation-details-response");

        // The details reply uses the field names the API host declares, with no naming policy
        // applied, hence lowercase cpf.
        await Expect(response).ToContainTextAsync($"\"cpf\": \"{cpf}\"");
        await Expect(response).ToContainTextAsync("\"captura_facial_image\": \"informação ocultada\"");
        await Expect(response).ToContainTextAsync("\"captura_facial_facemap\": \"informação ocultada\"");
        // In details, the page masks only the facial capture fields; the document scan field is
        // not replaced by the masking text.
        await Expect(response).Not.ToContainTextAsync("\"processar_documento_id_scan\": \"informação ocultada\"");

        await SiteFixture.SetAsync(page, "#detailsId", "unknown-id");
        response = await ClickAsync(page, "#validationDetailsButton", "validation-details-response");
        await Expect(response).ToContainTextAsync("\"Success\": false");
    }

    [Fact]
    public async Task UpdateStatusThroughBothEndpoints()
    {
        var page = await OpenWithKeyAsync();
        var id = await GenerateUrlAsync(page, SiteFixture.NewCpf());
        await SiteFixture.SetAsync(page, "#updateId", id);
        await SiteFixture.SetAsync(page, "#updateUserExternalId", "reviewer-1");

        // The failing call goes first; the id and reviewer fields filled above stay set for the
        // next calls.
        await SiteFixture.SetAsync(page, "#updateToken", "wrong-token");
        var response = await ClickAsync(page, "#updateStatusButton", "update-validation-status-response");
        await Expect(response).ToContainTextAsync("\"Success\": false");

        await SiteFixture.SetAsync(page, "#updateToken", SiteFixture.ApiToken);
        // No status is picked before this call, so the APROVADO check below relies on the select
        // starting at APROVACAO_MANUAL, the only value the API host maps to APROVADO.
        response = await ClickAsync(page, "#updateStatusButton", "update-validation-status-response");
        await Expect(response).ToContainTextAsync("\"Success\": true");
        await Expect(page.Locator("#update-validation-status-response .api-url")).ToContainTextAsync($"/belvavia/verification/status/{id}");
        await AssertStatusByIdAsync(page, id, "APROVADO");

        // The API host lets a manual review overwrite a final status, so the same validation can
        // move from APROVADO to REPROVADO.
        await page.SelectOptionAsync("#updateStatus", "REPROVACAO_MANUAL");
        response = await ClickAsync(page, "#updateStatusDeprecatedButton", "update-validation-status-response-deprecated");
        await Expect(response).ToContainTextAsync("\"Success\": true");
        // The deprecated call sends the token in the query string and the id in the body, while
        // the current one puts the id in the path.
        await Expect(page.Locator("#update-validation-status-response-deprecated .api-url")).ToContainTextAsync($"atualizar-status-da-validacao?token={SiteFixture.ApiToken}");
        await AssertStatusByIdAsync(page, id, "REPROVADO");
    }

    [Fact]
    public async Task ListingStatusSendsTheExternalIdsLeftInTheList()
    {
        var cpf = SiteFixture.NewCpf();
        var page = await OpenWithKeyAsync();
        // Two validations share this CPF but have different external ids, and only one of those
        // ids will stay in the list.
        await GenerateUrlAsync(page, cpf, "kept-" + cpf);
        await GenerateUrlAsync(page, cpf, "removed-" + cpf);

        foreach (var externalId in new[] { "kept-" + cpf, "removed-" + cpf })
        {
            await SiteFixture.SetAsync(page, "#listStatusExternalId", externalId);
            await page.ClickAsync("#listStatusAddButton");
        }
        // Finds the list entry by its text and clicks that entry's own remove button.
        await page.Locator("#listStatusExternalIds li", new() { HasTextString = "removed-" }).Locator("button").ClickAsync();
        var response = await ClickAsync(page, "#listStatusButton", "list-validations-status-response");

        // The $ anchor requires the URL to end with the kept id, so it proves the removed id was
        // dropped and not just sent later.
        await Expect(page.Locator("#list-validations-status-response .api-url")).ToHaveTextAsync(new System.Text.RegularExpressions.Regex($"public_key_id={SiteFixture.PublicKey}&list_external_id=kept-{cpf}$"));
        await Expect(response).ToContainTextAsync($"\"ExternalId\": \"kept-{cpf}\"");
        await Expect(response).Not.ToContainTextAsync("removed-");
    }

    [Fact]
    public async Task ForceManualReviewMakesTheCpfsValidationsWaitForReview()
    {
        var cpf = SiteFixture.NewCpf();
        var page = await OpenWithKeyAsync();
        var id = await GenerateUrlAsync(page, cpf);

        await SiteFixture.SetAsync(page, "#forceCpf", cpf);
        await SiteFixture.SetAsync(page, "#forceReason", "suspeita");
        var response = await ClickAsync(page, "#forceManualReviewButton", "force-manual-review-response");

        await Expect(response).ToContainTextAsync("\"Success\": true");
        // The rule turns the existing validation to REQUER_VALIDACAO_MANUAL because
        // AGUARDANDO_VALIDACAO is not among the API host's final statuses.
        await AssertStatusByIdAsync(page, id, "REQUER_VALIDACAO_MANUAL");
        // A validation created after the rule gets REQUER_VALIDACAO_MANUAL at creation, because
        // the API host checks its rules for the CPF then.
        var laterId = await GenerateUrlAsync(page, cpf);
        await AssertStatusByIdAsync(page, laterId, "REQUER_VALIDACAO_MANUAL");
    }
}
