// Stand-in for the outside ReliableRequestLib: a plain HTTP GET with a timeout per attempt and a
// limited number of attempts, written from how LoadFile and ApplicationHostService call it.
namespace ReliableRequestLib;

public class ReliableRequest
{
    private static readonly HttpClient _client = new();

    /// <summary>
    /// Gets the body of url. Each failed attempt is told to log; after the last one the result is
    /// an empty array, never null and never an exception.
    /// </summary>
    public async Task<byte[]> GetAsyncBytes(string url, int timeout, int maxAttempts, HttpRequestMessage? request, Action<string> log)
    {
        for (int attempt = 1; attempt <= maxAttempts; attempt++)
        {
            using var cts = new CancellationTokenSource(timeout);
            try
            {
                using var message = new HttpRequestMessage(request?.Method ?? HttpMethod.Get, url);
                using var response = await _client.SendAsync(message, cts.Token).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsByteArrayAsync(cts.Token).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                log?.Invoke($"Попытка {attempt}/{maxAttempts} {url}: {ex.Message}");
            }
        }
        return [];
    }
}
