/*
 * Wraps the MessageDataRecord given to the constructor and exposes it read-only through Record.
 */
using Assets.Script.Packets;

namespace Assets.Script.Client
{
  public class Message
  {
    private MessageDataRecord _record;

    public Message(MessageDataRecord record)
    {
      _record = record;
    }

    public MessageDataRecord Record
    {
      get
      {
        return _record;
      }
    }
  }
}
