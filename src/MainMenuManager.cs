/*
 * Main menu controller that initializes ads, restores saved music, sound and language settings
 * onto the persistent audio and language singletons and their toggle icons, and handles the
 * settings panel, mute toggles, language switching and starting the game. Mute flags are stored in
 * SPlayerPrefs as 0 or 1; each toggle flips the live state, swaps the paired on and off images and
 * saves the new value. Scene changes wait for the ScenesFadeController fade before loading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class MainMenuManager : MonoBehaviour
{
    Animator MainMenu;
    public Button MusicOnOffButton;
    public Button SoundsOnOffButton;
    public Button ChangeLanguageButton;
    bool showSettings;
    // Use this for initialization
    void Start()
    {
        MainMenu = GetComponent<Animator>();
        // INITIALIZE APPODEAL:
        // rewarded video = 128
        // interstitial = 1
        GetComponent<MyAdvertisement>().Init();

        bool music_mute;
        bool sound_mute;
        // Any nonzero stored value counts as muted, and a missing key defaults to 0, i.e. unmuted.
        if (SPlayerPrefs.GetInt("MusicMute", 0) == 0) { music_mute = false; } else { music_mute = true; }
        if (SPlayerPrefs.GetInt("SoundsMute", 0) == 0) { sound_mute = false; } else { sound_mute = true; }
        
        // Both singletons must be non-null here or these assignments throw.
        BackgroundMusic.Instance.audioSource.mute = music_mute;
        SoundsControll.Instance.mute_ = sound_mute;

        // Меняем изображение сообразно значениям Мут для громкостей
        Transform MusicOnImage = MusicOnOffButton.transform.FindChild("Images/MusicOnImage");
        Transform MusicOffImage = MusicOnOffButton.transform.FindChild("Images/MusicOffImage");

        Transform SoundsOnImage = SoundsOnOffButton.transform.FindChild("Images/SoundsOnImage");
        Transform SoundsOffImage = SoundsOnOffButton.transform.FindChild("Images/SoundsOffImage");

        Transform LanguageEnImage = ChangeLanguageButton.transform.FindChild("Images/LanguageEnImage");
        Transform LanguageRuImage = ChangeLanguageButton.transform.FindChild("Images/LanguageRuImage");

        // Exactly one image of each pair is left active, so the later toggles, which invert both,
        // stay in step with the mute state.
        if (music_mute) {
            MusicOnImage.gameObject.SetActive(false);
            MusicOffImage.gameObject.SetActive(true);
        } else {
            MusicOnImage.gameObject.SetActive(true);
            MusicOffImage.gameObject.SetActive(false);
        }

        if (sound_mute) {
            SoundsOnImage.gameObject.SetActive(false);
            SoundsOffImage.gameObject.SetActive(true);
        } else {
            SoundsOnImage.gameObject.SetActive(true);
            SoundsOffImage.gameObject.SetActive(false);
        }

        // Without a LanguageManager the English icon is shown, matching that manager's own
        // default.
        if(LanguageManager.Instance) {
            switch (LanguageManager.Instance.CurrentLanguage)
            {
                case LanguageManager.Language.EN:
                    LanguageEnImage.gameObject.SetActive(true);
                    LanguageRuImage.gameObject.SetActive(false);
                    break;
                case LanguageManager.Language.RU:
                    LanguageEnImage.gameObject.SetActive(false);
                    LanguageRuImage.gameObject.SetActive(true);
                    break;
                default:
                    LanguageEnImage.gameObject.SetActive(true);
                    LanguageRuImage.gameObject.SetActive(false);
                    break;
            }
        } else {
            LanguageEnImage.gameObject.SetActive(true);
            LanguageRuImage.gameObject.SetActive(false);
        }
    }
    
    // Запуск игры
    public void StartGame()
    {
        SoundsControll.Instance.PlayButton();
        // Узнаём сколько уровней пройдено
        int levelReached = Achievements.GetLevelReached();
        // Progress 0 means no level has been passed, so scene 1 loads directly; otherwise the
        // player picks from the level select scene.
        if(levelReached == 0) {
            StartCoroutine(LoadFirstLevel());
        } else {
            StartCoroutine(LoadSelectLevelScene()); 
        }
    }

    public void ShowSettings()
    {
        SoundsControll.Instance.PlayButton();
        MainMenu.SetBool("ShowSettings", true);
        // Update reads this flag to decide whether Escape closes the panel or quits.
        showSettings = true;
    }

    public void HideSettings()
    {
        SoundsControll.Instance.PlayButton();
        MainMenu.SetBool("ShowSettings", false);
        showSettings = false;
    }

    public void OpenMyGallery() { }

    public void MuteMusic()
    {
        // The state before the flip decides what is saved: music that was muted becomes audible
        // and stores 0, otherwise 1 is stored.
        bool muteStateMusic = BackgroundMusic.Instance.audioSource.mute;
        BackgroundMusic.Instance.audioSource.mute = !muteStateMusic;
        Transform MusicOnImage = MusicOnOffButton.transform.FindChild("Images/MusicOnImage");
        Transform MusicOffImage = MusicOnOffButton.transform.FindChild("Images/MusicOffImage");
        // Inverting each image's active state depends on the pair starting in opposite states, as
        // set in Start.
        MusicOnImage.gameObject.SetActive(!MusicOnImage.gameObject.activeInHierarchy);
        MusicOffImage.gameObject.SetActive(!MusicOffImage.gameObject.activeInHierarchy);
        if(muteStateMusic) {
            SPlayerPrefs.SetInt("MusicMute", 0);
        } else {
            SPlayerPrefs.SetInt("MusicMute", 1);
        }

        SoundsControll.Instance.PlayButton();
    }

    public void MuteSounds()
    {
        bool muteStateSounds = SoundsControll.Instance.mute_;
        SoundsControll.Instance.mute_ = !muteStateSounds;
        Transform SoundsOnImage = SoundsOnOffButton.transform.FindChild("Images/SoundsOnImage");
        Transform SoundsOffImage = SoundsOnOffButton.transform.FindChild("Images/SoundsOffImage");
        SoundsOnImage.gameObject.SetActive(!SoundsOnImage.gameObject.activeInHierarchy);
        SoundsOffImage.gameObject.SetActive(!SoundsOffImage.gameObject.activeInHierarchy);
        if(muteStateSounds) {
            SPlayerPrefs.SetInt("SoundsMute", 0);
        } else {
            SPlayerPrefs.SetInt("SoundsMute", 1);
        }
        // The click plays after the flip, so unmuting is heard and muting stays silent.
        SoundsControll.Instance.PlayButton();
    }

    // Змінюємо мову у грі
    public void ChangeLanguage()
    {
        Transform LanguageEnImage = ChangeLanguageButton.transform.FindChild("Images/LanguageEnImage");
        Transform LanguageRuImage = ChangeLanguageButton.transform.FindChild("Images/LanguageRuImage");
        // The icons flip before the manager switches language; both follow the same EN and RU
        // toggle, so they stay matched.
        LanguageEnImage.gameObject.SetActive(!LanguageEnImage.gameObject.activeInHierarchy);
        LanguageRuImage.gameObject.SetActive(!LanguageRuImage.gameObject.activeInHierarchy);

        if (LanguageManager.Instance) {
            LanguageManager.Instance.ChangeLanguage();
        }
        // Needs an object named SetText in the scene; its items are relabeled at once in the new
        // language.
        SetText set_txt = GameObject.Find("SetText").GetComponent<SetText>();
        if (set_txt)
        {
            set_txt.setTextForItems();
        }
        SoundsControll.Instance.PlayButton();
	}

    private IEnumerator LoadFirstLevel()
    {
        // beginFade(1) starts fading to opaque and returns fadeSpeed, which is used directly as
        // the wait in seconds, 0.8 by default.
        float fadeTime = GameObject.Find("ScenesFadeController").GetComponent<ScenesFading>().beginFade(1);
        yield return new WaitForSeconds(fadeTime);
        SceneManager.LoadScene("1");
    }

    private IEnumerator LoadSelectLevelScene()
    {
        float fadeTime = GameObject.Find("ScenesFadeController").GetComponent<ScenesFading>().beginFade(1);
        yield return new WaitForSeconds(fadeTime);
        SceneManager.LoadScene("Select level");
    }

    void Update()
    {
        // On mobile, Escape first closes an open settings panel; a press with settings hidden
        // quits the app.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
            // Закрытие настроек по нажатию Escape 
            if (Input.GetKeyDown(KeyCode.Escape) && showSettings) {
                HideSettings();
            // Вывод приложения из фона по нажатию Escape 
            } else if (Input.GetKeyDown(KeyCode.Escape)) {
                Application.Quit();
            }
        }
    }
}
