using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

[RequireComponent(typeof(TMP_Text))]

public class ShowScore : MonoBehaviour
{
    TMP_Text text;

    // Start is called before the first frame update
    void Start()
    {
        text = GetComponent<TMP_Text>();
    }

    // Update is called once per frame
    void Update()
    {
        // Rereads the static score every frame and rounds it, e.g. 333.33 shows as 333.
        text.text = "Score: " + Mathf.Round(Game.score).ToString();
    }
}
