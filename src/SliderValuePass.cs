using UnityEngine;
using UnityEngine.UI;

public class SliderValuePass : MonoBehaviour
{
    private Text progress;

    // Start is called before the first frame update
    void Start()
    {
        progress = GetComponent<Text>();
    }

    /// <summary>
    /// content is a 0 to 1 fraction; for example 0.456 shows "46%".
    /// </summary>
    public void UpdateProgress(float content)
    {
        progress.text = Mathf.Round(content * 100) + "%";
    }
}
