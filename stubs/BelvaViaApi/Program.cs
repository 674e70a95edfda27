// Local stand-in for the identity-validation API host and the widget-script host that the site
// calls, written for the tests and the README's start. It is not the real service:
// one test organisation, everything in memory, self-signed certificate, open CORS.
using System.Globalization;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

// Serves the identity lookup, validation creation, status, listing, details, manual review and
// force-review calls, and the widget script, over HTTPS on a self-signed certificate made at
// start. Every request shares the in-memory lists of validations, looked-up names and force rules,
// and these are changed only while holding one shared lock. The key id, private key and API token
// come from configuration, with fixed defaults. The handlers report failures in the JSON body with
// HTTP status 200 rather than through the HTTP status code, and a force rule for a CPF also
// affects validations created for that CPF later.
var builder = WebApplication.CreateBuilder(args);
var cfg = builder.Configuration;
string publicKeyId = cfg["PublicKeyId"] ?? "test-public-key";
string privateKey = cfg["PrivateKey"] ?? "test-private-key";
string apiToken = cfg["ApiToken"] ?? "test-api-token";

var cert = MakeCertificate();
builder.WebHost.ConfigureKestrel(k => k.ConfigureHttpsDefaults(h => h.ServerCertificate = cert));
builder.Services.AddCors(c => c.AddDefaultPolicy(p => p.AllowAnyOrigin().AllowAnyHeader().AllowAnyMethod()));
builder.Services.ConfigureHttpJsonOptions(o =>
{
    o.SerializerOptions.PropertyNamingPolicy = null;
    o.SerializerOptions.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
});

var app = builder.Build();
if (string.IsNullOrEmpty(cfg["urls"])) app.Urls.Add("https://127.0.0.1:5443");
app.Use(async (ctx, next) =>
{
    // Chromium's Private Network Access preflight asks for this header.
    if (ctx.Request.Headers.ContainsKey("Access-Control-Request-Private-Network"))
        ctx.Response.Headers["Access-Control-Allow-Private-Network"] = "true";
    await next();
});
app.UseCors();

var gate = new object();
var validations = new List<Val>();                                   // oldest first
var names = new Dictionary<string, string>();                          // CPF -> name the lookup saw
var rules = new List<(string Key, string Cpf, string Reason, string By, DateTime At)>();
string[] statusByNumber = { "AGUARDANDO_VALIDACAO", "APROVADO", "REPROVADO", "REQUER_VALIDACAO_MANUAL", "VALIDACAO_EXPIRADA", "NAO_IDENTIFICADO" };
string[] finalStatuses = statusByNumber[1..];

// ---- identity lookup ----
app.MapGet("/br/exato/identity-validation", (HttpRequest r) =>
{
    var now = DateTime.UtcNow;
    object Reply(int code, string type, string msg, object result) => new
    {
        UniqueIdentifier = Guid.NewGuid().ToString("N"), TransactionResultTypeCode = code, TransactionResultType = type,
        Message = msg, ElapsedTimeInMilliseconds = 1, Date = now, DateString = now, TotalCost = 0m,
        DataSourceCategory = "Stand-in local", Result = result
    };
    if (Q(r, "token") != apiToken) return Results.Ok(Reply(3, "InvalidToken", "Token de API inválido.", null));
    var cpf = Digits(Q(r, "cpf"));
    if (!ValidCpf(cpf)) return Results.Ok(Reply(2, "InvalidInput", "CPF inválido: confira os dígitos verificadores.", null));
    var name = Q(r, "full_name");
    if (!string.IsNullOrEmpty(name)) lock (gate) names[cpf] = name;
    return Results.Ok(Reply(1, "Success", "Sucesso", new
    {
        Cpf = cpf, CpfNorm = long.Parse(cpf), CpfFormatted = $"{cpf[..3]}.{cpf[3..6]}.{cpf[6..9]}-{cpf[9..]}",
        CpfMasked = $"***.{cpf[3..6]}.{cpf[6..9]}-**", FullName = name, FullNameMasked = MaskName(name),
        CpfStatus = "REGULAR", IsCpfStatusRegular = true
    }));
});

