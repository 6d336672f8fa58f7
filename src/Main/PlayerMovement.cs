/*
 * Moves the character from the horizontal and vertical input axes, relative to its facing, only
 * while the game is unpaused.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(CharacterController))]

public class PlayerMovement : MonoBehaviour
{
    public float speed = 12f;
    private CharacterController characterController;

    void Start() {
        characterController = GetComponent<CharacterController>();
    }

    // Update is called once per frame
    void Update()
    {
        if(Game.isPaused) {
            return;
        }

        float x = Input.GetAxis("Horizontal");
        float z = Input.GetAxis("Vertical");

        Vector3 move = transform.right * x + transform.forward * z;
        // SimpleMove takes units per second and applies gravity itself.
        characterController.SimpleMove(move * speed);
    }
}
