/*
 * Chooses the post-processing profile and graphics quality level and saves both in PlayerData.
 * Initialize caps the resolution and filters the serialized profiles down to those listed for this
 * platform. It picks the default profile on first run, or the disabled profile where effects are
 * unsupported, and drops low-end Android devices to quality level 0. The saved effects setting is
 * an index into that filtered list, so Initialize must run first; the camera methods call it
 * themselves.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.PostProcessing;
using UnityToolbag;

public class Visual : Singleton<Visual>
{
	/// <summary>
	/// Raised each time SetEffectsProfile saves an index, even when the index equals the current
	/// one.
	/// </summary>
	public Action OnPostProcessingProfileChanged;

	#region Public variables
	public bool PostProcessingEnabled
	{
		get { return availableProfiles[CurrentProfileIndex].Profile != disabledProfile; }
	}

	public bool DynamicShadows
	{
		get { return directionalLight.enabled == true && QualitySettings.shadows != ShadowQuality.Disable; }
	}

	public static bool PostProcessingSupported
	{
		get
		{
			// Starts from the platform setting; the Android checks below can only turn support
			// off, never on.
			bool profileSupport = PlatformDependent.AllowPostProcessing;

			// Check if device compatibility results in turning off PP anyway
			if(PlatformDependent.Android)
			{
				if(SystemInfo.graphicsDeviceType == UnityEngine.Rendering.GraphicsDeviceType.OpenGLES2 // OpenGL ES 2 is not supported
				   || SystemInfo.graphicsDeviceType == UnityEngine.Rendering.GraphicsDeviceType.Null // No graphics device
				   || !SystemInfo.supportsComputeShaders) // Compute Shaders are a crucial requirement!
				{
					profileSupport = false;
				}
			}

			return profileSupport;
		}
	}

	public static bool LowEndDevice
	{
		get
		{
			bool lowEnd = false;

			// Check if device can't handle the game
			if(PlatformDependent.Android)
			{
				if(SystemInfo.graphicsDeviceType == UnityEngine.Rendering.GraphicsDeviceType.OpenGLES2 // OpenGL ES 2 only
				   || SystemInfo.graphicsShaderLevel <= 35 // Shader level requirement
				   || SystemInfo.systemMemorySize < 1819) // ~1.8+ GB (some less ram may be ok), got crashes in some city levels
				{
					lowEnd = true;
				}
			}

			return lowEnd;
		}
	}

	public void Initialize()
	{
		if(initialized)
			return;

		ApplyResolutionCap();

		// Create a list of available profiles for this platform,
		// used to allow players to switch between shaders by clicking the FX setting button
		availableProfiles = new List<ProfileData>();
		foreach(ProfileData profileData in allProfiles)
		{
			// A profile with an empty platform list is never offered, while All matches every
			// platform.
			if(profileData.AvailablePlatforms.Count > 0)
			{
				if(profileData.AvailablePlatforms.Contains(PlatformDependent.Platform.All) || profileData.AvailablePlatforms.Contains(PlatformDependent.CurrentPlatform))
				{
					availableProfiles.Add(profileData);
				}
			}
		}

		// Check if PP is supported
		if(PostProcessingSupported)
		{
			// Use and set to default profile if current value you are using is unset (first run)
			if(PlayerData.EffectsSetting == -1)
			{
				// Runs only while the saved setting is -1; with no profile flagged Default it asks
				// for the disabled profile, which applies only if that profile is in the filtered
				// list.
				SetEffectsProfile(GetDefaultProfile);
			}
		}
		else
		{
			SetEffectsProfile(disabledProfile);
		}

		// If we are dealing with a low end device, set Default quality to low on startup
		if(LowEndDevice)
			SetQualityLevel(0);

		initialized = true;
	}
	#endregion

	#region PP Effects Profile
	public void SetNextEffectsProfile()
	{
		// Wraps past the last profile, so with three profiles index 2 advances to 0.
		int nextIndex = CurrentProfileIndex + 1;
		if(nextIndex >= availableProfiles.Count)
			nextIndex = 0;
		SetEffectsProfile(nextIndex);
	}
	#endregion

	#region Quality Setting
	public void SetNextQualityLevel()
	{
		// Cycles through the quality levels and wraps, so with six levels, level 5 goes to 0.
		int nextIndex = QualitySettings.GetQualityLevel();
		int totalLevels = QualitySettings.names.Length;
		nextIndex++;
		if(nextIndex >= totalLevels)
			nextIndex = 0;
		SetQualityLevel(nextIndex);
	}

	public void SetQualityLevel(int level)
	{
		// Passing true also applies expensive changes such as anti-aliasing at once.
		QualitySettings.SetQualityLevel(level, true);
		PlayerData.QualitySetting = level;

		// Quality level may disable/enable directional light
		UpdateDirectionalLight();
	}

	public string GetCurrentProfileName()
	{
		const string keyPrefix = "settings-fx-"; // Look for localisation key "settings-fx-low" or "settings-fx-off" etc
		if(availableProfiles.Count == 0)
			return keyPrefix + "off"; // If no post processing at all, also use localisation

		// Falls back to the profile's raw Name when the localisation has no text for it.
		string profileName = availableProfiles[CurrentProfileIndex].Name;

		bool found;
		string localizedName = Singleton<Localization>.Instance.LocalizationModel.GetText(keyPrefix + profileName, out found);
		if(found == true)
			return localizedName;
			
		return profileName;
	}

	public string GetCurrentQualityLevelName()
	{
		const string keyPrefix = "settings-graphics-"; // Look for localisation key "settings-graphics-low", etc
		string qualityName = QualitySettings.names[QualitySettings.GetQualityLevel()];

		bool found;
		string localizedName = Singleton<Localization>.Instance.LocalizationModel.GetText(keyPrefix + qualityName, out found);
		if(found == true)
			return localizedName;

		return qualityName;
	}
	#endregion

	public void ApplyPostProcessingProfile(Camera camera)
	{
		if(!initialized)
			Initialize();

		if(camera == null)
			return;

		PostProcessingBehaviour ppBehaviour = camera.gameObject.GetComponent<PostProcessingBehaviour>();
		// Every camera passed in gets the component, even when no profile is available to assign.
		if(ppBehaviour == null)
			ppBehaviour = camera.gameObject.AddComponent<PostProcessingBehaviour>();
			
		if((availableProfiles != null) && (availableProfiles.Count > 0))
		{
			ppBehaviour.profile = availableProfiles[CurrentProfileIndex].Profile;
		}
	}

	public void ApplyPixelizationEffect(Camera camera)
	{
		if(!initialized)
			Initialize();

		if(camera == null)
			return;

		ScreenPixelization pixelizationEffect = camera.gameObject.GetComponent<ScreenPixelization>();
		// Adds the effect while the cheat is active and removes it otherwise, so calling this
		// again after a toggle updates the camera.
		if(Cheat.IsActive(CheatType.Pixelize))
		{
			if(pixelizationEffect == null)
				pixelizationEffect = camera.gameObject.AddComponent<ScreenPixelization>();
			pixelizationEffect.resolution = 5;
		}
		else
		{
			if(pixelizationEffect != null)
				Destroy(pixelizationEffect);
		}
	}

	#region Private variables and methods
	[SerializeField] private PostProcessingProfile disabledProfile;
	[Reorderable, SerializeField] private List<ProfileData> allProfiles;
	private List<ProfileData> availableProfiles;
	
	[SerializeField] private Light directionalLight;
	private const int SCREEN_WIDTH_CAP = 1920; // Width from "Full HD"
	private const int SCREEN_HEIGHT_CAP = 1080; // ..and height
	private bool initialized = false;
	
	private void ApplyResolutionCap()
	{
		// Only the width is checked, and the height keeps the aspect: 2560×1440 becomes 1920 by
		// ceil(1920 / 1.778) = 1080.
		float screenAspect = (float)Screen.currentResolution.width / Screen.currentResolution.height;
		if(Screen.currentResolution.width > SCREEN_WIDTH_CAP)
			Screen.SetResolution(SCREEN_WIDTH_CAP, Mathf.CeilToInt(SCREEN_WIDTH_CAP / screenAspect), true);
	}

	// Quality level may disable/enable directional light
	private void UpdateDirectionalLight()
	{
		directionalLight.enabled = QualitySettings.shadows != ShadowQuality.Disable;
	}

	[System.Serializable]
	public class ProfileData 
	{
		public string Name;
		public bool Default;
		public PostProcessingProfile Profile;
		public List<PlatformDependent.Platform> AvailablePlatforms;
	}

	private PostProcessingProfile GetDefaultProfile
	{
		get
		{
			if(availableProfiles.Count == 0)
				return disabledProfile;

			// The first profile flagged Default wins; with none flagged, the disabled profile is
			// returned.
			var defaultSetting = availableProfiles.Find(x=>x.Default == true);
			if(defaultSetting != null)
				return defaultSetting.Profile;

			return disabledProfile;
		}
	}

	private int CurrentProfileIndex
	{
		get
		{
			// An out-of-range saved index, including the first-run -1, is rewritten to 0, so
			// reading this property can change the saved setting.
			int index = PlayerData.EffectsSetting;
			if(index < 0 || index >= availableProfiles.Count)
			{
				PlayerData.EffectsSetting = 0;
				return 0;
			}
			return index;
		}
	}

	private void SetEffectsProfile(PostProcessingProfile profile)
	{
		// FindIndex gives -1 when the profile is absent, and the overload below ignores that.
		SetEffectsProfile(availableProfiles.FindIndex(x=>x.Profile==profile));
	}

	private void SetEffectsProfile(int index)
	{
		if(index > -1 && index < availableProfiles.Count)
		{
			PlayerData.EffectsSetting = index;

			// Notify listeners the profile has changed
			if(OnPostProcessingProfileChanged != null)
				OnPostProcessingProfileChanged();
		}
	}
	#endregion
}
