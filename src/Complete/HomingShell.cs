/*
 * Steers a shell toward a single target. On each physics step without a target, player shells pick
 * the nearest enemy in clear line of sight and other shells pick the player. The shell then turns
 * part of the way toward that target while keeping its speed. The target stays locked until its
 * object is destroyed, and Unity's null check then lets a new one be chosen.
 */
using UnityEngine;

namespace Complete
{
    public class HomingShell : MonoBehaviour
    {
        private float sinceStartTime;
        /// <summary>
        /// Sets the turn rate. The Slerp fraction per step is Time.deltaTime times this value, so
        /// with a 0.02 s step and 5 the shell covers 10% of the remaining angle each step.
        /// </summary>
        public float m_maxRotation = 5.0f;

        private Transform lockedTarget;

        private Rigidbody m_rigidbody;

        // Start is called before the first frame update
        void Start()
        {
            sinceStartTime = 0.0f;

            m_rigidbody = GetComponent<Rigidbody>();


        }

        private void FixedUpdate()
        {
            sinceStartTime += Time.deltaTime;

            if (lockedTarget == null)
            {
                float closestDisatnce = float.MaxValue;

                GameObject closestTarget = null;

                if (gameObject.tag == "PlayerShell")
                {
                    GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");

                    foreach (GameObject enemy in enemies)
                    {
                        float currentDistance = Vector3.Distance(transform.position, enemy.transform.position);

                        RaycastHit hit;

                        // Linecast reports the first collider between shell and enemy. The enemy
                        // counts as visible only when that collider's transform is the enemy
                        // itself, so enemies behind cover are skipped.
                        if (Physics.Linecast(transform.position, enemy.transform.position, out hit))
                        {
                            if (hit.transform == enemy.transform && currentDistance < closestDisatnce)
                            {
                                closestTarget = enemy;
                                closestDisatnce = currentDistance;
                            }
                        }
                    }

                    if (closestTarget != null)
                    {
                        lockedTarget = closestTarget.transform;
                    }
                } else
                {
                    GameObject player = GameObject.FindGameObjectWithTag("Player");
                    if (player != null)
                    {
                        lockedTarget = player.transform;
                    }
                }
                
                sinceStartTime = 0.0f;
            }

            if (lockedTarget != null)
            {
                Quaternion quaternion;

                float speed = m_rigidbody.velocity.magnitude;

                // Aims one unit above the target's pivot rather than at it.
                quaternion = Quaternion.LookRotation(new Vector3(lockedTarget.transform.position.x, lockedTarget.transform.position.y + 1.0f, lockedTarget.transform.position.z) - m_rigidbody.transform.position);

                transform.rotation = Quaternion.Slerp(transform.rotation, quaternion, Time.deltaTime * m_maxRotation);

                // Reapplies the old speed along the new forward, so homing changes only direction,
                // not speed.
                m_rigidbody.velocity = speed * m_rigidbody.transform.forward;
            }
        }

    }
}
