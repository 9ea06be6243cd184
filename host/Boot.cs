// The start: does Unity's part for Hoops and no more. It builds the boot scene (the objects that the game's
// code expects already loaded, with the project's real components), tells the engine stand-in what each scene
// name holds (so Application.LoadLevelAdditiveAsync works), and runs the frame loop. Scenes and their art are
// not in the repository: every object here is a blank placeholder carrying the game's own components.
using System;
using UnityEngine;

public static class Boot
{
	// Starts the program as Unity would load its first scene: registers the scenes, builds the boot scene.
	public static GameEngine Start()
	{
		// Scene names are registered before any boot object exists, so a level load asked for
		// while the boot objects wake or start already finds its name.
		RegisterScenes();
		// The Camera goes on the placeholder's CameraPerspective child, not on UICameras itself;
		// Find gives null if the placeholder lacks that child.
		Spawn("UICameras").transform.Find("CameraPerspective").gameObject.AddComponent<Camera>();
		Spawn("SFXManager", typeof(SFXManager));
		Spawn("UILoad", typeof(UILoad));
		// Camera.main finds only cameras tagged MainCamera.
		Spawn("CameraMain", typeof(Camera), typeof(AmplifyColorEffect), typeof(CameraMain)).tag = "MainCamera";
		Spawn("NetworkManager", typeof(NetworkManager));
		Spawn("PhotonNetworkManager", typeof(PhotonNetworkManager));
		Spawn("PhotonRPCWrapper", typeof(PhotonView), typeof(PhotonRPCWrapper), typeof(RPCHandler));
		Spawn("NativeHandler", typeof(NativeHandler), typeof(NotificationManager));
		Spawn("UIAdBanner");	// its component and banner list ship as data (Scenes/UIAdBanner.prefab.json)
		Spawn("UIAdInterstitial", typeof(UIAdInterstitial));
		// GameEngine comes last, so the other boot objects already exist when it wakes (InitData,
		// store requests) and when it starts loading the front end.
		return Spawn("GameEngine", typeof(GameEngine)).GetComponent<GameEngine>();
	}

