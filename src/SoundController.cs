/*
 * Plays sound effects and background music through one persistent component reachable via the
 * static Instance. PlaySFX maps each SFX value to a source and clip and fires it as a one-shot.
 * PlayBgm swaps the looping music clip and fades it in, and FadeOutBgm fades it back out. Both
 * fades share b_inFade with UpdateEnables, which reads the saved music and effect toggles and sets
 * the music volume only when no fade is running. Losing application focus pauses the game through
 * the GameController's HUD when one exists.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
    /// <summary>
    /// Each value picks one of the six music clips in PlayBgm's switch.
    /// </summary>
    public enum BGM
    {
        TITLE = 0,
        LEVEL_SELECT,
        LEVEL_01,
        LEVEL_02,
        LEVEL_03,
        LEVEL_04
    }

    /// <summary>
    /// Each value picks a source and a clip in PlaySFX's switch.
    /// </summary>
    public enum SFX
    {
        PLAYER_HIT = 0,
        PLAYER_DEATH,
        PLAYER_DASH,
        PLAYER_STOMP,
        PLAYER_UPPER,
        ENEMY_DEATH,
        COIN,
        BTN,
        ENEMY_SLASH,
        ENEMY_BAZUKA,
        TURN_FIRE,
        TURN_ICE,
        B_NOTE,
        A_NOTE,
        S_NOTE,
        TUTORIAL_SHOW,
    }


    //AUX
    public static SoundController Instance;

    //INSPECTOR EXPOSED
    [Header("SFX Sources")]
    public AudioSource audioS_player;
    public AudioSource audioS_enemy;
    public AudioSource audioS_itens;
    public AudioSource audioS_btn;
    public AudioSource audioS_other;
    [Header("Sfx Clips")]
    public AudioClip audioC_playerHit;
    public AudioClip audioC_playerDeath;
    public AudioClip audioC_playerDash;
    public AudioClip audioC_playerStomp;
    public AudioClip audioC_playerUpper;

    public AudioClip audioC_enemyDeath;
    public AudioClip audioC_enemySlash;
    public AudioClip audioC_enemyBazuka;

    public AudioClip audioC_coin;

    public AudioClip audioC_fire;
    public AudioClip audioC_ice;
    public AudioClip audioC_btn;

    public AudioClip audioC_bNote;
    public AudioClip audioC_aNote;
    public AudioClip audioC_sNote;

    public AudioClip audioC_tutorialShow;

    [Header("BGM Source")]
    public AudioSource audioS_bgm;
    [Header("BGMS Clips")]
    public AudioClip audioC_title;
    public AudioClip audioC_levelSelect;
    public AudioClip audioC_level01;
    public AudioClip audioC_level02;
    public AudioClip audioC_level03;
    public AudioClip audioC_level04;


    //AUXS
    private AudioSource audioS_selectedSource;
    private AudioClip audioC_selectedClip;
    /// <summary>
    /// True while a music fade coroutine runs; during that time UpdateEnables leaves the volume to
    /// the fade loop.
    /// </summary>
    private bool b_inFade;
    /// <summary>
    /// Target music volume; a finished fade-in and enabled music are both set to this level.
    /// </summary>
    private float f_bgmVolume = .8f;
    private float f_sfxVolume = 1f;
    private bool b_bgmEnabled = true;
    private bool b_sfxEnabled = true;

    /// <summary>
    /// Instance is overwritten by each new Awake, so a second copy in a later scene takes over the
    /// static reference and the old copy is destroyed.
    /// </summary>
    private void Awake()
    {
        if (Instance != null && Instance != this)
            Destroy(Instance.gameObject);
        Instance = this;

        // The music source loops so a track repeats until PlayBgm swaps it; the effect sources are
        // forced not to loop.
        audioS_bgm.loop = true;
        audioS_player.loop = false;
        audioS_enemy.loop = false;
        audioS_itens.loop = false;
        audioS_btn.loop = false;
        audioS_other.loop = false;

        // Keeps the controller alive across scene loads, which is what lets the static Instance
        // outlive the scene that created it.
        DontDestroyOnLoad(this);

        // Reads the saved toggles once at startup; b_inFade is still false here, so the music
        // volume is set at once.
        UpdateEnables();
    }

    public void PlaySFX(SFX sfx)
    {
        // Screen size in inches (pixels divided by dpi) is only logged; it plays no part in
        // choosing the sound.
        float screenWidth = Screen.width / Screen.dpi;
        float screenHeight = Screen.height / Screen.dpi;
        Debug.Log(screenHeight + " " + screenWidth);
        //SFX DESLIGADOS
        if (!b_sfxEnabled)
            return;

        //AUX
        audioS_selectedSource = null;
        audioC_selectedClip = null;

        // Each group has its own source: player sounds on audioS_player, enemy death, slash and
        // bazuka on audioS_enemy, coin on audioS_itens, button on audioS_btn, and everything else
        // on audioS_other.
        switch (sfx)
        {
            case SFX.PLAYER_HIT:
                audioS_selectedSource = audioS_player;
                audioC_selectedClip = audioC_playerHit;
                break;
            case SFX.PLAYER_DEATH:
                audioS_selectedSource = audioS_player;
                audioC_selectedClip = audioC_playerDeath;
                break;
            case SFX.PLAYER_DASH:
                audioS_selectedSource = audioS_player;
                audioC_selectedClip = audioC_playerDash;
                break;
            case SFX.PLAYER_STOMP:
                audioS_selectedSource = audioS_player;
                audioC_selectedClip = audioC_playerStomp;
                break;
            case SFX.PLAYER_UPPER:
                audioS_selectedSource = audioS_player;
                audioC_selectedClip = audioC_playerUpper;
                break;
            case SFX.ENEMY_DEATH:
                audioS_selectedSource = audioS_enemy;
                audioC_selectedClip = audioC_enemyDeath;
                break;
            case SFX.COIN:
                audioS_selectedSource = audioS_itens;
                audioC_selectedClip = audioC_coin;
                break;
            case SFX.BTN:
                audioS_selectedSource = audioS_btn;
                audioC_selectedClip = audioC_btn;
                break;
            case SFX.ENEMY_SLASH:
                audioS_selectedSource = audioS_enemy;
                audioC_selectedClip = audioC_enemySlash;
                break;
            case SFX.ENEMY_BAZUKA:
                audioS_selectedSource = audioS_enemy;
                audioC_selectedClip = audioC_enemyBazuka;
                break;
            case SFX.TURN_FIRE:
                audioS_selectedSource = audioS_other;
                audioC_selectedClip = audioC_fire;
                break;
            case SFX.TURN_ICE:
                audioS_selectedSource = audioS_other;
                audioC_selectedClip = audioC_ice;
                break;
            case SFX.B_NOTE:
                audioS_selectedSource = audioS_other;
                audioC_selectedClip = audioC_bNote;
                break;
            case SFX.A_NOTE:
                audioS_selectedSource = audioS_other;
                audioC_selectedClip = audioC_aNote;
                break;
            case SFX.S_NOTE:
                audioS_selectedSource = audioS_other;
                audioC_selectedClip = audioC_sNote;
                break;
            case SFX.TUTORIAL_SHOW:
                audioS_selectedSource = audioS_other;
                audioC_selectedClip = audioC_tutorialShow;
                break;
            default:
                break;
        }

        // A clip or source left unassigned in the inspector, or an unmatched enum value, leaves a
        // field null and the call does nothing.
        if (audioS_selectedSource == null || audioC_selectedClip == null)
            return;

        // PlayOneShot lets several clips overlap on the same source instead of cutting off the one
        // already playing.
        audioS_selectedSource.PlayOneShot(audioC_selectedClip);
    }

    public void PlayBgm(BGM bgm)
    {


        audioC_selectedClip = null;

        switch (bgm)
        {
            case BGM.TITLE:
                audioC_selectedClip = audioC_title;
                break;
            case BGM.LEVEL_SELECT:
                audioC_selectedClip = audioC_levelSelect;
                break;
            case BGM.LEVEL_01:
                audioC_selectedClip = audioC_level01;
                break;
            case BGM.LEVEL_02:
                audioC_selectedClip = audioC_level02;
                break;
            case BGM.LEVEL_03:
                audioC_selectedClip = audioC_level03;
                break;
            case BGM.LEVEL_04:
                audioC_selectedClip = audioC_level04;
                break;
            default:
                break;
        }

        // A missing clip returns here, leaving the current track and its volume untouched.
        if (audioC_selectedClip == null)
            return;


        audioS_bgm.clip = audioC_selectedClip;
        // Volume starts at 0 before Play so the new track does not sound at full level before the
        // fade begins.
        audioS_bgm.volume = 0;
        audioS_bgm.Play();
        // Ends any fade in or out still running so only the new fade-in drives the volume; this
        // also stops every other coroutine on this component.
        StopAllCoroutines();
        StartCoroutine(FadeInBGM());
    }

    public System.Collections.IEnumerator FadeInBGM(float aDuration = .6f)
    {
        b_inFade = true;

        // Volume change per second: with aDuration 0.6 the factor grows about 1.67 per second and
        // reaches f_bgmVolume 0.8 after about 0.48 s, so the fade is shorter than aDuration
        // whenever the target is below 1.
        float fadeFactor = 1 / aDuration;

        float factor = 0;

        audioS_bgm.volume = factor;

        while (factor < f_bgmVolume)
        {
            // The toggle is re-checked every frame, so switching music off mid-fade mutes at once
            // while the loop still runs to its end.
            if (b_bgmEnabled)
            {
                audioS_bgm.volume = factor;
            }
            else
            {
                audioS_bgm.volume = 0;
            }

            factor += fadeFactor * Time.deltaTime;


            yield return null;
        }


        // Snaps to the exact target, since the last step usually overshoots f_bgmVolume.
        if (b_bgmEnabled)
        {
            audioS_bgm.volume = f_bgmVolume;
        }
        else
        {
            audioS_bgm.volume = 0;
        }
        // From here UpdateEnables sets the volume directly again.
        b_inFade = false;
    }

    /// <summary>
    /// Only the volume drops; the clip keeps playing at zero until the next PlayBgm.
    /// </summary>
    public void FadeOutBgm()
    {
        StopAllCoroutines();
        StartCoroutine(CoroutineFadeOutBGM());
    }

    private System.Collections.IEnumerator CoroutineFadeOutBGM(float aDuration = .6f)
    {
        b_inFade = true;

        float fadeFactor = 1 / aDuration;

        // Starts from the configured level rather than the current volume, so a fade-out begun mid
        // fade-in first jumps up to f_bgmVolume.
        float factor = f_bgmVolume;

        audioS_bgm.volume = factor;

        while (factor > 0)
        {
            if (b_bgmEnabled)
            {
                audioS_bgm.volume = factor;
            }
            else
            {
                audioS_bgm.volume = 0;
            }

            // With the defaults, 0.8 falls at about 1.67 per second and reaches 0 after about 0.48
            // s.
            factor -= fadeFactor * Time.deltaTime;


            yield return null;
        }

        // Forces exact silence, since the last step can leave the factor slightly below zero.
        audioS_bgm.volume = 0;

        b_inFade = false;
    }

    /// <summary>
    /// Call after the saved toggles change; while a fade runs it only updates the flags, and the
    /// fade loop applies them on its next frame.
    /// </summary>
    public void UpdateEnables()
    {
        b_bgmEnabled = Save.GetBGMEnable();
        b_sfxEnabled = Save.GetSFXEnable();

        if (!b_inFade)
        {
            if (b_bgmEnabled)
            {
                audioS_bgm.volume = f_bgmVolume;
            }
            else
            {
                audioS_bgm.volume = 0;
            }
        }
    }

    /// <summary>
    /// Goes through PlaySFX, so it also obeys the effects toggle.
    /// </summary>
    public void PlayBtn()
    {
        PlaySFX(SFX.BTN);
    }

    /// <summary>
    /// Unity calls this when the application gains or loses focus; only a loss pauses, and the null
    /// checks let it run when no GameController or HUD exists.
    /// </summary>
    void OnApplicationFocus(bool hasFocus)
    {
        if (!hasFocus)
        {
            if (GameController.Instance != null)
            {
                if (GameController.Instance.gameHud_hud != null)
                {
                    GameController.Instance.gameHud_hud.PauseGame();
                }
            }
        }
    }
}
