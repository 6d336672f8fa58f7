using UnityEngine;

public class VelocitySensor : MonoBehaviour
{

    Vector3 lastPosition;
    public Vector3 velocity { get; private set; }

    // Start is called before the first frame update
    void Start()
    {
        lastPosition = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        var position = transform.position;
        // World-space units per second from last frame's movement, e.g. 0.1 moved in 0.02 s gives
        // 5.
        velocity = (position - lastPosition) / Time.deltaTime;
        lastPosition = position;
    }
}
