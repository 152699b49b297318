/*
 * Appends player broadcasts and server messages as text entries to two separate areas. Each area
 * keeps its own vertical cursor, which moves down 20 plus spacing per message, and grows its
 * height by 22.5 per message so the content can scroll.
 */
using UnityEngine;
using UnityEngine.UI;

public class Chat : MonoBehaviour
{
    public static Chat instance;

    public GameObject aera;
    public GameObject prefabMessage;
    public GameObject aeraServeur;

    public float spacing = 10f;
    public float actualPosition = -35;
    public float actualPositionServeur = -35;

    void Awake()
    {
        instance = this;
    }

    public void AddMessage(int playerNb, string message)
    {
        GameObject newText = Instantiate(prefabMessage, aera.transform);
        newText.GetComponent<Text>().text = "Player " + playerNb + " " + message;
        newText.transform.localPosition = new Vector3(104, actualPosition, 0);
        Debug.Log(newText.transform.localPosition);
        // With spacing 10, the first message sits at -35, the second at -65 and the third at -95.
        actualPosition -= (20 + spacing);

        Vector2 sizeDelta = aera.GetComponent<RectTransform>().sizeDelta;
        sizeDelta.y += 22.5f;
        aera.GetComponent<RectTransform>().sizeDelta = sizeDelta;
    }

    public void ServeurMessage(string message)
    {
        GameObject newText = Instantiate(prefabMessage, aeraServeur.transform);
        newText.GetComponent<Text>().text = message;
        newText.transform.localPosition = new Vector3(104, actualPositionServeur, 0);
        Debug.Log(newText.transform.localPosition);
        // The server area advances its own cursor, independent of the player chat.
        actualPositionServeur -= (20 + spacing);
        Vector2 sizeDelta = aeraServeur.GetComponent<RectTransform>().sizeDelta;
        sizeDelta.y += 22.5f;
        aeraServeur.GetComponent<RectTransform>().sizeDelta = sizeDelta;
    }
}
