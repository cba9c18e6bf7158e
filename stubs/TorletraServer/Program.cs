// Stand-in for the Torletra backend, served over HTTPS on localhost: the accounts (QuareNex),
// ACM (MiteRen) and events (FendeTix) APIs, the storage links and mail template the ACM hands
// out, and the analytics sink. Accounts come from accounts.json; everything else lives in memory.
// The caller is known by the X-appId / X-userId headers the client's AuthenticationInterceptor sends.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();
var state = new ServerState(Path.Combine(AppContext.BaseDirectory, "accounts.json"));

string BaseUrl(HttpContext context) => $"{context.Request.Scheme}://{context.Request.Host}/";
IResult Error(int status, string name, string message) =>
    Results.Json(new JsonObject { ["error"] = new JsonObject { ["name"] = name, ["message"] = message } }, statusCode: status);
async Task<JsonObject> Body(HttpContext context) => (await JsonNode.ParseAsync(context.Request.Body)) as JsonObject ?? new JsonObject();

// ---- accounts ----
var accounts = app.MapGroup("/accounts");
accounts.MapGet("/api/appIdBundle", (HttpContext c) => BundlesOf(c));
accounts.MapGet("/api/userSettings", (HttpContext c) => BundlesOf(c));
IResult BundlesOf(HttpContext c)
{
    var callers = state.Callers(c.Request);
    return callers.Count == 0
        ? Error(401, "unauthorized", "No active app id.")
        : Results.Json(new JsonArray(callers.Select(a => (JsonNode)state.Bundle(a.Account, a.AppId, BaseUrl(c))).ToArray()));
}
accounts.MapPost("/api/register", async (HttpContext c) =>
{
    var body = await Body(c);
    var account = state.Find((string)body["userId"]);
    if (account == null) return Error(403, "unauthorized", "No such account.");
    var appId = state.Register(account, (string)body["platform"] ?? "Outlook_Desktop");
    // The activation e-mail is not sent: its link is printed to this log for the user to open.
    var linkId = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
    Console.WriteLine($"E-mail activation link for {account.UserId}: {BaseUrl(c)}accounts/email-activation?appId={appId}&linkId={linkId}");
    var bundle = state.AppIdBundle(account, appId);
    bundle["emailActivationLink"] = new JsonObject { ["expirationDateTime"] = DateTime.UtcNow.AddDays(1).ToString("o"), ["firstHalfLinkId"] = linkId[..16] };
    return Results.Json(new JsonObject { ["appIdBundle"] = bundle });
});
accounts.MapGet("/email-activation", (string appId, string linkId) =>
    state.Activate(appId) ? Results.Text("<html><body>Your account is activated.</body></html>", "text/html") : Error(404, "notFound", "No such app id."));
accounts.MapGet("/activation-success", () => Results.Text("<html><body>Activation complete. You can close this window.</body></html>", "text/html"));
accounts.MapGet("/api/org/saml-config/active", (string userId) => Results.Text(state.Find(userId)?.SamlConfig ?? string.Empty));
// The identity providers' sign-in is not rebuilt: it succeeds at once, activates the app id and
// leads to where the add-in's federated step finishes.
accounts.MapGet("/saml-login", (string userId, string loginPlatform, string loginRedirectUrl) =>
    state.ActivatePending(userId) ? Results.Redirect(loginRedirectUrl) : Error(404, "notFound", "No app id waits for " + userId));
accounts.MapGet("/federated-activation", (HttpContext c, string appId, string userId, string provider) =>
    state.Activate(appId) ? Results.Redirect(BaseUrl(c) + "accounts/activation-success") : Error(404, "notFound", "No such app id."));
