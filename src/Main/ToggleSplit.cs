/*
 * Run hides the whole object and activates each listed piece in its place.
 */
using System.Collections.Generic;
using UnityEngine;

public class ToggleSplit : MonoBehaviour
{
    public GameObject mainObject;
    public List<GameObject> objectPieces;
    
    public void Run()
    {
        mainObject.SetActive(false);
        objectPieces.ForEach(piece => {
            piece.SetActive(true);
        });
    }
}
