// Stand-in for Google Play Games: signs in a local account kept under Application.persistentDataPath and hands back an auth code made from it; nothing leaves the machine.
using System;
using System.IO;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        const string AccountFileName = "playgames_account.txt";

        static readonly PlayGamesPlatform _instance = new PlayGamesPlatform();

        readonly ILocalUser _localUser;

        /// <summary>
        /// Null while signed out.
        /// </summary>
        string _userId;

        PlayGamesPlatform()
        {
            _localUser = new LocalUser(this);
        }

        public static PlayGamesPlatform Instance => _instance;

        public ILocalUser localUser => _localUser;

        public string GetUserId()
        {
            return _userId;
        }

        public string GetUserDisplayName()
        {
            return _userId == null ? null : "Player " + _userId;
        }

        public string GetServerAuthCode()
        {
            return _userId == null ? null : "gpg-" + _userId;
        }

        public void SignOut()
        {
            _userId = null;
        }

        /// <summary>
        /// The account is made on the first sign-in and reused afterwards, so the auth code stays the same.
        /// </summary>
        void SignIn()
        {
            string path = Path.Combine(UnityEngine.Application.persistentDataPath, AccountFileName);
            if (File.Exists(path))
            {
                string saved = File.ReadAllText(path).Trim();
                if (saved.Length > 0)
                {
                    _userId = saved;
                    return;
                }
            }
            _userId = Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, _userId);
        }

        class LocalUser : ILocalUser
        {
            readonly PlayGamesPlatform _platform;

            internal LocalUser(PlayGamesPlatform platform)
            {
                _platform = platform;
            }

            /// <summary>
            /// Calls back at once (synchronously).
            /// </summary>
            public void Authenticate(Action<bool> callback)
            {
                _platform.SignIn();
                if (callback != null)
                {
                    callback(true);
                }
            }
        }
    }
}
