/*
 * Runs a guest login as a coroutine without the login screen. It hooks GameStateHelper events,
 * sends the login packet with the stored token, and waits until game data has arrived. Each
 * handler unsubscribes itself, so it runs once per call to Do. The login event requests
 * MyUserData, and the character-data event clears the client-side managers and then requests
 * MyGameData.
 */
using System.Collections;
using Assets.Script.Packets;

namespace Assets.Script.Client
{
  public static partial class LoginBypass
  {
    public static IEnumerator Do()
    {
      GameStateHelper.OnLogin += GameStateHelper_OnLogin;
      GameStateHelper.OnMyCharacterDataReceived += GameStateHelper_OnMyCharacterDataReceived;
      GameStateHelper.OnMyGameDataReceived += GameStateHelper_OnMyGameDataReceived;
      GameStateHelper.OnMyUserDataReceived += GameStateHelper_OnMyUserDataReceived;

      Configuration.Platform = PlatformType.Guest;

      PacketManager.SendLoginPacket(Configuration.Token);

      // WaitUntil checks the flag each frame; if game data never arrives, this coroutine never
      // ends and MainLoop.Start never reaches PlayBegin.
      yield return new UnityEngine.WaitUntil(() => GameStateHelper.MyGameDataReceived);
    }

    private static void GameStateHelper_OnLogin()
    {
      // Unsubscribing first means a repeated login event does not send a second MyUserData
      // request.
      GameStateHelper.OnLogin -= GameStateHelper_OnLogin;

      PacketManager.Send(new MyUserData());
    }

    internal static void GameStateHelper_OnMyCharacterDataReceived()
    {
      GameStateHelper.OnMyCharacterDataReceived -= GameStateHelper_OnMyCharacterDataReceived;

      // The managers are emptied before MyGameData is requested, so entries left from an earlier
      // session do not mix with the reply.
      DefenseQuestManager.Clear();
      DeliveryQuestManager.Clear();
      GuildManager.Clear();
      GuildRequestManager.Clear();
      ItemManager.Clear();
      ItemPriceManager.Clear();
      RecipeManager.Clear();
      RepairManager.Clear();
      ScheduledTaskManager.Clear();
      ServantManager.Clear();

      PacketManager.Send(new MyGameData());
    }

    private static void GameStateHelper_OnMyGameDataReceived()
    {
      GameStateHelper.OnMyGameDataReceived -= GameStateHelper_OnMyGameDataReceived;
    }
  }
}