accounts.MapPost("/api/appIdBundle/revoke", async (HttpContext c) =>
{
    var callers = state.Callers(c.Request);
    if (callers.Count == 0) return Error(401, "unauthorized", "No active app id.");
    var body = await Body(c);
    foreach (var appId in (body["appIds"] as JsonArray ?? new JsonArray()).Select(n => (string)n))
        state.RevokeAppId(callers[0].Account, appId);
    return Results.Json(new JsonObject());
});
accounts.MapGet("/api/rules", (HttpContext c) =>
{
    var callers = state.Callers(c.Request);
    return callers.Count == 0 ? Error(401, "unauthorized", "No active app id.")
        : Results.Json(new JsonObject { ["rules"] = callers[0].Account.DlpRules.DeepClone() });
});
accounts.MapPost("/api/appIdBundle/public-key", async (HttpContext c) =>
{
    var callers = state.Callers(c.Request);
    if (callers.Count == 0) return Error(401, "unauthorized", "No active app id.");
    var pem = (string)(await Body(c))["publicKey"];
    try
    {
        state.PublicKeys[callers[0].AppId] = pem;
        return Results.Json(new JsonObject { ["publicKeyFingerprint"] = ServerState.Fingerprint(pem) });
    }
    catch (Exception ex) when (ex is ArgumentException or CryptographicException)
    {
        state.PublicKeys.TryRemove(callers[0].AppId, out _);
        return Error(400, "invalidPublicKey", ex.Message);
    }
});
accounts.MapGet("/api/appIdBundle/public-key/exists", (HttpContext c) =>
{
    var callers = state.Callers(c.Request);
    return callers.Count == 0 ? Error(401, "unauthorized", "No active app id.")
        : Results.Json(new JsonObject { ["exists"] = state.PublicKeys.ContainsKey(callers[0].AppId) });
});
// A client older than latestVersion (its X-Torletra-Client header names platform:version) needs the update.
accounts.MapGet("/api/client-config", (HttpContext c) => Results.Json(new JsonObject
{
    ["kill"] = false,
    ["versionInfo"] = new JsonObject
    {
        ["needsUpdate"] = Version.TryParse(c.Request.Headers["X-Torletra-Client"].ToString().Split(':').Last(), out var client) && client < Version.Parse(state.LatestVersion),
        ["latestVersion"] = state.LatestVersion
    },
    ["features"] = new JsonObject { ["messageIntegrityAes256Gcm"] = state.MessageIntegrityAes256Gcm },
    ["messages"] = new JsonArray()
}));

