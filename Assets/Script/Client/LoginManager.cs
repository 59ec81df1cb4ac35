/*
 * Drives login through Facebook, Google Play Games or a guest token. Each entry point raises
 * OnBeforeLogin and signs out of the previously configured platform. It then obtains a token,
 * records the platform in Configuration.Platform, sends the login packet, and starts an Awaiter
 * that polls the shared _complete flag with a limit of 30. Handlers attached in the static
 * constructor set _complete when user data arrives or login fails, and set _failed on failure.
 * Outcomes are reported as a platform-specific event followed by the general OnLoginSucceeded or
 * OnLoginFailed.
 */
using Assets.Script.Core;
using Assets.Script.Packets;
using Facebook.Unity;
using GooglePlayGames;
using System;

namespace Assets.Script.Client
{
  public static class LoginManager
  {
    /// <summary>
    /// These flags are shared by all three login flows and are reset to false right after each
    /// login packet is sent.
    /// </summary>
    private static bool _complete;
    private static bool _failed;
    private static Logger _logger;
    
    public static event Action OnBeforeLogin;

    public static event Action OnFacebookFailed;

    public static event Action OnFacebookSucceeded;

    public static event Action OnGoogleFailed;

    public static event Action OnGoogleSucceeded;

    public static event Action OnGuestFailed;

    public static event Action OnGuestSucceeded;

    public static event Action OnLoginFailed;

    public static event Action OnLoginSucceeded;

    /// <summary>
    /// The static constructor runs once, on first use of LoginManager, so these GameStateHelper
    /// handlers stay attached for the life of the application.
    /// </summary>
    static LoginManager()
    {
      _logger = new Logger(typeof(LoginManager).Name, Log.Instance);
      GameStateHelper.OnLoginFailed += GameStateHelper_OnLoginFailed;
      GameStateHelper.OnMyUserDataReceived += GameStateHelper_OnMyUserDataReceived;
    }

    /// <summary>
    /// Setting both flags ends the awaiter's wait, and its completion callback then takes the
    /// failure branch.
    /// </summary>
    private static void GameStateHelper_OnLoginFailed()
    {
      _complete = true;
      _failed = true;
      if (OnLoginFailed != null) OnLoginFailed();
    }

    private static void GameStateHelper_OnMyUserDataReceived()
    {
      _complete = true;
    }

    public static void LoginViaFacebook()
    {
      if (OnBeforeLogin != null) OnBeforeLogin();

      SignOut();

      FB.LogInWithReadPermissions(new string[]
      {
        "public_profile",
        "email",
        "user_friends"
      }, new FacebookDelegate<ILoginResult>(delegate(ILoginResult ret)
      {
        // A null result is treated as a failed Facebook login.
        if (ret == null)
        {
          _logger.WriteWarningLine("WHY RET IS NULL");
          if (OnFacebookFailed != null) OnFacebookFailed();
          if (OnLoginFailed != null) OnLoginFailed();

          return;
        }

        if (!string.IsNullOrEmpty(ret.Error))
        {
          // On an error, a Facebook session that still reports itself logged in is logged out, so
          // the next attempt starts without one.
          if (FB.IsLoggedIn)
          {
            FB.LogOut();
            _logger.WriteWarningLine("FACEBOOK ALREADY LOGGED IN.");
          }

          _logger.WriteWarningLine(ret.Error);

          if (OnFacebookFailed != null) OnFacebookFailed();
          if (OnLoginFailed != null) OnLoginFailed();

          return;
        }
        else if (ret.Cancelled)
        {
          _logger.WriteWarningLine("User Cancelled");

          if (OnFacebookFailed != null) OnFacebookFailed();
          if (OnLoginFailed != null) OnLoginFailed();

          return;
        }
        else if (!string.IsNullOrEmpty(ret.RawResult))
        {
          _logger.WriteNoticeLine(string.Format("FACEBOOK LOGIN SUCCESS : {0}", ret.AccessToken.UserId));
          Configuration.Platform = PlatformType.Facebook;

          PacketManager.SendLoginPacket(ret.AccessToken.TokenString);

          _complete = false;
          _failed = false;

          // The awaiter finishes once the server's user data or login failure sets _complete.
          var awaiter = Awaiter.Create("WaitForUserData", () => _complete, 30, Log.Instance);

          // The first callback runs once the condition holds; OnFacebookSucceeded fires in that
          // case whatever the server said, and _failed then decides which general event follows.
          // The other two callbacks both report a Facebook failure.
          awaiter.StartCoroutine(awaiter.Wait(
            () =>
            {
              if (OnFacebookSucceeded != null) OnFacebookSucceeded();
              if (_failed)
              {
                if (OnLoginFailed != null) OnLoginFailed();
              }
              else
              {
                if (OnLoginSucceeded != null) OnLoginSucceeded();
              }
            },
            () =>
            {
              if (OnFacebookFailed != null) OnFacebookFailed();
              if (OnLoginFailed != null) OnLoginFailed();
            },
            () =>
            {
              if (OnFacebookFailed != null) OnFacebookFailed();
              if (OnLoginFailed != null) OnLoginFailed();
            },
            null));
        }
        else
        {
          // With no error, no cancellation and an empty raw result, the result has an unexpected
          // shape and is reported as a failure.
          _logger.WriteWarningLine("WHAT THE ..?");

          if (OnFacebookFailed != null) OnFacebookFailed();
          if (OnLoginFailed != null) OnLoginFailed();

          return;
        }
      }));
    }

