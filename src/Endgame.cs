using UnityEngine;
using UnityEngine.UI;

public class Endgame : MonoBehaviour
{
    public Text textWin;

    // Start is called before the first frame update
    void Start()
    {
        // The team name is placed directly before the text, with no separating space.
        textWin.text = AppLogic.instance.winner + "IS THE WINNER";
    }
}
