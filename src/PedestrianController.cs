/*
 * Drives a walking character's animation from the car-style traffic AI. Start hooks two callbacks
 * on the TSTrafficAI component: the AI pushes steering, brake and throttle into OnAIUpdate, and
 * reads the rigidbody's speed back through UpdateSpeed. Update then feeds the stored speed and
 * direction to Locomotion every frame.
 */
using UnityEngine;

public class PedestrianController : MonoBehaviour
{
    protected Animator animator;
    private float speed = 0;
    public float direction = 0;

    private Locomotion locomotion;
    private Rigidbody body;

    void Start()
    {
        body = GetComponent<Rigidbody>();
        animator = GetComponent<Animator>();
        locomotion = new Locomotion(animator);

        TSTrafficAI traffic = GetComponent<TSTrafficAI>();
        traffic.OnUpdateAI = OnAIUpdate;
        traffic.UpdateCarSpeed = UpdateSpeed;

    }

    void UpdateSpeed(out float carSpeed)
    {
        carSpeed = body.velocity.magnitude;
    }

    void OnAIUpdate(float steering, float brake, float throttle, bool isUpSideDown)
    {
        // Brake cancels throttle and the result is clamped to 0 to 1, so throttle 0.8 with brake 1
        // gives 0, never a negative value.
        speed = Mathf.Clamp01(throttle - brake);
        direction = steering;
    }

    void Update()
    {
        if (animator)
        {
            if(body.constraints != RigidbodyConstraints.FreezeRotation)
            {
                body.constraints = RigidbodyConstraints.FreezeRotation;
            }
            // Steering is scaled by 45, so a steering value of 0.5 becomes 22.5.
            locomotion.Do(speed, 45.0f * (direction));
        }
    }
}
