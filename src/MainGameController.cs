/*
 * Runs one puzzle level. Each frame it turns a press, drag and release of the pointer into a cut
 * segment between the press and release points. It slices objects tagged CutObject along that
 * segment and counts cuts against CountToWin. Target squares report matches through GoodStep,
 * which ends the level once enough matches arrive and stores progress in PlayerPrefs. The
 * AlwaysHere object, found by name in Start, supplies stage colours, sounds and achievement
 * checks. An interstitial ad is requested in Start and shown when moving on or restarting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using GoogleMobileAds.Api;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
#pragma warning disable 1591

public class MainGameController : MonoBehaviour {
    LineRenderer line;
    public Material material;
    private Vector3 mousePos;
    private int currLines;
    private Vector3 mouseStartPosition;
    private bool mousePressed;
    /// <summary>
    /// Cut limit for the full result. The level counts as completed only while RealStepCount is at
    /// or below it, and it is the denominator of the score text.
    /// </summary>
    public int CountToWin;
    /// <summary>
    /// Matches still needed. GoodStep subtracts from it and the level ends once it drops below one,
    /// so a value of 3 needs three target hits.
    /// </summary>
    public int StarInGame;
    /// <summary>
    /// Cuts made so far. It rises by one for each release that slices anything, starting from the
    /// inspector value.
    /// </summary>
    public int RealStepCount;
    public Text ScoreText;
    public GameObject TopPanel;
    public GameObject BotPanel;
    /// <summary>
    /// The Level_ suffixes for the next level and this level, used both as scene names and as
    /// PlayerPrefs progress keys. ThisLevelN values "1" and "2" also pick the finger hint.
    /// </summary>
    public string NextLevelN;
    public string ThisLevelN;
    /// <summary>
    /// Index into AlwaysHere's LerpColors and NumStageColors, so it must be within both arrays.
    /// </summary>
    public int StageNum;
    public GameObject FingerObj;
    private Animator TopPanelAnimator;
    private Animator BotPanelAnimator;
    private Animator FingerAnimator;
    private int GoodStepCount;
    /// <summary>
    /// True while the miss hint is up, so repeated empty swipes neither retrigger its animation nor
    /// stack hide coroutines.
    /// </summary>
    private bool _isShowedTopPanel;
    /// <summary>
    /// Set while the tutorial finger loops; the first press switches it to its stay trigger and
    /// clears this flag so the switch happens once.
    /// </summary>
    private bool FingerAnimPlay;

    private AlwaysHere AlwaysHereScrip;
    private Image StarImage;

    //AdmobInterstitial
    private InterstitialAd interstitial;


    // Use this for initialization
    void Start () {
		if(ThisLevelN == "1" && FingerObj != null)
        {
            FingerAnimPlay = true;
            FingerAnimator = FingerObj.GetComponent<Animator>();
            FingerAnimator.SetTrigger("FingerAnim1");
        } else if (ThisLevelN == "2" && FingerObj != null)
        {
            FingerAnimPlay = true;
            FingerAnimator = FingerObj.GetComponent<Animator>();
            FingerAnimator.SetTrigger("FingerAnim2");
        }

        // The request reads the camera colour before the stage colour below is applied.
        this.RequestInterstitial();
        // Shows the starting score, e.g. "0/5" when RealStepCount is 0 and CountToWin is 5.
        SetScore(RealStepCount);
        GoodStepCount = CountToWin;
        TopPanelAnimator = TopPanel.GetComponent<Animator>();
        BotPanelAnimator = BotPanel.GetComponent<Animator>();
        // GameObject.Find returns null when nothing has that name, so an object named AlwaysHere
        // with that component must already exist, or this line throws.
        AlwaysHereScrip = GameObject.Find("AlwaysHere").GetComponent<AlwaysHere>();
        Camera.main.backgroundColor = AlwaysHereScrip.LerpColors[StageNum];
        StarImage = GameObject.Find("Star Image").GetComponent<Image>();
        // This check covers only a missing Image component; the object named "Star Image" itself
        // must exist.
        if(StarImage != null)
        {
            StarImage.color = AlwaysHereScrip.NumStageColors[StageNum];
        }
	}


    //AdmobInterstitial
    private void RequestInterstitial()
    {
        string adUnitId = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";

        // Initialize an InterstitialAd.
        this.interstitial = new InterstitialAd(adUnitId);

        // Called when an ad request has successfully loaded.
        this.interstitial.OnAdLoaded += this.HandleInterstitialLoaded;
        // Called when an ad request failed to load.
        this.interstitial.OnAdFailedToLoad += this.HandleInterstitialFailedToLoad;
        // Called when an ad is shown.
        this.interstitial.OnAdOpening += this.HandleInterstitialOpened;
        // Called when the ad is closed.
        this.interstitial.OnAdClosed += this.HandleInterstitialClosed;
        // Called when the ad click caused the user to leave the application.
        this.interstitial.OnAdLeavingApplication += this.HandleInterstitialLeftApplication;

        // Create an ad request.
        AdRequest request = new AdRequest.Builder().TagForChildDirectedTreatment(false).AddExtra("color_bg", Camera.main.backgroundColor.ToString()).Build();
        // Load the interstitial with the request.
        this.interstitial.LoadAd(request);

    }

    /// <summary>
    /// Shows the ad only if loading has finished; otherwise nothing happens, and a new request is
    /// made only by a later Start.
    /// </summary>
    private void AdmobShowInterstitial()
    {
        if (this.interstitial.IsLoaded())
        {
            this.interstitial.Show();
        }
    }

    //AdmobInterstitial
    public void HandleInterstitialLoaded(object sender, EventArgs args)
    {}

    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {}

    public void HandleInterstitialOpened(object sender, EventArgs args)
    {}

    void HandleInterstitialClosing(object sender, EventArgs args)
    {}

    public void HandleInterstitialClosed(object sender, EventArgs args)
    {}

    public void HandleInterstitialLeftApplication(object sender, EventArgs args)
    {}

    // Update is called once per frame
    void Update () {
        SwipeController();
        // Escape, which is also the Android back button, returns to the level menu.
        if (Input.GetKey(KeyCode.Escape))
        {
            BackToLevelMenu();
        }
    }

    /// <summary>
    /// Plays a sound, shows any loaded ad and reports stage progress, then replaces the scene with
    /// Level_ plus the suffix, e.g. "7" loads Level_7.
    /// </summary>
    public void NextLevelLoad(string LevelN)
    {
        AlwaysHereScrip.PlaySound(3);
        AdmobShowInterstitial();
        AlwaysHereScrip.CheckAchivement(StageNum, true);
        SceneManager.LoadScene("Level_" + LevelN, LoadSceneMode.Single);
    }

    public void BackToLevelMenu()
    {
        AlwaysHereScrip.PlaySound(7);
        SceneManager.LoadScene("LevelMenu", LoadSceneMode.Single);
    }

    /// <summary>
    /// Target squares call this with s = 1. With StarInGame at 2, the first call leaves 1 and only
    /// plays a sound; the second leaves 0 and ends the level.
    /// </summary>
    public void GoodStep(int s)
    {
        this.StarInGame = this.StarInGame - s;
        if (StarInGame < 1)
        {
            // Progress keys hold 0 when unset, 1 once the previous level has ended, and 2 once the
            // level has ended within the cut limit. The next level is raised only from 0, so a
            // stored 2 is never lowered.
            if(RealStepCount <= CountToWin)
            {
                AlwaysHereScrip.PlaySound(2);
                BotPanelAnimator.SetTrigger("ShowBotPanelNextLevel");
                if (PlayerPrefs.GetInt("Level_" + NextLevelN, 0) == 0)
                {
                    PlayerPrefs.SetInt("Level_" + NextLevelN, 1);
                }
                // The star is added only the first time the level reaches 2, so replays give no
                // extra star.
                if (PlayerPrefs.GetInt("Level_" + ThisLevelN, 0) != 2)
                {
                    PlayerPrefs.SetInt("Level_" + ThisLevelN, 2);
                    AlwaysHereScrip.ChangeStarCountPref(true, 1);
                }
            }
            else
            {
                // Over the limit, the next level still opens but this level keeps its value and
                // earns no star.
                AlwaysHereScrip.PlaySound(4);
                BotPanelAnimator.SetTrigger("ShowBotPanelBadNextLevel");
                if (PlayerPrefs.GetInt("Level_" + NextLevelN, 0) == 0)
                {
                    PlayerPrefs.SetInt("Level_" + NextLevelN, 1);
                }
            }
        }
        else
        {
            AlwaysHereScrip.PlaySound(0);
        }
    }
    
    public void SetScore(int step)
    {
        ScoreText.text = step.ToString() + "/" + CountToWin.ToString();
    }
    

    /// <summary>
    /// Reloading the active scene runs Start again, which restores the scene's counter values and
    /// requests a new ad.
    /// </summary>
    public void ResetLevel()
    {
        AlwaysHereScrip.PlaySound(5);
        AdmobShowInterstitial();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name, LoadSceneMode.Single);
    }

    /// <summary>
    /// After three seconds, hides the miss hint and lets an empty swipe show it again.
    /// </summary>
    IEnumerator HideTopPanelIE()
    {
        yield return new WaitForSeconds(3.0f);
        TopPanelAnimator.SetTrigger("HideTopPanel");
        _isShowedTopPanel = false;
    }

    void CreateLine()
    {
        line = new GameObject("Line" + currLines).AddComponent<LineRenderer>();
        line.sortingOrder = 100;
        line.material = material;
        line.SetVertexCount(2);
        line.SetWidth(0.03f, 0.03f);
        line.useWorldSpace = true;
    }

    /// <summary>
    /// Two separate passes share the pointer state. The first slices on release between the
    /// recorded press point and the release point. The second draws a two-point line from the press
    /// point to the pointer at a fixed z of -1.
    /// </summary>
    void SwipeController()
    {
        Vector3 mousePos2D = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if (Input.GetMouseButton(0))
        {
            // Only the first held frame records the start point; later held frames keep it.
            if (!mousePressed)
            {
                mouseStartPosition = mousePos2D;
            }
            mousePressed = true;
        }
        else
        {
            if (mousePressed)
            {
                List<SpriteSlicer2DSliceInfo> sliceResult = new List<SpriteSlicer2DSliceInfo>();
                // Each successfully sliced object adds one SpriteSlicer2DSliceInfo to sliceResult.
                SpriteSlicer2D.SliceAllSprites(mouseStartPosition, mousePos2D, true, ref sliceResult, "CutObject");
                mousePressed = false;

                // One swipe counts as one cut however many objects it split, so cutting three
                // shapes at once still adds 1.
                if (sliceResult.Count > 0)
                {
                    AlwaysHereScrip.PlaySound(1);
                    RealStepCount++;
                    SetScore(RealStepCount);
                }
                else if (sliceResult.Count == 0 && !_isShowedTopPanel)
                {
                    _isShowedTopPanel = true;
                    TopPanelAnimator.SetTrigger("ShowTopPanel");
                    StartCoroutine(HideTopPanelIE());
                }
            }
        }

        // GetMouseButtonDown is true only in the press frame, so the hint switch and line setup
        // run once per drag.
        if (Input.GetMouseButtonDown(0))
        {
            if (FingerAnimPlay == true && ThisLevelN == "1" && FingerObj != null)
            {
                FingerAnimPlay = false;
                FingerAnimator = FingerObj.GetComponent<Animator>();
                FingerAnimator.SetTrigger("FingerAnim1Stay");
            }
            else if (FingerAnimPlay == true && ThisLevelN == "2" && FingerObj != null)
            {
                FingerAnimPlay = false;
                FingerAnimator = FingerObj.GetComponent<Animator>();
                FingerAnimator.SetTrigger("FingerAnim2Stay");
            }

            if (line == null)
            {
                CreateLine();
            }
            mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            mousePos.z = -1.0f;
            line.SetPosition(0, mousePos);
            line.SetPosition(1, mousePos);

            float lineLength = Vector3.Distance(mouseStartPosition, mousePos2D);
            // Texture tiling grows at four repeats per world unit, e.g. a 2-unit line tiles 8
            // times.
            line.material.SetTextureScale("_MainTex", new Vector2(lineLength * 4, 1));
        }
        else if (Input.GetMouseButtonUp(0) && line)
        {
            mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            mousePos.z = -1.0f;
            line.SetPosition(1, mousePos);
            float lineLength = Vector3.Distance(mouseStartPosition, mousePos2D);
            line.material.SetTextureScale("_MainTex", new Vector2(lineLength * 4, 1));
            // Destroying the line's object makes line compare as null, so the next press creates a
            // new line named with the raised counter.
            Destroy(line.gameObject);
            currLines++;
        } else if (Input.GetMouseButton(0) && line)
        {
            // While the button is held, the line's end point follows the pointer every frame.
            mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            mousePos.z = -1.0f;
            line.SetPosition(1, mousePos);
            float lineLength = Vector3.Distance(mouseStartPosition, mousePos2D);
            line.material.SetTextureScale("_MainTex", new Vector2(lineLength * 4, 1));
        }
    }
}
#pragma warning restore 1591
