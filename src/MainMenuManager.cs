using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using System.IO;
using System.Linq;
using UnityEngine.Analytics;

public class MainMenuManager : MonoBehaviour
{
    private AudioManager audioManager;

    private GameObject newGameButton;
    private GameObject continueButton;
    private GameObject exitButton;
    public GameObject skipButton;

    private GameObject areYouSurePanel;

    private GameObject heroCustomizePanelNameOnly;

    public GameObject introPanel;
    private InputField inputFieldLeft;
    private InputField inputFieldRight;

    private Text introText;

    public RectTransform introTextRT;
    private GameObject titleText;

    public Stat leftPlayerDefaultStat;
    public Stat rightPlayerDefaultStat;
    public int maxPointsLeft = 20;
    public int maxPointsRight = 20;
    public int remainingPointsLeft = 20;
    public int remainingPointsRight = 20;

    public Stat leftPlayerStat;
    public Stat rightPlayerStat;

    public RawImage image;
    public RectTransform imageParent;
    public AspectRatioFitter imageFitter;

    public Image leftAvatarImage;
    public Image rightAvatarImage;
    #pragma warning disable 0649
    public SpriteAtlas avatarAtlas;
    #pragma warning restore 0649

    Sprite[] avatarSpriteArray;

    List<Sprite> avatarSpriteArrayMale = new List<Sprite>();
    List<Sprite> avatarSpriteArrayFemale = new List<Sprite>();

    int leftAvatarIndex = 6;
    int rightAvatarIndex = 12;

    int leftAvatarSex = 0;
    int rightAvatarSex = 0;

    public GameObject indieGogoPanelGO;
    public GameObject indieGogoSmallPanelGO;

    public GameObject surveyButtonGo;
    public GameObject shareButtonGo;
    public GameObject rateButtonGo;
    public GameObject facebookButtonGo;
    public TextMeshProUGUI versionText;

    public GameObject aboutMePanelGo;
    public GameObject aboutMeButtonGo;

    private bool isRated = false;
    public GameObject ratePanelGo;
    public RateStar star1;
    public RateStar star2;
    public RateStar star3;
    public RateStar star4;
    public RateStar star5;
    public GameObject rateAtStorePanelGo;
    public GameObject sendFeedbackPanelGo;
    public GameObject rateStep1PanelGo;
    public GameObject infoBarGo;
    public GameObject buttonChangeProfileGo;

    public GameObject selectProfilePanelGo;
    public TextMeshProUGUI profile1Text;
    public TextMeshProUGUI profile2Text;
    public TextMeshProUGUI profile3Text;
    public Button profile1Button;
    public Button profile2Button;
    public Button profile3Button;
    public TextMeshProUGUI selectedProfileText;

    public GameObject aspectRatioMessageGo;
    
