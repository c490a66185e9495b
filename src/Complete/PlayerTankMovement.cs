/*
 * Moves the player's tank from the cross-platform input axes. Update samples the axes every frame,
 * and FixedUpdate applies forward movement and then turning through MovePosition and MoveRotation,
 * skipping both while the game is paused. Enabling and disabling the component switch the
 * rigidbody's kinematic mode and the child particle systems, and Start applies the stored speed
 * upgrade.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

namespace Complete
{
    public class PlayerTankMovement : MonoBehaviour
    {
        public float m_Speed = 6f;            
        public float m_TurnSpeed = 90f;  
        private Rigidbody m_Rigidbody;         
        private float m_MovementInputValue;    
        private float m_TurnInputValue;
        private float m_JumpInputValue;
        private float m_OriginalPitch;
        private ParticleSystem[] m_particleSystems;
        private string m_MovementAxisName;      
        private string m_TurnAxisName;          
        private string m_JumpAxisName;


        private void Awake()
        {
            m_Rigidbody = GetComponent<Rigidbody>();
            
        }

        private bool isGrounded()
        {
            // Counts as grounded only when vertical velocity is exactly zero.
            return m_Rigidbody.velocity.y==0;
        }

        private void OnEnable ()
        {
            // Physics must act on the body while it is enabled, and the inputs are zeroed so an
            // old value doesn't move the tank on the first step.
            m_Rigidbody.isKinematic = false;

            m_MovementInputValue = 0f;
            m_TurnInputValue = 0f;

            // The array is gathered here and reused by OnDisable, which stops the same systems.
            m_particleSystems = GetComponentsInChildren<ParticleSystem>();
            for (int i = 0; i < m_particleSystems.Length; ++i)
            {
                m_particleSystems[i].Play();
            }
        }


        private void OnDisable ()
        {
            m_Rigidbody.isKinematic = true;

            for(int i = 0; i < m_particleSystems.Length; ++i)
            {
                m_particleSystems[i].Stop();
            }
        }


        private void Start()
        {
            m_MovementAxisName = "Vertical";
            m_TurnAxisName = "Horizontal";
            m_JumpAxisName="Jump";
            // Each "extraspeed" level adds 2 to speed and 10 to turn speed; level 3 gives 12 and
            // 120 from the defaults.
            switch (PlayerPrefs.GetInt("extraspeed",0)){
                case 1:m_Speed+=2;m_TurnSpeed+=10;break;
                case 2:m_Speed+=4;m_TurnSpeed+=20;break;
                case 3:m_Speed+=6;m_TurnSpeed+=30;break;
                case 4:m_Speed+=8;m_TurnSpeed+=40;break;
                case 5:m_Speed+=10;m_TurnSpeed+=50;break;
                default: break;
            }
        }
        

        private void Update()
        {
            // Sampled every rendered frame and held until the next FixedUpdate uses them.
            m_MovementInputValue = CrossPlatformInputManager.GetAxis (m_MovementAxisName);
            m_TurnInputValue = CrossPlatformInputManager.GetAxis (m_TurnAxisName);
            m_JumpInputValue=CrossPlatformInputManager.GetAxis (m_JumpAxisName);
        }


        private void FixedUpdate()
        {
            if(ScoreManager.instance.isGamePaused()){
                return;
            }
            Move();
            Turn();
        }


        private void Move()
        {
            // Example: input 1, speed 6 and deltaTime 0.02 give 0.12 units per step.
            Vector3 movement = transform.forward * m_MovementInputValue * m_Speed * Time.deltaTime;
            m_Rigidbody.MovePosition(m_Rigidbody.position + movement);
        }


        private void Turn()
        {
            // Degrees turned this step, for example 1 * 90 * 0.02 = 1.8.
            float turn = m_TurnInputValue * m_TurnSpeed * Time.deltaTime;
            Quaternion turnRotation = Quaternion.Euler (0f, turn, 0f);
            m_Rigidbody.MoveRotation (m_Rigidbody.rotation * turnRotation);
        }
    }
}
