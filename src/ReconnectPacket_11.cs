/// <summary>
/// Packet 11 sends userName and then playerName, and stores the server's string reply in result.
/// </summary>
public class ReconnectPacket_11 : Packet
{

    public string userName;
    public string playerName;

    public string result = string.Empty;

    public ReconnectPacket_11()
    {
        packetID = "11";
    }

    public override void RecivePacket()
    {
        base.RecivePacket();
        result = getString();
    }
    public override void SendPacket()
    {
        // append reads Length, so a null playerName would throw; it is sent as a zero-length field
        // instead.
        if (playerName == null)
            playerName = string.Empty;

        append(userName);
        append(playerName);

        base.SendPacket();
    }

}
