/// <summary>
/// Packet 19 sends playerID as one length-prefixed number and stores the server's single string
/// reply in result.
/// </summary>
public class DeleteCharPacket_19 : Packet
{
    public int playerID;
    public string result = string.Empty;

    public DeleteCharPacket_19()
    {
        packetID = "19";
    }

    public override void RecivePacket()
    {
        base.RecivePacket();
        result = getString();
    }

    public override void SendPacket()
    {

        append(playerID);
        base.SendPacket();
    }
}
