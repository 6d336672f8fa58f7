/*
 * Quits the application when the attached button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ExitButton : MonoBehaviour
{
    void Start() {
        GetComponent<Button>().onClick.AddListener(() => {
            Application.Quit();
        });
    }
}
