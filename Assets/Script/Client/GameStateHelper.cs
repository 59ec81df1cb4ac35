using System;

namespace Assets.Script.Client
{
    /// <summary>
    /// The game's state flags and the events that tell the scenes what the server answered.
    /// </summary>
    public static class GameStateHelper
    {
        static bool _defeated;
        static bool _won;

        static GameStateHelper()
        {
            // Whatever reply turns my character dead while playing is the defeat.
            CharacterManager.OnRecordChanged += (character, mine) =>
            {
                if (mine && Ready && !character.Record.Alive)
                    Defeat();
            };
        }

        public static event Action OnDefeat;
        public static event Action OnLogin;
        public static event Action OnLoginFailed;
        public static event Action OnMyCharacterDataReceived;
        public static event Action OnMyCharacterDeleteReceived;
        public static event Action OnMyGameDataReceived;
        public static event Action OnMyUserDataReceived;
        public static event Action OnPause;
        public static event Action OnPlayEnd;
        public static event Action OnPlayNormal;
        public static event Action OnPlayWin;
        public static event Action OnResume;
        public static event Action OnResurrected;
        public static event Action OnShopWindowClosed;
        public static event Action OnShopWindowOpen;
        public static event Action OnVictory;

        /// <summary>
        /// The last keep-alive answer, in server time.
        /// </summary>
        public static DateTime LastPong { get; private set; }

        /// <summary>
        /// Survives scene loads; cleared when play ends or another character is chosen.
        /// </summary>
        public static bool MyGameDataReceived { get; private set; }

        /// <summary>
        /// True while playing: the character and its data exist.
        /// </summary>
        public static bool Ready { get; private set; }

        public static bool ReturnToMain { get; set; }

        public static void CloseShopWindow() => OnShopWindowClosed?.Invoke();

        /// <summary>
        /// Told once until the character is resurrected.
        /// </summary>
        public static void Defeat()
        {
            if (_defeated)
                return;

            _defeated = true;
            OnDefeat?.Invoke();
        }

        public static void Login() => OnLogin?.Invoke();

        public static void LoginFailed() => OnLoginFailed?.Invoke();

        public static void OpenShopWindow() => OnShopWindowOpen?.Invoke();

        internal static void Pause() => OnPause?.Invoke();

        public static void PlayBegin()
        {
            _won = false;
            _defeated = false;
            Ready = true;
            OnPlayNormal?.Invoke();
            // A character chosen dead begins defeated.
            if (!CharacterManager.Me.Record.Alive)
                Defeat();
        }

        public static void PlayEnd()
        {
            Ready = false;
            MyGameDataReceived = false;
            OnPlayEnd?.Invoke();
        }

        public static void Pong() => LastPong = TimeHelper.Now;

        /// <summary>
        /// A defence quest that leaves the character dead is the defeat.
        /// </summary>
        public static void ReceiveDefenseQuestDone()
        {
            if (!CharacterManager.Me.Record.Alive)
                Defeat();
        }

        public static void ReceiveMyCharacterData()
        {
            MyGameDataReceived = false;
            OnMyCharacterDataReceived?.Invoke();
        }

        public static void ReceiveMyCharacterDelete() => OnMyCharacterDeleteReceived?.Invoke();

        public static void ReceiveMyGameData()
        {
            MyGameDataReceived = true;
            OnMyGameDataReceived?.Invoke();
        }

        public static void ReceiveMyUserData() => OnMyUserDataReceived?.Invoke();

        public static void ReceiveResurrection()
        {
            _defeated = false;
            OnResurrected?.Invoke();
        }

        internal static void Resume() => OnResume?.Invoke();

        /// <summary>
        /// Called on every time-machine change while winning; the win is told once per play.
        /// </summary>
        public static void Win()
        {
            if (_won)
                return;

            _won = true;
            OnPlayWin?.Invoke();
            OnVictory?.Invoke();
        }
    }
}