// ---- ACM ----
var acm = app.MapGroup("/acm");
// The add-in's connectivity check asks for the ACM root, its proxy check for /api.
acm.MapGet("/", () => Results.Text("ok"));
acm.MapGet("/api", () => Results.Text("ok"));
acm.MapPost("/api/policies", async (HttpContext c) =>
{
    var callers = state.Callers(c.Request);
    var policy = await Body(c);
    var owner = (string)policy["owner"];
    if (!callers.Any(a => Same(a.Account.UserId, owner))) return Error(403, "unauthorized", "Only the owner may create a policy.");
    var uuid = Guid.NewGuid().ToString();
    policy["uuid"] = uuid;
    var simple = policy["simplePolicy"] as JsonObject ?? new JsonObject();
    simple["state"] ??= "active";
    policy["simplePolicy"] = simple;
    var links = new JsonObject
    {
        ["metadata"] = Link(BaseUrl(c) + "storage/" + uuid + "/metadata"),
        ["payload"] = Link(BaseUrl(c) + "storage/" + uuid + "/payload")
    };
    policy["storageLinks"] = links.DeepClone();
    state.Policies[uuid] = policy;
    return Results.Json(new JsonObject { ["uuid"] = uuid, ["storageLinks"] = links });
    static JsonObject Link(string url) => new JsonObject { ["upload"] = url, ["download"] = url };
});
acm.MapMethods("/api/policies/forward", new[] { "PATCH" }, async (HttpContext c) =>
{
    var callers = state.Callers(c.Request);
    var body = await Body(c);
    var users = (body["authorizedUsers"] as JsonArray ?? new JsonArray()).Select(n => (string)n).ToList();
    var result = new JsonArray();
    foreach (var uuid in (body["uuids"] as JsonArray ?? new JsonArray()).Select(n => (string)n))
    {
        // A recipient may forward only when the policy's authorizations hold "forward"; the owner always may.
        if (!state.Policies.TryGetValue(uuid?.ToLowerInvariant() ?? "", out var policy) || state.CallerOf(policy, callers) is not { } caller
            || !Same(caller.Account.UserId, (string)policy["owner"]) && !(policy["simplePolicy"]?["authorizations"] as JsonArray ?? new JsonArray()).Any(a => Same((string)a, "forward")))
        {
            result.Add(new JsonObject { ["error"] = new JsonObject { ["name"] = "unauthorized", ["message"] = "Cannot forward " + uuid } });
            continue;
        }
        result.Add(new JsonObject { ["addedUsers"] = new JsonArray(state.AddUsers(policy, users).Select(u => (JsonNode)u).ToArray()) });
    }
    return Results.Json(result);
});
acm.MapGet("/api/policies/events", (string uuids) => Results.Json(new JsonObject
{
    ["revokedIds"] = new JsonArray(uuids.Split(',').Where(state.IsRevoked).Select(u => (JsonNode)u).ToArray())
}));
acm.MapGet("/api/policies/{uuid}/contract", (HttpContext c, string uuid) =>
{
    if (!state.Policies.TryGetValue(uuid.ToLowerInvariant(), out var policy)) return Error(404, "notFound", "No such policy.");
    var callers = state.Callers(c.Request);
    if (callers.Count == 0) return Error(401, "unauthorized", "No active app id.");
    var caller = state.CallerOf(policy, callers);
    if (caller == null) return Error(403, "unauthorized", "You are not authorized for this message.");
    var simple = (JsonObject)policy["simplePolicy"];
    // The owner gets the contract in any state, to re-enable or extend the message.
    var owner = (string)policy["owner"];
    var isOwner = Same(owner, caller.Account.UserId);
    if (!isOwner && !Same((string)simple["state"], "active")) return Error(403, "deactivated", "The sender revoked access.");
    if (!isOwner && DateTime.TryParse((string)simple["activeEnd"], null, System.Globalization.DateTimeStyles.AdjustToUniversal, out var end) && end < DateTime.UtcNow)
        return Error(403, "expired", "The message has expired.");
    var key = (policy["keys"] as JsonArray)?.FirstOrDefault() as JsonObject;
    if (!Same((string)key?["type"], "string")) return Error(501, "CustomerKeyServerError", "The key is held by the organization's key server.");
    if (!state.PublicKeys.TryGetValue(caller.AppId, out var publicKeyPem)) return Error(412, "publicKeyRequired", "Register a public key first.");
    return Results.Json(new JsonObject
    {
        ["policyId"] = policy["uuid"].DeepClone(),
        ["state"] = simple["state"]?.DeepClone() ?? "active",
        ["activeBegin"] = simple["activeBegin"]?.DeepClone(),
        ["activeEnd"] = simple["activeEnd"]?.DeepClone(),
        ["isOwner"] = isOwner,
        ["isInternal"] = Same(owner.Split('@').Last(), caller.Account.UserId.Split('@').Last()),
        ["isManaged"] = simple["isManaged"]?.DeepClone(),
        ["authorizations"] = simple["authorizations"]?.DeepClone(),
        ["authorizedUser"] = caller.Account.UserId,
        ["displayName"] = policy["displayName"]?.DeepClone(),
        ["sentFrom"] = owner,
        ["keyAccess"] = ServerState.WrapKey(Convert.FromHexString((string)key["details"]["payload"]), publicKeyPem)
    });
});
acm.MapGet("/api/policies/{uuid}", (HttpContext c, string uuid) =>
{
    if (!state.Policies.TryGetValue(uuid.ToLowerInvariant(), out var policy)) return Error(404, "notFound", "No such policy.");
    if (state.CallerOf(policy, state.Callers(c.Request)) == null) return Error(403, "unauthorized", "You are not authorized for this policy.");
    var copy = (JsonObject)policy.DeepClone();
    copy.Remove("keys");
    return Results.Json(copy);
});
acm.MapMethods("/api/policies/{uuid}", new[] { "PATCH" }, async (HttpContext c, string uuid) =>
{
    if (!state.Policies.TryGetValue(uuid.ToLowerInvariant(), out var policy)) return Error(404, "notFound", "No such policy.");
    if (!state.Callers(c.Request).Any(a => Same(a.Account.UserId, (string)policy["owner"]))) return Error(403, "unauthorized", "Only the owner may change a policy.");
    var body = await Body(c);
    lock (policy)
    {
        foreach (var (name, value) in (body["simplePolicy"] as JsonObject ?? new JsonObject()).ToList())
            policy["simplePolicy"][name] = value?.DeepClone();
        if (body["displayName"] != null) policy["displayName"] = body["displayName"].DeepClone();
    }
    // Revoking or re-enabling a message applies to its attachments' policies too.
    if (body["simplePolicy"]?["state"] is JsonNode newState)
        foreach (var child in (policy["children"] as JsonArray ?? new JsonArray()).Select(n => ((string)n)?.ToLowerInvariant()))
            if (child != null && state.Policies.TryGetValue(child, out var childPolicy))
                lock (childPolicy) childPolicy["simplePolicy"]["state"] = newState.DeepClone();
    state.Changed();
    return Results.Text("\"updated\"", "application/json");
});
acm.MapGet("/api/search-key", (HttpContext c) =>
{
    var callers = state.Callers(c.Request);
    return callers.Count == 0 ? Error(401, "unauthorized", "No active app id.")
        : !ServerState.HasSearchKey(callers[0].Account) ? Error(404, "notFound", "The account has no search key.")
        : Results.Json(new JsonObject { ["key"] = state.SearchKeys.GetOrAdd(callers[0].Account.UserId, _ => Convert.ToHexString(RandomNumberGenerator.GetBytes(32))) });
});