// ---- create a validation ----
app.MapGet("/belvavia/gerar-url.json", (HttpRequest r) =>
{
    if (Q(r, "identity_key_id") != publicKeyId) return Results.Ok(new { success = false, message = "identity_key_id desconhecido." });
    var cpf = Digits(Q(r, "cpf"));
    var v = new Val
    {
        id = Guid.NewGuid().ToString("N"), key_id = publicKeyId, cpf = NullIfEmpty(cpf), hash = cpf.Length > 0 ? Hash(cpf) : null,
        external_id = NullIfEmpty(Q(r, "external_id")), onboarding = Q(r, "onboarding") == "true",
        is_enrollment = Q(r, "force_enrollment") == "true", redirect_url = NullIfEmpty(Q(r, "redirect_url")),
        timestamp = DateTime.UtcNow, session_token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)), status = statusByNumber[0]
    };
    string name;
    lock (gate)
    {
        if (cpf.Length > 0 && rules.Any(x => x.Key == publicKeyId && x.Cpf == cpf)) v.status = "REQUER_VALIDACAO_MANUAL";
        validations.Add(v);
        names.TryGetValue(cpf, out name);
    }
    var baseUrl = $"{r.Scheme}://{r.Host}";
    return Results.Ok(new
    {
        success = true, url = $"{baseUrl}/v/{v.id}", short_url = $"{baseUrl}/s/{v.id}",
        document = cpf, document_base = Convert.ToBase64String(Encoding.UTF8.GetBytes(cpf)), document_hmac_hash = v.hash,
        identity_key_id = publicKeyId, external_id = v.external_id, session_start_timestamp = v.timestamp,
        document_data = cpf.Length == 0 ? null : new
        {
            cpf_number = cpf, full_name = name, registration_status = "REGULAR",
            verification_digit = cpf.Length >= 2 ? cpf[^2..] : cpf, issue_date = v.timestamp,
            control_code = string.Join(".", v.hash[..16].Chunk(4).Select(c => new string(c))),
            origin = "Stand-in local (sem consulta à Receita Federal)"
        },
        desktop_url = $"{baseUrl}/v/{v.id}?desktop=true", redirect_url = v.redirect_url
    });
});

