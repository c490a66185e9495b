using UnityEngine;

namespace Complete
{
    /// <summary>
    /// Handles the shell's area damage, knockback and explosion effects on contact or on timeout.
    /// </summary>
    public class ShellExplosion : MonoBehaviour
    {
        public LayerMask m_TankMask;
        
        public ParticleSystem m_ExplosionParticles;
        public AudioSource m_ExplosionAudio;             
        public float m_MaxDamage = 10.0f;                   
        public float m_ExplosionForce = 10.0f;            
        public float m_MaxLifeTime = 10.0f;               
        public float m_ExplosionRadius = 5.0f;


        public Rigidbody m_rigidBody;

        // Start is called before the first frame update
        void Start()
        {
            m_rigidBody = GetComponent<Rigidbody>();
            // Every shell, friend or foe, gets 5 extra damage.
            m_MaxDamage += 5;

            if (m_rigidBody.gameObject.tag == "PlayerShell")
            {
                // Cannon upgrade levels 1 to 5, and any other value adds nothing. Example: level 3
                // gives damage 10+5+30 = 45, force 40 and radius 8.
                switch (PlayerPrefs.GetInt("extracannon", 0))
                {
                    case 1:
                        m_MaxDamage += 10;
                        m_ExplosionForce += 10;
                        m_MaxLifeTime += 10;
                        m_ExplosionRadius += 1;
                        break;
                    case 2:
                        m_MaxDamage += 20;
                        m_ExplosionForce += 20;
                        m_MaxLifeTime += 20;
                        m_ExplosionRadius += 2;
                        break;
                    case 3:
                        m_MaxDamage += 30;
                        m_ExplosionForce += 30;
                        m_MaxLifeTime += 30;
                        m_ExplosionRadius += 3;
                        break;
                    case 4:
                        m_MaxDamage += 40;
                        m_ExplosionForce += 40;
                        m_MaxLifeTime += 40;
                        m_ExplosionRadius += 3;
                        break;
                    case 5:
                        m_MaxDamage += 60;
                        m_ExplosionForce += 60;
                        m_MaxLifeTime += 60;
                        m_ExplosionRadius += 5;
                        break;
                }
            }
            // The timeout uses m_MaxLifeTime with the cannon upgrade's lifetime added.
            Invoke("explode", m_MaxLifeTime);
        }

        private void OnTriggerEnter(Collider other)
        {
            // Power cubes and same-side tanks or shells pass through without setting the shell
            // off.
            if (other.gameObject.tag == "PowerCube")
            {
                return;
            }

            if(tag == "EnemyShell")
            {
                if (other.gameObject.tag == "Enemy" || other.gameObject.tag == "EnemyShell")
                {
                    return;
                }
            }

            if (tag == "PlayerShell")
            {
                if (other.gameObject.tag == "Player" || other.gameObject.tag == "PlayerShell")
                {
                    return;
                }
            }

            // Find all the tanks in an area around the shell and damage them.
            Collider[] colliders = Physics.OverlapSphere(transform.position, m_ExplosionRadius, m_TankMask);

            for (int i = 0; i < colliders.Length; i++)
            {
                Transform targetTransform = colliders[i].GetComponent<Transform>();

                // A Damagable is damaged before the same-side check below, so it is hit regardless
                // of side.
                Damagable targetHealth = targetTransform.GetComponent<Damagable>();

                if (targetHealth != null)
                {
                    float damage = CalculateDamage(targetTransform.position);
                    targetHealth.TakeDamage(damage);
                }
                Rigidbody targetRigidbody = colliders[i].GetComponent<Rigidbody>();

                // Colliders without a Rigidbody receive no force and no TankHealth damage.
                if (!targetRigidbody)
                    continue;

                if (tag == "EnemyShell" && (targetRigidbody.tag == "Enemy" || targetRigidbody.tag == "EnemyShell"))
                {
                    continue;
                }

                if (tag == "PlayerShell" && (targetRigidbody.tag == "Player" || targetRigidbody.tag == "PlayerShell"))
                {
                    continue;
                }

                targetRigidbody.AddExplosionForce(m_ExplosionForce, targetTransform.position, m_ExplosionRadius);

                // An object with both Damagable and TankHealth is damaged twice.
                TankHealth targetHealth2 = targetRigidbody.GetComponent<TankHealth>();

                if (!targetHealth2)
                    continue;
                                

                float damage2= CalculateDamage(targetRigidbody.position);

                targetHealth2.TakeDamage(damage2);
            }

            // Also destroys the shell, so it explodes only once per trigger.
            explode();
        }

        private void explode()
        {
            // Unparent the particles from the shell.
            m_ExplosionParticles.transform.parent = null;

            // Play the particle system.
            m_ExplosionParticles.Play();

            // Play the explosion sound effect.
            m_ExplosionAudio.Play();

            // Once the particles have finished, destroy the game object they are on.
            ParticleSystem.MainModule mainModule = m_ExplosionParticles.main;
            // The particles were unparented so they outlive the shell, and they are destroyed
            // after one cycle.
            Destroy(m_ExplosionParticles.gameObject, mainModule.duration);

            // Destroy the shell.
            Destroy(gameObject);
        }

        /// <summary>
        /// Damage falls off linearly. Example: radius 5, distance 2 and max 15 give 0.6 × 15 = 9.
        /// At or beyond the radius the damage is 0.
        /// </summary>
        private float CalculateDamage(Vector3 targetPosition)
        {
            // Create a vector from the shell to the target.
            Vector3 explosionToTarget = targetPosition - transform.position;

            // Calculate the distance from the shell to the target.
            float distance = explosionToTarget.magnitude;

            // Calculate the proportion of the maximum distance (the explosionRadius) the target is away.
            float relativeDistance = (m_ExplosionRadius - distance) / m_ExplosionRadius;

            // Calculate damage as this proportion of the maximum possible damage.
            float damage = relativeDistance * m_MaxDamage;

            // Make sure that the minimum damage is always 0.
            damage = Mathf.Max(0f, damage);

            return damage;
        }
    }
}