    public static void LoginViaGoogle()
    {
      if (OnBeforeLogin != null) OnBeforeLogin();

      SignOut();
      // Play Games authentication runs only outside the editor; in the editor this path reports a
      // Google failure straight away.
      if (!UnityEngine.Application.isEditor)
      {
        GooglePlayGames.PlayGamesPlatform.Instance.localUser.Authenticate(delegate(Boolean success)
        {
          if (success)
          {
            _logger.WriteNoticeLine(string.Format("GOOGLE LOGIN SUCCESS : [{0}], [{1}]",
              GooglePlayGames.PlayGamesPlatform.Instance.GetUserId(),
              GooglePlayGames.PlayGamesPlatform.Instance.GetUserDisplayName()));

            Configuration.Platform = PlatformType.Google;

            // The Play Games server auth code is sent as the login token.
            PacketManager.SendLoginPacket(GooglePlayGames.PlayGamesPlatform.Instance.GetServerAuthCode());

            _complete = false;
            _failed = false;

            var awaiter = Awaiter.Create("WaitForUserData", () => _complete, 30, Log.Instance);

            awaiter.StartCoroutine(awaiter.Wait(
              () =>
              {
                if (OnGoogleSucceeded != null) OnGoogleSucceeded();
                if (_failed)
                {
                  if (OnLoginFailed != null) OnLoginFailed();
                }
                else
                {
                  if (OnLoginSucceeded != null) OnLoginSucceeded();
                }
              },
              () =>
              {
                if (OnGoogleFailed != null) OnGoogleFailed();
                if (OnLoginFailed != null) OnLoginFailed();
              },
              () =>
              {
                if (OnGoogleFailed != null) OnGoogleFailed();
                if (OnLoginFailed != null) OnLoginFailed();
              },
              null));
          }
          else
          {
            _logger.WriteNoticeLine("LOGIN FAILED");

            if (OnGoogleFailed != null) OnGoogleFailed();
            if (OnLoginFailed != null) OnLoginFailed();
          }
        });
      }
      else // GOOGLE LOGIN CAN'T EXECUTE IN EDITOR MODE.
      {
        _logger.WriteNoticeLine("GOOGLE LOGIN CAN'T EXECUTE IN EDITOR MODE.");

        if (OnGoogleFailed != null) OnGoogleFailed();
        if (OnLoginFailed != null) OnLoginFailed();
      }
    }

    /// <summary>
    /// Guest login has no platform step, so it logs success before the server answers and sends the
    /// stored Configuration.Token.
    /// </summary>
    public static void LoginViaGuest()
    {
      if (OnBeforeLogin != null) OnBeforeLogin();

      _logger.WriteNoticeLine("GUEST LOGIN SUCCESS");

      SignOut();

      Configuration.Platform = PlatformType.Guest;

      PacketManager.SendLoginPacket(Configuration.Token);

      _complete = false;
      _failed = false;

      var awaiter = Awaiter.Create("WaitForUserData", () => _complete, 30, Log.Instance);

      awaiter.StartCoroutine(awaiter.Wait(
        () =>
        {
          // OnGuestSucceeded is raised even when the server rejected the login; _failed selects
          // the general event.
          if (OnGuestSucceeded != null) OnGuestSucceeded();
          if (_failed)
          {
            if (OnLoginFailed != null) OnLoginFailed();
          }
          else
          {
            if (OnLoginSucceeded != null) OnLoginSucceeded();
          }
        },
        () =>
        {
          if (OnGuestFailed != null) OnGuestFailed();
          if (OnLoginFailed != null) OnLoginFailed();
        },
        () =>
        {
          if (OnGuestFailed != null) OnGuestFailed();
          if (OnLoginFailed != null) OnLoginFailed();
        },
        null));
    }

    /// <summary>
    /// SignOut reads the platform left by the previous login before the caller overwrites it; a
    /// previous guest login needs no sign-out.
    /// </summary>
    private static void SignOut()
    {
      if (Configuration.Platform == PlatformType.Facebook)
      {
        FB.LogOut();
      }
      else if (Configuration.Platform == PlatformType.Google)
      {
        GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
      }
    }
  }
}
