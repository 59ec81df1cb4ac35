/*
 * Wraps TimeMachineManager calls for one owning character, passing the stored owner to each lookup
 * or creation.
 */
namespace Assets.Script.Client
{
    public class CharacterTimeMachineCenter
    {
        private Character _owner;

        public CharacterTimeMachineCenter(Character owner) { 
            _owner = owner;
        }
        public TimeMachine AddNew(Assets.Script.Packets.TimeMachineDataRecord record) {
            return TimeMachineManager.AddNew(_owner, record);
        }
        public TimeMachine Upsert(Assets.Script.Packets.TimeMachineDataRecord record)
        {
            var active = Active;
            // Upsert reads Active once, so an existing machine only gets its record replaced;
            // otherwise AddNew creates one for this owner.
            if (active != null) active.Record = record;
            else active = AddNew(record);
            return active;
        }
        public TimeMachine Active
        {
            get { 
                return TimeMachineManager.FindByCharacter(_owner);
            }
        }
    }
}
