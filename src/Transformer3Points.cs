/*
 * Moves a platform around a four-stage loop, point1 to point2 to point3 and back through point2 to
 * point1, at 3 units per second. Each stage moves along the platform's own forward or right axis
 * rather than straight toward the target, and the stage advances once the platform is within 2
 * units of that stage's target. Player and Enemy objects that touch it are parented to it so they
 * ride along, and are released when contact ends.
 */
using UnityEngine;

public class Transformer3Points : MonoBehaviour
{

    public Transform point1;
    public Transform point2;
    public Transform point3;
    private Transform m_Transform;


    /// <summary>
    /// Current stage, 1 to 4; stages 2 and 3 are the sideways legs to and from point3.
    /// </summary>
    private int transition = 1;

    /// <summary>
    /// Sign for the sideways legs: -1 makes stage 2 move along -right and stage 3 along +right.
    /// </summary>
    public int dir = 1;

    public float smoothTime = 5f;

    // Use this for initialization
    void Start()
    {
        m_Transform = GetComponent<Transform>();
        // Facing point2 points forward at it for stage 1; point3 must lie along the right axis
        // (times dir), or stage 2 can pass it without getting within 2 units.
        m_Transform.LookAt(point2);

    }

    // Update is called once per frame
    void Update()
    {
        Transform destination = null;

        var pointToPoint = Vector3.zero;
        switch (transition)
        {
            case 1:
                {
                    destination = point2;
                    // At 60 frames per second this moves 0.05 units per frame.
                    pointToPoint = transform.forward * 3f * Time.deltaTime;
                }
                break;

            case 2:
                {
                    destination = point3;
                    pointToPoint = dir * transform.right * 3f * Time.deltaTime;
                }
                break;

            case 3:
                {
                    destination = point2;
                    pointToPoint = dir * -transform.right * 3f * Time.deltaTime;
                }
                break;

            case 4:
                {
                    destination = point1;
                    pointToPoint = -transform.forward * 3f * Time.deltaTime;
                }
                break;
        }

        m_Transform.position += pointToPoint;

        if (Vector3.Distance(destination.position, transform.position) <= 2f)
        {
            switch (transition)
            {
                case 1:
                    {
                        if (destination == point2)
                        {
                            transition = 2;
                        }
                    }
                    break;

                case 2:
                    {
                        if (destination == point3)
                        {
                            transition = 3;
                        }
                    }
                    break;

                case 3:
                    {
                        if (destination == point2)
                        {
                            transition = 4;
                        }
                    }
                    break;

                case 4:
                    {
                        if (destination == point1)
                        {
                            transition = 1;
                        }
                    }
                    break;
            }

        }
    }


    public void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.tag == "Player" || other.gameObject.tag == "Enemy")
        {
            // As a child, the rider follows the platform's position changes until OnCollisionExit
            // unparents it.
            other.gameObject.transform.parent = transform;
        }
    }

    public void OnCollisionExit(Collision other)
    {
        if (other.gameObject.tag == "Player" || other.gameObject.tag == "Enemy")
        {
            other.gameObject.transform.parent = null;
        }
    }
}
