/*
 * Component whose collision-enter handler takes no action on the collision it receives.
 */
using UnityEngine;

public class CollideListener : MonoBehaviour 
{
    void OnCollisionEnter(Collision col)
    {
      
    }
}
