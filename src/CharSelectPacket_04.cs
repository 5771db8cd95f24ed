/// <summary>
/// Packet 04 tells the server which character was chosen by sending its playerId. The public fields
/// below hold that character's profile, quests, appearance, inventory and skill slots as plain
/// members.
/// </summary>
public class CharSelectPacket_04 : Packet
{
    public int playerId;
    public string playerName;
    public string race;
    public string gender;
    public string playerCorporation;
    public string skillClass;

    public int money;
    public int moneyDon;
    public int freeSkillPoints;
    public int exp;

    public int lvl;
    public int questId;
    public string levelName;

    public int dailyQuest_1;
    public int dailyQuest_1_passed;
    public int dailyQuest_2;
    public int dailyQuest_2_passed;
    public int dailyQuest_3;
    public int dailyQuest_3_passed;

    public int hair_id;
    public int face_id;
    public string hair_color;
    public string face_color;

    public int itemsCount;
    public int[] ItemsId;
    public string[] ItemType;
    public string[] ItemPrefabName;
    public string[] IconName;
    public string[] ItemName;
    public int[] ItemCount;

    public int skillSlot1;
    public int skillSlot2;
    public int skillSlot3;
    public int passiveSkillSlot1;
    public int passiveSkillSlot2;

    public CharSelectPacket_04()
    {
        packetID = "04";
    }

    public override void RecivePacket()
    {

    }

    public override void SendPacket()
    {
        // This must run before base.SendPacket, which puts the ID in front of whatever sendBuffer
        // already holds and queues the bytes; anything appended afterwards is never sent. For
        // playerId 42 the field is "   2" followed by "42", so the packet reads "04   242".
        append(playerId);
        base.SendPacket();

    }

}
