/*
 * Hides three key objects at start and shows the first or second key once the matching terminal
 * dialog reports it has been read; each revealed flag makes that activation happen only once.
 */
using UnityEngine;

public class Chapter1_Stage_4 : MonoBehaviour
{

    public GameObject key01;
    public GameObject key02;
    public GameObject key03;

    private bool key01_revealed;
    private bool key02_revealed;
    private bool key03_revealed;

    public Dialog terminal_1;
    public Dialog terminal_2;

    void Start()
    {
        // The keys are looked up by scene object name, replacing whatever was assigned in the
        // inspector.
        key01 = GameObject.Find("Key1");
        key02 = GameObject.Find("Key2");
        key03 = GameObject.Find("Key3");
        key01.SetActive(false);
        key02.SetActive(false);
        key03.SetActive(false);
    }

    void Update()
    {

        if (terminal_1.PlayerReadThis)
        {
            if (key01_revealed == false)
            {
                key01.SetActive(true);
                key01_revealed = true;
            }
        }

        if (terminal_2.PlayerReadThis)
        {
            if (key02_revealed == false)
            {
                key02.SetActive(true);
                key02_revealed = true;
            }
        }
    }
}
