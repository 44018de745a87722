/*
 * Shows a message on its Text through a coroutine, then puts the Text back where it was when the
 * time is over. The time counts scaled deltaTime, so slow motion lengthens it. With seconds 0, the
 * message is set and cleared at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TextMoveFade : MonoBehaviour
{
    public Text text;
    public float moveSpeed = 1f;

    public void ShowTextOnScreen(string message, float seconds)
    {
        StartCoroutine(MoveFade(message, seconds));
    }

    // Shows the text, then moves it up and fades it out over the given time.
    IEnumerator MoveFade(string message, float seconds)
    {
        Vector3 start = text.transform.position;
        text.text = message;
        for (float time = 0; time < seconds; time += Time.deltaTime)
        {
            text.color = new Color(text.color.r, text.color.g, text.color.b, 1 - time / seconds);
            text.transform.Translate(new Vector3(0, moveSpeed * Time.deltaTime, 0));
            yield return null;
        }
        text.text = string.Empty;
        text.transform.position = start;
    }
}
