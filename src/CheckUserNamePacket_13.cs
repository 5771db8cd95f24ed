/// <summary>
/// Packet 13 sends userName as one length-prefixed field and stores the server's single string
/// reply in result.
/// </summary>
public class CheckUserNamePacket_13:Packet
{
    public string userName;
    public string result = string.Empty;

    public CheckUserNamePacket_13()
    {
        packetID = "13";
    }

    public override void RecivePacket()
    {
        base.RecivePacket();
        result = getString();
    }

    public override void SendPacket()
    {
        append(userName);
        base.SendPacket();
    }
}
