/*
 * Replaces the client's user and character caches with a fresh user data reply, then stores the
 * game data and goods records and notifies the game state.
 */
using Assets.Script.Packets;

namespace Assets.Script.Client.PacketHandlers
{
    public class MyUserDataReply : GenericPacketHandler<Packets.MyUserDataReply>
    {
        public override void Do()
        {
            // Both managers are cleared first, so no user or character from an earlier session
            // survives the reload.
            UserManager.Clear();
            CharacterManager.Clear();

            // MyId is taken from the record's SessionId before the user is upserted.
            UserManager.MyId = Packet.UserDataRecord.SessionId;

            var user = UserManager.Upsert(Packet.UserDataRecord);

            foreach (var record in Packet.CharacterDataRecords)
            {
                user.CharacterCenter.Upsert(record, Logger.Reporter);
            }

            GameDataManager.Record = Packet.GameDataRecord;

            foreach (var record in Packet.GoodsDataRecords)
            {
                GoodsManager.Upsert(record);
            }

            GameStateHelper.ReceiveMyUserData();
        }
    }
}