// ---- status of one validation ----
IResult Status(HttpRequest r)
{
    string hash = Q(r, "ex_belvavia_document_hmac_hash"), id = Q(r, "id"), ext = Q(r, "external_id");
    Func<Val, bool> match;
    if (!string.IsNullOrEmpty(hash))
    {
        var since = DateTime.MinValue;
        var ts = Q(r, "ex_belvavia_session_start_timestamp");
        if (!string.IsNullOrEmpty(ts) && !DateTime.TryParseExact(ts, "yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out since))
            return No("ex_belvavia_session_start_timestamp inválido (formato yyyy-MM-ddTHH:mm:ssZ).");
        match = v => string.Equals(v.hash, hash, StringComparison.OrdinalIgnoreCase) && v.timestamp >= since;
    }
    else if (!string.IsNullOrEmpty(id)) match = v => v.id == id;
    else if (!string.IsNullOrEmpty(ext))
    {
        if (Q(r, "public_key_id") != publicKeyId) return No("public_key_id desconhecido.");
        match = v => v.external_id == ext && v.key_id == publicKeyId;
    }
    else return No("Informe ex_belvavia_document_hmac_hash, id ou external_id com public_key_id.");
    Val found;
    lock (gate) found = validations.LastOrDefault(match);
    return found == null ? No("Nenhuma validação encontrada.") : Results.Ok(new { Success = true, Message = "Sucesso", Status = found.status });
}
app.MapGet("/belvavia/validation-identity/status", Status);
app.MapGet("/belvavia/validation-identity/status.json", Status);

// ---- status of many validations ----
app.MapGet("/belvavia/identity-validation/list-status.json", (HttpRequest r) =>
{
    if (Q(r, "public_key_id") != publicKeyId) return No("public_key_id desconhecido.");
    var ids = r.Query["list_external_id"].Select(x => x?.Trim()).Where(x => !string.IsNullOrEmpty(x)).ToHashSet();
    lock (gate)
    {
        var items = validations.Where(v => v.key_id == publicKeyId && (ids.Count == 0 || ids.Contains(v.external_id))).Reverse()
            .Select(v => new { Status = v.status, ExternalId = v.external_id, Cpf = v.cpf, IdentityValidationId = v.id }).ToList();
        return Results.Ok(new { Success = true, Message = $"{items.Count} validação(ões) encontrada(s).", Items = items });
    }
});

// ---- listing ----
app.MapGet("/belvavia/listar-validacao.json", (HttpRequest r) =>
{
    IResult Fail(string m) => Results.Ok(new { success = false, message = m, validation_items = new object[0] });
    if (Q(r, "token") != apiToken) return Fail("Token de API inválido.");
    DateTime? from = null, to = null;
    foreach (var (key, set) in new (string, Action<DateTime>)[] { ("from", d => from = d), ("to", d => to = d) })
    {
        var s = Q(r, key);
        if (string.IsNullOrEmpty(s)) continue;
        if (!DateTime.TryParseExact(s, "yyyy-MM-dd'T'HH:mm.fff'Z'", CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out var d))
            return Fail($"Parâmetro {key} inválido (formato yyyy-MM-ddTHH:mm.fffZ, ex.: 2024-05-01T13:45.000Z).");
        set(d);
    }
    int skip = Math.Max(0, Int(Q(r, "skip"), 0)), take = Int(Q(r, "take"), 10), status = Int(Q(r, "status"), -1);
    if (take <= 0) take = 10;
    if (status < -1 || status >= statusByNumber.Length) return Fail("status inválido: use -1 (todos) ou 0 a 5.");
    string id = Q(r, "id"), cpf = Digits(Q(r, "cpf")), name = Q(r, "name");
    lock (gate)
    {
        var all = validations.AsEnumerable().Reverse().Where(v =>
            (string.IsNullOrEmpty(id) || v.id == id) && (from == null || v.timestamp >= from) && (to == null || v.timestamp <= to)
            && (cpf.Length == 0 || v.cpf == cpf) && (status == -1 || v.status == statusByNumber[status])
            && (string.IsNullOrEmpty(name) || (v.cpf != null && names.TryGetValue(v.cpf, out var n) && n.Contains(name, StringComparison.OrdinalIgnoreCase)))).ToList();
        var page = all.Skip(skip).Take(take).Select(v => new
        {
            EntityKey = v.id, IsNew = false, Id = v.id, KeyId = v.key_id, Hash = v.hash, CPF = v.cpf, SessionToken = v.session_token,
            Timestamp = v.timestamp, CapturaFacialReturnJson = Sample(v, "return_json"), CapturaFacialFacemap = Sample(v, "facemap"),
            CapturaFacialImage = Sample(v, "image"), ProcessarDocumentoReturnJson = Sample(v, "doc_return_json"),
            ProcessarDocumentoIdScan = Sample(v, "id_scan"), ProcessarDocumentoIdScanFrontImage = Sample(v, "front_image"),
            ProcessarDocumentoDocumentData = Sample(v, "document_data"), StatusReview = v.status_review, Status = v.status,
            OrganizationExternalId = v.external_id, IsEnrollment = v.is_enrollment, IsSameFaceLinkedToDifferentDocument = false
        }).ToList();
        return Results.Ok(new
        {
            success = true, total_records = all.Count, total_page_records = page.Count, page_size = take,
            first_record_number = page.Count == 0 ? 0 : skip + 1, current_page_number = skip / take + 1,
            total_pages = (all.Count + take - 1) / take, validation_items = page
        });
    }
});

// ---- details ----
app.MapGet("/belvavia/consultar-detalhes-da-validacao.json", (HttpRequest r) =>
{
    if (Q(r, "token") != apiToken) return No("Token de API inválido.");
    string id = Q(r, "id"), org = Q(r, "organizationExternalId");
    lock (gate)
    {
        var v = validations.FirstOrDefault(x => x.id == id && (string.IsNullOrEmpty(org) || x.external_id == org));
        if (v == null) return No("Validação não encontrada.");
        return Results.Ok(new
        {
            Success = true, Message = "Sucesso", Validacao = new
            {
                v.id, v.key_id, v.hash, v.cpf, v.session_token, v.timestamp,
                captura_facial_return_json = Sample(v, "return_json"), captura_facial_facemap = Sample(v, "facemap"),
                captura_facial_image = Sample(v, "image"), processar_documento_return_json = Sample(v, "doc_return_json"),
                processar_documento_id_scan = Sample(v, "id_scan"), processar_documento_id_scan_front_image = Sample(v, "front_image"),
                processar_documento_document_data = Sample(v, "document_data"), v.status_review, v.status,
                is_same_face_linked_to_different_document = false, v.is_enrollment, v.user_reviewer_external_id,
                v.status_review_updated_at, v.onboarding
            }
        });
    }
});

// ---- manual review (current and deprecated) ----
IResult Review(string token, string id, string newStatus, string reviewer)
{
    if (token?.Trim() != apiToken) return No("Token de API inválido.");
    var final = newStatus switch { "APROVACAO_MANUAL" => "APROVADO", "REPROVACAO_MANUAL" => "REPROVADO", _ => null };
    if (final == null) return No($"Status '{newStatus}' não aceito: use APROVACAO_MANUAL ou REPROVACAO_MANUAL.");
    lock (gate)
    {
        var v = validations.FirstOrDefault(x => x.id == id?.Trim());
        if (v == null) return No("Validação não encontrada.");
        v.status = final; v.status_review = newStatus; v.user_reviewer_external_id = reviewer?.Trim();
        v.status_review_updated_at = DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture);
    }
    return Results.Ok(new { Success = true, Message = $"Status da validação atualizado para {final}." });
}
app.MapPut("/belvavia/verification/status/{id}", async (string id, HttpRequest r) =>
{
    var b = await Body<UpdateBody>(r);
    return b == null ? No("Corpo JSON inválido.") : Review(b.api_token, id, b.status, b.status_review_user_external_id);
});
app.MapPost("/belvavia/atualizar-status-da-validacao", async (HttpRequest r) =>
{
    var b = await Body<DeprecatedUpdateBody>(r);
    return b == null ? No("Corpo JSON inválido.") : Review(Q(r, "token"), b.id, b.status, b.userExternalId);
});

// ---- force manual review for a CPF ----
app.MapPost("/belvavia/identity-validations/document-force-status", async (HttpRequest r) =>
{
    var b = await Body<ForceBody>(r);
    if (b == null) return No("Corpo JSON inválido.");
    if (b.public_key_id?.Trim() != publicKeyId) return No("public_key_id desconhecido.");
    var cpf = Digits(b.cpf);
    if (cpf.Length == 0) return No("Informe o CPF.");
    int changed;
    lock (gate)
    {
        rules.Add((publicKeyId, cpf, b.reason_for_rule, b.created_by_user_external_id, DateTime.UtcNow));
        var hit = validations.Where(v => v.key_id == publicKeyId && v.cpf == cpf && !finalStatuses.Contains(v.status)).ToList();
        hit.ForEach(v => v.status = "REQUER_VALIDACAO_MANUAL");
        changed = hit.Count;
    }
    return Results.Ok(new { Success = true, Message = $"Regra criada: o CPF {cpf} passa a exigir revisão manual ({changed} validação(ões) em andamento alterada(s))." });
});

// ---- widget script ----
app.MapGet("/belvavia.js", () => Results.Text("""
    // Local stand-in for the BelvaVia widget: it only marks the page with the partner's key id.
    window.exBelvaVia = {
      init: function () {
        document.body.setAttribute('data-belvavia-key', (window.ex_partner || {}).ex_belvavia_identity_key_id);
      }
    };
    window.exBelvaVia.init();
    """, "application/javascript"));

app.Run();

// ---- helpers ----
static string Q(HttpRequest r, string name) => r.Query[name].FirstOrDefault()?.Trim();
static IResult No(string message) => Results.Ok(new { Success = false, Message = message });
static string NullIfEmpty(string s) => string.IsNullOrEmpty(s) ? null : s;
static string Digits(string s) => new string((s ?? "").Where(char.IsAsciiDigit).ToArray());
static int Int(string s, int def) => int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : def;
static string Sample(Val v, string what) => $"amostra-{what}-{v.id[..8]}";

string Hash(string cpf) => Convert.ToHexString(HMACSHA256.HashData(Encoding.UTF8.GetBytes(privateKey), Encoding.UTF8.GetBytes(cpf)));

// CPF check digits (mod 11); eleven equal digits are rejected.
static bool ValidCpf(string c) => c.Length == 11 && c.Distinct().Count() > 1
    && new[] { 9, 10 }.All(n => Enumerable.Range(0, n).Sum(i => (c[i] - '0') * (n + 1 - i)) * 10 % 11 % 10 == c[n] - '0');

static string MaskName(string name) => string.Join(" ", (name ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries)
    .Select((w, i) => i == 0 ? w : w[0] + new string('*', w.Length - 1)));

static async Task<T> Body<T>(HttpRequest r) where T : class
{
    try { return await JsonSerializer.DeserializeAsync<T>(r.Body); } catch (JsonException) { return null; }
}

static X509Certificate2 MakeCertificate()
{
    using var rsa = RSA.Create(2048);
    var req = new CertificateRequest("CN=localhost", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
    var san = new SubjectAlternativeNameBuilder();
    san.AddIpAddress(IPAddress.Loopback);
    san.AddDnsName("localhost");
    req.CertificateExtensions.Add(san.Build());
    req.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
    using var self = req.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
    return X509CertificateLoader.LoadPkcs12(self.Export(X509ContentType.Pfx), null);
}

class Val
{
    public string id, key_id, cpf, hash, external_id, redirect_url, session_token, status, status_review, user_reviewer_external_id, status_review_updated_at;
    public bool onboarding, is_enrollment;
    public DateTime timestamp;
}
// Request bodies, named as the page sends them (the cooldown fields and reasons are accepted but not stored).
record UpdateBody(string api_token, string status, string status_review_user_external_id, string status_review_reason,
    int status_cooldown_minutes, string status_cooldown_reason, string status_cooldown_user_name);
record DeprecatedUpdateBody(string id, string status, string userExternalId);
record ForceBody(string cpf, string reason_for_rule, string created_by_user_external_id, string public_key_id);
