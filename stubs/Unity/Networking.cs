/*
 * Stand-in for UnityEngine.Networking's UnityWebRequest (Unity is not served by any registry
 * here), doing real HTTP through System.Net.Http. Setting: UNITY_WEB_HOST (for example
 * http://127.0.0.1:8780) sends every request to that scheme, host and port instead of the one in
 * its URL, keeping path and query. Without it no host is reached: the request ends at once with a
 * network error, as with no connection.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
  public class DownloadHandler
  {
    public byte[] data { get; internal set; }
    public string text => data == null ? null : System.Text.Encoding.UTF8.GetString(data);
  }
  public class DownloadHandlerBuffer : DownloadHandler { }

  public class UnityWebRequestAsyncOperation : AsyncOperation { }

  public class UnityWebRequest : IDisposable
  {
    static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
    byte[] upload;
    Task task;
    public string url { get; set; }
    public string method { get; set; } = "GET";
    public DownloadHandler downloadHandler { get; set; }
    public string error { get; private set; }
    public long responseCode { get; private set; }
    public bool isDone => task != null && task.IsCompleted;

    public UnityWebRequest(string url) { this.url = url; }
    public static UnityWebRequest Get(string url) => new UnityWebRequest(url) { downloadHandler = new DownloadHandlerBuffer() };
    public static UnityWebRequest Put(string url, byte[] bodyData) =>
      new UnityWebRequest(url) { method = "PUT", upload = bodyData, downloadHandler = new DownloadHandlerBuffer() };
    public static UnityWebRequest Put(string url, string bodyData) => Put(url, System.Text.Encoding.UTF8.GetBytes(bodyData));

    public UnityWebRequestAsyncOperation SendWebRequest()
    {
      task = Send();
      var op = new UnityWebRequestAsyncOperation();
      op.isDoneCheck = () => task.IsCompleted;
      return op;
    }

    async Task Send()
    {
      var host = Environment.GetEnvironmentVariable("UNITY_WEB_HOST");
      if (string.IsNullOrEmpty(host)) { error = "Cannot resolve destination host"; return; }
      var original = new Uri(url);
      var target = new Uri(new Uri(host.TrimEnd('/') + "/"), original.PathAndQuery.TrimStart('/'));
      try
      {
        var message = new HttpRequestMessage(new HttpMethod(method), target);
        if (upload != null) message.Content = new ByteArrayContent(upload);
        using (var response = await client.SendAsync(message).ConfigureAwait(false))
        {
          responseCode = (long)response.StatusCode;
          var bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
          if (downloadHandler != null) downloadHandler.data = bytes;
          if (responseCode >= 400) error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
        }
      }
      catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
      {
        error = "Cannot connect to destination host";
      }
    }

    public void Dispose() { }
  }
}
