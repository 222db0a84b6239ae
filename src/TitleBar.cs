using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The in-game bar: level, aircraft toward the level target, misses and coins of the current
/// airport.
/// </summary>
public class TitleBar : MonoBehaviour
{
    public Text levelText;
    public Text aircraftText;
    public Text missedText;
    public Text cashText;
    // Green: aircraft already counted into the level; yellow: with those of the current batch.
    public PercentBar levelBar;

    float cashShown;
    float cashTarget;
    float cashSpeed;

    /// <summary>
    /// Coins count up to the new amount; used after coins are earned.
    /// </summary>
    public void SetValues()
    {
        SetValues(true);
    }

    /// <summary>
    /// With countCash false the coins jump to the new amount (start, or after a purchase).
    /// </summary>
    public void SetValues(bool countCash)
    {
        LevelData level = MainVars.AirportData[MainVars.CurrentAirport];

        levelText.text = level.CurrentLevel.ToString("0");
        // The level passes when LevelAircraft + CurrentAircraft reaches MaxAircraft.
        aircraftText.text = (level.LevelAircraft + level.CurrentAircraft).ToString("0") + "/" + level.MaxAircraft.ToString("0");
        // Level 1 counts no misses.
        if (level.CurrentLevel > 1)
        {
            missedText.text = level.CurrentMissed.ToString("0") + "/" + level.MaxMissed.ToString("0");
        }
        else
        {
            missedText.text = "--/--";
        }
        levelBar.SetValue(level.LevelAircraft, level.LevelAircraft + level.CurrentAircraft, level.MaxAircraft);

        cashTarget = StoreManager.GetCash();
        if (!countCash) cashShown = cashTarget;
        // The count takes about one second, whatever the amount.
        cashSpeed = Mathf.Abs(cashTarget - cashShown);
        cashText.text = cashShown.ToString("0");
    }

    void Update()
    {
        if (cashShown == cashTarget) return;
        // Unscaled, so the count runs at the same pace at 4x speed.
        cashShown = Mathf.MoveTowards(cashShown, cashTarget, cashSpeed * Time.unscaledDeltaTime);
        cashText.text = cashShown.ToString("0");
    }
}
