/*
 * Drives an enemy tank from orders that another component stores through PlanMovement;
 * PlanModule_L0 below sends them from its physics step. Update then uses the stored values every
 * frame to turn, move, jump and fire, so the last plan stays in force until a new one arrives.
 * Firing picks a launch force from the player's distance and spaces shots with a timer. Nothing
 * happens while ScoreManager reports the game as paused.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Complete
{
    public class EnemyTankMovement : MonoBehaviour
    {
        public float m_Speed = 10f;           
        public float m_TurnSpeed = 180f;  
        public float m_JumpForce=5f;

        public float m_maxLiveShells = 1f;

        public float m_turretRotationSpeed = 5f;
        
        
        
        private Rigidbody m_Rigidbody;         
        private float m_MovementInputValue;     
        private float m_TurnInputValue;
        private float m_JumpInputValue;
        public bool lookAtPlayer;
        private ParticleSystem[] m_particleSystems;
        /// <summary>
        /// Jump scales its impulse by this private value, not by the public m_JumpForce.
        /// </summary>
        private float jumpForce=5f;
        
        public Rigidbody m_Shell;
        public Transform m_FireTransform;
        public AudioSource m_ShootingAudio;
        public AudioClip m_ChargingClip;
        public AudioClip m_FireClip;
        public float m_MinLaunchForce=15f;
        public float m_MaxLaunchForce=30f;
        public float m_MaxChargeTime=0.75f;

        public float m_MinShellDistance=11f;
        public float m_MaxShellDistance=20f;

        public float m_Range=10f;
        public Component turret;

        private string m_FireButton;
        private float m_CurrentLaunchForce;
        private GameObject player;
        /// <summary>
        /// Set only by PlanMovement, and cleared by Move when there is no player; it gates both
        /// turret tracking and firing.
        /// </summary>
        private bool playerVisibleInRange;
        /// <summary>
        /// Seconds since the last shot. It grows on every unpaused frame, even while the player is
        /// hidden, so a shot can follow at once when the player comes back into view after more
        /// than m_fireDelay.
        /// </summary>
        private float sinceFireTime;
        public float m_fireDelay=1f;

        



        private void Start()
        {
            
            m_Rigidbody = GetComponent<Rigidbody>();
            // Holds null when no object tagged "Player" exists yet; Update retries the lookup.
            player=GameObject.FindGameObjectWithTag("Player");
        }

        private bool isGrounded()
        {
            // Counts as grounded only when vertical velocity is exactly zero.
            return m_Rigidbody.velocity.y==0;
        }

        private void Update()
        {

            if(ScoreManager.instance.isGamePaused()){
                return;
            }

            // Picks up a player that spawned after Start or was replaced.
            if(player==null){
                player=GameObject.FindGameObjectWithTag("Player");
            }


            
            // Move runs before Fire so that, when the player is gone, Move has already cleared
            // playerVisibleInRange and Fire returns before it reads player.transform.
            Turn();
            Move();
            Jump();
            Fire();
        }

        /// <summary>
        /// The parameters shadow the fields, hence the this. prefixes.
        /// </summary>
        public void PlanMovement(float m_TurnInputValue, float m_MovementInputValue, bool playerVisible, bool lookAtPlayer){
            this.m_TurnInputValue = m_TurnInputValue;
            this.m_MovementInputValue=m_MovementInputValue;
            this.playerVisibleInRange=playerVisible;
            this.lookAtPlayer=lookAtPlayer;
        }

        private void Jump()
        {
            
            // An impulse is applied only for non-zero jump input while vertical velocity is
            // exactly zero, scaled by the input value.
            if(Mathf.Abs(m_JumpInputValue)> 0)
            {
                if (m_Rigidbody.velocity.y==0)
                {
                    m_Rigidbody.AddForce(Vector3.up * jumpForce * m_JumpInputValue, ForceMode.Impulse);
                }
            }
        }

        private void Move()
        {
            // Overrides the stored plan until the next PlanMovement, so LookAt, turret tracking
            // and Fire never dereference a missing player.
            if(player==null){
                playerVisibleInRange=false;
                lookAtPlayer=false;
            }

            if(lookAtPlayer){
                // Turns the whole body toward the player's position, including any pitch toward a
                // higher or lower target.
                m_Rigidbody.transform.LookAt(player.transform.position);
            }
            // Example: input 1, speed 10 and deltaTime 0.02 move the tank 0.2 units along its
            // forward.
            Vector3 movement = transform.forward * m_MovementInputValue * m_Speed * Time.deltaTime;
            m_Rigidbody.MovePosition(m_Rigidbody.position + movement);
            if(playerVisibleInRange){
                // The x and z quaternion components are zeroed before the blend; Slerp then covers
                // deltaTime*m_turretRotationSpeed of the gap each frame, for example 0.02*5 = 0.1.
                Quaternion toRotation=Quaternion.LookRotation(player.transform.position - turret.transform.position);
                 toRotation.x=0;
                 toRotation.z=0;
                 turret.transform.rotation=Quaternion.Slerp(turret.transform.rotation,toRotation, Time.deltaTime * m_turretRotationSpeed);
            }
        }
        

        private void Turn()
        {
            // The turn rate is drawn at random each frame between 10 and m_TurnSpeed degrees per
            // second; input 1 with a draw of 90 and deltaTime 0.02 gives 1.8 degrees.
            float turn = m_TurnInputValue * UnityEngine.Random.Range(10f,m_TurnSpeed)* Time.deltaTime;
            Quaternion turnRotation = Quaternion.Euler (0f, turn, 0f);
            m_Rigidbody.MoveRotation (m_Rigidbody.rotation * turnRotation);
        }


        private void Fire (){
            // The timer advances before the visibility check, so time keeps counting while the
            // player is hidden.
            sinceFireTime+=Time.deltaTime;
            if(!playerVisibleInRange){
                    return;
                }
            float dist=Vector3.Distance(player.transform.position,transform.position);
            
            // Example with the defaults: distance 8 gives force 15, distance 25 gives 30, and
            // distance 15 gives a random force between 15 and 30.
            if(dist<m_MinShellDistance){
                m_CurrentLaunchForce=m_MinLaunchForce;
            }else if(dist>m_MaxShellDistance){
                m_CurrentLaunchForce=m_MaxLaunchForce;
            }else{
                m_CurrentLaunchForce=UnityEngine.Random.Range(m_MinLaunchForce,m_MaxLaunchForce);
            }    
            
            
           
      
            // Fires only once more than m_fireDelay seconds have passed since the last shot.
            if(sinceFireTime>m_fireDelay){
                    Rigidbody shellInstance = Instantiate (m_Shell, m_FireTransform.position, m_FireTransform.rotation) as Rigidbody;
                    shellInstance.tag="EnemyShell";

                // Set the shell's velocity to the launch force in the fire position's forward direction.
                    shellInstance.velocity = m_CurrentLaunchForce * m_FireTransform.forward; 

                // Change the clip to the firing clip and play it.
                    m_ShootingAudio.clip = m_FireClip;
                    m_ShootingAudio.Play ();

                // Reset the launch force.
                    m_CurrentLaunchForce = m_MinLaunchForce;
                    // Restarts the delay count after each shot.
                    sinceFireTime=0;
    }
        
        }
    }
}
