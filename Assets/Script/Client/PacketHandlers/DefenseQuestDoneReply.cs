/*
 * Applies a finished defense quest reply to the local player's character. The character record is
 * upserted first, and the character it returns then takes the quest, recipe, servant and stage
 * records. Each quest the client already holds is told its reply arrived before its record is
 * overwritten. The game state is then notified, and when the character is alive and the packet has
 * recipes, a notice names the first recipe's part.
 */
using Assets.Script.Packets;

namespace Assets.Script.Client.PacketHandlers
{
    public class DefenseQuestDoneReply : GenericPacketHandler<Packets.DefenseQuestDoneReply>
    {
        public override void Do()
        {
            var character = UserManager.Me.CharacterCenter.Upsert(Packet.CharacterDataRecord, Logger.Reporter);

            foreach (var record in Packet.DefenseQuestDataRecords)
            {
                var defenseQuest = character.DefenseQuestCenter.FindByInstanceId(record.InstanceId);

                // A quest that is new to the client has no local object to notify, so it is only
                // inserted by the Upsert below.
                if (defenseQuest != null)
                {
                    defenseQuest.ReceiveReply();
                }

                character.DefenseQuestCenter.Upsert(record);
            }

            foreach (var record in Packet.RecipeDataRecords)
            {
                character.RecipeCenter.Upsert(record);
            }

            foreach (var record in Packet.ServantDataRecords)
            {
                character.ServantCenter.Upsert(record, Logger.Reporter);
            }

            character.StageCenter.Upsert(Packet.StageDataRecord);

            GameStateHelper.ReceiveDefenseQuestDone();

            if (character.Record.Alive && Packet.RecipeDataRecords.Length > 0)
            {
                // The localized $c_demandup entry is a format string whose {0} gets the localized
                // name of the first recipe's part, so an empty RecipeDataRecords array must never
                // reach this line.
                NoticeBoxPanel.Show(
                    string.Format(LocaleStringManager.Table["$c_demandup"], LocaleStringManager.Table[Packet.RecipeDataRecords[0].PartDisplayName]),
                    3f,
                    false);
            }
        }
    }
}
