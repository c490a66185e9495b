/*
 * Plays a fixed timed sequence for a tank that takes no input. timeDelay counts seconds from the
 * first Update, and time windows decide each action. The tank drives forward from the start, fires
 * once in the 3–4 s window and once in the 8–10 s window, and spins in place from 16 s until it
 * stops at 27 s. Its turret follows the main camera from 4 to 12 s and again after 27 s.
 */
using UnityEngine;
using UnityEngine.UI;
public class FreeTank : MonoBehaviour
{
        public float m_Speed = 1f;           
        public float m_TurnSpeed = 180f;  
        /// <summary>
        /// Starts at 1 so the tank drives forward from the first frame.
        /// </summary>
        private float m_MovementInputValue=1f; 
        public float m_maxLiveShells = 1f;
        public Rigidbody m_Shell;
        public Transform m_FireTransform;
        public float m_MinLaunchForce=15f;
        public float m_MaxLaunchForce=30f;
        public float m_MaxChargeTime=0.75f;

        public float m_MinShellDistance=11f;
        public float m_MaxShellDistance=20f;

        public float m_Range=10f;
        public Component turret;
        private Rigidbody m_Rigidbody;         
        
        private float m_TurnInputValue;        
        
        private ParticleSystem[] m_particleSystems;
        /// <summary>
        /// Seconds since the first Update; every window below is measured from it.
        /// </summary>
        private float timeDelay=0f;
    /// <summary>
    /// Limits each firing window to one shot; re-armed between 4 and 7 seconds.
    /// </summary>
    private bool fired;

        private void Start()
        {
            m_Rigidbody = GetComponent<Rigidbody>();
        }

        private void Update()
        {
            timeDelay+=Time.deltaTime;
            
            Move();
            Turn();
            if(timeDelay>4 && timeDelay<12){
                
                // Between 4 and 12 s the turret blends toward a full look rotation at the camera,
                // pitch included, covering deltaTime*5 of the gap each frame.
                Quaternion toRotation=Quaternion.LookRotation(Camera.main.transform.position - turret.transform.position);
                   
                 turret.transform.rotation=Quaternion.Slerp(turret.transform.rotation,toRotation, Time.deltaTime * 5f);
            }
            if(timeDelay> 27){
                
                Quaternion toRotation=Quaternion.LookRotation(Camera.main.transform.position - turret.transform.position);
                   // After 27 s the x and z quaternion components are zeroed before the blend.
                   toRotation.x=0;
                   toRotation.z=0;
                 turret.transform.rotation=Quaternion.Slerp(turret.transform.rotation,toRotation, Time.deltaTime * 5f);
            }

            if(timeDelay>4 && timeDelay < 7 ){
                fired=false;
            }

            // A frame step that jumps past a whole window skips that window's shot.
            if((timeDelay>3 && timeDelay <4) || (timeDelay >8 && timeDelay<10)){
                if(!fired){
                    Fire();
                    fired=true;
                }
            }

            if(timeDelay >16 && timeDelay <40 ){
                m_MovementInputValue=0;
                m_TurnInputValue=1f;
            }

            // This check comes after the 16–40 one, so from 27 s the tank stands still instead of
            // spinning.
            if(timeDelay > 27){
                m_MovementInputValue=0;
                m_TurnInputValue=0f;
            }
        }
        

        private void Move()
        {
            Vector3 movement = transform.forward * m_MovementInputValue * m_Speed * Time.deltaTime;
            m_Rigidbody.MovePosition(m_Rigidbody.position + movement);
        }
        

        private void Turn()
        {
            float turn = m_TurnInputValue * m_TurnSpeed * Time.deltaTime;
            Quaternion turnRotation = Quaternion.Euler (0f, turn, 0f);
            m_Rigidbody.MoveRotation (m_Rigidbody.rotation * turnRotation);
        }
        
        private void Fire ()
        {
            Rigidbody shellInstance = Instantiate (m_Shell, m_FireTransform.position, m_FireTransform.rotation) as Rigidbody;
                shellInstance.tag="EnemyShell";
            
            // Always launches at full force, 30 with the defaults, with no charge or delay.
            shellInstance.velocity = (m_MaxLaunchForce)*m_FireTransform.forward; 

            
        }
}
