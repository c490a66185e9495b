/*
 * Subtracts damage from an inspector-set health, reports score for each hit, and on reaching zero
 * adds a bonus of twice the starting health and removes its object.
 */
using UnityEngine;

namespace Complete
{
    public class Damagable : MonoBehaviour
    {
        public float m_health;
        private float startHealth;
        private bool m_Dead;

        public void Start()
        {
            startHealth = m_health;
        }

        public void TakeDamage(float amount)
        {
            m_health -= amount;
            // Hit score is ten times the damage, floored, so 2.55 damage gives 25.
            ScoreManager.instance.AddScore(Mathf.FloorToInt(amount * 10f));

            if (m_health <= 0f && !m_Dead)
            {
                OnDeath();
            }

        }

        private void OnDeath()
        {
            ScoreManager.instance.AddScore(Mathf.FloorToInt(startHealth * 2f));
            m_Dead = true;
            gameObject.SetActive(false);
            Destroy(gameObject);
        }
    }
}