    public void OpenSelectProfilePanel()
    {
        #if UNITY_ANALYTICS
        Analytics.CustomEvent("OpenSelectProfilePanel");
        #endif
        SaveFileProfiles _saveProfiles = SaveManager.GetSaveProfiles();

        System.Globalization.DateTimeFormatInfo dateTimeFormatInfo = System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat;

        if (_saveProfiles.profile1LastPlayedDateTime != System.DateTime.MinValue)
        {
            profile1Text.text = "<b>" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Profile") + " 1</b>\n" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Last Played")  + ": " + _saveProfiles.profile1LastPlayedDateTime.ToString(dateTimeFormatInfo);
        }
        else
        {
            if (File.Exists(Application.persistentDataPath + SaveManager.GetProfilePath(1) + "/savedGames.gd")){

                System.DateTime _lastWriteTime = File.GetLastWriteTime(Application.persistentDataPath + SaveManager.GetProfilePath(1) + "/savedGames.gd");

                profile1Text.text = "<b>" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Profile") + " 1</b>\n" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Last Played") + ": " + _lastWriteTime.ToString(dateTimeFormatInfo);
            }else{
                profile1Text.text = "<b>" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Profile") + " 1</b>\n" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Last Played") + ": " + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Never") + "";
            }
        }

        if (_saveProfiles.isProfile2Exists)
        {
            profile2Text.text = "<b>" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Profile") + " 2</b>\n" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Last Played") + ": " + _saveProfiles.profile2LastPlayedDateTime.ToString(dateTimeFormatInfo);
        }
        else
        {
            profile2Text.text = "<b>" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Profile") + " 2</b>\n" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Last Played") + ": " + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Never") + "";
        }

        if (_saveProfiles.isProfile3Exists)
        {
            profile3Text.text = "<b>" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Profile") + " 3</b>\n" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Last Played") + ": " + _saveProfiles.profile3LastPlayedDateTime.ToString(dateTimeFormatInfo);
        }
        else
        {
            profile3Text.text = "<b>" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Profile") + " 3</b>\n" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Last Played") + ": "  + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Never") + "";
        }

        selectProfilePanelGo.GetComponent<CanvasGroup>().alpha = 0;
        selectProfilePanelGo.SetActive(true);
        selectProfilePanelGo.GetComponent<CanvasGroup>().DOFade(1, 0.3f);
    }

    public void CloseSelectProfilePanel()
    {
        selectProfilePanelGo.GetComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(() =>
            {
                selectProfilePanelGo.SetActive(false);
            });
    }

    public void SelectProfile(int _profileNumber)
    {
        #if UNITY_ANALYTICS
        var parameters = new Dictionary<string, object>();
        parameters.Add("profileNumber", _profileNumber);
        Analytics.CustomEvent("SelectProfile", parameters);
        #endif
        SaveFileProfiles _saveProfiles = SaveManager.GetSaveProfiles();
        _saveProfiles.selectedProfileNumber = _profileNumber;
        SaveManager.SetSaveProfiles(_saveProfiles);
        UpdateSelectedProfileText();
        UpdateMainButtons();
        CloseSelectProfilePanel();
    }

    public void UpdateSelectedProfileText()
    {
        SaveFileProfiles _saveProfiles = SaveManager.GetSaveProfiles();
        selectedProfileText.text = I2.Loc.LocalizationManager.GetTranslation("Dynamic/Profile") + ": " + _saveProfiles.selectedProfileNumber;
    }

    public void UpdateMainButtons()
    {
        continueButton.SetActive(false);
        newGameButton.SetActive(false);
        exitButton.SetActive(false);

        if (SaveManager.IsSaveExists()) {
            newGameButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -318f);
            continueButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -211f);
            exitButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -433f);
            continueButton.SetActive(true);
            newGameButton.SetActive(true);
            exitButton.SetActive(true);
        } else {
            newGameButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -275f);
            exitButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -400f);
            continueButton.SetActive(false);
            newGameButton.SetActive(true);
            exitButton.SetActive(true);
        }
    }

    public void SelectStar(int _amount)
    {
        if (isRated)
            return;
        #if UNITY_ANALYTICS
        var parameters = new Dictionary<string, object>();
        parameters.Add("amount", _amount);
        Analytics.CustomEvent("SelectStar", parameters);
        #endif
        isRated = true;
        rateStep1PanelGo.SetActive(false);
        star1.Selected(_amount);
        star2.Selected(_amount);
        star3.Selected(_amount);
        star4.Selected(_amount);
        star5.Selected(_amount);
        if (_amount >= 5)
        {
            rateAtStorePanelGo.SetActive(true);
            sendFeedbackPanelGo.SetActive(false);
        }
        else
        {
            rateAtStorePanelGo.SetActive(false);
            sendFeedbackPanelGo.SetActive(true);
        }
    }

    public void OpenRatePanel()
    {
        #if UNITY_ANALYTICS
        Analytics.CustomEvent("OpenRatePanel");
        #endif
        isRated = false;
        star1.Selected(0);
        star2.Selected(0);
        star3.Selected(0);
        star4.Selected(0);
        star5.Selected(0);
        ratePanelGo.SetActive(true);
        rateStep1PanelGo.SetActive(true);
        rateAtStorePanelGo.SetActive(false);
        sendFeedbackPanelGo.SetActive(false);
    }

    public void CloseRatePanelAfterGoodRate()
    {
        #if UNITY_ANALYTICS
        Analytics.CustomEvent("CloseRatePanelAfterGoodRate");
        #endif
        ratePanelGo.SetActive(false);
    }

    public void CloseRatePanelAfterBadRate()
    {
        #if UNITY_ANALYTICS
        Analytics.CustomEvent("CloseRatePanelAfterBadRate");
        #endif
        ratePanelGo.SetActive(false);
    }

    public void CloseRatePanelAtStep1()
    {
        #if UNITY_ANALYTICS
        Analytics.CustomEvent("CloseRatePanelAtStep1");
        #endif
        ratePanelGo.SetActive(false);
    }

    public void SendFeedbackFromRatePanel()
    {
        ratePanelGo.SetActive(false);
        #if UNITY_ANALYTICS
        Analytics.CustomEvent("SendFeedbackFromRatePanel");
        #endif
        Application.OpenURL("mailto:feedback@gamestudio.example?subject=Feedback%20(version%20" + Application.version + ")");
    }

    public void RateButtonPressAfterGoodRate()
    {
        ratePanelGo.SetActive(false);
        #if UNITY_ANALYTICS
        Analytics.CustomEvent("RateButtonPressAfterGoodRate");
        #endif
        Application.OpenURL("https://store.example/apps/details?id=com.example.dungeon_crawler");
    }

    public void OpenPatreonUrl()
    {
        #if UNITY_ANALYTICS
        Analytics.CustomEvent("OpenPatreonUrl");
        #endif
        indieGogoPanelGO.SetActive(false);
        indieGogoSmallPanelGO.SetActive(true);
        Application.OpenURL("https://support.gamestudio.example/patreon");
    }

    public void OpenIndieGogoUrl()
    {
        #if UNITY_ANALYTICS
        Analytics.CustomEvent("OpenPlayStore");
        #endif
        indieGogoPanelGO.SetActive(false);
        indieGogoSmallPanelGO.SetActive(true);
        Application.OpenURL("https://store.example/apps/dev?id=0000000000000000000");
    }

    public void OpenPaypalDonationUrl()
    {
        #if UNITY_ANALYTICS
        Analytics.CustomEvent("OpenPaypalDonationUrl");
        #endif
        indieGogoPanelGO.SetActive(false);
        indieGogoSmallPanelGO.SetActive(true);
        Application.OpenURL("https://www.paypal.com/cgi-bin/webscr?cmd=_donations&business=YOUR_PAYPAL_BUSINESS_ID&item_name=Moonshades+game+donation&currency_code=USD&source=game");
    }

    public void OpenSurveyUrl()
    {
        #if UNITY_ANALYTICS
        Analytics.CustomEvent("OpenSurveyUrl");
        #endif
        Application.OpenURL("https://forms.gamestudio.example/survey");
    }

    public void OpenFacebookUrl()
    {
        #if UNITY_ANALYTICS
        Analytics.CustomEvent("OpenFacebookUrl");
        #endif
        Application.OpenURL("https://social.gamestudio.example/page/");
    }

    public void ChangleLeftAvatarSex(int sex)
    {
        leftAvatarSex = sex;
        leftAvatarIndex = 0;

        if (leftAvatarSex == 0)
        {
            leftAvatarImage.sprite = avatarSpriteArrayMale[leftAvatarIndex];
        }
        else
        {
            leftAvatarImage.sprite = avatarSpriteArrayFemale[leftAvatarIndex];
        }
    }

    public void ChangleRightAvatarSex(int sex)
    {
        rightAvatarSex = sex;
        rightAvatarIndex = 0;

        if (rightAvatarSex == 0)
        {
            rightAvatarImage.sprite = avatarSpriteArrayMale[rightAvatarIndex];
        }
        else
        {
            rightAvatarImage.sprite = avatarSpriteArrayFemale[rightAvatarIndex];
        }
    }

    List<Sprite> GetLeftAvatarSprites()
    {
        if (leftAvatarSex == 0)
        {
            return avatarSpriteArrayMale;
        }
        else
        {
            return avatarSpriteArrayFemale;
        }
    }

    List<Sprite> GetRightAvatarSprites()
    {
        if (rightAvatarSex == 0)
        {
            return avatarSpriteArrayMale;
        }
        else
        {
            return avatarSpriteArrayFemale;
        }
    }

    public void ChangeLeftAvatarLeft()
    {
        audioManager.UiCommonClick();

        if (leftAvatarIndex > 0)
            leftAvatarIndex--;
        else
            leftAvatarIndex = GetLeftAvatarSprites().Count - 1;

        leftAvatarImage.sprite = GetLeftAvatarSprites()[leftAvatarIndex];
    }

    public void ChangeLeftAvatarRight()
    {
        audioManager.UiCommonClick();

        if (leftAvatarIndex < GetLeftAvatarSprites().Count - 1)
            leftAvatarIndex++;
        else
            leftAvatarIndex = 0;

        leftAvatarImage.sprite = GetLeftAvatarSprites()[leftAvatarIndex];

    }

    public void ChangeRightAvatarLeft()
    {
        audioManager.UiCommonClick();

        if (rightAvatarIndex > 0)
            rightAvatarIndex--;
        else
            rightAvatarIndex = GetRightAvatarSprites().Count - 1;

        rightAvatarImage.sprite = GetRightAvatarSprites()[rightAvatarIndex];
    }

    public void ChangeRightAvatarRight()
    {
        audioManager.UiCommonClick();

        if (rightAvatarIndex < GetRightAvatarSprites().Count - 1)
            rightAvatarIndex++;
        else
            rightAvatarIndex = 0;

        rightAvatarImage.sprite = GetRightAvatarSprites()[rightAvatarIndex];
    }

    public void Awake()
    {
        if (PlayerPrefs.GetInt("audio", 0) == 0)
            AudioListener.pause = false;
        else
            AudioListener.pause = true;

        Application.targetFrameRate = 60;

        audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();

        newGameButton = GameObject.Find("ButtonNew");
        continueButton = GameObject.Find("ButtonContinue");
        exitButton = GameObject.Find("ButtonExit");
        titleText = GameObject.Find("TitleText");
        areYouSurePanel = GameObject.Find("AreYouSurePanel");
        heroCustomizePanelNameOnly = GameObject.Find("HeroCustomizePanelNameOnly");
        inputFieldLeft = GameObject.Find("InputFieldLeft").GetComponent<InputField>();
        inputFieldRight = GameObject.Find("InputFieldRight").GetComponent<InputField>();

        leftPlayerStat = new Stat();
        rightPlayerStat = new Stat();

        leftAvatarImage = GameObject.Find("LeftAvatarImage").GetComponent<Image>();
        rightAvatarImage = GameObject.Find("RightAvatarImage").GetComponent<Image>();

        #pragma warning disable 0618
        avatarAtlas = (SpriteAtlas)Resources.Load("avatarAtlas");
        #pragma warning restore 0618

        avatarSpriteArray = new Sprite[avatarAtlas.spriteCount];
        avatarAtlas.GetSprites(avatarSpriteArray);

        foreach (Sprite spr in avatarSpriteArray)
        {
            if (spr.name.Contains("m_"))
                avatarSpriteArrayMale.Add(spr);
            else
                avatarSpriteArrayFemale.Add(spr);
        }

        leftAvatarImage.sprite = avatarSpriteArrayMale[leftAvatarIndex];
        rightAvatarImage.sprite = avatarSpriteArrayMale[rightAvatarIndex];
    }

    public void AddToPower(string playerPosition)
    {
        if (playerPosition == "left")
        {
            if (remainingPointsLeft > 0)
            {
                audioManager.UiCommonClick();

                leftPlayerStat.power++;
                remainingPointsLeft--;
            }
        }
        else
        {
            if (remainingPointsRight > 0)
            {
                audioManager.UiCommonClick();

                rightPlayerStat.power++;
                remainingPointsRight--;
            }
        }

        UpdateRemainingPointsText();
        UpdatePointTexts();
    }

    public void RemoveFromPower(string playerPosition)
    {
        if (playerPosition == "left")
        {
            if (leftPlayerDefaultStat.power < leftPlayerStat.power)
            {
                audioManager.UiCommonClick();

                leftPlayerStat.power--;
                remainingPointsLeft++;
            }
        }
        else
        {
            if (rightPlayerDefaultStat.power < rightPlayerStat.power)
            {
                audioManager.UiCommonClick();

                rightPlayerStat.power--;
                remainingPointsRight++;
            }
        }

        UpdateRemainingPointsText();
        UpdatePointTexts();
    }

    public void AddToDex(string playerPosition)
    {
        if (playerPosition == "left")
        {
            if (remainingPointsLeft > 0)
            {
                audioManager.UiCommonClick();

                leftPlayerStat.dexterity++;
                remainingPointsLeft--;
            }
        }
        else
        {
            if (remainingPointsRight > 0)
            {
                audioManager.UiCommonClick();

                rightPlayerStat.dexterity++;
                remainingPointsRight--;
            }
        }

        UpdateRemainingPointsText();
        UpdatePointTexts();
    }

    public void RemoveFromDex(string playerPosition)
    {
        if (playerPosition == "left")
        {
            if (leftPlayerDefaultStat.dexterity < leftPlayerStat.dexterity)
            {
                audioManager.UiCommonClick();

                leftPlayerStat.dexterity--;
                remainingPointsLeft++;
            }
        }
        else
        {
            if (rightPlayerDefaultStat.dexterity < rightPlayerStat.dexterity)
            {
                audioManager.UiCommonClick();

                rightPlayerStat.dexterity--;
                remainingPointsRight++;
            }
        }

        UpdateRemainingPointsText();
        UpdatePointTexts();
    }

    public void UpdateRemainingPointsText()
    {
        GameObject.Find("RemainingPointsLeft").GetComponent<Text>().text = "Remaining points: " + remainingPointsLeft;
    }

    public void UpdatePointTexts()
    {
        GameObject.Find("TextPowerNrLeft").GetComponent<Text>().text = leftPlayerStat.power.ToString();
        GameObject.Find("TextDexNrLeft").GetComponent<Text>().text = leftPlayerStat.dexterity.ToString();
    }
    static TweenCallback ya;
    public void Start()
    {
        if(Camera.main.aspect > 1.86f)
        {
            aspectRatioMessageGo.SetActive(true);
        }
        else
        {
            aspectRatioMessageGo.SetActive(false);
        }
        versionText.text = Application.version;

        UpdateSelectedProfileText();

        ratePanelGo.SetActive(false);
        rateAtStorePanelGo.SetActive(false);
        sendFeedbackPanelGo.SetActive(false);

        introPanel.SetActive(false);
        skipButton.SetActive(false);

        audioManager.PlayAmbientMusicMenu();
        UpdateMainButtons();
    }

    public void OpenCustomizeHeroesPanel()
    {
        heroCustomizePanelNameOnly.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -50);
    }

    public void CloseCustomizeHeroesPanel()
    {
        heroCustomizePanelNameOnly.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 600);
    }

    public void OpenAreYouSurePanel()
    {
        audioManager.UiCommonClick();
        areYouSurePanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -212);
    }

    public void CloseAreYouSurePanel()
    {
        audioManager.UiCommonClick();
        areYouSurePanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -820);
    }

    public void SkipIntro()
    {
        skipButton.SetActive(false);
        GameObject.Find("Loading").GetComponent<Text>().enabled = true;
        audioManager.UiCommonClick();

        audioManager.ambientMusicSource.DOFade(0, 0.5f).OnComplete(() =>
        {
            StartNewGame();
        });
    }

    void PlayIntro()
    {
        skipButton.SetActive(true);
        newGameButton.SetActive(false);
        continueButton.SetActive(false);
        exitButton.SetActive(false);
        surveyButtonGo.SetActive(false);
        shareButtonGo.SetActive(false);
        rateButtonGo.SetActive(false);
        facebookButtonGo.SetActive(false);
        aboutMePanelGo.SetActive(false);
        aboutMeButtonGo.SetActive(false);
        buttonChangeProfileGo.SetActive(false);
        indieGogoSmallPanelGO.SetActive(false);
        indieGogoPanelGO.SetActive(false);
        infoBarGo.SetActive(false);
        aspectRatioMessageGo.SetActive(false);

        introPanel.GetComponent<CanvasGroup>().alpha = 0;
        introPanel.SetActive(true);
        introPanel.GetComponent<CanvasGroup>().DOFade(1, 2).OnComplete(() =>
            {
                introTextRT.DOAnchorPosY(382, 40).SetDelay(7).SetEase(Ease.Linear);
            });
        titleText.GetComponent<RectTransform>().DOAnchorPosY(150, 0.5f).SetEase(Ease.InQuad);

        Camera.main.transform.DOLocalMoveZ(68, 48).SetEase(Ease.InQuad)
            .OnComplete(() =>
            {
                audioManager.ambientMusicSource.DOFade(0, 0.5f).OnComplete(() =>
                    {
                        StartNewGame();
                    });
            });
    }

    void StartNewGame()
    {
        DOTween.KillAll();
        audioManager.StopAmbientMusicMenu();
        GameObject.Find("Loading").GetComponent<Text>().enabled = true;
        SaveManager.DeleteSaveFile();
        newGameButton.SetActive(false);
        continueButton.SetActive(false);
        exitButton.SetActive(false);

        leftPlayerStat.avatarIndex = leftAvatarIndex;
        leftPlayerStat.sex = (Stat.Sex)leftAvatarSex;

        rightPlayerStat.avatarIndex = rightAvatarIndex;
        rightPlayerStat.sex = (Stat.Sex)rightAvatarSex;

        SaveManager.NewGame(leftPlayerStat, rightPlayerStat);
    }

    public void ForceNewGameButton()
    {
        audioManager.UiCommonClick();
        newGameButton.SetActive(false);
        continueButton.SetActive(false);
        exitButton.SetActive(false);
        CloseAreYouSurePanel();
        OpenCustomizeHeroesPanel();
    }

    public void SaveCustomizedData()
    {
        if (inputFieldLeft.text != string.Empty)
            leftPlayerStat.name = inputFieldLeft.text;

        if (inputFieldRight.text != string.Empty)
            rightPlayerStat.name = inputFieldRight.text;

        audioManager.UiCommonClick();

        CloseCustomizeHeroesPanel();

        PlayIntro();
    }

    public void NewGame()
    {
        infoBarGo.SetActive(false);
        indieGogoPanelGO.SetActive(false);
        if (SaveManager.IsSaveExists())
        {
            OpenAreYouSurePanel();
        }
        else
        {
            audioManager.UiCommonClick();
            OpenCustomizeHeroesPanel();
        }
    }

    public void OpenIndieGogoPanel()
    {
        indieGogoPanelGO.GetComponent<RectTransform>().anchoredPosition = new Vector2(380, 0);
        indieGogoPanelGO.SetActive(true);
        indieGogoPanelGO.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), 0.3f).SetEase(Ease.OutBack);
    }

    public void CloseIndieGogoPanelButtonClick()
    {
        #if UNITY_ANALYTICS
        Analytics.CustomEvent("CloseMatch3Panel");
        #endif
        PlayerPrefs.SetInt("match3Closed", 1);
        indieGogoPanelGO.SetActive(false);
    }

    public void OpenAboutMePanel()
    {
        #if UNITY_ANALYTICS
        Analytics.CustomEvent("OpenAboutMe");
        #endif
        aboutMePanelGo.GetComponent<RectTransform>().anchoredPosition = new Vector2(1200, 0);
        aboutMePanelGo.SetActive(true);
        aboutMePanelGo.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), 0.3f).SetEase(Ease.OutQuad);
    }

    public void CloseAboutMeButtonClick()
    {
        #if UNITY_ANALYTICS
        Analytics.CustomEvent("CloseAboutMe");
        #endif
        aboutMePanelGo.SetActive(false);
    }

    public void Continue()
    {
        if (SaveManager.IsSaveExists())
        {
            audioManager.UiCommonClick();
            GameObject.Find("Loading").GetComponent<Text>().enabled = true;
            newGameButton.SetActive(false);
            continueButton.SetActive(false);
            exitButton.SetActive(false);

            audioManager.ambientMusicSource.DOFade(0, 0.5f).OnComplete(() =>
                {
                    SaveManager.Load(false);
                });
        }
    }

    public void ShareButtonPress()
    {
        #if UNITY_ANALYTICS
        Analytics.CustomEvent("ShareButtonPress");
        #endif
        new NativeShare()
            .SetSubject("Moonshades").SetText("A bewitching dungeon crawler with the immersive atmosphere of old-school RPG's. https://store.example/apps/details?id=com.example.dungeon_crawler")
            .Share();
    }

    public void RateButtonPress()
    {
        #if UNITY_ANALYTICS
        Analytics.CustomEvent("RateButtonPress");
        #endif
        Application.OpenURL("https://store.example/apps/details?id=com.example.dungeon_crawler");
    }

    public void ExitGame()
    {
        audioManager.UiCommonClick();
        Application.Quit();
    }
    public void GraphicsLevelChanged(int level)
    {
    }
}
