/*
 * Serializable data classes shaped like Facebook Graph achievement responses. One list wrapper
 * holds achievement definitions with their images, points, application and display order, and
 * another holds unlocked-achievement entries. Both achievement classes expose AchievementID, which
 * the shared static ExtractAchievementIDFromURL derives from their url on first read and then
 * caches in a private field.
 */
using System;


[Serializable]
public class FaceBookAchievements
{
    public FaceBookAchievement[] data;
}

[Serializable]
public class FaceBookAchievement
{
    public string url;
    public string title;
    public FaceBookAchievementImage[] image;
    public string description;
    public string type = "game.achievement";
    public string updated_time;
    public FaceBookAchievementData data;
    public string id;
    public FacebookAchievementApplication application;
    public FacebookAchievementContext context;

    private string _achievementID;

    public string AchievementID
    {
        get 
        {
            // Null means not yet computed; once computed the value is cached, including an empty
            // string for a missing url, so later changes to url are not reflected.
            if (_achievementID == null)
            {
                _achievementID = ExtractAchievementIDFromURL(url);
            }
            
            return _achievementID;
        }
    }

    /// <summary>
    /// Takes the last '/'-separated segment of the url and keeps the text before its first dot; for
    /// example "a/b/level_5.html" gives "level_5", and a url ending in '/' gives an empty string.
    /// </summary>
    public static string ExtractAchievementIDFromURL(string url)
    {
        string achievementID = string.Empty;

        if (!string.IsNullOrEmpty(url))
        {
            string[] idStrings = url.Split('/');
            achievementID = idStrings[idStrings.Length - 1].Split('.')[0];
        }
        return achievementID;
    }
}




[Serializable]
public class FaceBookAchievementImage
{
    public string url;
    public int width;
    public int height;
}







[Serializable]
public class FaceBookAchievementData
{
    public int points;
}

[Serializable]
public class FacebookAchievementApplication
{
    public string id;
    public string name;
    public string url;
}

[Serializable]
public class FacebookAchievementContext
{
    public int display_order;
}

[Serializable]
public class FaceBookUnlockedAchievements
{
    public FaceBookUnlockedAchievementData[] data;
}

[Serializable]
public class FaceBookUnlockedAchievementData
{
    public FaceBookUnlockedAchievement achievement;
    public FacebookUnlockedAchievementApplication application;
}

[Serializable]
public class FaceBookUnlockedAchievement
{
    public string id;
    public string title;
    public string url;
    public string type;
    private string _achievementID;

    public string AchievementID
    {
        get
        {
            if (_achievementID == null)
            {
                _achievementID = FaceBookAchievement.ExtractAchievementIDFromURL(url);
            }

            return _achievementID;
        }
    }
}


[Serializable]
public class FacebookUnlockedAchievementApplication
{
    public string id;
    public string name;
}
