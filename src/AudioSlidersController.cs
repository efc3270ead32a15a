/*
 * Stores the master, music and SFX slider values through FBPP under fixed keys, each defaulting to
 * 1 when unset. The effective music and SFX volumes are the matching slider multiplied by the
 * master slider.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioSlidersController : Singleton<AudioSlidersController>
{
	public System.Action OnSlidersChange;

	public static float GetMasterSlider()
    {
		return FBPP.GetFloat("MasterSliderSetting", 1);
	}

	public static void SetMasterSlider(float vol)
	{
		FBPP.SetFloat("MasterSliderSetting", vol);
	}

	public static float GetMusicVolume()
    {
        // Example: a music slider of 0.5 with a master slider of 0.8 gives a volume of 0.4.
        return GetMusicSlider() * GetMasterSlider();
	}

	public static float GetMusicSlider()
	{
		return FBPP.GetFloat("MusicSliderSetting", 1);
	}

	public static void SetMusicSlider(float vol)
	{
		FBPP.SetFloat("MusicSliderSetting", vol);
	}

	public static float GetSFXVolume()
	{
		return GetSFXSlider() * GetMasterSlider();
	}

	public static float GetSFXSlider()
	{
		return FBPP.GetFloat("SFXSliderSetting", 1);
	}

	public static void SetSFXSlider(float vol)
	{
		FBPP.SetFloat("SFXSliderSetting", vol);
	}
}
