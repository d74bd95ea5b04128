/*
 * Floats the body on raycast springs: each suspension point casts along its own -up up to
 * suspensionDist, and the hit distance becomes a compression ratio. A second pass applies at each
 * point an upward acceleration growing with the square of that ratio, plus damping from the
 * point's vertical speed since the last step. Start sizes the per-point arrays to suspensionPoints
 * and scales gravity and suspensionForce by gravityScale.
 */
using UnityEngine;

public class SuspensionController : MonoBehaviour
{
    public float suspensionDist = 5;
    public float suspensionForce = 9.8f;
    public float dampingCoefficient = 0.25f;
    public float gravityScale = 1;

    public Transform[] suspensionPoints;
    public Vector3 centerOfMassOffset;

    float[] impactRatio = new float[4];
    public Vector3[] prevSuspensionPos = new Vector3[4];

    Rigidbody rigidbody;
    Vector3 initialCenterOfMass;
    float restDistToGround;

    // Start is called before the first frame update
    void Start()
    {
        // Physics.gravity is global, so this scaling applies to every rigidbody in the scene.
        Physics.gravity *= gravityScale;
        suspensionForce *= gravityScale;
        rigidbody = GetComponent<Rigidbody>();
        initialCenterOfMass = rigidbody.centerOfMass;
        restDistToGround = suspensionDist - Physics.gravity.y * suspensionDist / (suspensionPoints.Length * suspensionForce);

        impactRatio = new float[suspensionPoints.Length];
        prevSuspensionPos = new Vector3[suspensionPoints.Length];

        for(int i = 0; i < suspensionPoints.Length; i++){
            prevSuspensionPos[i] = suspensionPoints[i].position;
        }//for

    }//start

    void FixedUpdate()
    {
        // Reapplied each step so changes to centerOfMassOffset take effect while running.
        rigidbody.centerOfMass = initialCenterOfMass + centerOfMassOffset;

        float maxImpact = 0;
        float totalImpact = 0;
        float totalVel = 0;

        RaycastHit[] hits = new RaycastHit[suspensionPoints.Length];

        //first loop to get all data from impact
        for (int i = 0; i < suspensionPoints.Length; i++)
        {
            Transform sPoint = suspensionPoints[i];

            RaycastHit hit = GetHitPoint(sPoint);
            hits[i] = hit;

            if (hit.collider != null) {
                // E.g. a hit at 1 of 5 units gives 0.8 × 1.25 = 1.0; ratios exceed 1 when closer
                // than that and fall to 0 at full length.
                impactRatio[i] = 1 - hit.distance / suspensionDist ;
                impactRatio[i] *= 1.25f;

                if (maxImpact < impactRatio[i]) {maxImpact = impactRatio[i];}
            }//if
            else { impactRatio[i] = 0;}
            totalImpact += impactRatio[i];
            

        }//for i

        totalVel /= suspensionPoints.Length;

        //second loop to apply forces
        for(int i = 0; i < suspensionPoints.Length; i++)
        {
            Transform sPoint = suspensionPoints[i];

           
            // Positive while the point moves down, so the damping below pushes up against
            // compression.
            float vel = (prevSuspensionPos[i].y - sPoint.position.y) / Time.deltaTime;
            float imp = impactRatio[i];
            if (imp > 0) {
                // Quadratic response: a ratio of 0.5 gives a quarter of suspensionForce.
                Vector3 force = Vector3.up * imp * imp * suspensionForce;
                Vector3 dampForce = new Vector3(0, vel * dampingCoefficient, 0);      

                // Acceleration mode ignores mass, so the spring strength does not depend on the
                // rigidbody's mass.
                rigidbody.AddForceAtPosition(force + dampForce, sPoint.position, ForceMode.Acceleration);
            }//if

            // Updated even without ground contact, so velocity on touchdown uses only the last
            // step's motion.
            prevSuspensionPos[i] = suspensionPoints[i].position;
        }//for i
    }//FixedUpdate

    //gets the hit info for a certain transform
    RaycastHit GetHitPoint(Transform point)
    {
        RaycastHit hit;
        // Without a hit, the default RaycastHit is returned with a null collider, which
        // FixedUpdate treats as no contact.
        if (Physics.Raycast(point.position, -point.up, out hit, suspensionDist))
        {
           Debug.DrawRay(point.position, -point.up * hit.distance, Color.yellow);
        }
        return hit;     
    }

}//SuspensionController
