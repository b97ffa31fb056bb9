// Stand-in for the engine's web request (UnityWebRequest): hands the request on to .NET's HttpClient
// for real. It accepts the self-signed certificate of a loopback host (the stand-in secret server,
// stubs/SecretServer); other hosts' certificates are checked as usual.
using System.Net.Http;
using System.Net.Security;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError }

        static readonly HttpClient client = new(new HttpClientHandler
        {
            ServerCertificateCustomValidationCallback = (request, certificate, chain, errors) =>
                errors == SslPolicyErrors.None || request.RequestUri.IsLoopback
        });

        HttpRequestMessage message;
        public Result result;
        public string error;
        public readonly DownloadHandler downloadHandler = new();

        public static UnityWebRequest Get(string uri) => new() { message = new HttpRequestMessage(HttpMethod.Get, uri) };

        public void SetRequestHeader(string name, string value) => message.Headers.TryAddWithoutValidation(name, value);

        public AsyncOperation SendWebRequest() => new(Send());

        async Task Send()
        {
            try
            {
                using var response = await client.SendAsync(message);
                downloadHandler.text = await response.Content.ReadAsStringAsync();
                result = response.IsSuccessStatusCode ? Result.Success : Result.ProtocolError;
                if (!response.IsSuccessStatusCode)
                    error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (HttpRequestException e)
            {
                result = Result.ConnectionError;
                error = e.Message;
            }
        }
    }

    public class DownloadHandler
    {
        public string text;
    }
}
