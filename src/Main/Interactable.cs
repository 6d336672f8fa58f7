/*
 * Forwards mouse clicks on this object's collider to the inspector-assigned onMouseDown event.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

[RequireComponent(typeof(Collider))]
public class Interactable : MonoBehaviour
{
    
    public UnityEngine.Events.UnityEvent onMouseDown;
    void OnMouseDown() {
        onMouseDown.Invoke(); 
    }
}