// ---- events: long poll, answered as soon as one of the ids asked for is revoked ----
app.MapPost("/events", async (HttpContext c) =>
{
    if (state.Callers(c.Request).Count == 0) return Error(401, "unauthorized", "No active app id.");
    var ids = ((await Body(c))["listenToIds"] as JsonArray ?? new JsonArray()).Select(n => (string)n).ToList();
    var until = DateTime.UtcNow.AddSeconds(20);
    List<string> revoked;
    while ((revoked = ids.Where(state.IsRevoked).ToList()).Count == 0 && DateTime.UtcNow < until && !c.RequestAborted.IsCancellationRequested)
        await state.WaitForChange(TimeSpan.FromMilliseconds(500));
    return Results.Json(new JsonObject { ["name"] = "policyEvents", ["details"] = new JsonObject { ["revokedIds"] = new JsonArray(revoked.Select(r => (JsonNode)r).ToArray()) } });
});

// ---- storage links and the mail template ----
app.MapPut("/storage/{uuid}/{part}", async (HttpContext c, string uuid, string part) =>
{
    if (!state.Policies.ContainsKey(uuid) || part is not ("payload" or "metadata")) return Error(404, "notFound", "No such storage link.");
    using var buffer = new MemoryStream();
    await c.Request.Body.CopyToAsync(buffer);
    state.Blobs[uuid + "/" + part] = buffer.ToArray();
    return Results.Ok();
});
app.MapGet("/storage/{uuid}/{part}", (string uuid, string part) =>
    state.Blobs.TryGetValue(uuid + "/" + part, out var blob) ? Results.Bytes(blob, "application/octet-stream") : Error(404, "notFound", "Nothing stored there."));
app.MapGet("/template", () => Results.Text(
    "<div class=\"torletra-invitation campaign-id-localhost template-id-server\"><p>{{#welcomeMessage}}{{{.}}}{{/welcomeMessage}}{{^welcomeMessage}}You have a secure message.{{/welcomeMessage}}</p>"
    + "<p>{{senderName}} &lt;{{senderEmail}}&gt; sent you a secure message. <a href=\"{{secureLink}}\">Open it</a></p></div>", "text/html"));

// ---- the web app: the dashboard and the invitation links land on a plain page ----
app.MapGet("/www/{**path}", (string path) => Results.Text($"<html><body>Torletra web app: /{System.Net.WebUtility.HtmlEncode(path)}</body></html>", "text/html"));

// ---- analytics: batches are kept and can be read back ----
app.MapPost("/analytics/v1/batch", async (HttpContext c) =>
{
    state.AnalyticsBatches.Enqueue(await Body(c));
    return Results.Ok();
});
app.MapGet("/analytics/v1/batches", () => Results.Json(new JsonArray(state.AnalyticsBatches.Select(b => b.DeepClone()).ToArray())));

