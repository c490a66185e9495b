/*
 * Collects the power-ups the player tank touches and runs them one at a time. OnCollisionEnter
 * recognises a pickup by its name prefix and either pushes a timed Power, with a bonus taken from
 * the stored "extrapower" level, or restores full health at once. FixedUpdate counts down the
 * active power and removes its floating symbol when the time runs out. It then pops the most
 * recently collected pending power, spawns that power's symbol above the tank and shows a one-time
 * typed hint. PlayerTankShooting reads currentShellPower to choose its shell and to allow aim
 * locking.
 */
using Complete;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;


// Power class contains power information
// PlayerPower class adds power to player

namespace Complete
{
    public class PlayerPower : MonoBehaviour
    {
        /// <summary>
        /// A power name, matching one of the constants below, and its duration in seconds.
        /// </summary>
        public class Power{
            public string power;
            public float time;
            public Power(string power,float time){
                this.power=power;
                this.time=time;
            }
        }
        
        public Transform m_Aim;
        public float m_AimPowerDuration=20;
        public Transform m_FatMissile;
        public float m_LongMissilePowerDuration=5;
        public Transform m_HomingMissile;
        public Transform m_LongRangeMissile;
        public const string AIM="AIM";
        public const string LONGRANGE="LONGRANGE";
        public const string FAT="FAT";
        public float m_FatMissilePowerDuration=5;
        public const string HOMING="HOMING";
        public float m_HomingMissilePowerDuration=5;
        public AudioSource m_PowerAudio;
        public const string HEALTH="HEALTH";


        
        /// <summary>
        /// Pending powers; a stack, so the newest pickup runs next.
        /// </summary>
        private Stack<Power> powerStack = new Stack<Power>();
        /// <summary>
        /// Seconds left on the active power; zero or less means none is active and the next one may
        /// start.
        /// </summary>
        private float remainingPowerTime;
        private Rigidbody playerRB;
        private Vector3 offset;
        private Text messageText;
        [HideInInspector]
        public Power currentShellPower;
        private Transform shellPowerSymbolObj;

        
        private void Start()
        {
            messageText=GameObject.Find("MessageText").GetComponent<Text>();
            this.playerRB=GetComponent<Rigidbody>();
            // The symbol floats 3 units above the tank.
            offset=new Vector3(0f,3f,0);
            
        }

       


        private void FixedUpdate(){
            if(ScoreManager.instance.isGamePaused()){
                return;
            }
            if(playerRB==null && shellPowerSymbolObj.gameObject != null){
                Destroy(shellPowerSymbolObj.gameObject);
            }
            if(playerRB==null){
                return;
            }

             // When the countdown reaches zero, the symbol is destroyed and currentShellPower is
             // cleared, so shooting falls back to the normal shell.
             if(remainingPowerTime>0){
                 remainingPowerTime=remainingPowerTime-Time.deltaTime;
                 if(remainingPowerTime<=0){
                    Destroy(shellPowerSymbolObj.gameObject);
                    shellPowerSymbolObj=null;
                    currentShellPower=null;
                 }
             }

            if(shellPowerSymbolObj !=null){
                // Only the position follows the tank; the symbol keeps the rotation it was spawned
                // with.
                shellPowerSymbolObj.position = playerRB.position + offset;
             }
            

            // A new power starts only when none is active, so powers run one after another.
            if(powerStack.Count>0 && remainingPowerTime<=0){
               
                
                Power power = powerStack.Pop();
                Transform select=null;
                switch (power.power){
                    case AIM:
                    select=m_Aim;
                    
                    // PlayerPrefs flags make each hint appear only once, across sessions as well.
                    if (PlayerPrefs.GetInt("aimshown",0)==0){
                        StartCoroutine(TypeText("AIM POWER ACTIVATED:\nDouble tap on enemy tank to lock.\nKeep moving player and fire"));
                        PlayerPrefs.SetInt("aimshown",1);
                    }

                    break;

                    case LONGRANGE:

                    if (PlayerPrefs.GetInt("longrangeshown",0)==0){
                        StartCoroutine(TypeText("LONG RANGE MISSILE ACTIVATED:\nLong range missile.\nCan shoot farthest targets"));
                        PlayerPrefs.SetInt("longrangeshown",1);
                    }
                    select=m_LongRangeMissile;

                    break;

                    case FAT:

                    if (PlayerPrefs.GetInt("fatshown",0)==0){
                        StartCoroutine(TypeText("HEAVY MISSILE ACTIVATED:\nHigh impact missile"));
                        PlayerPrefs.SetInt("fatshown",1);
                    }

                    select=m_FatMissile;

                    
                    break;

                    case HOMING:
                    if (PlayerPrefs.GetInt("homimgshown",0)==0){
                        StartCoroutine(TypeText("HEAT SEAKING MISSILE ACTIVATED:\nFinds and kills enemies"));
                        PlayerPrefs.SetInt("homimgshown",1);
                    }

                    select=m_HomingMissile;

                    
                    break;
                }

                // The duration already includes the upgrade bonus added at pickup.
                remainingPowerTime=power.time;
                currentShellPower=power;
                shellPowerSymbolObj=Instantiate(select, playerRB.position + offset, playerRB.rotation) as Transform;

                
            }
        }

