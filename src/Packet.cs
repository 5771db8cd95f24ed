using System;
using System.Text;

/// <summary>
/// Base for text messages: a two-character ID, then fields each sent as a four-character,
/// space-padded length followed by the text.
/// </summary>
public abstract class Packet
{
    protected byte error;
    protected string sendBuffer;
    public string reciveBuffer;

    protected string packetID = "00";  // Первые два символа пакета (Идентификатор пакета)

    protected Packet()
    {
    }

    public virtual void SendPacket()   // Отправить на сервер
    {
        // packetID must be exactly two characters, because RecivePacket removes two.
        sendBuffer = packetID + sendBuffer;         //Добавляем Id в первые два символа
        byte[] buffer = System.Text.Encoding.UTF8.GetBytes(sendBuffer); // перевели в байты
        Log.Write("Packet " + packetID + " add data to buffer");
        
        // Only queues the bytes; sending happens elsewhere. The length prefix counts UTF-16 chars,
        // but the bytes are UTF-8.
        TalmeFen.ServerConnection.sendQuery.Add(buffer); // Добавить в очередь пакетов для отправки на сервер
    }

    public virtual void RecivePacket() // Принять пакет с сервера
    {
        reciveBuffer = reciveBuffer.Substring(2);// Убираем Id пакета
    }
    /// <summary>
    /// "abc" is appended as "   3abc". A null val throws; lengths over 9999 do not fit in four
    /// characters.
    /// </summary>
    protected void append(string val) // Дополнительные функции, что бы в каждом из пакетов не описывать сие
    {
        string sval = val.Length.ToString().PadLeft(4, ' ');

        sendBuffer = sendBuffer + sval + val;

    }
    
    protected void append(int val)
    {

        // The number is written as text with its length first: 42 becomes "   242", and -7 becomes
        // "   2-7".
        string sval = val.ToString().Length.ToString().PadLeft(4, ' ');

        sendBuffer = sendBuffer + sval + val;

    }
    protected void append(float val)
    {

        // Uses the current culture's float format, so the reader needs the same culture to parse
        // it.
        string sval = val.ToString().Length.ToString().PadLeft(4, ' ');

        sendBuffer = sendBuffer + sval + val;

    }


    /// <summary>
    /// Reads one length-prefixed field and removes it from the buffer; this throws if the buffer is
    /// shorter than the prefix says.
    /// </summary>
    protected string getString()
    {

        int length = int.Parse(reciveBuffer.Substring(0, 4).Trim());
        string result = reciveBuffer.Substring(4, length);
        reciveBuffer = reciveBuffer.Substring(length + 4);

        return result;

    }

    protected int getInt()
    {

        int length = int.Parse(reciveBuffer.Substring(0, 4).Trim());
        int result = int.Parse(reciveBuffer.Substring(4, length));
        reciveBuffer = reciveBuffer.Substring(length + 4);

        return result;

    }
    protected float getFloat()
    {

        int length = int.Parse(reciveBuffer.Substring(0, 4).Trim());
        float result = float.Parse(reciveBuffer.Substring(4, length));
        reciveBuffer = reciveBuffer.Substring(length + 4);

        return result;

    }


}
