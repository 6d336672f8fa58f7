/*
 * Makes a broken piece carryable and placeable at its recorded pose. Clicking it while the hand
 * marker is active snaps it to the hand, disables its collider and gravity, and spawns a goal
 * marker. Holding the button keeps it at the hand while its rotation drifts toward a random one.
 * Once it is horizontally within 1 unit of the goal, it loses its physics, snaps into place and
 * reports 1 minus the drift through onPlacedPiece. Releasing the button restores physics and
 * removes the marker.
 */
using UnityEngine;

public class pickUp : MonoBehaviour
{
    public Vector3 theDest;
    public Quaternion theRot;
    public GameObject handPos;
    public GameObject goalCylinder;
    public Vector3 centerOfGoal;
    public float innacuracyRotationMultiplier = .02f;
    Quaternion innacuracyDeviation = new Quaternion(0,0,0,0);
    Quaternion innacuracyGoal;
    bool correctlyPlaced;
    bool holdingObject;
    float timer;
    float holdTime;
    GameObject goal;

    public delegate void OnPlacedPieceEventHandler(float perfectionPercentage);
    public event OnPlacedPieceEventHandler onPlacedPiece;

    public void initiateValues(Vector3 dest, Quaternion rot, GameObject handPosition, GameObject goal)
    {
        theDest = dest;
        theRot = rot;
        handPos = handPosition;
        goalCylinder = goal;
    }

    void Update()
    {
        if (holdingObject) {
            checkMouse();
        }
    }

    void checkMouse() 
    {
        if (Input.GetMouseButton(0)) {
            holdTime += Time.deltaTime;
        }
        // After about 0.01 s of holding, buttonHeld runs every frame until release resets
        // holdTime.
        if (holdTime > .01f)    {
            buttonHeld();
        }
        if (Input.GetMouseButtonUp(0))  
        {
            mouseUp();
            holdTime = 0;
        }
    }

    void OnMouseDown() 
    {
        Debug.Log("ActiveMouseDown");
        if (handPos.activeSelf && !correctlyPlaced)  
        {
            Debug.Log("!CorrectlyPlaced & handPos.Active");
            GetComponent<MeshCollider>().enabled = false;
            GetComponent<Rigidbody>().useGravity = false;
            transform.position = handPos.transform.position;
            holdingObject = true;
            timer = 0;
            innacuracyGoal = Random.rotation;
            Debug.Log("randomRotation: " + innacuracyGoal);
            goal = Instantiate(goalCylinder, theDest,new Quaternion(0, 0, 0, 0));
        }
    }

    void buttonHeld() 
    {
        Debug.Log("button is down");
        transform.position = handPos.transform.position;

        //this section simulates the innacuracy of placing
            Debug.Log(timer);
            // Drift grows at innacuracyRotationMultiplier per second, capped at 1: at 0.02, 10 s
            // of holding gives 0.2, so placing then scores 0.8.
            timer += innacuracyRotationMultiplier * Time.deltaTime;
            if(timer > 1)
            {
                timer = 1;
            }
            innacuracyDeviation = Quaternion.Lerp(theRot, innacuracyGoal, timer);
            transform.rotation = innacuracyDeviation;

        //this section is checking the distance to the goal
            Vector3 flatPosition = transform.position;
            Vector3 flatDest = theDest;
            // Height is ignored: a piece at (3,5,4) with destination (3,0,4.5) is 0.5 away and
            // counts as placed.
            flatPosition.y = 0;
            flatDest.y = 0;
            float distance = Vector3.Distance(flatPosition, flatDest);
            Debug.Log("Distance to goal: " + distance);
            //if the distance is less than 1, the piece has been correctly placed
            if (distance < 1) {
                // Without the MeshCollider the piece can no longer receive OnMouseDown; Destroy is
                // deferred, so mouseUp below still finds both components.
                Destroy(GetComponent<Rigidbody>());
                Destroy(GetComponent<MeshCollider>());
                transform.position = theDest;
                var percentPerfect = 1-timer;
                onPlacedPiece?.Invoke(percentPerfect);
                
                mouseUp();
            }
    }

    void mouseUp() 
    {
        if(!correctlyPlaced)
        {
            transform.parent = null;
            GetComponent<Rigidbody>().useGravity = true;
            GetComponent<MeshCollider>().enabled = true;
            holdingObject = false;
        }
        Destroy(goal, .1f);
    }
}
