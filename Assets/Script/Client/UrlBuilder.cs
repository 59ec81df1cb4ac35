using System;

namespace Assets.Script.Client
{
    public static class UrlBuilder
    {
        /// <summary>
        /// The game server's base address, without a trailing slash.
        /// </summary>
        public static string Host => Environment.GetEnvironmentVariable("GAME_SERVER_HOST") ?? "http://127.0.0.1:5080";
    }
}
