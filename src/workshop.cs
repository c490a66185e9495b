/*
 * Runs the upgrade shop: health, speed, cannon and power each have a saved level from 0 to 5 in
 * PlayerPrefs, bought with saved credits at a price that grows with the level. Start copies the
 * levels into sliders and calls updateButtonText, which labels each button with its price and
 * enables it only when affordable and below the cap. Each Inc method re-reads saved values,
 * charges and saves on success, then refreshes the labels. StartGame and QuitGame load scenes by
 * build index.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Workshop class - GameObject for workshop scene
/// </summary>

public class workshop : MonoBehaviour {

    public Slider healthSlider;
    public Slider speedSlider;
    public Slider cannonSlider;
    public Slider powerSlider;

    public Text healthButtonText;
    public Text speedButtonText;
    public Text cannonButtonText;
    public Text powerButtonText;
    public Text creditValue;

    public Button healthButton;
    public Button speedButton;
    public Button cannonButton;
    public Button powerButton;

    /// <summary>
    /// Level cap shared by all four stats; TankHealth maps extrahealth levels 1 to 5 to its damage
    /// divisor.
    /// </summary>
    private const int Max = 5;

    /// <summary>
    /// Price per step is (level + 1) × multiplier × 500, so health and cannon cost 2000, 4000, …
    /// 10000 and speed and power half that.
    /// </summary>
    private const float healthCreditsMultiplier = 4f;
    private const float cannonCreditsMultiplier = 4f;
    private const float speedCreditsMultiplier = 2f;
    private const float powerCreditsMultiplier = 2f;
    private const float creditsPerUnit = 500f;

    /// <summary>
    /// Use this for initialization
    /// </summary>
    void Start()
    {
        // Missing keys default to 0, so a first run shows every stat at level 0.
        healthSlider.value = PlayerPrefs.GetInt("extrahealth", 0);
        speedSlider.value = PlayerPrefs.GetInt("extraspeed", 0);
        cannonSlider.value = PlayerPrefs.GetInt("extracannon", 0);
        powerSlider.value = PlayerPrefs.GetInt("extrapower", 0);

        updateButtonText();
    }

    /// <summary>
    /// Function that update the credits button
    /// </summary>
    private void updateButtonText()
    {
        // Credits and levels are read from PlayerPrefs on each call, so labels match what is saved
        // at that moment.
        int currentCredits = PlayerPrefs.GetInt("credits", 0);
        // Appending string.Empty turns the int into its text.
        creditValue.text = currentCredits + string.Empty;

        // Update health options
        if (PlayerPrefs.GetInt("extrahealth", 0) == Max)
        {
            healthButtonText.text = "Max";
            // Disabling the Button component stops it reacting to clicks while its label reads
            // Max.
            healthButton.enabled = false;
        }
        else
        {
            // Example: health level 2 costs (2 + 1) × 4 × 500 = 6000 credits.
            int creditsRequired = this.getRequiredCredits(PlayerPrefs.GetInt("extrahealth", 0), healthCreditsMultiplier);
            healthButtonText.text = "Upgrade (" + creditsRequired + ")";

            // Holding exactly the price turns the button on. This matches the check in the Inc
            // methods.
            if (creditsRequired <= currentCredits)
            {
                healthButton.enabled = true;
            }
            else
            {
                healthButton.enabled = false;
            }
        }

        // Update speed options
        if (PlayerPrefs.GetInt("extraspeed", 0) == Max)
        {
            speedButtonText.text = "Max";
            speedButton.enabled = false;
        }
        else
        {
            // Speed at level 0 costs 1 × 2 × 500 = 1000 credits.
            int creditsRequired = this.getRequiredCredits(PlayerPrefs.GetInt("extraspeed", 0), speedCreditsMultiplier);
            speedButtonText.text = "Upgrade (" + creditsRequired + ")";

            if (creditsRequired <= currentCredits)
            {
                speedButton.enabled = true;
            }
            else
            {
                speedButton.enabled = false;
            }
        }

        // Update cannon options
        if (PlayerPrefs.GetInt("extracannon", 0) == Max)
        {
            cannonButtonText.text = "Max";
            cannonButton.enabled = false;
        }
        else
        {
            // Cannon uses the same multiplier as health, so level 3 costs 4 × 4 × 500 = 8000.
            int creditsRequired = this.getRequiredCredits(PlayerPrefs.GetInt("extracannon", 0), cannonCreditsMultiplier);
            cannonButtonText.text = "Upgrade (" + creditsRequired + ")";

            if (creditsRequired <= currentCredits)
            {
                cannonButton.enabled = true;
            }
            else
            {
                cannonButton.enabled = false;
            }
        }

        // Update power options
        if (PlayerPrefs.GetInt("extrapower", 0) == Max)
        {
            powerButtonText.text = "Max";
            powerButton.enabled = false;
        }
        else
        {
            // Power at level 4 costs 5 × 2 × 500 = 5000, the last purchase before Max.
            int creditsRequired = this.getRequiredCredits(PlayerPrefs.GetInt("extrapower", 0), powerCreditsMultiplier);
            powerButtonText.text = "Upgrade (" + creditsRequired + ")";

            if (creditsRequired <= currentCredits)
            {
                powerButton.enabled = true;
            }
            else
            {
                powerButton.enabled = false;
            }
        }
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update() 
    {
        
    }

    /// <summary>
    /// Function that calculate the credits required
    /// </summary>
    /// <param name="currentLevel">Current level of upgrade</param>
    /// <param name="multiplier">Multiplier for credits</param>
    /// <returns></returns>
    private int getRequiredCredits(int currentLevel, float multiplier)
    {
        // For integer levels and these multipliers the product is a whole number, so flooring
        // leaves it unchanged; callers check Max before asking for a price.
        return Mathf.FloorToInt((currentLevel + 1) * multiplier * creditsPerUnit);
    }

    /// <summary>
    /// Function that handle the upgrade of health class
    /// </summary>
    public void IncHealth()
    {
        // At the cap nothing is saved and the labels are not refreshed.
        int currHealth = PlayerPrefs.GetInt("extrahealth", 0);

        if (currHealth == Max)
        {
            return;
        }

        int currentCredits = PlayerPrefs.GetInt("credits", 0);
        // Uses the same price as the label, so a button showing 6000 charges exactly 6000.
        int creditsRequired = Mathf.FloorToInt(this.getRequiredCredits(currHealth, healthCreditsMultiplier));

        // The check matches updateButtonText. If credits fall short, nothing is saved, but
        // the labels are still refreshed below.
        if (currentCredits >= creditsRequired)
        {
            // Level and remaining credits are written together: with 2500 credits and a 2000
            // price, 500 remain and the level rises by one.
            PlayerPrefs.SetInt("extrahealth", currHealth + 1);
            PlayerPrefs.SetInt("credits", currentCredits - creditsRequired);

            this.creditValue.text = (currentCredits - creditsRequired) + string.Empty;
            // The slider is moved here because updateButtonText does not touch sliders.
            this.healthSlider.value = currHealth + 1;
        }

        this.updateButtonText();
    }

    /// <summary>
    /// Function that handle the upgrade of power class
    /// </summary>
    public void IncPower()
    {
        // Same flow as IncHealth with the power key and the 2x multiplier.
        int currPower = PlayerPrefs.GetInt("extrapower", 0);

        if (currPower == Max)
        {
            return;
        }

        int currentCredits = PlayerPrefs.GetInt("credits", 0);
        int creditsRequired = Mathf.FloorToInt(this.getRequiredCredits(currPower, powerCreditsMultiplier));

        if (currentCredits >= creditsRequired)
        {
            // Example: 1500 credits at power level 0 buy level 1 for 1000, leaving 500.
            PlayerPrefs.SetInt("extrapower", currPower + 1);
            PlayerPrefs.SetInt("credits", currentCredits - creditsRequired);

            this.creditValue.text = (currentCredits - creditsRequired) + string.Empty;
            this.powerSlider.value = currPower + 1;
        }

        this.updateButtonText();
    }

    /// <summary>
    /// Function that handle the upgrade of speed class
    /// </summary>
    public void IncSpeed()
    {
        // Same flow for speed, priced with the 2x multiplier.
        int currSpeed = PlayerPrefs.GetInt("extraspeed", 0);

        if (currSpeed == Max)
        {
            return;
        }

        int currentCredits = PlayerPrefs.GetInt("credits", 0);
        int creditsRequired = Mathf.FloorToInt(this.getRequiredCredits(currSpeed, speedCreditsMultiplier));

        if (currentCredits >= creditsRequired)
        {
            PlayerPrefs.SetInt("extraspeed", currSpeed + 1);
            PlayerPrefs.SetInt("credits", currentCredits - creditsRequired);

            this.creditValue.text = (currentCredits - creditsRequired) + string.Empty;
            this.speedSlider.value = currSpeed + 1;
        }

        this.updateButtonText();
    }

    /// <summary>
    /// Function that handle the upgrade of cannon class
    /// </summary>
    public void IncCannon()
    {
        // Same flow for cannon, priced with the 4x multiplier like health.
        int currCannon = PlayerPrefs.GetInt("extracannon", 0);

        if (currCannon == Max)
        {
            return;
        }

        int currentCredits = PlayerPrefs.GetInt("credits", 0);
        int creditsRequired = Mathf.FloorToInt(this.getRequiredCredits(currCannon, cannonCreditsMultiplier));

        if (currentCredits >= creditsRequired)
        {
            PlayerPrefs.SetInt("extracannon", currCannon + 1);
            PlayerPrefs.SetInt("credits", currentCredits - creditsRequired);

            this.creditValue.text = (currentCredits - creditsRequired) + string.Empty;
            this.cannonSlider.value = currCannon + 1;
        }

        // Refreshing here also disables buttons that the remaining credits no longer cover.
        this.updateButtonText();
    }

    public void StartGame()
    {
        // Loads the scene whose build index is saved under currentLevel, defaulting to 1;
        // TankHealth keys its power-cube table by that same index.
        UnityEngine.SceneManagement.SceneManager.LoadScene(PlayerPrefs.GetInt("currentLevel", 1));
    }

    public void QuitGame()
    {
        // Loads build index 0 instead of closing the application.
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
    }
}