	// Which root objects and components each scene name holds.
	public static void RegisterScenes()
	{
		Engine.RegisterScene("FE", () =>
		{
			GameObject fe = Spawn("FE");
			// The placeholder is loaded by its full path but named by the last part
			// ("CameraRig/Pivot/FECamera" becomes "FECamera"), then moved under FE's own
			// CameraRig/Pivot.
			Spawn("CameraRig/Pivot/FECamera", typeof(Camera), typeof(AmplifyColorEffect), typeof(GlowCamera), typeof(FECamera3D)).transform.parent = fe.transform.Find("CameraRig/Pivot");
			// FE is added only after its camera is under the rig.
			fe.AddComponent<FE>();
			Spawn("CourtProFE");
		});
		Engine.RegisterScene("UIFE", () =>
		{
			GameObject ui = Spawn("UIFE", typeof(UIFE));
			// the front end's tutorial panels (00_Play .. 04_Destination), which UIFE reaches by TutorialFE.instance
			Spawn("TutorialFE", typeof(TutorialFE)).transform.parent = ui.transform.Find("2D Foreground/Anchor");
			// the overlay's close button and tint blocker each carry one click delegate (HoopsFE.SetCloseDelegate sets it)
			foreach (string button in new[] { "Close", "TintBlocker" })
			{
				// The delegate has no target until one is set, so a click runs nothing before then
				// (Execute returns false).
				ui.transform.Find("2D Foreground/Anchor/OverlayPanel/Common/" + button).GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate());
			}
			ui.transform.Find("2D Foreground/Anchor/MasterPanel/Common/Anchor_BottomLeft/Return").GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(ui.GetComponent<UIFE>(), "OnClick_Return"));
			// the settings grid: each toggle's kind (TOGGLE order), and each slider reports its changes to UIFE
			Transform grid = ui.transform.Find("2D Foreground/Anchor/ScrollPanel_Settings/Grid");
			// A toggle's kind is its index here: 05_Multiplier2x is TOGGLE 0 and 04_Cloth is
			// TOGGLE 3. Reordering this list changes what each toggle does.
			string[] toggles = { "05_Multiplier2x", "07_InfinitePowerups", "06_Multiplier4x", "04_Cloth", "08_VisualFilter", "09_LandscapeMode" };
			for (int i = 0; i < toggles.Length; i++)
			{
				grid.Find(toggles[i]).gameObject.AddComponent<OptionsWidget_Toggle>().Type = (OptionsWidget_Toggle.TOGGLE)i;
			}
			foreach (string slider in new[] { "00_Music OnChange_MusicVolume", "01_SoundFX OnChange_SfxVolume", "02_ShotSensitivity OnChange_ShotSensitivity", "03_TurnSpeed OnChange_TurnSpeed" })
			{
				// Each entry is "row method": "00_Music OnChange_MusicVolume" finds
				// 00_Music/Slider and calls UIFE.OnChange_MusicVolume. Neither part may contain a
				// space.
				string[] parts = slider.Split(' ');
				grid.Find(parts[0] + "/Slider").gameObject.AddComponent<UISlider>().onChange.Add(new EventDelegate(ui.GetComponent<UIFE>(), parts[1]));
			}
		});
		Engine.RegisterScene("TutorialAssets", () => Spawn("TutorialAssets", typeof(TutorialAssets)));
		foreach (string scene in new[] { "GameTuningOneShot", "GameTuning3Baskets", "GameTuningMovingBaskets", "GameTuning3Point" })
		{
			// foreach gives each lambda its own scene. All four scenes spawn an object named
			// GameTuning and differ only in the settings file applied.
			Engine.RegisterScene(scene, () => Engine.ApplySettings(Spawn("GameTuning", typeof(GameTuning)).GetComponent<GameTuning>(), "GameTuning/" + scene));
		}
		// The four asset scenes share the object name GameAssets; only the component type differs.
		Engine.RegisterScene("GameAssetsOneShot", () => Spawn("GameAssets", typeof(GameAssetsOneShot)));
		Engine.RegisterScene("GameAssets3Baskets", () => Spawn("GameAssets", typeof(GameAssets3Baskets)));
		Engine.RegisterScene("GameAssetsMovingBaskets", () => Spawn("GameAssets", typeof(GameAssetsMovingBaskets)));
		Engine.RegisterScene("GameAssets3Point", () => Spawn("GameAssets", typeof(GameAssets3Point)));
		foreach (string venue in new[] { "SE_Asia", "USA_West", "AC_Netherlands", "Practice_Court" })
		{
			// The lambda does not use venue, so every venue builds the same placeholder
			// environment.
			Engine.RegisterScene(venue, () =>
			{
				GameObject environment = Spawn("Environment", typeof(Renown.Environment), typeof(AmbientLight));
				environment.GetComponent<AmbientLight>().ambientLight = new Color(0.4f, 0.4f, 0.4f, 1f);
				environment.transform.Find("Light").gameObject.AddComponent<Light>();
				// the sun's lens flare, which the clutch shot fades out (EnvironmentFader)
				GameObject sun = environment.transform.Find("Sun").gameObject;
				sun.AddComponent<LensFlare>();
				sun.AddComponent<LensFlareFader>();
			});
		}
		Engine.RegisterScene("Game", () => Spawn("Game", typeof(Game)));
	}

	// A scene object: blank placeholder art (answers Find and GetComponent) with the game's components.
	public static GameObject Spawn(string name, params Type[] components)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Scenes/" + name));
		// Keeps the text after the last '/'. A name without one stays whole, since LastIndexOf
		// gives -1 and Substring(0) is used.
		go.name = name.Substring(name.LastIndexOf('/') + 1);
		// Components are added in the order given: a Camera goes in before the components listed
		// after it.
		foreach (Type type in components)
		{
			go.AddComponent(type);
		}
		return go;
	}
}
