/*
 * Runs the main menu: Google Play Games sign-in, the achievement and leaderboard screens, sound
 * and music toggles, the settings panel and moving on to the level menu. Sign-in state is kept in
 * the AutoGP PlayerPrefs key, which Start reads to sign in again. It is also shown by the Play
 * icon and by the two online buttons, which are enabled only while signed in. The Sound and Music
 * keys hold 0 or 1; each value serves as a sprite index and is passed on to AlwaysHere.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GoogleMobileAds.Api;
using System;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
#pragma warning disable 1591

public class MainMenuController : MonoBehaviour
{
    /// <summary>
    /// Index 0 is the signed-in icon and index 1 the signed-out icon.
    /// </summary>
    public Sprite[] PlaySprites;
    public Image GooglePlayImage;
    public Button AchivBut;
    public Button LeadBut;
    public Animator CanvasAnimator;
    public Image Sound;
    public Image Music;
    public Sprite[] SoundSprites;
    public Sprite[] MusicSprites;
    public GameObject DarkPanel;

    private AlwaysHere AlwaysHereScrip;

    /// <summary>
    /// Works as a toggle. When not authenticated it signs in and stores the outcome in AutoGP once
    /// the asynchronous callback reports it; otherwise it signs out and clears AutoGP.
    /// </summary>
    public void SignInGooglePlay()
    {
        if (!Social.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.Authenticate((bool success) =>
            {
            if (success)
                {
                    if (PlaySprites.Length > 0)
                    {
                        GooglePlayImage.sprite = PlaySprites[0];
                    }
                    PlayerPrefs.SetInt("AutoGP", 1);
                    LeadBut.interactable = true;
                    AchivBut.interactable = true;
                }
                else
                {
                    if (PlaySprites.Length > 0)
                    {
                        GooglePlayImage.sprite = PlaySprites[1];
                    }
                    PlayerPrefs.SetInt("AutoGP", 0);
                    LeadBut.interactable = false;
                    AchivBut.interactable = false;
                }
            });
        }
        else
        {
            PlayGamesPlatform.Instance.SignOut();
            if (PlaySprites.Length > 0)
            {
                GooglePlayImage.sprite = PlaySprites[1];
            }
            PlayerPrefs.SetInt("AutoGP", 0);
            LeadBut.interactable = false;
            AchivBut.interactable = false;
        }
    }

    // Use this for initialization
    void Start()
    {

        // Both settings default to 1 when unset, and the stored value picks the sprite, so each
        // array needs at least two entries.
        Music.sprite = MusicSprites[PlayerPrefs.GetInt("Music", 1)];
        Sound.sprite = SoundSprites[PlayerPrefs.GetInt("Sound", 1)];

        AlwaysHereScrip = GameObject.Find("AlwaysHere").GetComponent<AlwaysHere>();
        // Signs in automatically only after an earlier manual sign-in succeeded; this callback
        // leaves AutoGP unchanged.
        if(PlayerPrefs.GetInt("AutoGP", 0) == 1)
        {
            PlayGamesPlatform.Instance.Authenticate((bool success) =>
            {
                if (success)
                {
                    if (PlaySprites.Length > 0)
                    {
                        GooglePlayImage.sprite = PlaySprites[0];
                    }
                    LeadBut.interactable = true;
                    AchivBut.interactable = true;
                }
                else
                {
                    if (PlaySprites.Length > 0)
                    {
                        GooglePlayImage.sprite = PlaySprites[1];
                    }
                    LeadBut.interactable = false;
                    AchivBut.interactable = false;
                }
            });
        }
        // Sets the UI from the current state straight away; the authentication callback above may
        // finish later and overwrite it.
        if (!Social.localUser.authenticated)
        {
            if (PlaySprites.Length > 0)
            {
                GooglePlayImage.sprite = PlaySprites[1];
            }
            LeadBut.interactable = false;
            AchivBut.interactable = false;
        }
        else
        {
            if (PlaySprites.Length > 0)
            {
                GooglePlayImage.sprite = PlaySprites[0];
            }
            LeadBut.interactable = true;
            AchivBut.interactable = true;
        }


    }
    
    // Update is called once per frame
    void Update()
    {
        // On the main menu, Escape (the back button) quits the application.
        if (Input.GetKey(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    public void LoadLevelMenu()
    {
        AlwaysHereScrip._noFirstRun = true;
        AlwaysHereScrip.PlaySound(7);
        SceneManager.LoadScene("LevelMenu", LoadSceneMode.Single);
    }

    /// <summary>
    /// Toggles the panel from DarkPanel's state: inactive plays SettingShow, active plays
    /// SettingHide.
    /// </summary>
    public void ShowSettingPanel(bool _show)
    {
        if(DarkPanel.activeInHierarchy == false)
        {
            CanvasAnimator.SetTrigger("SettingShow");
        } else if (DarkPanel.activeInHierarchy == true)
        {
            CanvasAnimator.SetTrigger("SettingHide");
        }
    }
    

    public void OpenAchivement()
    {
        // On the first opening only, stages 1 to 8 are checked so earlier progress is reported
        // before the UI appears; FirstAchiv then stops this from repeating.
        if (PlayerPrefs.GetInt("FirstAchiv", 0) == 0)
        {
            for (int i = 1; i < 9; i++)
            {
                AlwaysHereScrip.CheckAchivement(i, true);
            }
            PlayerPrefs.SetInt("FirstAchiv", 1);
            Social.ShowAchievementsUI();
        } else
        {
            Social.ShowAchievementsUI();
        }
    }
    public void OpenLeaderboard()
    {
        // Opened and completed level counts are refreshed before the leaderboard appears.
        AlwaysHereScrip.CheckOpenedLevels();
        AlwaysHereScrip.CheckCompletedLevels();
        Social.ShowLeaderboardUI();
    }

    public void EnableSound()
    {
        // Flips the stored value between 0 and 1; the new value picks the sprite and goes to
        // AlwaysHere as a bool.
        if (PlayerPrefs.GetInt("Sound", 1) == 0)
        {
            PlayerPrefs.SetInt("Sound", 1);
            Sound.sprite = SoundSprites[1];
            AlwaysHereScrip.PlayChange("Sound", true);
        }
        else if (PlayerPrefs.GetInt("Sound", 1) == 1)
        {
            PlayerPrefs.SetInt("Sound", 0);
            Sound.sprite = SoundSprites[0];
            AlwaysHereScrip.PlayChange("Sound", false);
        }
    }

    public void EnableMusic()
    {
        if (PlayerPrefs.GetInt("Music", 1) == 0)
        {
            PlayerPrefs.SetInt("Music", 1);
            Music.sprite = MusicSprites[1];
            AlwaysHereScrip.PlayChange("Music", true);
        }
        else if (PlayerPrefs.GetInt("Music", 1) == 1)
        {
            PlayerPrefs.SetInt("Music", 0);
            Music.sprite = MusicSprites[0];
            AlwaysHereScrip.PlayChange("Music", false);
        }

    }

}
#pragma warning restore 1591
