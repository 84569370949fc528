using UnityEngine;
using Fabric;
using Ext;

/// <summary>
/// Behaviour which keeps the music/SFX on-off state of Fabric components
/// and provides interface to toggle it.
/// </summary>
public class AudioManager : SingletonMonoBehaviour<AudioManager, SingletonPolicyBase> {
    private bool m_musicState;
    private bool m_sfxState;

    /// <summary>
    /// Returns if the music is on
    /// </summary>
    /// <returns>True if the music is on and false otherwise</returns>
    public bool IsMusicOn() { return m_musicState; }

    /// <summary>
    /// Returns if the SFX is on
    /// </summary>
    /// <returns>True if the SFX is on and false otherwise</returns>
    public bool IsSfxOn() { return m_sfxState; }

    protected override void Awake () {
        base.Awake();
        m_musicState = PlayerPrefs.GetInt("KeyMusic", 1) == 1;
        m_sfxState = PlayerPrefs.GetInt("KeySfx", 1) == 1;
        UpdateAudio();
    }

    /// <summary>
    /// Mutes the music if it is on now.
    /// </summary>
    /// <returns>True if the music state was changed</returns>
    public bool MuteMusic() {
        if (m_musicState) {
            ToggleMusic();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Mutes the SFX if it is on now.
    /// </summary>
    /// <returns>True if the SFX state was changed</returns>
    public bool MuteSfx() {
        if (m_sfxState) {
            ToggleSfx();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Unmutes the music
    /// </summary>
    public void UnmuteMusic() {
        if (!m_musicState) {
            ToggleMusic();
        }
    }

    /// <summary>
    /// Unmutes the SFX
    /// </summary>
    public void UnmuteSfx() {
        if (!m_sfxState) {
            ToggleSfx();
        }
    }

    private void UpdateAudio() {
        Fabric.Component fcMusic = FabricManager.Instance.GetComponentByName("FabricAudio_Music");
        Fabric.Component fcSfx = FabricManager.Instance.GetComponentByName("FabricAudio_Sfx");
        fcMusic.Mute = !m_musicState;
        fcSfx.Mute = !m_sfxState;
    }

    /// <summary>
    /// Toggles the state of the music
    /// </summary>
    public void ToggleMusic() {
        m_musicState = !m_musicState;
        PlayerPrefs.SetInt("KeyMusic", m_musicState ? 1 : 0);
        UpdateAudio();
    }

    /// <summary>
    /// Toggles the state of the SFX
    /// </summary>
    public void ToggleSfx() {
        m_sfxState = !m_sfxState;
        PlayerPrefs.SetInt("KeySfx", m_sfxState ? 1 : 0);
        UpdateAudio();
    }
}
