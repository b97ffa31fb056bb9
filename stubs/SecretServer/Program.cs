// Stand-in for the game's secret server: https://localhost:5000/getSecret answers 200 with VALUE for
// "Authorization: Bearer LEVELSECRET", given as LEVELSECRET=VALUE arguments at start, and 401 for a
// missing or unknown secret. Its certificate is self-signed, made at start.
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

public static class SecretServer
{
    public static async Task Main(string[] args)
    {
        await using var server = await Start(args);
        await server.WaitForShutdownAsync();
    }

    /// <summary>Starts the server with its LEVELSECRET=VALUE pairs; dispose of it to stop it.</summary>
    public static async Task<WebApplication> Start(params string[] pairs)
    {
        var secrets = pairs.Select(p => p.Split('=', 2)).ToDictionary(p => p[0], p => p[1]);
        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.ConfigureKestrel(kestrel => kestrel.ListenLocalhost(5000, listen => listen.UseHttps(Certificate())));
        var app = builder.Build();
        app.MapGet("/getSecret", (HttpRequest request) =>
        {
            string header = request.Headers.Authorization.ToString();
            return header.StartsWith("Bearer ") && secrets.TryGetValue(header["Bearer ".Length..], out var value)
                ? Results.Text(value)
                : Results.Unauthorized();
        });
        await app.StartAsync();
        return app;
    }

    static X509Certificate2 Certificate()
    {
        using var key = RSA.Create(2048);
        var request = new CertificateRequest("CN=localhost", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        return request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
    }
}
