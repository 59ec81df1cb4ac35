/*
 * Scene controller for the main game. Start registers button sounds and, when game data has not
 * yet been received, loads locale strings and runs the guest login bypass before calling
 * GameStateHelper.PlayBegin. Game-state events start the periodic check tasks on normal play and
 * switch audio on victory. Windows are looked up through the _windows array of the MainLoop found
 * in the scene, and Escape closes the first active window or asks whether to quit. Configuration
 * is saved when the application quits.
 */
using Assets.Script.Client.Alpha3;
using UnityEngine;
using System.Collections;
using System;
using Assets.Script.Core;
using Assets.Script.Packets;
using System.Linq;

namespace Assets.Script.Client
{
  public class MainLoop : MonoBehaviour
  {
    public CharacterActionObject _characterActionObject;
    private MessageBoxPanel _messageBoxPanel;
    public LosePanel _losePanel;
    /// <summary>
    /// FindWindow, CloseAllWindows and the Escape handling all search this array, and its order
    /// decides which active window Escape closes first.
    /// </summary>
    public GameObject[] _windows;
    public WinPanel _winPanel;

    private void Awake()
    {
      Application.runInBackground = true;

      GameStateHelper.OnPlayNormal += GameStateHelper_OnPlayNormal;
      GameStateHelper.OnVictory += GameStateHelper_OnVictory;

      // FIX : Make pause panel enable-able.
      FindWindow<ChatWindow>().gameObject.SetActive(true);
      FindWindow<ChatWindow>().gameObject.SetActive(false);
      FindWindow<PausePanel>().gameObject.SetActive(true);
      FindWindow<PausePanel>().gameObject.SetActive(false);
      FindWindow<NoticeBoxPanel>().gameObject.SetActive(true);
      FindWindow<NoticeBoxPanel>().gameObject.SetActive(false);

      // Turning each panel on and then off lets it run its first activation once while it stays
      // hidden.
      _characterActionObject.gameObject.SetActive(true);
      _characterActionObject.gameObject.SetActive(false);
      _losePanel.gameObject.SetActive(true);
      _losePanel.gameObject.SetActive(false);
      _winPanel.gameObject.SetActive(true);
      _winPanel.gameObject.SetActive(false);
    }

    public static void CloseAllWindows()
    {
      // The instance is found again on every call; with no MainLoop in the scene it is null and
      // the loop throws.
      MainLoop instance = FindObjectOfType<MainLoop>();
      foreach (var win in instance._windows)
      {
        win.SetActive(false);
      }
    }

    public static T FindWindow<T>()
    {
      MainLoop instance = FindObjectOfType<MainLoop>();
      // Returns the T component of the first window in array order that has one, or default(T)
      // when no window does.
      return instance._windows.Select(t => t.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    private void GameStateHelper_OnPlayNormal()
    {
      // The tasks are staggered: most start 3 seconds after normal play begins, chat at 5 and
      // guild info at 50.
      DateTime checkTime = TimeHelper.Now.AddSeconds(3);
      DateTime chatCheckTime = TimeHelper.Now.AddSeconds(5);
      DateTime guildInfoCheckTime = TimeHelper.Now.AddSeconds(50);

      CharacterActionCheckTask.StartNew(checkTime, Log.Instance);
      ChatCheckTask.StartNew(chatCheckTime, Log.Instance);
      DefenseQuestCheckTask.StartNew(checkTime, Log.Instance);
      DeliveryQuestCheckTask.StartNew(checkTime, Log.Instance);
      GuildInfoCheckTask.StartNew(guildInfoCheckTime, Log.Instance);
      ServantCheckTask.StartNew(checkTime, Log.Instance);

      AudioManager.StopAll();

      AudioManager.PlayFx("AudioSource/Alarm1");
    }

    private void GameStateHelper_OnVictory()
    {
      AudioManager.StopAll();
      AudioManager.PlayFx("AudioSource/Victory");

      // Background music is paused during the victory sound and re-enabled after 8 seconds; Invoke
      // finds StartBgmPlayer by its name string, so the method must keep that name.
      GetComponent<BgmPlayer>().enabled = false;
      Invoke("StartBgmPlayer", 8);
    }

    private void OnApplicationQuit()
    {
      Configuration.Save();
    }

    private void OnDestroy()
    {
      // GameStateHelper events are static, so without this a destroyed MainLoop would stay
      // subscribed and keep receiving calls.
      GameStateHelper.OnPlayNormal -= GameStateHelper_OnPlayNormal;
      GameStateHelper.OnVictory -= GameStateHelper_OnVictory;
    }

    private IEnumerator Start()
    {
      AudioManager.RegisterAllButtonClickSound();

      // When game data was already received, such as on a reload after login, locale loading and
      // the login bypass are skipped and play begins directly.
      if (!GameStateHelper.MyGameDataReceived)
      {
        yield return StartCoroutine(LocaleStringManager.Initialize());
        yield return StartCoroutine(LoginBypass.Do());
      }

      GameStateHelper.PlayBegin();
    }

    private void StartBgmPlayer()
    {
      GetComponent<BgmPlayer>().enabled = true;
    }

    private void Update()
    {
      if (Input.GetKeyUp("escape"))
      {
        // Escape first closes the earliest active window in _windows and only opens the quit
        // prompt when none is open.
        var window = _windows.FirstOrDefault(t => t.activeSelf);
        if (window != null)
        {
          window.SetActive(false);
          AudioManager.PlayClickSound();
          return;
        }
        else
        {
          // The stored panel blocks a second quit prompt; it is cleared only by the No callback,
          // while Yes quits the application.
          if (_messageBoxPanel == null)
          {
            _messageBoxPanel = MessageBoxPanel.ShowYesNo("게임을 종료하시겠습니까?",
              () =>
              {
                Application.Quit();
              },
              () =>
              {
                _messageBoxPanel = null;
              });
            AudioManager.PlayClickSound();
          }
        }
        return;
      }
    }
  }
}
