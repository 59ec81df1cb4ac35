/*
 * Upserts the character from a play end reply, ends play, sets ReturnToMain and reloads the first
 * scene.
 */
using UnityEngine.SceneManagement;

namespace Assets.Script.Client.PacketHandlers
{
    public class PlayEndReply : GenericPacketHandler<Packets.PlayEndReply>
    {
        public override void Do()
        {
            CharacterManager.Upsert(Packet.CharacterDataRecord, Logger.Reporter);

            GameStateHelper.PlayEnd();
            GameStateHelper.ReturnToMain = true;

            // ReturnToMain is already true when the scene at build index 0 loads.
            SceneManager.LoadScene(0);
        }
    }
}