app.Run();

static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

record Caller(Account Account, string AppId);

class Account
{
    public string UserId { get; set; }
    public string OrgType { get; set; }
    public List<AppIdEntry> AppIds { get; set; } = new();
    public bool SendUsageData { get; set; }
    public string PersonalIntro { get; set; }
    public string SecureMode { get; set; }
    public string SamlConfig { get; set; }
    public JsonObject Permissions { get; set; } = new();
    public JsonArray DlpRules { get; set; } = new();
}

class AppIdEntry
{
    public string AppId { get; set; }
    public string State { get; set; }
    public string Platform { get; set; } = "Outlook_Desktop";
}

class ServerState
{
    private readonly List<Account> _accounts;
    private TaskCompletionSource _change = new(TaskCreationOptions.RunContinuationsAsynchronously);

    public ServerState(string dataFile)
    {
        var data = JsonNode.Parse(File.ReadAllText(dataFile));
        var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
        _accounts = data["accounts"].Deserialize<List<Account>>(options);
        MessageIntegrityAes256Gcm = (bool?)data["clientConfig"]?["messageIntegrityAes256Gcm"] ?? false;
        LatestVersion = (string)data["clientConfig"]?["latestVersion"] ?? "1.0.0";
    }

    public bool MessageIntegrityAes256Gcm { get; }
    public string LatestVersion { get; }
    public ConcurrentDictionary<string, string> PublicKeys { get; } = new(StringComparer.OrdinalIgnoreCase);
    public ConcurrentDictionary<string, JsonObject> Policies { get; } = new();
    public ConcurrentDictionary<string, byte[]> Blobs { get; } = new();
    public ConcurrentDictionary<string, string> SearchKeys { get; } = new(StringComparer.OrdinalIgnoreCase);
    public ConcurrentQueue<JsonObject> AnalyticsBatches { get; } = new();

    public Account Find(string userId) => _accounts.FirstOrDefault(a => string.Equals(a.UserId, userId, StringComparison.OrdinalIgnoreCase));

    /// <summary>The accounts whose active app id and user id the request names (comma-separated lists, in pairs).</summary>
    public List<Caller> Callers(HttpRequest request)
    {
        var appIds = Split(request.Headers["X-appId"]);
        var userIds = Split(request.Headers["X-userId"]);
        var callers = new List<Caller>();
        lock (_accounts)
        {
            for (var i = 0; i < appIds.Count && i < userIds.Count; i++)
            {
                var account = Find(userIds[i]);
                if (account != null && account.AppIds.Any(a => a.AppId == appIds[i] && a.State == "active"))
                    callers.Add(new Caller(account, appIds[i]));
            }
        }
        return callers;
        static List<string> Split(Microsoft.Extensions.Primitives.StringValues values) =>
            values.SelectMany(v => v.Split(',')).Select(v => v.Trim()).Where(v => v.Length > 0).ToList();
    }

    /// <summary>The first caller who owns the policy or is one of its users.</summary>
    public Caller CallerOf(JsonObject policy, List<Caller> callers)
    {
        lock (policy)
        {
            var users = (policy["simplePolicy"]?["emailUsers"] as JsonArray ?? new JsonArray()).Select(n => (string)n).ToList();
            users.Add((string)policy["owner"]);
            return callers.FirstOrDefault(c => users.Contains(c.Account.UserId, StringComparer.OrdinalIgnoreCase));
        }
    }

    public List<string> AddUsers(JsonObject policy, List<string> users)
    {
        lock (policy)
        {
            var simple = (JsonObject)policy["simplePolicy"];
            var current = simple["emailUsers"] as JsonArray ?? new JsonArray();
            simple["emailUsers"] = current;
            var added = users.Where(u => !current.Any(n => string.Equals((string)n, u, StringComparison.OrdinalIgnoreCase))).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            added.ForEach(u => current.Add(u));
            return added;
        }
    }

    public bool IsRevoked(string uuid) =>
        Policies.TryGetValue(uuid?.ToLowerInvariant() ?? "", out var policy) && !string.Equals((string)policy["simplePolicy"]?["state"], "active", StringComparison.OrdinalIgnoreCase);

