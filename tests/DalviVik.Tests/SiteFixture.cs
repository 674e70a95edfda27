using System.Diagnostics;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Playwright;

namespace DalviVik.Tests;

/// <summary>
/// Starts the stand-in API and the site (both built with this project), and one headless Chromium
/// that reaches the API hosts through the stand-in.
/// </summary>
public class SiteFixture : IAsyncLifetime
{
    /// <summary>
    /// Uses localhost, which the resolver rule excludes, so page loads reach the site on port 5080
    /// while other hosts go to 5443.
    /// </summary>
    public const string SiteUrl = "http://localhost:5080/";
    /// <summary>
    /// Values that tests type into the page; Hash also keys its HMAC with PrivateKey.
    /// </summary>
    public const string PublicKey = "test-public-key";
    public const string PrivateKey = "test-private-key";
    public const string ApiToken = "test-api-token";

    /// <summary>
    /// Every process launched by Start, kept so DisposeAsync can kill them.
    /// </summary>
    readonly List<Process> _processes = new();
    IPlaywright _playwright;

    public IBrowser Browser { get; private set; }

    public async Task InitializeAsync()
    {
        // Walks up from the test binaries' folder until it reaches a directory containing
        // src/DalviVik.csproj, which is the root for both project paths.
        var root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "src", "DalviVik.csproj")))
        {
            root = Path.GetDirectoryName(root);
        }

        Start(root, "stubs/BelvaViaApi");
        Start(root, "src", "--urls", "http://127.0.0.1:5080");

        // Accepts any certificate the HTTPS endpoint on 5443 presents, so certificate checks
        // cannot hold up the readiness probe; each request times out after 5 seconds.
        using var handler = new HttpClientHandler { ServerCertificateCustomValidationCallback = (_, _, _, _) => true };
        using var client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(5) };
        // Probes the site root, then the widget script on 5443, each within its own 120-second
        // window.
        foreach (var url in new[] { "http://127.0.0.1:5080/", "https://127.0.0.1:5443/belvavia.js" })
        {
            var deadline = DateTime.UtcNow.AddSeconds(120);
            while (true)
            {
                try
                {
                    (await client.GetAsync(url)).EnsureSuccessStatusCode();
                    break;
                }
                catch when (DateTime.UtcNow < deadline)
                {
                    // Retries every 500 ms, at most about 240 attempts in 120 seconds, plus the
                    // time each request takes.
                    await Task.Delay(500);
                }
            }
        }

        // Every Expect assertion waits up to 20 seconds unless a call passes its own timeout.
        Assertions.SetDefaultExpectTimeout(20000);
        _playwright = await Playwright.CreateAsync();
        // Uses the system Chromium at a fixed path; the resolver rule sends requests the page
        // makes to any host but localhost to the local process on 5443, and ignoring certificate
        // errors lets those HTTPS calls succeed.
        Browser = await _playwright.Chromium.LaunchAsync(new BrowserTypeLaunchOptions
        {
            ExecutablePath = "/usr/bin/chromium",
            Headless = true,
            Args = new[]
            {
                "--no-sandbox", "--disable-gpu", "--disable-quic", "--disable-background-networking",
                "--disable-component-update", "--disable-sync",
                "--host-resolver-rules=MAP * 127.0.0.1:5443, EXCLUDE localhost", "--ignore-certificate-errors"
            }
        });
    }

    void Start(string root, string project, params string[] args)
    {
        // Output and error are redirected and read through empty handlers, draining the pipes so a
        // chatty child cannot block on a full buffer.
        var info = new ProcessStartInfo("dotnet") { WorkingDirectory = Path.Combine(root, project), RedirectStandardOutput = true, RedirectStandardError = true };
        // Builds dotnet run --no-build -- followed by the app arguments, each added as its own
        // ArgumentList entry.
        foreach (var arg in new[] { "run", "--no-build", "--" }.Concat(args))
        {
            info.ArgumentList.Add(arg);
        }
        var process = Process.Start(info);
        process.OutputDataReceived += (_, _) => { };
        process.ErrorDataReceived += (_, _) => { };
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
        _processes.Add(process);
    }

    /// <summary>
    /// Opens the site in a new context (empty local storage) and waits until Blazor has rendered it.
    /// </summary>
    public async Task<IPage> OpenAsync(List<string> consoleErrors = null)
    {
        // A new context per call gives each test its own cookies and storage, at a 1280x900
        // viewport.
        var context = await Browser.NewContextAsync(new BrowserNewContextOptions { ViewportSize = new ViewportSize { Width = 1280, Height = 900 } });
        var page = await context.NewPageAsync();
        // Only console messages of type error are collected; with no list passed, both handlers do
        // nothing.
        page.Console += (_, message) => { if (message.Type == "error") consoleErrors?.Add(message.Text); };
        page.PageError += (_, error) => consoleErrors?.Add(error);
        await page.GotoAsync(SiteUrl);
        // Waiting up to 60 seconds for #publicKey is the sign that the app has finished its first
        // render.
        await page.WaitForSelectorAsync("#publicKey", new PageWaitForSelectorOptions { Timeout = 60000 });
        return page;
    }

    public async Task DisposeAsync()
    {
        // Browser and _playwright stay null when InitializeAsync failed before launching them.
        if (Browser != null)
        {
            await Browser.CloseAsync();
        }
        _playwright?.Dispose();
        foreach (var process in _processes)
        {
            // Killing the whole tree also ends the app started under dotnet run; Kill throws
            // InvalidOperationException for a process that has already exited, and that is
            // ignored.
            try { process.Kill(entireProcessTree: true); } catch (InvalidOperationException) { }
        }
    }

    /// <summary>
    /// Fills an input bound with @bind, which Blazor reads on change.
    /// </summary>
    public static async Task SetAsync(IPage page, string selector, string value)
    {
        await page.FillAsync(selector, value);
        // Order matters: the change event must come after the fill, or the app would read the old
        // value.
        await page.DispatchEventAsync(selector, "change");
    }

    /// <summary>
    /// Uppercase hex of HMAC-SHA256 keyed with the UTF-8 PrivateKey over the UTF-8 CPF text, always
    /// 64 characters; tests look for it in what the page renders.
    /// </summary>
    public static string Hash(string cpf) => Convert.ToHexString(HMACSHA256.HashData(Encoding.UTF8.GetBytes(PrivateKey), Encoding.UTF8.GetBytes(cpf)));

    /// <summary>
    /// A new CPF with valid check digits, so each test works on validations of its own.
    /// </summary>
    public static string NewCpf()
    {
        // Nine random base digits; the first is then forced to 1–9 and the second to the next
        // digit mod 10, so the two differ and the number can never be one repeated digit.
        var digits = Enumerable.Range(0, 9).Select(_ => Random.Shared.Next(10)).ToList();
        digits[0] = Random.Shared.Next(1, 10);
        digits[1] = (digits[0] + 1) % 10;
        // Appends the two check digits: at length 9 the weights run from 10 down to 2, at length
        // 10 from 11 down to 2. For 529982247 the sum is 295 and 2950 % 11 = 2, so 2 is appended;
        // the second pass yields 5, giving 52998224725.
        for (var length = 9; length < 11; length++)
        {
            var sum = digits.Select((digit, index) => digit * (length + 1 - index)).Sum();
            // Multiplying by 10 before taking mod 11 yields the check digit directly; the final %
            // 10 turns a result of 10 into 0.
            digits.Add(sum * 10 % 11 % 10);
        }
        return string.Concat(digits);
    }
}

/// <summary>
/// Gives the "site" collection one SiteFixture, created before its first test and disposed after
/// its last.
/// </summary>
[CollectionDefinition("site")]
public class SiteCollection : ICollectionFixture<SiteFixture>
{
}
