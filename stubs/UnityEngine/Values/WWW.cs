// Stand-in for Unity's UnityEngine.WWW: a real HTTP GET (HttpClient, which honours the http_proxy
// variable) started in the background; a coroutine that yields it waits until it is done.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        private volatile bool done;
        private string body = "";
        private string failure;

        public WWW(string url)
        {
            this.url = url;
            Task.Run(() => Fetch(url));
        }

        public string url { get; }
        public bool isDone => done;
        // Null on success, otherwise what went wrong (including a non-2xx status).
        public string error => done ? failure : null;
        public string text => done ? body : "";
        public override bool keepWaiting => !done;

        private async Task Fetch(string address)
        {
            try
            {
                using HttpResponseMessage response = await client.GetAsync(address);
                body = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                    failure = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
            finally
            {
                done = true;
            }
        }
    }
}
