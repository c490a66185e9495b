/*
 * Destroys whatever collides with it, first unparenting the main camera when a Player hits.
 */
using UnityEngine;

public class destroyer : MonoBehaviour 
{


    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag == "Player")
        {
            Camera.main.transform.parent = null;
        }

		Destroy (col.gameObject);
    }
}
