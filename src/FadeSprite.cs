/*
 * Waits startDelay seconds, then fades the Image's alpha linearly from 1 to 0 over timeFinal
 * seconds and destroys the object once timer passes timeFinal.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeSprite : MonoBehaviour
{
    Image image;
    public float timer = 0.0f;
    public float timeFinal;
    public float startDelay;
    public float startTimer;

    // Start is called before the first frame update
    void Start()
    {
        image = gameObject.GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        if (startTimer < startDelay)
        {
            startTimer += Time.deltaTime;
            return;
        }
        // Alpha is 1 - timer / timeFinal; with timeFinal 2 and timer 0.5 it is 0.75.
        image.color = new Color(image.color.r, image.color.g, image.color.b, 1 - (timer / timeFinal));
        Debug.Log(image.color.a);
        timer += Time.deltaTime;
        
        if (timer > timeFinal)
        {
            Destroy(gameObject);
        }
    }
}
