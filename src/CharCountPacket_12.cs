/*
 * Packet 12 sends only its two-character ID and, on the reply, reads one length-prefixed string
 * into result.
 */
using UnityEngine;

public class CharCountPacket_12 : Packet
{
    public string result = string.Empty;

    public CharCountPacket_12()
    {
        packetID = "12";
    }

    public override void RecivePacket()
    {
        base.RecivePacket();
        result = getString();
    }

    public override void SendPacket()
    {
        base.SendPacket();
    }

}
