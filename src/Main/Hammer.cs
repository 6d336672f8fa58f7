/*
 * On contact during a swing or the return stroke, tells the struck collider's parent to break,
 * passing the hammer's measured velocity scaled by force and the hammer's position.
 */
using UnityEngine;

public class Hammer : MonoBehaviour
{
    public Hammerhandler hammerhandler;
    public VelocitySensor hammerVelocitySensor;
    public float force = 1;

    private void OnTriggerEnter(Collider collider) {
        if(hammerhandler.swingState == Hammerhandler.SwingState.Swinging || hammerhandler.swingState == Hammerhandler.SwingState.Returning) {
            Vector3 hammerSpeed = hammerVelocitySensor.velocity;
            Vector3 hammerPosition = hammerVelocitySensor.transform.position;

            // A missing parent, or a parent without destructibleObject, throws, and the exception
            // is only logged.
            try {
            collider.gameObject.transform.parent.gameObject.GetComponent<destructibleObject>().destroyObject(hammerSpeed * force, hammerPosition);
              } catch (System.Exception e) {

                    Debug.Log("destroyObjectCallFailed" + e);

            }

        }
    }
}
