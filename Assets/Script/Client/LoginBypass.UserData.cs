using System.Linq;
using Assets.Script.Packets;

namespace Assets.Script.Client
{
  public static partial class LoginBypass
  {
    private static void GameStateHelper_OnMyUserDataReceived()
    {
      GameStateHelper.OnMyUserDataReceived -= GameStateHelper_OnMyUserDataReceived;

      // The first character is played; a user without one gets a new character first (id 0 with a
      // name creates).
      var character = UserManager.Me.CharacterCenter.All.FirstOrDefault();
      PacketManager.Send(new CharacterChoice
      {
        CharacterInstanceId = character != null ? character.Record.InstanceId : 0,
        CharacterName = character != null ? string.Empty : "Guest"
      });
    }
  }
}
