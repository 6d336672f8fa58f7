/*
 * Mouse-look while unpaused: horizontal mouse movement turns this body around its up axis, and
 * vertical movement pitches the camera.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerLook : MonoBehaviour
{
    public Transform camera;
    public float mouseSensitivity = 100f;
    float cameraRotation;

    // Update is called once per frame
    void Update()
    {
        if(Game.isPaused) {
            return;
        }
        float mouseX = Input.GetAxis("Mouse X") * mouseSensitivity * Time.deltaTime;
        float mouseY = Input.GetAxis("Mouse Y") * mouseSensitivity * Time.deltaTime;

        cameraRotation -= mouseY;
        // Pitch is kept within ±90 degrees so the camera cannot tip over backwards.
        cameraRotation = Mathf.Clamp(cameraRotation, -90f, 90f);

        camera.localRotation = Quaternion.Euler(cameraRotation, 0, 0);

        transform.Rotate(Vector3.up * mouseX);
    }
}
