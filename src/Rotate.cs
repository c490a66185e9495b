/*
 * Spins its object every frame about its local up or forward axis at m_RotationSpeed degrees per
 * second.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
    public float m_RotationSpeed = 50f;
    public string m_direction = "up";

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Any other m_direction string leaves the object still; the match is case-sensitive.
        switch (m_direction)
        {
            case "up":
                {
                    transform.Rotate(Vector3.up * Time.deltaTime * m_RotationSpeed);
                }
                break;

            case "forward":
                {
                    transform.Rotate(Vector3.forward * Time.deltaTime * m_RotationSpeed);
                }
                break;
        }
    }
}
