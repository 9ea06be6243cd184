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
		RegisterScenes();
		Spawn("UICameras").transform.Find("CameraPerspective").gameObject.AddComponent<Camera>();
		Spawn("SFXManager", typeof(SFXManager));
		Spawn("UILoad", typeof(UILoad));
		Spawn("CameraMain", typeof(Camera), typeof(AmplifyColorEffect), typeof(CameraMain)).tag = "MainCamera";
		Spawn("NetworkManager", typeof(NetworkManager));
		Spawn("PhotonNetworkManager", typeof(PhotonNetworkManager));
		Spawn("PhotonRPCWrapper", typeof(PhotonView), typeof(PhotonRPCWrapper), typeof(RPCHandler));
		Spawn("NativeHandler", typeof(NativeHandler), typeof(NotificationManager));
		Spawn("UIAdBanner", typeof(UIAdBanner));
		Spawn("UIAdInterstitial", typeof(UIAdInterstitial));
		return Spawn("GameEngine", typeof(GameEngine)).GetComponent<GameEngine>();
	}

	// Which root objects and components each scene name holds.
	public static void RegisterScenes()
	{
		Engine.RegisterScene("FE", () =>
		{
			GameObject fe = Spawn("FE");
			Spawn("CameraRig/Pivot/FECamera", typeof(Camera), typeof(AmplifyColorEffect), typeof(GlowCamera), typeof(FECamera3D)).transform.parent = fe.transform.Find("CameraRig/Pivot");
			fe.AddComponent<FE>();
			Spawn("CourtProFE");
		});
		Engine.RegisterScene("UIFE", () => Spawn("UIFE", typeof(UIFE)));
		Engine.RegisterScene("TutorialAssets", () => Spawn("TutorialAssets", typeof(TutorialAssets)));
		foreach (string scene in new[] { "GameTuningOneShot", "GameTuning3Baskets", "GameTuningMovingBaskets", "GameTuning3Point" })
		{
			string name = scene;
			Engine.RegisterScene(name, () => Engine.ApplySettings(Spawn("GameTuning", typeof(GameTuning)).GetComponent<GameTuning>(), "GameTuning/" + name));
		}
		Engine.RegisterScene("GameAssetsOneShot", () => Spawn("GameAssets", typeof(GameAssetsOneShot)));
		Engine.RegisterScene("GameAssets3Baskets", () => Spawn("GameAssets", typeof(GameAssets3Baskets)));
		Engine.RegisterScene("GameAssetsMovingBaskets", () => Spawn("GameAssets", typeof(GameAssetsMovingBaskets)));
		Engine.RegisterScene("GameAssets3Point", () => Spawn("GameAssets", typeof(GameAssets3Point)));
		foreach (string venue in new[] { "SE_Asia", "USA_West", "AC_Netherlands", "Practice_Court" })
		{
			Engine.RegisterScene(venue, () =>
			{
				GameObject environment = Spawn("Environment", typeof(Renown.Environment));
				environment.transform.Find("Light").gameObject.AddComponent<Light>();
			});
		}
		Engine.RegisterScene("Game", () => Spawn("Game", typeof(Game)));
	}

	// A scene object: blank placeholder art (answers Find and GetComponent) with the game's components.
	public static GameObject Spawn(string name, params Type[] components)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Scenes/" + name));
		go.name = name.Substring(name.LastIndexOf('/') + 1);
		foreach (Type type in components)
		{
			go.AddComponent(type);
		}
		return go;
	}
}
