/*
 * Types out the attached Text's content one character at a time, using the text already in the
 * component as the source. Disabling mid-typing stops it and restores the full text. Because
 * _typing stays true, the next enable restarts typing from the beginning.
 */
using UnityEngine;
using System.Collections;

public class UITextTypingAnimation : MonoBehaviour
{
    public bool PlayOnAwake;
    public float speed = 1f;

    private string _inputText;
    private char[] _inputArray;
    private AudioSource audioSource;
    private bool _typing;

    [SerializeField]
    private int clipIndex;

    public void OnEnable()
    {
        if (PlayOnAwake)
        {
            audioSource = GetComponent<AudioSource>();
            StartCoroutine(TextTyping());
        }
        else if (_typing)
        {
            StartCoroutine(TextTyping());
        }
    }

    public void OnDisable()
    {
        if (_typing)
        {
            StopAllCoroutines();
            GetComponent<UnityEngine.UI.Text>().text = _inputText;
        }
    }

    public void Play()
    {
        StartCoroutine(TextTyping());
    }

    private IEnumerator TextTyping()
    {
        // Needs a ComicsUIManager on the parent; when its skip is set, the text is left as it is.
        if (transform.parent.GetComponent<ComicsUIManager>().skip)
        { yield break; }
        if (audioSource == null)
        { audioSource = GetComponent<AudioSource>(); }
        _inputText = GetComponent<UnityEngine.UI.Text>().text;
        _typing = true;
        GetComponent<UnityEngine.UI.Text>().text = string.Empty;

        _inputArray = _inputText.ToCharArray();
        for (int i = 0; i < (_inputArray.Length); i++)
        {
            // Stops the audio source on every third character (i = 0, 3, 6, …).
            if (i % 3 == 0)
            {
                audioSource.Stop();
            }
            GetComponent<UnityEngine.UI.Text>().text += _inputArray[i];
            // The per-character delay is 1/speed seconds in scaled time: speed 20 gives 0.05 s.
            yield return new WaitForSeconds(1 / speed);
        }
        _typing = false;
    }

    private AudioClip Next()
    {
        return null;
    }
}
