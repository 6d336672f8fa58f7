/*
 * Swaps an intact object for its loose pieces when hit, then turns each piece into a scorable
 * repair task. Start shows the outline mesh, gives it a kinematic collider body if it lacks one,
 * hides the pieces and records their poses. destroyObject plays a material sound, hides the
 * outline, gives each piece physics pushed away from the impact, and attaches pickUp with the
 * piece's recorded pose as its goal. Each placed piece adds its share of objectWorth to
 * Game.score.
 */
using System.Collections.Generic;
using UnityEngine;

public class destructibleObject : MonoBehaviour
{
    public GameObject outlineObject;
    public GameObject[] destructibleComponents;
    /// <summary>
    /// Filled by index in step with destructibleComponents; sized for 10 entries.
    /// </summary>
    private Vector3[] originalPositions = new Vector3[10];
    private Quaternion[] originalRotations = new Quaternion[10];
    public GameObject handPosition;
    private pickUp[] pickUpScripts = new pickUp[10];
    public GameObject goalCylinder;

    public enum ObjectType {Wood, Porcelain};
    public ObjectType objectType = ObjectType.Porcelain;
    public float objectWorth = 1000;
    public List<AudioClip> woodSmashAudio;
    public List<AudioClip> porcelainSmashAudio;

    private AudioSource audioSource;


    // Start is called before the first frame update
    void Start() 
    {
        audioSource = GetComponent<AudioSource>();
        outlineObject.GetComponent<Renderer>().enabled = true;
        if(!outlineObject.GetComponent<MeshCollider>()){
            outlineObject.AddComponent<MeshCollider>().convex = true;
        }
        if(!outlineObject.GetComponent<Rigidbody>())
        {
            Rigidbody rb = outlineObject.AddComponent<Rigidbody>();
        
            rb.isKinematic = true; 
            rb.mass = 10;
        }

        for(int i = 0; i< destructibleComponents.Length; i++)
        {
            destructibleComponents[i].GetComponent<Renderer>().enabled = false;
            // World-space poses are recorded before anything moves; they become each piece's
            // placement target.
            originalPositions[i] = destructibleComponents[i].transform.position;
            originalRotations[i] = destructibleComponents[i].transform.rotation;
        }
    }

    void Update()
    {
    }
  
    public void destroyObject(Vector3 velocity, Vector3 impactPosition)
    {
        switch(objectType) {
            case ObjectType.Wood:
                audioSource.PlayOneShot(woodSmashAudio[Random.Range(0, woodSmashAudio.Count)]);
                break;
            case ObjectType.Porcelain:
                audioSource.PlayOneShot(porcelainSmashAudio[Random.Range(0, porcelainSmashAudio.Count)]);
                break;
        }
        Debug.Log("DestroyObject script activated");
        Collider outlineCollider = outlineObject.GetComponent<Collider>();
        // The outline's renderer is hidden below but its collider stays, so the player is made to
        // pass through it.
        Physics.IgnoreCollision(outlineCollider, GameObject.FindWithTag("Player").GetComponent<Collider>());

        outlineObject.GetComponent<Renderer>().enabled = false;
        for(int i = 0; i < destructibleComponents.Length; i++)
        {
            destructibleComponents[i].GetComponent<Renderer>().enabled = true;

            // Only the first hit adds physics, so later hits on an already broken object do not
            // relaunch pieces that have a Rigidbody.
            if(!destructibleComponents[i].GetComponent<Rigidbody>())
            {
                Rigidbody rb = destructibleComponents[i].AddComponent<Rigidbody>();
                MeshCollider meshCollider = destructibleComponents[i].AddComponent<MeshCollider>();
                // Keeps the pieces from colliding with the outline collider, which stays in place.
                Physics.IgnoreCollision(meshCollider, outlineCollider);

                meshCollider.convex = true;
                rb.mass = 1;
                // Pieces fly outward from the impact at 5 units per second: a piece at (1,0,0) hit
                // at the origin gets velocity (5,0,0).
                Vector3 direction = (destructibleComponents[i].transform.position - impactPosition).normalized;                
                rb.velocity = direction * 5;    
          
            }
            
            
            if(!destructibleComponents[i].GetComponent<pickUp>())
            {
                try
                {
                    destructibleComponents[i].AddComponent<pickUp>();
                    pickUpScripts[i] = destructibleComponents[i].GetComponent<pickUp>();
                    pickUpScripts[i].initiateValues(originalPositions[i], originalRotations[i], handPosition, goalCylinder);
                    pickUpScripts[i].onPlacedPiece += (float perfectionPercentage) => {
                        // Each piece is worth objectWorth / (pieces + 1), scaled by placement
                        // accuracy: 1000 over 4 pieces gives 200 per piece, or 100 at 0.5.
                        var scoreToAdd = objectWorth / (destructibleComponents.Length+1) * perfectionPercentage;
                        Game.score += scoreToAdd;
                        Debug.Log(Game.score);
                        Debug.Log(scoreToAdd);
                    };
                }
                catch (System.Exception e) 
                {
                    Debug.Log("addComponentFailure: " + e);
                }
            }
        }
    }
}