    public void Changed() => Interlocked.Exchange(ref _change, new(TaskCreationOptions.RunContinuationsAsynchronously)).TrySetResult();

    public Task WaitForChange(TimeSpan timeout) => Task.WhenAny(_change.Task, Task.Delay(timeout));

    public string Register(Account account, string platform)
    {
        lock (_accounts)
        {
            var appId = Guid.NewGuid().ToString();
            account.AppIds.Add(new AppIdEntry { AppId = appId, State = "pending", Platform = platform });
            return appId;
        }
    }

    public bool Activate(string appId) => Activate(() => _accounts.SelectMany(a => a.AppIds).FirstOrDefault(a => a.AppId == appId && a.State != "revoked"));

    /// <summary>Activates the account's newest pending app id.</summary>
    public bool ActivatePending(string userId) => Activate(() => Find(userId)?.AppIds.LastOrDefault(a => a.State == "pending"));

    private bool Activate(Func<AppIdEntry> find)
    {
        lock (_accounts)
        {
            var entry = find();
            if (entry == null) return false;
            entry.State = "active";
            return true;
        }
    }

    public void RevokeAppId(Account account, string appId)
    {
        lock (_accounts)
        {
            var entry = account.AppIds.FirstOrDefault(a => a.AppId == appId);
            if (entry != null) entry.State = "revoked";
        }
    }

    public JsonObject AppIdBundle(Account account, string appId)
    {
        lock (_accounts)
        {
            var entry = account.AppIds.First(a => a.AppId == appId);
            return new JsonObject { ["appId"] = appId, ["userId"] = account.UserId, ["state"] = entry.State, ["platform"] = entry.Platform };
        }
    }

    public JsonObject Bundle(Account account, string appId, string baseUrl) => new JsonObject
    {
        ["userId"] = account.UserId,
        ["orgType"] = account.OrgType,
        ["appIdBundle"] = AppIdBundle(account, appId),
        ["preferences"] = new JsonObject { ["sendUsageData"] = account.SendUsageData, ["personalIntro"] = account.PersonalIntro, ["secureMode"] = account.SecureMode },
        ["permissions"] = account.Permissions.DeepClone(),
        ["plan"] = new JsonObject { ["canUseSecureReader"] = false },
        ["dlp"] = new JsonObject { ["rules"] = account.DlpRules.DeepClone() },
        ["templateUri"] = baseUrl + "template",
        ["hasSearchKey"] = HasSearchKey(account)
    };

    /// <summary>An account that may search or index encrypted mail has a search key to give.</summary>
    public static bool HasSearchKey(Account account) =>
        account.Permissions["canSearchEncryptedEmails"]?.GetValue<bool>() == true || account.Permissions["canIndexEncryptedEmails"]?.GetValue<bool>() == true;

    /// <summary>SHA-1 hex of the DER public key, as the client computes it.</summary>
    public static string Fingerprint(string publicKeyPem)
    {
        using var rsa = RSA.Create();
        rsa.ImportFromPem(publicKeyPem);
        return Convert.ToHexString(SHA1.HashData(rsa.ExportSubjectPublicKeyInfo()));
    }

    /// <summary>The policy key wrapped (RSA-OAEP) to the caller's registered public key.</summary>
    public static JsonObject WrapKey(byte[] key, string publicKeyPem)
    {
        using var rsa = RSA.Create();
        rsa.ImportFromPem(publicKeyPem);
        return new JsonObject
        {
            ["type"] = "wrapped",
            ["details"] = new JsonObject
            {
                ["encryptionInformation"] = new JsonObject
                {
                    ["encryptionMethod"] = new JsonObject { ["algorithm"] = "rsa" },
                    ["keyAccess"] = new JsonObject { ["type"] = "client_pki", ["details"] = new JsonObject { ["publicKeyFingerprint"] = Fingerprint(publicKeyPem) } }
                },
                ["payload"] = new JsonObject { ["encoding"] = "base64", ["body"] = Convert.ToBase64String(rsa.Encrypt(key, RSAEncryptionPadding.OaepSHA1)) }
            }
        };
    }
}
