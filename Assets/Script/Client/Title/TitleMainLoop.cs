using System.Collections;
using Assets.Script.Packets;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Script.Client.Title
{
    /// <summary>
    /// The title scene's start: loads the locale table, offers the sign-ins, shows the slots, and
    /// enters the main scene once the chosen character's game data is in.
    /// </summary>
    public class TitleMainLoop : MonoBehaviour
    {
        public FadeOut _fadeOut;
        public GameObject _gameSlotWindow;
        public GameObject _newCharacterNameWindow;

        public static void ShowNewCharacterNameWindow()
        {
            FindObjectOfType<TitleMainLoop>()._newCharacterNameWindow.SetActive(true);
        }

        void Awake()
        {
            GameStateHelper.OnLogin += GameStateHelper_OnLogin;
            GameStateHelper.OnMyUserDataReceived += GameStateHelper_OnMyUserDataReceived;
            GameStateHelper.OnMyCharacterDataReceived += GameStateHelper_OnMyCharacterDataReceived;
            GameStateHelper.OnMyGameDataReceived += GameStateHelper_OnMyGameDataReceived;
        }

        IEnumerator Start()
        {
            // Slots format their texts from the table, so nothing is offered before it is in.
            yield return StartCoroutine(LocaleStringManager.Initialize());

            // Back from play the user is still signed in.
            if (GameStateHelper.ReturnToMain)
                _gameSlotWindow.SetActive(true);
            else
                _fadeOut.gameObject.SetActive(true);
        }

        void GameStateHelper_OnLogin()
        {
            PacketManager.Send(new MyUserData());
        }

        void GameStateHelper_OnMyUserDataReceived()
        {
            _gameSlotWindow.SetActive(true);
        }

        void GameStateHelper_OnMyCharacterDataReceived()
        {
            // As on the main scene's way in: the managers are cleared, then the game data asked for.
            LoginBypass.GameStateHelper_OnMyCharacterDataReceived();
        }

        void GameStateHelper_OnMyGameDataReceived()
        {
            // MainLoop.Start skips the sign-in since the data is already received.
            SceneManager.LoadScene(1);
        }

        void OnApplicationQuit()
        {
            Configuration.Save();
        }

        void OnDestroy()
        {
            GameStateHelper.OnLogin -= GameStateHelper_OnLogin;
            GameStateHelper.OnMyUserDataReceived -= GameStateHelper_OnMyUserDataReceived;
            GameStateHelper.OnMyCharacterDataReceived -= GameStateHelper_OnMyCharacterDataReceived;
            GameStateHelper.OnMyGameDataReceived -= GameStateHelper_OnMyGameDataReceived;
        }
    }
}
