/// <summary>
/// Packet 03 receives the account's character list. It reads a count, then each character's ID,
/// nickname, level and class name, and stores them by index in four parallel arrays.
/// </summary>
public class ResumeGamePacket_03 : Packet
{
    public int charsCount;
    public int[] playerId;
    public string[] nickname;
    public int[] charLvl;
    public string[] className;

    public ResumeGamePacket_03()
    {
        packetID = "03";
    }

    public override void RecivePacket()   // Прием пакета
    {
        base.RecivePacket();
        charsCount = getInt();
        Log.Write(charsCount.ToString());
        // Rejects a negative count, or one larger than the remaining text could hold at four
        // prefix characters per entry, before any array is allocated.
        if (charsCount < 0 || charsCount > reciveBuffer.Length / 4)
            throw new System.FormatException("Invalid count in packet " + packetID);

        playerId = new int[charsCount];
        nickname = new string[charsCount];
        charLvl = new int[charsCount];
        className = new string[charsCount];

        // The order int, string, int, string per character must match the server's, because each
        // read consumes the front of reciveBuffer.
        for (int i = 0; i < charsCount; i++)
        {
            playerId[i] = getInt();
            nickname[i] = getString();
            charLvl[i] = getInt();
            className[i] = getString();
        }
    }

    public override void SendPacket()     // Функция Отправки пакета на сервер
    {
        base.SendPacket();              // Отправить пакет (Отправить буфер) на сервер!
    }
}
