/*
 * Handles the player tank's turret aim and charged cannon fire. Update first counts taps: a double
 * tap while PlayerPower's aim power is active locks the turret onto an enemy under the touch, and
 * the lock drops when the line of sight breaks or the power ends. Without a lock, the Mouse X axis
 * turns the turret. Holding the fire button charges the launch force, and Fire runs on release or
 * at full charge. Fire enforces the shot delay and picks the shell prefab from
 * PlayerPower.currentShellPower.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;


namespace Complete
{
    public class PlayerTankShooting : MonoBehaviour
    {
        public Rigidbody m_Shell;
        public Rigidbody m_HomingShell;
        public Rigidbody m_FatShell;
        public Rigidbody m_LongRangeShell;
        public Transform m_FireTransform;
        public Slider m_AimSlider;
        public AudioSource m_ShootingAudio;
        public AudioClip m_ChargingClip;
        public AudioClip m_FireClip;
        public AudioSource m_PowerAudio;
        public AudioClip m_LockClip;
        public AudioClip m_UnlockClip;
        public float m_MinLaunchForce = 15f;
        public float m_MaxLaunchForce = 30f;
        public float m_MaxChargeTime = 0.75f;
        public float m_fireDelay=1f;
        private string m_FireButton;
        private float m_CurrentLaunchForce;
        /// <summary>
        /// Force gained per second while the fire button is held.
        /// </summary>
        private float m_ChargeSpeed;
        /// <summary>
        /// Stops one press from firing twice; it is cleared on the next button-down.
        /// </summary>
        private bool m_Fired;
        private float sinceFireTime;
            
        public Component turret;
        /// <summary>
        /// Accumulated turret yaw in degrees, applied relative to the tank.
        /// </summary>
        private float rightLeftRotation;
        private int tapCount=0;
        /// <summary>
        /// Seconds since the first counted tap; once it passes 0.5 the count resets, so a double
        /// tap must fall within about half a second.
        /// </summary>
        private float doubleTapTimer=0;
        /// <summary>
        /// The enemy the turret tracks; null means manual aiming.
        /// </summary>
        Rigidbody lockedTarget;
        PlayerPower playerPower;

        private void OnEnable()
        {
            m_CurrentLaunchForce = m_MinLaunchForce;
            m_AimSlider.value = m_MinLaunchForce;
        }


        private void Start ()
        {
            m_FireButton = "Fire";
            playerPower=this.GetComponent<PlayerPower>();
            // Example: level 5 raises max force from 30 to 94 and lowers the delay from 1 to 0.36,
            // so the charge speed becomes (94-15)/0.75, about 105 per second.
            switch (PlayerPrefs.GetInt("extracannon",0)){
                case 1:m_MaxLaunchForce+=4;m_fireDelay-=0.04f;break;
                case 2:m_MaxLaunchForce+=8;m_fireDelay-=0.08f;break;
                case 3:m_MaxLaunchForce+=16;m_fireDelay-=0.16f;break;
                case 4:m_MaxLaunchForce+=32;m_fireDelay-=0.32f;break;
                case 5:m_MaxLaunchForce+=64;m_fireDelay-=0.64f;break;
                default: break;
            }
            // Computed after the upgrade, so a full charge takes m_MaxChargeTime.
            m_ChargeSpeed = (m_MaxLaunchForce - m_MinLaunchForce) / m_MaxChargeTime;
        }
        
               
        private void Update ()
        {
            if(ScoreManager.instance.isGamePaused()){
                return;
            }

            // Only a touch that begins while exactly one finger is down counts as a tap.
            if (Input.touchCount == 1 )
                { 
                if (Input.GetTouch (0).phase == TouchPhase.Began)
                    {
                        tapCount += 1;
                    }
                }

        if (tapCount > 0) { 
            doubleTapTimer += Time.deltaTime;
        }

        // The ray is cast through the current touch; the lock is set only when it hits a rigidbody
        // tagged "Enemy", and any other hit or a miss clears the lock, playing the unlock sound if
        // a target was held.
        if (tapCount >= 2 && playerPower.currentShellPower!=null && playerPower.currentShellPower.power==PlayerPower.AIM) 
        {
            Ray ray = Camera.main.ScreenPointToRay( Input.GetTouch(0).position );
            RaycastHit hit;
                 if ( Physics.Raycast (ray, out hit)) {
                      if(hit.rigidbody!=null && hit.rigidbody.tag=="Enemy"){
                        lockedTarget=hit.rigidbody;
                        m_PowerAudio.clip=m_LockClip;
                        m_PowerAudio.Play ();


                      }else{
                          if(lockedTarget!=null){
                        m_PowerAudio.clip=m_UnlockClip;
                        m_PowerAudio.Play ();
                        }
                        lockedTarget=null;
                      }
                      
                 }else{
                     if(lockedTarget!=null){
                        m_PowerAudio.clip=m_UnlockClip;
                        m_PowerAudio.Play ();
                        }
                     lockedTarget=null;
                 }
            
            doubleTapTimer = 0;
            tapCount = 0;


            }

             if ( doubleTapTimer > 0.5f ) 
             {	
	            doubleTapTimer = 0;
                tapCount = 0;
             }

            

            if(lockedTarget!=null){
                if(lockedTarget.gameObject==null){
                    if(lockedTarget!=null){
                        m_PowerAudio.clip=m_UnlockClip;
                        m_PowerAudio.Play ();
                        }
                    lockedTarget=null;
                }else{
                    RaycastHit hit;
                 // When the first thing between the tank and the target has no rigidbody, such as
                 // a wall, the lock is dropped; another rigidbody in the way keeps it.
                 if ( Physics.Linecast (transform.position, lockedTarget.transform.position, out hit)) {
                      if(hit.rigidbody==null){
                          if(lockedTarget!=null){
                        m_PowerAudio.clip=m_UnlockClip;
                        m_PowerAudio.Play ();
                        }
                        lockedTarget=null;
                      }
                      
                 }

                // The lock also ends when the aim power expires or another power replaces it.
                if(playerPower.currentShellPower==null || playerPower.currentShellPower.power!=PlayerPower.AIM){
                    if(lockedTarget!=null){
                        m_PowerAudio.clip=m_UnlockClip;
                        m_PowerAudio.Play ();
                        }
                    lockedTarget=null;
                }
                }
            


                
            }


            if(lockedTarget == null){
                Vector3 toRotation=new Vector3(0,rightLeftRotation,0);
                // Example: axis 0.5 at deltaTime 0.02 adds 0.5 * 300 * 0.02 = 3 degrees.
                rightLeftRotation+=CrossPlatformInputManager.GetAxis ("Mouse X") * 300f * Time.deltaTime;
                toRotation = new Vector3(0,rightLeftRotation,0);
                turret.transform.localRotation=Quaternion.Euler(toRotation);
            }else{
                // The target is raised or lowered to the turret's own height so the turret only
                // yaws.
                turret.transform.LookAt(new Vector3(lockedTarget.transform.position.x,turret.transform.position.y, lockedTarget.transform.position.z));
            }
           
            
            
            sinceFireTime+=Time.deltaTime;
            // Reset every frame so the slider shows the charge only while the button is held.
            m_AimSlider.value = m_MinLaunchForce;

            // Checked before the button states, so a full charge fires even while the button is
            // still held.
            if(m_CurrentLaunchForce >= m_MaxLaunchForce && !m_Fired)
            {
                m_CurrentLaunchForce = m_MaxLaunchForce;
                Fire ();
            }
            else if(CrossPlatformInputManager.GetButtonDown (m_FireButton))
            {
                m_Fired = false;
                m_CurrentLaunchForce = m_MinLaunchForce;

                m_ShootingAudio.clip = m_ChargingClip;
                m_ShootingAudio.Play ();
            }
            else if(CrossPlatformInputManager.GetButton (m_FireButton) && !m_Fired)
            {
                // Example with the defaults: (30-15)/0.75 = 20 per second, so full charge takes
                // 0.75 s.
                m_CurrentLaunchForce += m_ChargeSpeed * Time.deltaTime;
                m_AimSlider.value = m_CurrentLaunchForce;
            }
            else if(CrossPlatformInputManager.GetButtonUp (m_FireButton) && !m_Fired)
            {
                Fire ();
            }

            
        }


        private void Fire ()
        {
            // During the delay it returns without setting m_Fired or resetting the force. At full
            // charge the first branch retries every frame until the delay passes; a release during
            // the delay produces no shot.
            if(sinceFireTime<m_fireDelay){
                return;
            }
            m_Fired = true;
            Rigidbody shell=m_Shell;
            float extraVelocity=0;
            if(playerPower.currentShellPower!=null){
            switch (playerPower.currentShellPower.power){
                case PlayerPower.HOMING:
                shell=m_HomingShell;
                break;
                case PlayerPower.FAT:shell=m_FatShell;
                break;
                // The long-range shell gets m_MinLaunchForce on top of its charge, for example 20
                // + 15 = 35.
                case PlayerPower.LONGRANGE: shell=m_LongRangeShell; extraVelocity=m_MinLaunchForce;
                break;
            }
            }
            Rigidbody shellInstance = Instantiate(shell,
            m_FireTransform.position, m_FireTransform.rotation) as Rigidbody;

            shellInstance.tag="PlayerShell";
            // Velocity is set directly along the muzzle's forward, so the charge value acts as a
            // speed.
            shellInstance.velocity = (m_CurrentLaunchForce+extraVelocity) * m_FireTransform.forward; 
            
            m_ShootingAudio.clip = m_FireClip;
            m_ShootingAudio.Play ();

            // Restarts the charge and the delay count for the next shot.
            m_CurrentLaunchForce = m_MinLaunchForce;
            sinceFireTime=0;
        }
        
    }
}
