// Stand-in for the Facebook SDK: signs in a local account kept under Application.persistentDataPath and hands back a token made from it; nothing leaves the machine.
using System;
using System.Collections.Generic;
using System.IO;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        bool Cancelled { get; }

        string Error { get; }

        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public class AccessToken
    {
        internal AccessToken(string tokenString, string userId)
        {
            TokenString = tokenString;
            UserId = userId;
        }

        public string TokenString { get; }

        public string UserId { get; }
    }

    public static class FB
    {
        const string AccountFileName = "facebook_account.txt";

        public static bool IsLoggedIn { get; private set; }

        /// <summary>
        /// Calls back at once (synchronously) with the local account signed in.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            string userId = LoadOrCreateUserId();
            var token = new AccessToken("fb-" + userId, userId);
            IsLoggedIn = true;
            string raw = "{\"user_id\":\"" + token.UserId + "\",\"access_token\":\"" + token.TokenString
                + "\",\"granted_permissions\":\"" + string.Join(",", permissions ?? new string[0]) + "\"}";
            if (callback != null)
            {
                callback(new LoginResult(token, raw));
            }
        }

        public static void LogOut()
        {
            IsLoggedIn = false;
        }

        /// <summary>
        /// The account is made on the first sign-in and reused afterwards, so the token stays the same.
        /// </summary>
        static string LoadOrCreateUserId()
        {
            string path = Path.Combine(UnityEngine.Application.persistentDataPath, AccountFileName);
            if (File.Exists(path))
            {
                string saved = File.ReadAllText(path).Trim();
                if (saved.Length > 0)
                {
                    return saved;
                }
            }
            string userId = Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, userId);
            return userId;
        }

        class LoginResult : ILoginResult
        {
            internal LoginResult(AccessToken accessToken, string rawResult)
            {
                AccessToken = accessToken;
                RawResult = rawResult;
            }

            public AccessToken AccessToken { get; }

            public bool Cancelled => false;

            public string Error => null;

            public string RawResult { get; }
        }
    }
}
