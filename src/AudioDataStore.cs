/*
 * Singleton holding three public clip lists: main menu, in-game and in-game boss.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioDataStore : Singleton<AudioDataStore>
{
    public List<AudioClip> MainMenuBackgroundAudioClipsList;
    public List<AudioClip> InGameAudioClipsList;
    public List<AudioClip> InGameBossAudioClipsList;
}
