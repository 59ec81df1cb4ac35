using Assets.Script.Packets;

namespace Assets.Script.Client.PacketHandlers
{
    /// <summary>
    /// Applies an upgraded slot or talent: spent items, then the research.
    /// </summary>
    public class SlotUpgradeReply : GenericPacketHandler<Packets.SlotUpgradeReply>
    {
        public override void Do()
        {
            var character = UserManager.Me.CharacterCenter.FindByInstanceId(Packet.CharacterInstanceId);

            foreach (var record in Packet.ItemDataRecords)
            {
                character.ItemCenter.Upsert(record);
            }

            character.ResearchCenter.Upsert(Packet.ResearchDataRecord);
        }
    }
}
