/*
 * Decides on each physics step what the enemy tank on the same object should do, and hands the
 * result to EnemyTankMovement.PlanMovement. One raycast looks down and ahead for ground, and
 * another checks line of sight to the player. The tank drives forward over ground and turns in
 * place otherwise, stops when the visible player is within 10 units, and every 3 seconds may stop
 * and turn in a random direction.
 */
using System;
using UnityEngine;

namespace Complete
{
    public class PlanModule_L0 : MonoBehaviour
    {
        
        private GameObject player;
        private Rigidbody m_Rigidbody;
        private EnemyTankMovement movement;
        /// <summary>
        /// Seconds since the last turn decision; reset when no ground is ahead or after each
        /// 3-second check.
        /// </summary>
        private float lastTurnTimeDuration;
        // Start is called before the first frame update
        void Start()
        {
            player=GameObject.FindGameObjectWithTag("Player");
            m_Rigidbody = GetComponent<Rigidbody>();
            movement=GetComponent<EnemyTankMovement>();
        }


        public void FixedUpdate(){
            // This grows before Plan checks for pause, so after a long pause the 3-second branch
            // fires on the next unpaused step.
            lastTurnTimeDuration+=Time.deltaTime;
            Plan();
        }
        
        private void Plan(){
            if(ScoreManager.instance.isGamePaused()){
                return;
            }

            if(player==null){
                player=GameObject.FindGameObjectWithTag("Player");
            }

            float m_MovementInputValue=0;     
            float m_TurnInputValue=0f;
            bool lookAtPlayer=false;
            bool isRoad=isRoadAhead();
            // With no ground ahead the tank turns in place (turn 1, movement 0) and the
            // random-turn timer restarts.
            if (!isRoad)
            {
                m_TurnInputValue=1;
                lastTurnTimeDuration=0;
            }else{
                m_MovementInputValue=1;
            }
            bool playerVisible=isPlayerVisible();
            if(playerVisible){
                // A visible player within 10 units halts the tank without facing it; a farther one
                // makes the tank face the player while it drives.
                if(Vector3.Distance(m_Rigidbody.transform.position,player.transform.position)<10){
                    m_MovementInputValue=0;
                    lookAtPlayer=false;
                }else{
                    lookAtPlayer=true;
                }
            }

            if(lastTurnTimeDuration>3){
                // Range(0,100) on ints yields 0 to 99, so a stop happens for 49 of 100 values; the
                // inner test then picks a left turn for 50 values and a right turn for the rest.
                if(UnityEngine.Random.Range(0,100)>50){
                    m_MovementInputValue=0;
                    if(UnityEngine.Random.Range(0,100)<50){
                        m_TurnInputValue=-1;
                    }else{
                        m_TurnInputValue=1;
                    }
                }
                lastTurnTimeDuration=0;
            }

            // Facing the player is only kept while moving, so a stop from any branch cancels it.
            if(lookAtPlayer && m_MovementInputValue==0){
                lookAtPlayer=false;
            }

            
            movement.PlanMovement(m_TurnInputValue,m_MovementInputValue,isPlayerVisible(),lookAtPlayer);
        }

        private bool isPlayerVisible(){
            
            if(player==null){
                return false;
            }

            RaycastHit hit;
            // The ray starts one unit above the tank and has no length limit; the player counts as
            // visible only when the first collider hit belongs to the player's own transform. When
            // nothing is hit, hit.transform is null and the test fails.
            Physics.Raycast(transform.position + Vector3.up, player.transform.position-transform.position, out hit);
            if(hit.transform==player.transform){
                return true;
            }
            return false;
        }

        private bool isRoadAhead(){
            RaycastHit hit;
            // The ray starts 2 units up and 1 unit ahead and points forward and down at 45
            // degrees, up to 30 units; a miss means a drop with no ground in reach.
            bool holeDetected= Physics.Raycast(m_Rigidbody.transform.position+Vector3.up*2+m_Rigidbody.transform.forward, m_Rigidbody.transform.forward+ Vector3.down, out hit,30);
            if(!holeDetected){
                return false;
            }
           
            // Only objects tagged "ground" count as road.
            if(hit.transform.tag != "ground"){
                return false;
            }

            // A hit more than 5 units above or below the tank is treated as a cliff or wall, not
            // road.
            if (Mathf.Abs(m_Rigidbody.position.y-hit.point.y) > 5 ){
                        return false;
            }
            return true;

        }


    }
}
