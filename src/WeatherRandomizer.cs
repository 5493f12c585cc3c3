/*
 * Sets the scene's weather on each reset and turns the rain and snow effect objects on or off to
 * match. The choice is recorded in the static WeatherState. Two characters, matched by display
 * name, force snow or rain. Other characters get a random roll only while changeWeather is set,
 * and the roll clears that flag, so the weather holds until it is set again.
 */
using UnityEngine;

public class WeatherRandomizer : MonoBehaviour
{
    public enum Weather { SUNNY, RAINY, SNOWY }
    /// <summary>
    /// Being static, other code can read the current weather without the instance. Awake resets it
    /// to SUNNY.
    /// </summary>
    public static Weather WeatherState = Weather.SUNNY;

    public GameObject RainFX, SnowFX;
    public static WeatherRandomizer instance;

    public bool changeWeather;

    void Awake()
    {
        instance = this;
        RainFX.SetActive(false);
        SnowFX.SetActive(false);
        WeatherState = Weather.SUNNY;
    }

    public void OnReset()
    {
        // Display names are compared as exact strings.
        if (GameManager.instance.currentChar.displayName == "Xmas")
        {
            forceSnow();
        }
        else if (GameManager.instance.currentChar.displayName == "Haunted Tower")
        {
            ForceRain();
        }
        else
        {
            ChangeWeather();
        }
    }

    public void ChangeWeather()
    {
        if(!changeWeather)
        {
            return;
        }

        changeWeather = false;

        // Random.Range with ints returns 0 to 3. Values 0 and 1 give sunny, half the time; 3 gives
        // rain and 2 gives snow, a quarter each.
        int random = UnityEngine.Random.Range(0, 4);

        //Sunny
        if(random == 0 || random == 1)
        {
            WeatherState = Weather.SUNNY;
            RainFX.SetActive(false);
            SnowFX.SetActive(false);
        }
        //Rainy
        else if(random == 3)
        {
            WeatherState = Weather.RAINY;
            RainFX.SetActive(true);
            SnowFX.SetActive(false);
        }
        //Snowy
        else
        {
            WeatherState = Weather.SNOWY;
            RainFX.SetActive(false);
            SnowFX.SetActive(true);
        }
    }

    public void forceSnow()
    {
        WeatherState = Weather.SNOWY;
        RainFX.SetActive(false);
        SnowFX.SetActive(true);
    }

    private void ForceRain()
    {
        WeatherState = Weather.RAINY;
        RainFX.SetActive(true);
        SnowFX.SetActive(false);
    }
}
