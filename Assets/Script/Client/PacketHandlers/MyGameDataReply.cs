/*
 * Loads the local player's full game data after the user data is known. The character is upserted
 * first, and every center on the returned character is filled from the packet: stage, time
 * machine, quests, guild requests, items, prices, recipes, repairs, research and servants. Guild
 * records go to the shared GuildManager instead. The action time is updated and the game state is
 * notified only after all records are applied.
 */
using UnityEngine.SceneManagement;

namespace Assets.Script.Client.PacketHandlers
{
    public class MyGameDataReply : GenericPacketHandler<Packets.MyGameDataReply>
    {
        public override void Do()
        {
            var character = UserManager.Me.CharacterCenter.Upsert(Packet.CharacterDataRecord, Logger.Reporter);

            character.StageCenter.Upsert(Packet.StageDataRecord);
            // Stage, time machine and research each come as a single record, while the other kinds
            // come as arrays.
            character.TimeMachineCenter.Upsert(Packet.TimeMachineDataRecord);

            foreach (var record in Packet.DefenseQuestDataRecords)
            {
                character.DefenseQuestCenter.Upsert(record);
            }

            foreach (var record in Packet.DeliveryQuestDataRecords)
            {
                character.DeliveryQuestCenter.Upsert(record, Logger.Reporter);
            }

            foreach (var record in Packet.GuildDataRecords)
            {
                GuildManager.Upsert(record);
            }

            foreach (var record in Packet.GuildRequestDataRecords)
            {
                character.GuildRequestCenter.Upsert(record, Logger.Reporter);
            }

            foreach (var record in Packet.ItemDataRecords)
            {
                character.ItemCenter.Upsert(record);
            }

            foreach (var record in Packet.ItemPriceDataRecords)
            {
                character.ItemPriceCenter.Upsert(record);
            }

            foreach (var record in Packet.RecipeDataRecords)
            {
                character.RecipeCenter.Upsert(record);
            }

            foreach (var record in Packet.RecipeLevelDataRecords)
            {
                character.RecipeLevelCenter.Upsert(record);
            }

            foreach (var record in Packet.RepairDataRecords)
            {
                character.RepairCenter.Upsert(record);
            }

            character.ResearchCenter.Upsert(Packet.ResearchDataRecord);

            foreach (var record in Packet.ServantDataRecords)
            {
                character.ServantCenter.Upsert(record, Logger.Reporter);
            }

            // UpdateTime runs after every center is filled, so it works on the newly loaded data.
            character.Action.UpdateTime();

            // The game state learns that the game data arrived only once the whole character is
            // populated.
            GameStateHelper.ReceiveMyGameData();
        }
    }
}
