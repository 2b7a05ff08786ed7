/*
 * Lives on the object named AlwaysHere, made once in the main menu and kept across scene loads so
 * every scene finds it by name. Awake makes Play Games Social's platform and applies the stored
 * Sound and Music settings. It holds the stage colours, plays the sound effects and the background
 * music, keeps the star count in PlayerPrefs, and reports stage achievements and the opened and
 * completed level counts.
 */
using System.Linq;
using UnityEngine;
using GooglePlayGames;
#pragma warning disable 1591

public class AlwaysHere : MonoBehaviour {

    /// <summary>
    /// Background and stage-number colours, indexed by StageNum.
    /// </summary>
    public Color[] LerpColors;
    public Color[] NumStageColors;
    public bool _noFirstRun;
    public AudioClip[] Sounds;
    public AudioSource SoundSource;
    public AudioSource MusicSource;
    /// <summary>
    /// Level count of each stage, indexed by stage number with entry 0 unused. Stages follow each
    /// other, so {0, 3, 4} makes stage 2 Level_4 to Level_7.
    /// </summary>
    public int[] LevelsInStage;
    /// <summary>
    /// Achievement id of each stage, indexed like LevelsInStage.
    /// </summary>
    public string[] AchivementIds;
    public string OpenedLeaderboardId;
    public string CompletedLeaderboardId;
    private bool soundOn;

    void Awake () {
        DontDestroyOnLoad(this.gameObject);
        PlayGamesPlatform.Activate();
        soundOn = PlayerPrefs.GetInt("Sound", 1) == 1;
        PlayChange("Music", PlayerPrefs.GetInt("Music", 1) == 1);
    }

    public void PlaySound(int n)
    {
        if (soundOn)
        {
            SoundSource.PlayOneShot(Sounds[n]);
        }
    }

    public void PlayChange(string what, bool on)
    {
        if (what == "Sound")
        {
            soundOn = on;
        } else if (what == "Music" && on)
        {
            MusicSource.Play();
        } else if (what == "Music")
        {
            MusicSource.Stop();
        }
    }

    public void ChangeStarCountPref(bool add, int n)
    {
        PlayerPrefs.SetInt("StarCount", PlayerPrefs.GetInt("StarCount", 0) + (add ? n : -n));
    }

    /// <summary>
    /// Unlocks the stage's achievement once every level of the stage holds progress 2; report
    /// false only checks. Stages without levels here are skipped.
    /// </summary>
    public void CheckAchivement(int stage, bool report)
    {
        if (stage < 1 || stage >= LevelsInStage.Length)
        {
            return;
        }
        int first = 1;
        for (int i = 1; i < stage; i++)
        {
            first += LevelsInStage[i];
        }
        for (int level = first; level < first + LevelsInStage[stage]; level++)
        {
            if (PlayerPrefs.GetInt("Level_" + level, 0) != 2)
            {
                return;
            }
        }
        if (report)
        {
            Social.ReportProgress(AchivementIds[stage], 100.0, (bool success) => {});
        }
    }

    public void CheckOpenedLevels()
    {
        Social.ReportScore(CountLevels(1), OpenedLeaderboardId, (bool success) => {});
    }

    public void CheckCompletedLevels()
    {
        Social.ReportScore(CountLevels(2), CompletedLeaderboardId, (bool success) => {});
    }

    /// <summary>
    /// Counts the levels of all stages whose progress is at least the given value.
    /// </summary>
    private int CountLevels(int progress)
    {
        int count = 0;
        int levels = LevelsInStage.Sum();
        for (int level = 1; level <= levels; level++)
        {
            if (PlayerPrefs.GetInt("Level_" + level, 0) >= progress)
            {
                count++;
            }
        }
        return count;
    }
}
#pragma warning restore 1591
