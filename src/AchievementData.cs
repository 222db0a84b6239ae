using System;

/// <summary>
/// Achievement record with a separate ID for each platform. completed defaults to false.
/// </summary>
[Serializable]
public class AchievementData 
{
    public string androidID = string.Empty;
    public string iosID = string.Empty;
    public bool completed = false;

    public int dataType;
    public float maxValue;
}
