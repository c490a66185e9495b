/*
 * Tracks a tank's health with incoming damage divided by a strength factor, mirrors it on a
 * colour-blended slider, and on death plays a detached explosion, adjusts the score and removes
 * the tank. Awake spawns the explosion and fills the per-level power table, Start reads the
 * Player's saved health upgrade, and OnEnable resets health. Enemy deaths may drop a power cube
 * chosen by the active scene's build index.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Complete
{
    public class TankHealth : MonoBehaviour
    {
        public float m_StartingHealth = 100f;
        public Slider m_Slider;
        public Image m_FillImage;
        public Color m_FullHealthColor = Color.green;
        public Color m_ZeroHealthColor = Color.red;
        public GameObject m_ExplosionPrefab;
        public Transform m_AimCube;
        public Transform m_LongRangeMissileCube;
        public Transform m_FatMissileCube;
        public Transform m_HomingMissileCube;
        public Transform m_HealthCube;
        public float m_HealthStrength = 1.0f;
        /// <summary>
        /// Scene build index to the list of power names that can drop there; indexes 1–4 share one
        /// list object.
        /// </summary>
        private Hashtable powerMap = new Hashtable();

        private AudioSource m_ExplosionAudio;
        private ParticleSystem m_ExplosionParticles;
        private float m_CurrentHealth;
        private bool m_Dead;

        private void Awake()
        {
            // The prefab must carry a ParticleSystem with an AudioSource on the same object; the
            // clone stays hidden until death.
            m_ExplosionParticles = Instantiate(m_ExplosionPrefab).GetComponent<ParticleSystem>();
            m_ExplosionAudio = m_ExplosionParticles.GetComponent<AudioSource>();

            m_ExplosionParticles.gameObject.SetActive(false);

            if (powerMap.Count == 0)
            {
                ArrayList basicPowers = new ArrayList();
                basicPowers.Add("HEALTH");

                powerMap.Add(1, basicPowers);
                powerMap.Add(2, basicPowers);
                powerMap.Add(3, basicPowers);
                powerMap.Add(4, basicPowers);

                // Cloning before each Add makes the lists cumulative: 5–7 get HEALTH and AIM, 8
                // adds FAT, 9 adds HOMING, and 1–4 keep only HEALTH.
                ArrayList powers = (ArrayList)basicPowers.Clone();
                powers.Add("AIM");

                powerMap.Add(5, powers);
                powerMap.Add(6, powers);
                powerMap.Add(7, powers);

                powers = (ArrayList)powers.Clone();
                powers.Add("FAT");

                powerMap.Add(8, powers);

                powers = (ArrayList)powers.Clone();
                powers.Add("HOMING");

                powerMap.Add(9, powers);
            }
        }

        private void Start()
        {
            if (gameObject.tag == "Player")
            {
                // Only Player-tagged tanks read the saved health upgrade; level 0 or any value
                // outside 1–5 keeps the inspector's m_HealthStrength.
                switch (PlayerPrefs.GetInt("extrahealth", 0))
                {
                    case 1:
                        m_HealthStrength = 1.3f;
                        break;

                    case 2:
                        m_HealthStrength = 1.6f;
                        break;

                    case 3:
                        m_HealthStrength = 2.2f;
                        break;

                    case 4:
                        m_HealthStrength = 3.4f;
                        break;

                    case 5:
                        m_HealthStrength = 5.8f;
                        break;
                }
            }
        }

        private void OnEnable()
        {
            m_CurrentHealth = m_StartingHealth;
            m_Dead = false;
            SetHealthUI();
        }

        public void TakeDamage(float amount)
        {
            // Score uses raw damage: a Player hit for 12.5 adds FloorToInt(-12.5) = -13, while any
            // other tank hit for 12.5 adds 125.
            if (tag == "Player")
            {
                ScoreManager.instance.AddScore(Mathf.FloorToInt(-amount));
            }
            else
            {
                ScoreManager.instance.AddScore(Mathf.FloorToInt(amount * 10f));
            }


            // Strength divides damage, so 30 damage against strength 2.2 removes about 13.6
            // health.
            amount = amount / m_HealthStrength;
            m_CurrentHealth -= amount;

            SetHealthUI();

            // m_Dead keeps OnDeath from running again if more damage lands before the object is
            // gone.
            if (m_CurrentHealth <= 0f && !m_Dead)
            {
                OnDeath();
            }
        }

        public void RecoverDamageFull()
        {
            m_CurrentHealth = m_StartingHealth;
            SetHealthUI();
        }

        private void SetHealthUI()
        {
            m_Slider.value = m_CurrentHealth;

            // The blend factor is the health fraction, so 50/100 gives the halfway colour;
            // Color.Lerp clamps it, so negative health shows the zero colour.
            m_FillImage.color = Color.Lerp(m_ZeroHealthColor, m_FullHealthColor, m_CurrentHealth / m_StartingHealth);
        }

        private void OnDeath()
        {
            m_Dead = true;

            if (gameObject.tag == "Player")
            {
                // Unparents the main camera so it is not destroyed along with the player tank if
                // attached as a child.
                Camera.main.transform.parent = null;

                // Death penalty scales with strength: 100 starting health at strength 1.6
                // subtracts 160.
                ScoreManager.instance.AddScore(Mathf.FloorToInt(-m_StartingHealth * m_HealthStrength));
            }

            if (gameObject.tag == "Enemy")
            {
                // Enemy reward: 100 × 1.0 × 2 = 200 points, plus one kill.
                ScoreManager.instance.AddScore(Mathf.FloorToInt(m_StartingHealth * m_HealthStrength * 2f));
                ScoreManager.instance.AddKills(1);

                // Random.Range with ints excludes the upper bound, so values run 0–99 and below 10
                // is a 10% drop chance.
                int diceThrow = Random.Range(0, 100);

                if (diceThrow < 10)
                {
                    GivePowerCube(transform.position + new Vector3(0, 2, 0), transform.rotation);
                }
            }

            // The explosion is its own object, so it keeps playing after this tank is destroyed
            // below.
            m_ExplosionParticles.transform.position = transform.position;
            m_ExplosionParticles.gameObject.SetActive(true);
            m_ExplosionParticles.Play();
            m_ExplosionAudio.Play();

            gameObject.SetActive(false);
            Destroy(gameObject);
        }

        private void GivePowerCube(Vector3 position, Quaternion rotation)
        {
            int currLevel = UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex;

            // Hashtable returns null for an unmapped build index such as 0, so no cube drops
            // there.
            ArrayList powers = powerMap[currLevel] as ArrayList;

            if (powers == null)
            {
                return;
            }

            string power = powers[Random.Range(0, powers.Count)] as string;

            Transform cube = null;

            switch (power)
            {
                case "AIM":
                    {
                        cube = m_AimCube;
                    }
                    break;

                case "LONGRANGE":
                    {
                        cube = m_LongRangeMissileCube;
                    }
                    break;

                case "FAT":
                    {
                        cube = m_FatMissileCube;
                    }
                    break;

                case "HOMING":
                    {
                        cube = m_HomingMissileCube;
                    }
                    break;        
                    
                case "HEALTH":
                    {
                        cube = m_HealthCube;
                    }
                    break;
            }

            Instantiate(cube, position, rotation);
        }
    }
}
