/*
 * Checks the upgrade shop in scene 11: how it prices each upgrade from its stored level, which
 * buttons it disables as unaffordable or maxed, and that it charges and raises a level only when
 * the stored credits cover the price. Every value lives in PlayerPrefs, so each test sets credits
 * and levels before loading.
 */
using UnityEngine;
using Xunit;

public class WorkshopTests : GameTest
{
    [Fact]
    public void ScreenShowsCreditsPricesAndWhatCanBeBought()
    {
        PlayerPrefs.SetInt("credits", 2000);
        PlayerPrefs.SetInt("extrahealth", 1);
        PlayerPrefs.SetInt("extrapower", 5);
        workshop shop = Load(11).Workshop;

        Assert.Equal("2000", shop.creditValue.text);
        // Prices follow the stored level: health at level 1 costs 4000, speed and cannon at level
        // 0 cost 1000 and 2000, and power at 5 shows Max.
        Assert.Equal("Upgrade (4000)", shop.healthButtonText.text);
        // A button is disabled when its price exceeds the 2000 credits; 2000 exactly is enough for
        // the cannon.
        Assert.False(shop.healthButton.enabled);
        Assert.Equal("Upgrade (1000)", shop.speedButtonText.text);
        Assert.True(shop.speedButton.enabled);
        Assert.Equal("Upgrade (2000)", shop.cannonButtonText.text);
        Assert.True(shop.cannonButton.enabled);
        Assert.Equal("Max", shop.powerButtonText.text);
        Assert.False(shop.powerButton.enabled);
        Assert.Equal(1f, shop.healthSlider.value);
    }

    [Fact]
    public void BuyingRaisesTheLevelAndTakesThePriceOnlyWhenItCanBePaid()
    {
        PlayerPrefs.SetInt("credits", 2500);
        workshop shop = Load(11).Workshop;

        shop.IncCannon();
        Assert.Equal(1, PlayerPrefs.GetInt("extracannon"));
        Assert.Equal(500, PlayerPrefs.GetInt("credits"));
        // Buying the cannon for 2000 leaves 500, which also disables the 1000 speed button. The
        // IncSpeed call that follows changes neither the level nor the credits.
        Assert.Equal(1f, shop.cannonSlider.value);
        Assert.Equal("500", shop.creditValue.text);
        Assert.Equal("Upgrade (4000)", shop.cannonButtonText.text);
        Assert.False(shop.speedButton.enabled);

        shop.IncSpeed();
        Assert.Equal(0, PlayerPrefs.GetInt("extraspeed"));
        Assert.Equal(500, PlayerPrefs.GetInt("credits"));
        Assert.Equal(0f, shop.speedSlider.value);

        PlayerPrefs.SetInt("credits", 1000);
        shop.IncSpeed();
        Assert.Equal(1, PlayerPrefs.GetInt("extraspeed"));
        Assert.Equal(0, PlayerPrefs.GetInt("credits"));
    }

    [Fact]
    public void NothingIsBoughtPastMax()
    {
        PlayerPrefs.SetInt("credits", 50000);
        PlayerPrefs.SetInt("extrahealth", 5);
        workshop shop = Load(11).Workshop;

        shop.IncHealth();
        // At level 5 health is not raised and nothing is charged, even with 50000 credits.
        Assert.Equal(5, PlayerPrefs.GetInt("extrahealth"));
        Assert.Equal(50000, PlayerPrefs.GetInt("credits"));
    }
}
