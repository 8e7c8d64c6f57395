// Stand-in for the online world-clock service the game asks for the time (its server is not reachable): a tiny HTTP
// server on 127.0.0.1 that answers every GET with the service's JSON, from this machine's clock, in US Eastern
// standard time (UTC-5), e.g. {"currentDateTime":"2026-12-14T08:13-05:00",...}.
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace WorldClockService
{
    public sealed class WorldClockServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();

        WorldClockServer(int port)
        {
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(Serve);
        }

        /// <summary>Starts answering on the port; null when the port is taken.</summary>
        public static WorldClockServer Start(int port)
        {
            try { return new WorldClockServer(port); }
            catch (HttpListenerException e)
            {
                Console.Error.WriteLine("World clock server not started on port " + port + ": " + e.Message);
                return null;
            }
        }

        public static string Answer(DateTime utcNow)
        {
            var eastern = new DateTimeOffset(utcNow.AddHours(-5).Ticks, TimeSpan.FromHours(-5));
            return "{\"$id\":\"1\",\"currentDateTime\":\"" + eastern.ToString("yyyy-MM-dd'T'HH:mmzzz") + "\",\"utcOffset\":\"-05:00:00\","
                + "\"isDayLightSavingsTime\":false,\"dayOfTheWeek\":\"" + eastern.DayOfWeek + "\",\"timeZoneName\":\"Eastern Standard Time\","
                + "\"currentFileTime\":" + utcNow.ToFileTimeUtc() + ",\"ordinalDate\":\"" + eastern.Year + "-" + eastern.DayOfYear + "\",\"serviceResponse\":null}";
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                byte[] body = Encoding.UTF8.GetBytes(Answer(DateTime.UtcNow));
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = body.Length;
                await context.Response.OutputStream.WriteAsync(body, 0, body.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            if (listener.IsListening) listener.Stop();
            listener.Close();
        }
    }
}
