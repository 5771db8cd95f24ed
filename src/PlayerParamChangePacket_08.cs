/// <summary>
/// Packet 08 reads a parameter name, a count and that many strings from the server. Sending carries
/// only the packet ID.
/// </summary>
public class PlayerParamChangePacket_08 : Packet
{
    public string paramName;
    public int subParamsCount;
    public string[] subParamsValues;

    public PlayerParamChangePacket_08()
    {
        packetID = "08";
    }

    public override void RecivePacket()
    {
        base.RecivePacket();
        paramName = getString();
        subParamsCount = getInt();
        // Each string needs at least its four-character length prefix, so a count above the
        // remaining length / 4 cannot fit. With 20 characters left, at most 5 pass.
        if (subParamsCount < 0 || subParamsCount > reciveBuffer.Length / 4)
            throw new System.FormatException("Invalid count in packet " + packetID);
        subParamsValues = new string[subParamsCount];
        for (int i = 0; i < subParamsCount; i++)
        {
            subParamsValues[i] = getString();
        }
    }
    public override void SendPacket()
    {
        base.SendPacket();
    }
}
