/*
 * Keeps one shared tally of score, kills and level credits for the current play, and turns it into
 * credits saved in PlayerPrefs. The static instance outlives scene loads, so level starts and
 * exits call ResetGame to bank earned credits and clear the tally. The display getters ease a
 * shown value toward its target a little on each call, so they are meant to be called once per
 * frame.
 */
using UnityEngine;

namespace Complete
{
    public class ScoreManager
    {
        public static readonly ScoreManager instance = new ScoreManager();

        /// <summary>
        /// Starts frozen, so AddScore and AddKills do nothing until SetFreeze(false) is called.
        /// </summary>
        private bool freeze = true;

        private float score = 0;
        private float targetScore = 0;

        private float kills = 0;

        private float gameScore = 0;
        private float totalScore = 0;

        private float totalCredit = 0;

        private float LevelCredit = 0;
        const int scoreToCreditValue = 50;  // 50 score is 1 credit

        private bool pause = false;

        private ScoreManager()
        {
        }

        public void PauseGame()
        {
            pause = true;
        }

        public void ResumeGame()
        {
            pause = false;
        }

        public bool isGamePaused()
        {
            return pause;
        }

        public void ResetGame()
        {
            // Banks credits before zeroing. Because every total is zero afterwards, a second
            // ResetGame in a row adds nothing more.
            if(TotalCreditsFinal() > 0)
            {
                int oldCredits = PlayerPrefs.GetInt("credits", 0);
                PlayerPrefs.SetInt("credits", oldCredits + TotalCreditsFinal());
            }
            score = 0.0f;
            targetScore = 0.0f;
            kills = 0;
           
            gameScore = 0;
            totalScore = 0;

            totalCredit = 0;

            LevelCredit = 0;

            pause = false;
        }

        public void SetFreeze(bool freeze)
        {
            this.freeze = freeze;
        }

        public bool isFreeze()
        {
            return freeze;
        }

        public int GetScore()
        {
            if (targetScore != score)
            {
                // Moves 5×deltaTime of the way per call. With target 100 and a 0.02 s frame, the
                // shown score goes 0, 10, 19 and so on.
                score = Ease(score, targetScore, 5.0f * Time.deltaTime);
            }

            return Mathf.FloorToInt(score);
        }

        /// <summary>
        /// Lerp's step shrinks to nothing just short of the target, where the value would stay, one
        /// short once floored; within half a point it takes the target.
        /// </summary>
        private static float Ease(float value, float target, float t)
        {
            value = Mathf.Lerp(value, target, t);
            return Mathf.Abs(target - value) < 0.5f ? target : value;
        }

        public void AddScore(int s)
        {
           

            if (freeze)
            {
                return;
            }

            targetScore += s;

            // Negative amounts subtract, but the target is clamped at zero.
            if (targetScore < 0.0f)
            {
                targetScore = 0.0f;
            }
        }

        public void AddLevelCredits(int s)
        {
            LevelCredit += s;
        }

        public void AddKills(int s)
        {
            if (freeze)
            {
                return;
            }

            kills += s;
        }


        public int GetKills()
        {
            return Mathf.FloorToInt(kills);
        }

        public int TotalCreditsFinal()
        {
            // This uses the true score, targetScore. Example: score 1000 and 3 kills give
            // (1000+300)/50 = 26, plus 200 level credits makes 226.
            float _score = ((float)targetScore + ((float)kills * 100)) / scoreToCreditValue;

            // Level credits are added after the division, so the 50-to-1 rate does not scale them.
            return Mathf.FloorToInt(_score + (float)LevelCredit);           
        }

        public int TotalCredits()
        {
            // Follows the eased totalScore rather than the true score. Once every eased value
            // reaches its target, this equals TotalCreditsFinal.
            float _score = ((float)totalScore) / scoreToCreditValue;


            if(totalCredit !=  _score)
            {
                totalCredit = Ease(totalCredit, _score, 5.0f * Time.deltaTime);
            }

            return Mathf.FloorToInt(totalCredit + (float)LevelCredit);
        }

        public int GameScore()
        {
            if (gameScore != score)
            {
                // Eases toward the shown score, which is itself eased, so this counter lags behind
                // GetScore.
                gameScore = Ease(gameScore, score, 10.0f * Time.deltaTime);
            }

            return Mathf.FloorToInt(gameScore);
        }

        public int TotalScore()
        {
            // Weights each kill at 100 points, the same as TotalCreditsFinal does.
            float targetTotal = gameScore + (kills * 100);

            if (totalScore != targetTotal)
            {
                totalScore = Ease(totalScore, targetTotal, 10.0f * Time.deltaTime);
            }
            return Mathf.FloorToInt(totalScore);
        }

        public int TotalKills()
        {
            return Mathf.FloorToInt(kills);
        }

    }
}