        private IEnumerator TypeText(string message){
            messageText.text="_"; 
            string typed="";
            foreach(char letter in message.ToCharArray()){
             // Writes the letters typed so far plus a cursor, typing one character every 0.1 s.
             // The text is not read back, so another message's clearing breaks nothing.
             typed+=letter;
             messageText.text=typed + "_";
             yield return new WaitForSeconds(.1f);
         }
         // After the last character the message stays for 3 seconds, then it is cleared.
         yield return new WaitForSeconds(3);
         messageText.text=string.Empty;
    }


        private void OnCollisionEnter(Collision col){

            float extra=0;
            int extraPower=PlayerPrefs.GetInt("extrapower",0);
            // Levels 1 to 5 add 3, 6, 9, 12 or 15 seconds, and any other value adds nothing; for
            // example, level 2 makes a 20-second aim power last 26 seconds.
            switch(extraPower){
                case 1: extra=3;break;
                case 2: extra=6;break;
                case 3: extra=9;break;
                case 4: extra=12;break;
                case 5: extra=15;break;
            }

            // Names are matched by prefix so that copies such as "AimCube (1)" are still
            // recognised; only the first matching branch runs.
            if(col.gameObject.name.StartsWith("AimCube")){
                powerStack.Push(new Power(AIM,m_AimPowerDuration+extra));
                Destroy(col.gameObject);
                m_PowerAudio.Play();

            }else
            if(col.gameObject.name.StartsWith("LongRangeMissileCube")){
                powerStack.Push(new Power(LONGRANGE,m_LongMissilePowerDuration+extra));
                Destroy(col.gameObject);
                m_PowerAudio.Play();
            }else
            if(col.gameObject.name.StartsWith("FatMissileCube")){
                powerStack.Push(new Power(FAT,m_FatMissilePowerDuration+extra));
                Destroy(col.gameObject);
                m_PowerAudio.Play();
            }else
            if(col.gameObject.name.StartsWith("HomingMissileCube")){
                powerStack.Push(new Power(HOMING,m_HomingMissilePowerDuration+extra));
                Destroy(col.gameObject);
                m_PowerAudio.Play();
            }else
            if(col.gameObject.name.StartsWith("HealthCube")){
                // Health is applied at once rather than queued, and it does not touch the power
                // stack.
                TankHealth health = GetComponent<TankHealth>();
                health.RecoverDamageFull();
                Destroy(col.gameObject);
                
                m_PowerAudio.Play();
            }
        }

    }
}
