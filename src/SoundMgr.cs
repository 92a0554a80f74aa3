/*
 * Awake publishes this object as the static Me, adds two AudioSources to it and starts the normal
 * background, so Me and both sources exist only once Awake has run. Every Play* method goes
 * through Play, which does nothing for a clip left unset, and the two that take a name ignore it.
 * PlaySpecialBackground restarts the looping source with the other clip, and Mute keeps both
 * sources in step.
 */
using UnityEngine;

/// <summary>
/// Effects play one-shot on one source, the background loops on another. Mute is kept in
/// PlayerPrefs ("Mute").
/// </summary>
public class SoundMgr : MonoBehaviour
{
    private static SoundMgr me;
    public static SoundMgr Me { get { return me; } }

    public AudioClip background, specialBackground;
    public AudioClip buttonClick, buyItem, unlock, upgrade, levelUp;
    public AudioClip catYell, catCry, catchAnimal, onCollision, getCoin, getStar;
    public AudioClip speedUp, enterCraze, bombDown, bombBlast;

    AudioSource fx, bg;

    void Awake()
    {
        me = this;
        fx = gameObject.AddComponent<AudioSource>();
        bg = gameObject.AddComponent<AudioSource>();
        bg.loop = true;
        // A missing "Mute" key reads as 0, so a first run starts with sound on.
        fx.mute = bg.mute = PlayerPrefs.GetInt("Mute") == 1;
        PlaySpecialBackground(false);
    }

    public void PlaySpecialBackground(bool special)
    {
        bg.clip = special ? specialBackground : background;
        bg.Play();
    }

    public void Mute()
    {
        // Toggles from bg's flag and copies the result to fx, so the two sources always share one
        // mute state.
        fx.mute = bg.mute = !bg.mute;
        PlayerPrefs.SetInt("Mute", bg.mute ? 1 : 0);
    }

    public bool IsMute()
    {
        return bg.mute;
    }

    void Play(AudioClip clip)
    {
        if (clip)
        {
            fx.PlayOneShot(clip);
        }
    }

    public void PlayButtonClick() { Play(buttonClick); }
    public void PlayBuyItem() { Play(buyItem); }
    public void PlayUnlock() { Play(unlock); }
    public void PlayUpgrade() { Play(upgrade); }
    public void PlayLevelUp() { Play(levelUp); }
    public void PlayCatYell() { Play(catYell); }
    public void PlayCatCry() { Play(catCry); }
    public void PlayCatchAnimal(string name) { Play(catchAnimal); }
    public void PlayOnCollision() { Play(onCollision); }
    public void PlayGetCoin() { Play(getCoin); }
    public void PlayGetStar(string name) { Play(getStar); }
    public void PlaySpeedUp() { Play(speedUp); }
    public void PlayEnterCraze() { Play(enterCraze); }
    public void PlayBombDown() { Play(bombDown); }
    public void PlayBombBlast() { Play(bombBlast); }
}
