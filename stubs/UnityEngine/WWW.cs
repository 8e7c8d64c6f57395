// Stand-in for Unity's WWW (UnityEngine): a real HTTP GET through HttpClient, done in the background; isDone turns
// true when the answer (or the failure, as error text) has come.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<string> request;

        public WWW(string url)
        {
            this.url = url;
            request = Get(url);
        }

        static async Task<string> Get(string url)
        {
            using var response = await client.GetAsync(url).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
        }

        public string url { get; }
        /// <summary>The first look waits for the answer (10 s at most), so a request takes one frame of game time.</summary>
        public bool isDone { get { try { request.Wait(TimeSpan.FromSeconds(10)); } catch (AggregateException) { } return request.IsCompleted; } }
        public string text => request.IsCompletedSuccessfully ? request.Result : "";
        public string error => !request.IsCompleted || request.IsCompletedSuccessfully ? null
            : request.Exception?.GetBaseException().Message ?? "request cancelled";
        public void Dispose() { }
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
    }
}
