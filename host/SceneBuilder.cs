// The scene the engine would load, built in code: every object and prefab of the game's one scene with the fields
// its scripts read (blank placeholder art), the buttons wired by persistent calls as the scene file would wire
// them, and one placeholder level that stands for every level slot and the menu level. No game logic lives here.
using System.Collections.Generic;
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// Load is the one-call route; a caller that needs control between steps runs ResetAll, Build and
/// Engine.LoadScene itself in that order, since Build clears nothing on its own. Each build goes
/// through a fresh Builder, so nothing built for one scene is handed to the next.
/// </summary>
public static class SceneBuilder
{
	// ---------------------------------------------------------------- entry points

	/// <summary>
	/// A fresh game: resets the engine, the services and the game's static singletons, builds the scene with
	/// its data folder and loads it (Awake runs). Returns the scene's GameController.
	/// </summary>
	public static GameController Load(string dataPath, bool noAds = false)
	{
		// The reset runs before the data path and the ad switch are assigned, so those two
		// assignments are what this load starts from.
		ResetAll();
		Engine.DataPath = dataPath;
		// With noAds left at its default of false, NoFill is false; true sets NoFill for every ad
		// request of this load.
		AdStandIn.NoFill = noAds;
		// The controller is taken from the builder before the scene is loaded and returned only
		// after LoadScene, so by the time the caller gets it, its Awake has already run.
		GameController gc = Build();
		Engine.LoadScene();
		return gc;
	}

	/// <summary>
	/// Everything a previous scene left behind: the engine's objects, time and input, the services' switches and
	/// the statics the game keeps (GameController.instance, MusicManager.instance, Toast, MessageText, the store).
	/// </summary>
	public static void ResetAll()
	{
		// Engine state is cleared first, then the two service switches, then the statics the
		// game's own classes hold.
		Engine.Reset();
		AdStandIn.Reset();
		StoreStandIn.Reset();
		ResetStatics();
	}

	/// <summary>
	/// Public on its own so a caller can clear the game's statics without touching the engine or
	/// the services. The private fields are reached by name through reflection, and SetStatic skips
	/// a name it cannot find without any error, so renaming one of these fields leaves its old
	/// value in place silently.
	/// </summary>
	public static void ResetStatics()
	{
		// GameController.instance, MusicManager.instance and MessageText.selfObj are reachable
		// from here and are assigned directly; the rest go through SetStatic.
		GameController.instance = null;
		HostPointer.Clear ();
		MusicManager.instance = null;
		// Cleared with the other statics, so the EventSystem built into the next scene is the only
		// one left behind.
		EventSystem.current = null;
		// Toast's flags, timer and cached objects go back to false, zero and null, the values a
		// first load sees, so the next Toast finds no objects from the last scene.
		SetStatic (typeof(Toast), "initialized", false);
		SetStatic (typeof(Toast), "hidden", false);
		SetStatic (typeof(Toast), "updateInCoroutine", false);
		SetStatic (typeof(Toast), "timeLeft", 0f);
		SetStatic (typeof(Toast), "textObj", null);
		SetStatic (typeof(Toast), "selfObj", null);
		SetStatic (typeof(Toast), "selfScript", null);
		SetStatic (typeof(Toast), "imgComponents", null);
		// MessageText is reset the same way; its selfObj is assigned directly two lines below.
		SetStatic (typeof(MessageText), "initialized", false);
		SetStatic (typeof(MessageText), "isActive", false);
		SetStatic (typeof(MessageText), "textObj", null);
		MessageText.selfObj = null;
		// Both store references of the purchaser go back to null, so a new scene starts with no
		// store controller or extension provider.
		SetStatic (typeof(CompleteProject.Purchaser), "m_StoreController", null);
		SetStatic (typeof(CompleteProject.Purchaser), "m_StoreExtensionProvider", null);
	}

	/// <summary>
	/// Looks the field up as static with either visibility and writes it with a null target, as a
	/// static field needs. A missing field is a no-op rather than an exception.
	/// </summary>
	static void SetStatic(System.Type type, string field, object value)
	{
		FieldInfo f = type.GetField (field, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
		if (f != null) {
			f.SetValue (null, value);
		}
	}

	/// <summary>
	/// Builds the prefabs and the scene with Engine.Building set; the caller loads it with Engine.LoadScene().
	/// </summary>
	public static GameController Build()
	{
		// The flag is set before the first object is created and is not cleared here.
		Engine.Building = true;
		// The Builder's shared sprite, physics material, snapshots and cached prefabs therefore
		// belong to this build alone.
		var b = new Builder ();
		return b.BuildAll ();
	}

	// ---------------------------------------------------------------- the scene

	class Builder
	{
		/// <summary>
		/// This single Sprite is given to every Image and SpriteRenderer this builder makes, and to
		/// LevelListItemScript.usualWhiteBckgSprite.
		/// </summary>
		Sprite sprite = new Sprite { name = "Placeholder" };
		/// <summary>
		/// One physics material shared by all three rocket prefabs through
		/// RocketScript.rocketPartMaterial.
		/// </summary>
		PhysicsMaterial2D rocketPartMaterial = new PhysicsMaterial2D { name = "RocketPart" };

		/// <summary>
		/// Null until GameControllerObject assigns it. BuildCanvas and every panel whose buttons
		/// call the canvas read it, so they must run after that assignment.
		/// </summary>
		ToolCanvasScript toolCanvas;
		/// <summary>
		/// Made once in BuildAll and handed to every rocket, so the three rocket prefabs share the
		/// same three snapshots.
		/// </summary>
		AudioMixerSnapshot enginesOff, oneEngineOn, twoEnginesOn;
		/// <summary>
		/// Filled at the top of BuildAll, before Rocket and Level read them; building the scene
		/// first would leave these references null in the rockets and the cannon.
		/// </summary>
		GameObject explosionPrefab, burningPrefab, fireworksPrefab, cannonBallPrefab;

		/// <summary>
		/// Order matters here: the shared snapshots and the prefabs with no scene references come
		/// first, and the scene objects are built after them. The GameController returned is the
		/// one GameControllerObject creates.
		/// </summary>
		public GameController BuildAll()
		{
			// Shared assets and the prefabs that do not point into the scene.
			enginesOff = Snapshot ("EnginesOff");
			// Every rocket takes these three snapshots as its engine-sound states.
			oneEngineOn = Snapshot ("OneEngineOn");
			twoEnginesOn = Snapshot ("TwoEnginesOn");
			// A null parent makes each of these prefabs a root object of its own.
			explosionPrefab = Prefab (ParticlesObject ("Explosion", null, 0, 0));
			GameObject burning = ParticlesObject ("BurningWithSmoke", null, 0, 0);
			// The burning prefab carries FollowObject next to its particles.
			burning.AddComponent<FollowObject> ();
			burningPrefab = Prefab (burning);
			GameObject fireworks = ParticlesObject ("Fireworks", null, 0, 0);
			fireworks.AddComponent<AudioSource> ();
			fireworks.AddComponent<FireworksAudioScript> ();
			fireworksPrefab = Prefab (fireworks);
			// Built here so that Level, which runs later, finds cannonBallPrefab set.
			cannonBallPrefab = Prefab (CannonBall ());

			// The scene, in the order the scene file holds it: music first (GameController's Awake uses it).
			EventSystemObject ();
			// The EventSystem object comes first, then the music manager, then the controller with
			// its canvas and world.
			MusicManagerObject ();
			GameController gc = GameControllerObject ();
			return gc;
		}

		// ------------------------------------------------------------ helpers

		static GameObject Obj(string name, Transform parent, float x = 0, float y = 0)
		{
			// The object is created at the root and is only then parented if a parent is given.
			GameObject go = new GameObject (name);
			if (parent != null) {
				// Passing false keeps the local values, so the position set next is relative to
				// the parent; with no parent, local and world position are the same.
				go.transform.SetParent (parent, false);
			}
			// z is always 0 here. Callers that need depth, such as the camera at -10 or the
			// background planes, overwrite localPosition afterwards.
			go.transform.localPosition = new Vector3 (x, y, 0);
			return go;
		}

		/// <summary>
		/// Given a RectTransform at creation. With the default centred anchors, sizeDelta is the
		/// full size, so the 300 by 80 default gives a 300 by 80 rect centred at (x, y).
		/// </summary>
		static GameObject UI(string name, Transform parent, float w = 300, float h = 80, float x = 0, float y = 0)
		{
			GameObject go = new GameObject (name, typeof(RectTransform));
			if (parent != null) {
				go.transform.SetParent (parent, false);
			}
			RectTransform rt = go.GetComponent<RectTransform> ();
			rt.sizeDelta = new Vector2 (w, h);
			rt.anchoredPosition = new Vector2 (x, y);
			return go;
		}

		/// <summary>
		/// Marks the object and returns that same object, so a call can wrap a builder call and
		/// feed straight into GetComponent.
		/// </summary>
		static GameObject Prefab(GameObject root)
		{
			Engine.MarkPrefab (root);
			return root;
		}

		/// <summary>
		/// Every call makes a new material on the Sprites/Default shader, so two calls with one
		/// name, such as the Platform material used by each platform, give separate materials.
		/// </summary>
		static Material Mat(string name)
		{
			return new Material (Shader.Find ("Sprites/Default")) { name = name };
		}

		/// <summary>
		/// Each call makes a new snapshot, so the music manager's snapshots and the rockets' engine
		/// snapshots are different objects.
		/// </summary>
		static AudioMixerSnapshot Snapshot(string name)
		{
			return new AudioMixerSnapshot { name = name };
		}

		/// <summary>
		/// Every text is 600 by 60, centred at x 0 and set in a dark grey.
		/// TimerScript.TextDefaultColor and LevelListItemScript.usualBlackTextColor use the same
		/// grey.
		/// </summary>
		static Text TextObj(string name, Transform parent, string text = "", float y = 0)
		{
			GameObject go = UI (name, parent, 600, 60, 0, y);
			Text t = go.AddComponent<Text> ();
			t.text = text;
			t.color = new Color (0.2f, 0.2f, 0.2f, 1);
			return t;
		}

		/// <summary>
		/// Uses the builder's shared sprite.
		/// </summary>
		Image ImageOn(GameObject go)
		{
			Image img = go.AddComponent<Image> ();
			img.sprite = sprite;
			return img;
		}

		/// <summary>
		/// A button (Image, Button) wired by a persistent call to target.method, as the scene file does; with a
		/// label, a child Text named after the button.
		/// </summary>
		Button ButtonObj(string name, Transform parent, Object target, string method, string label = null, float y = 0)
		{
			// Every button is 300 by 80 at x 0 and has an Image with the shared sprite under its
			// Button.
			GameObject go = UI (name, parent, 300, 80, 0, y);
			ImageOn (go);
			Button button = go.AddComponent<Button> ();
			// A null target leaves the button with no persistent call; the panel's own script is
			// then the only thing that can act on it.
			if (target != null) {
				button.onClick.AddPersistentListener (target, method);
			}
			// A null label adds no child, while string.Empty still adds an empty one.
			// HardcoreButton, with string.Empty, gets a HardcoreButtonLabel child; PlayButton,
			// with null, gets no text child at all.
			if (label != null) {
				TextObj (name + "Label", go.transform, label);
			}
			return button;
		}

		/// <summary>
		/// Adds only the particle system; no settings are given here, so callers that need any set
		/// them after.
		/// </summary>
		static GameObject ParticlesObject(string name, Transform parent, float x, float y)
		{
			GameObject go = Obj (name, parent, x, y);
			go.AddComponent<ParticleSystem> ();
			return go;
		}

		/// <summary>
		/// The clip is new, named after the object and carries only a length; loop is true for
		/// music and ambience and false for one-shot sounds.
		/// </summary>
		static AudioSource AudioObject(string name, Transform parent, bool loop, float length)
		{
			AudioSource source = Obj (name, parent).AddComponent<AudioSource> ();
			source.loop = loop;
			source.clip = new AudioClip { name = name, length = length };
			return source;
		}

		/// <summary>
		/// Size and offset are in the object's local units, so a scaled object scales its box with
		/// it.
		/// </summary>
		static BoxCollider2D Box(GameObject go, float w, float h, bool trigger = false, float ox = 0, float oy = 0)
		{
			BoxCollider2D box = go.AddComponent<BoxCollider2D> ();
			box.size = new Vector2 (w, h);
			box.offset = new Vector2 (ox, oy);
			box.isTrigger = trigger;
			return box;
		}

		/// <summary>
		/// The numbers are read as x, y pairs. Integer division drops a trailing odd value, so 9
		/// numbers give 4 points; the title's 8 numbers make the four corners of a 12 by 2
		/// rectangle.
		/// </summary>
		static PolygonCollider2D Polygon(GameObject go, params float[] xy)
		{
			PolygonCollider2D poly = go.AddComponent<PolygonCollider2D> ();
			Vector2[] points = new Vector2[xy.Length / 2];
			for (int i = 0; i < points.Length; i++) {
				points [i] = new Vector2 (xy [2 * i], xy [2 * i + 1]);
			}
			poly.points = points;
			return poly;
		}

		/// <summary>
		/// The mesh starts empty and is named after the object. The material may be null, as the
		/// sun glow and the rock pass.
		/// </summary>
		static MeshRenderer MeshObject(GameObject go, Material material)
		{
			go.AddComponent<MeshFilter> ().sharedMesh = new Mesh { name = go.name };
			MeshRenderer mr = go.AddComponent<MeshRenderer> ();
			mr.sharedMaterial = material;
			return mr;
		}

		/// <summary>
		/// The material defaults to null; only the platforms pass one.
		/// </summary>
		SpriteRenderer SpriteOn(GameObject go, Material material = null)
		{
			SpriteRenderer sr = go.AddComponent<SpriteRenderer> ();
			sr.sprite = sprite;
			sr.sharedMaterial = material;
			return sr;
		}

		// ------------------------------------------------------------ event system and music

		static void EventSystemObject()
		{
			// HostPointer sits on the same object as the EventSystem.
			GameObject go = Obj ("EventSystem", null);
			go.AddComponent<EventSystem> ();
			go.AddComponent<HostPointer> ();
		}

		/// <summary>
		/// Every clip, mixer and snapshot the music manager reads is made here and parented under
		/// its object.
		/// </summary>
		static MusicManager MusicManagerObject()
		{
			GameObject go = Obj ("MusicManager", null);
			MusicManager mm = go.AddComponent<MusicManager> ();
			// Two separate mixers, one for the master output and one for music.
			AudioMixer master = new AudioMixer { name = "MasterMixer" };
			AudioMixer musicMixer = new AudioMixer { name = "MusicMixer" };
			mm.masterAudioMixer = master;
			mm.masterMusicMixer = musicMixer;
			mm.audioSoundsNormal = Snapshot ("SoundsNormal");
			mm.audioSoundsMute = Snapshot ("SoundsMute");
			mm.snapshotMusicOff = Snapshot ("MusicOff");
			mm.snapshotMusicIntro = Snapshot ("MusicIntro");
			mm.snapshotMusicGame = Snapshot ("MusicGame");
			mm.snapshotAmbienceDay = Snapshot ("AmbienceDay");
			mm.snapshotAmbienceNight = Snapshot ("AmbienceNight");
			// Click, trigger, success, fireworks and countdown do not loop; the two music sources
			// and the three ambience sources do.
			mm.audioClick = AudioObject ("AudioClick", go.transform, false, 0.1f);
			mm.audioTrigger = AudioObject ("AudioTrigger", go.transform, false, 0.5f);
			mm.audiosourceMusicIntro = AudioObject ("MusicIntro", go.transform, true, 60f);
			mm.audiosourceGameMusic = AudioObject ("GameMusic", go.transform, true, 60f);
			mm.audiosourceWind = AudioObject ("Wind", go.transform, true, 20f);
			mm.audiosourceBirds = AudioObject ("Birds", go.transform, true, 20f);
			mm.audiosourceCrickets = AudioObject ("Crickets", go.transform, true, 20f);
			mm.audioSourceSuccess = AudioObject ("Success", go.transform, false, 2f);
			mm.audioSourceFireworks = AudioObject ("FireworksSound", go.transform, false, 3f);
			mm.audioCountdown = AudioObject ("Countdown", go.transform, false, 0.3f);
			return mm;
		}

		// ------------------------------------------------------------ GameController, camera and the world

		GameController GameControllerObject()
		{
			// The canvas comes first: its script keeps where the scene puts the back button.
			GameObject canvasGo = UI ("ToolCanvas", null, 1920, 1080);
			// The canvas script is assigned to the builder field immediately, before any button
			// that calls it is made.
			canvasGo.AddComponent<Canvas> ();
			// This assignment has to stay ahead of BuildCanvas and the panel builders, which wire
			// buttons to toolCanvas.
			toolCanvas = canvasGo.AddComponent<ToolCanvasScript> ();

			// The GameController object doubles as the camera. Its z of -10 matches
			// cameraZPosition below.
			GameObject go = Obj ("GameController", null, 0, 0);
			go.transform.localPosition = new Vector3 (0, 0, -10);
			// The MainCamera tag is what Camera.main looks for.
			go.tag = "MainCamera";
			Camera cam = go.AddComponent<Camera> ();
			cam.orthographic = true;
			// 12 is the same value as cameraMenuSize, the size the menu uses.
			cam.orthographicSize = 12;
			UnityStandardAssets.ImageEffects.BlurOptimized blur = go.AddComponent<UnityStandardAssets.ImageEffects.BlurOptimized> ();
			blur.blurSize = 3f;
			// The blur exists from the start but is switched off.
			blur.enabled = false;
			GoogleAnalyticsV4 ga = go.AddComponent<GoogleAnalyticsV4> ();
			ga.bundleVersion = "1.0";
			CompleteProject.Purchaser purchaser = go.AddComponent<CompleteProject.Purchaser> ();
			GMA gma = go.AddComponent<GMA> ();
			// GameController is added last on this object, after the camera, blur, analytics,
			// purchaser and GMA it refers to, and its fields are filled only after it exists.
			GameController gc = go.AddComponent<GameController> ();

			// The engine's serializer gives a [Serializable] field an empty instance, never null; Awake reads
			// global.rocketSkin (the menu level's rocket) before it loads the settings.
			gc.global = (Global)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject (typeof(Global));
			gc.googleAnalytics = ga;
			gc.purchaser = purchaser;
			gc.gma = gma;
			gc.ToolCanvas = toolCanvas;
			// The camera sizes, speeds and shake values below are plain numbers; standard and
			// focus sizes are both 10, and the default speed equals cameraSpeed at 40.
			gc.isDebug = false;
			gc.updateBackground = true;
			gc.cameraStandartSize = 10f;
			gc.cameraCloseUpSize = 6f;
			gc.cameraMenuSize = 12f;
			gc.cameraWorkshopSize = 5f;
			gc.cameraZPosition = -10f;
			gc.shakeDuration = 0.6f;
			gc.shakeSpeed = 8f;
			gc.shakeMagnitude = 0.6f;
			gc.cameraFocusSize = 10f;
			gc.cameraPadding = new Vector3 (0, 3, 0);
			gc.camerPaddingForRocket = new Vector3 (0, 3, 0);
			gc.cameraDefaultSpeed = 40f;
			gc.cameraMenuSpeed = 60f;
			gc.cameraSpeed = 40f;
			gc.PlatformAmbientImitationMaterial = Mat ("PlatformAmbientImitation");

			// Where the menus look.
			gc.camSettingsPosition = Obj ("CamSettingsPosition", null, 40, 30);
			gc.camLevelSelectPosition = Obj ("CamLevelSelectPosition", null, -40, 30);
			gc.camWorkshopPosition = Obj ("CamWorkshopPosition", null, 0, 4);

			// The world must come before the canvas: BuildCanvas reads nothing from the world, but
			// the controller's fields for both are filled in this order.
			BuildWorld (gc, cam);
			BuildCanvas (gc, canvasGo);

			// World-space canvas: the compass distance and the hints.
			GameObject worldCanvas = UI ("UICanvasWorldSpace", null, 1920, 1080);
			worldCanvas.AddComponent<Canvas> ();
			gc.UICanvasWorldSpace = worldCanvas;
			Text compass = TextObj ("CompassText", worldCanvas.transform);
			// The compass text starts hidden.
			compass.gameObject.SetActive (false);
			gc.CompassText = compass;

			// Prefabs GameController instantiates.
			gc.UIHintPrefab = Prefab (Hint ());
			gc.landingPSprefab = Prefab (LandingPad ());
			gc.BlockyNumbersTimerPrefab = Prefab (Countdown ());
			gc.triggerExplosionGoodPrefab = Prefab (ParticlesObject ("TriggerExplosionGood", null, 0, 0));
			gc.triggerExplosionEvilPrefab = Prefab (ParticlesObject ("TriggerExplosionEvil", null, 0, 0));
			// The three rockets differ only in the skin value, which sets rocketType and the body
			// mesh colours.
			gc.prefabRocketUsual = Prefab (Rocket ("RocketUsual", RocketSkin.UsualSkin));
			gc.prefabRocketCosmic = Prefab (Rocket ("RocketCosmic", RocketSkin.CosmicSkin));
			gc.prefabRocketTelekinetic = Prefab (Rocket ("RocketTelekinetic", RocketSkin.TelekineticSkin));

			// One level object serves the menu field and every level slot.
			GameObject level = Prefab (Level ());
			gc.prefabLevelMenu = level;
			// GetFields() with no arguments returns the public fields. Any one whose name starts
			// with lvlPrfb and whose type is GameObject gets the same level, so a new slot field
			// with that prefix is filled without further code, while a field of any other type is
			// left alone.
			foreach (FieldInfo f in typeof(GameController).GetFields ()) {
				if (f.Name.StartsWith ("lvlPrfb") && f.FieldType == typeof(GameObject)) {
					f.SetValue (gc, level);
				}
			}
			return gc;
		}

		/// <summary>
		/// Parallax planes, Earth and Mars with their suns, the sky, the bottom clouds and the title.
		/// </summary>
		void BuildWorld(GameController gc, Camera cam)
		{
			// This one material is given to the sky mesh and, as SpriteDiffuseGradientMaterial, to
			// both suns.
			Material skyMaterial = Mat ("SkyGradient");
			GameObject[] planes = new GameObject[5];
			// The loop sets z to 50 - 10i, so BackgroundPlane1 sits at z 50 and BackgroundPlane5
			// at z 10, all of them in front of the camera at -10.
			for (int i = 0; i < 5; i++) {
				planes [i] = Obj ("BackgroundPlane" + (i + 1), null, 0, 0);
				planes [i].transform.localPosition = new Vector3 (0, 0, 50 - i * 10);
			}
			gc.backgroundPlane1 = planes [0];
			gc.backgroundPlane2 = planes [1];
			gc.backgroundPlane3 = planes [2];
			gc.backgroundPlane4 = planes [3];
			gc.backgroundPlane5 = planes [4];

			// The sky follows the camera on the last plane; GameController sizes it to the view.
			GameObject sky = Obj ("Sky", planes [4].transform);
			MeshObject (sky, skyMaterial);
			gc.skyObject = sky;

			// In each list the far ridge is on plane 2 and comes first, and the near ridge is on
			// plane 1 and comes second.
			gc.bckgListMountainsEarth = new List<PolygonMesh> {
				Mountains ("MountainsEarthFar", planes [1].transform, new Color (0.45f, 0.6f, 0.75f), new Color (0.6f, 0.75f, 0.85f)),
				Mountains ("MountainsEarthNear", planes [0].transform, new Color (0.3f, 0.5f, 0.35f), new Color (0.45f, 0.6f, 0.45f))
			};
			gc.bckgListMountainsMars = new List<PolygonMesh> {
				Mountains ("MountainsMarsFar", planes [1].transform, new Color (0.7f, 0.45f, 0.3f), new Color (0.8f, 0.55f, 0.4f)),
				Mountains ("MountainsMarsNear", planes [0].transform, new Color (0.55f, 0.3f, 0.2f), new Color (0.65f, 0.4f, 0.3f))
			};
			// Both bottom rectangles sit on plane 1 at y -12, the same spot; each has a sprite.
			gc.bottomRectEarth = Obj ("BottomRectEarth", planes [0].transform, 0, -12);
			SpriteOn (gc.bottomRectEarth);
			gc.bottomRectMars = Obj ("BottomRectMars", planes [0].transform, 0, -12);
			SpriteOn (gc.bottomRectMars);

			// Both suns are on plane 4. Only the last argument differs, and it changes only their
			// day colours.
			gc.sunScriptEarth = Sun ("SunEarth", planes [3].transform, skyMaterial, false);
			gc.sunScriptMars = Sun ("SunMars", planes [3].transform, skyMaterial, true);
			// The day-night cycle and the ambience read it before any background is chosen.
			gc.sunScript = gc.sunScriptEarth;
			// Earth is the starting background, which matches the sunScript chosen just above.
			gc.activeBackground = GameController.Background.Earth;

			// The bottom clouds: their first tile is the floor the camera never looks below.
			GameObject clouds = Obj ("CloudsBottomTiling", planes [2].transform, 0, -20);
			clouds.transform.localPosition = new Vector3 (0, -20, 0);
			GameObject tile = ParticlesObject ("CloudsBottomTile", clouds.transform, 0, 0);
			ParticleSystem tilePs = tile.GetComponent<ParticleSystem> ();
			// Each particle lives 10 seconds and starts at speed 4.
			tilePs.startLifetime = 10f;
			tilePs.startSpeed = 4f;
			CloudsParallaxTiling tiling = tile.AddComponent<CloudsParallaxTiling> ();
			tiling.cam = cam;
			gc.CloudsBottomTiling = clouds;

			// The game's title over the idle main menu: an extruded polygon, shown by GameController.
			GameObject title = Obj ("LCTitle", null, 0, 8);
			GameObject titleMesh = Obj ("LCTitleMesh", title.transform);
			Polygon (titleMesh, -6, -1, 6, -1, 6, 1, -6, 1);
			PolygonMeshExtrude extrude = titleMesh.AddComponent<PolygonMeshExtrude> ();
			extrude.material = Mat ("Title");
			extrude.meshColor = Color.white;
			extrude.meshColor2 = new Color (0.9f, 0.9f, 0.9f);
			gc.lcTitleMeshScript = title.AddComponent<LCTitleMeshScript> ();
			// Deactivated after its script is attached, so the title starts hidden.
			title.SetActive (false);
		}

		/// <summary>
		/// Each ridge sits at y -8 on its plane. The nine outline points run from x -60 to 60, with
		/// both ends at y -10 and the ridge line between them.
		/// </summary>
		PolygonMesh Mountains(string name, Transform parent, Color top, Color bottom)
		{
			GameObject go = Obj (name, parent, 0, -8);
			Polygon (go, -60, -10, -40, 2, -25, -3, -10, 6, 5, -1, 20, 4, 35, -2, 60, 3, 60, -10);
			// MeshFilter and MeshRenderer go on first, so PolygonMesh finds both when it is added.
			go.AddComponent<MeshFilter> ();
			go.AddComponent<MeshRenderer> ();
			PolygonMesh pm = go.AddComponent<PolygonMesh> ();
			pm.material = Mat (name);
			pm.sortinLayerName = "Background";
			pm.topColor = top;
			pm.bottomColor = bottom;
			return pm;
		}

		/// <summary>
		/// Both the Earth and Mars sun are built here; only the day colours depend on mars.
		/// </summary>
		SunScript Sun(string name, Transform parent, Material skyMaterial, bool mars)
		{
			GameObject go = Obj (name, parent);
			SunScript sun = go.AddComponent<SunScript> ();
			// Starting curTime at 96 of a 240 cycle places the clock at 0.4 of the way through.
			sun.dayNightLength = 240f;
			sun.curTime = 96f;
			sun.distanceFromCenterToSunMoon = 14f;
			// The pivot is at y -6, the sun 14 above it at 8 and the moon 14 below it at -20. That
			// 14 is the same as distanceFromCenterToSunMoon.
			sun.sunRotatinPivotPoint = Obj ("SunPivot", go.transform, 0, -6);
			sun.sunObject = Obj ("Sun", go.transform, 0, 8);
			sun.moonObject = Obj ("Moon", go.transform, 0, -20);
			sun.stars = ParticlesObject ("Stars", go.transform, 0, 0).GetComponent<ParticleSystem> ();
			// Two front clouds, one on each side of the sun object.
			sun.cloudsList = new List<ParticleSystem> {
				ParticlesObject ("CloudFront1", go.transform, -10, 5).GetComponent<ParticleSystem> (),
				ParticlesObject ("CloudFront2", go.transform, 12, 6).GetComponent<ParticleSystem> ()
			};

			// Glow, flare and texture are children of the sun object, so they move with it.
			sun.SunGlowObject = Obj ("SunGlow", sun.sunObject.transform);
			MeshObject (sun.SunGlowObject, null);
			sun.SunFlareObject = Obj ("SunFlare", sun.sunObject.transform);
			sun.sunFlareSR = SpriteOn (sun.SunFlareObject);
			sun.SunTextureObject = Obj ("SunTexture", sun.sunObject.transform);
			// The texture has both a sprite, on its own child, and a mesh on the texture object
			// itself, each stored in a separate field.
			sun.sunTextureSR = SpriteOn (Obj ("SunTextureSprite", sun.SunTextureObject.transform));
			sun.sunTextureMR = MeshObject (sun.SunTextureObject, Mat ("SunTexture"));
			// The moon's glow: a soft disc that CircleMeshScript builds, tinted with the moon's colour.
			sun.MoonGlowObject = Obj ("MoonGlow", sun.moonObject.transform);
			// The glow disc is four times the moon's unit scale and is built from 32 vertices.
			sun.MoonGlowObject.transform.localScale = new Vector3 (4, 4, 1);
			CircleMeshScript glow = sun.MoonGlowObject.AddComponent<CircleMeshScript> ();
			glow.meshFilter = sun.MoonGlowObject.AddComponent<MeshFilter> ();
			glow.meshRenderer = sun.MoonGlowObject.AddComponent<MeshRenderer> ();
			glow.numberOfVertices = 32;
			glow.sortinLayerName = "Background";
			glow.material = Mat ("MoonGlow");
			sun.MoonTextureObject = Obj ("MoonTexture", sun.moonObject.transform);
			sun.moonTextureMR = MeshObject (sun.MoonTextureObject, Mat ("MoonTexture"));
			sun.moonTextureColor = new Color (0.95f, 0.95f, 0.9f, 1);
			sun.moonSize = new Vector2 (1.5f, 1.5f);
			sun.glowSunMaterial = Mat ("SunGlow");
			sun.glowMoonMaterial = Mat ("MoonGlow");
			sun.SpriteDiffuseGradientMaterial = skyMaterial;

			// Placeholder palette: Mars is warmer.
			Color dayTop = mars ? new Color (0.8f, 0.6f, 0.45f) : new Color (0.3f, 0.55f, 0.9f);
			Color dayBottom = mars ? new Color (0.95f, 0.8f, 0.65f) : new Color (0.7f, 0.85f, 1f);
			Color nightTop = new Color (0.02f, 0.03f, 0.1f), nightBottom = new Color (0.08f, 0.1f, 0.2f);
			Color dawnTop = new Color (0.4f, 0.3f, 0.5f), dawnBottom = new Color (1f, 0.6f, 0.4f);
			sun.sky_nightColorTop = nightTop;
			sun.sky_nightColorBottom = nightBottom;
			// Lerp at 0.5 is the midpoint. The dawn-begin top is halfway from night (0.02, 0.03,
			// 0.1) to dawn (0.4, 0.3, 0.5), which gives (0.21, 0.165, 0.3).
			sun.sky_dawnBeginColorTop = Color.Lerp (nightTop, dawnTop, 0.5f);
			sun.sky_dawnBeginColorBottom = Color.Lerp (nightBottom, dawnBottom, 0.5f);
			sun.sky_dawnMiddleColorTop = dawnTop;
			sun.sky_dawnMiddleColorBottom = dawnBottom;
			sun.sky_postDawnBeginColorTop = Color.Lerp (dawnTop, dayTop, 0.5f);
			sun.sky_postDawnBeginColorBottom = Color.Lerp (dawnBottom, dayBottom, 0.5f);
			sun.sky_dayBeginColorTop = dayTop;
			sun.sky_dayBeginColorBottom = dayBottom;
			// The day-middle top moves 10% toward night. For Earth, (0.3, 0.55, 0.9) becomes
			// (0.272, 0.498, 0.82); the day-middle bottom stays the same as the day start.
			sun.sky_dayMiddleColorTop = Color.Lerp (dayTop, nightTop, 0.1f);
			sun.sky_dayMiddleColorBottom = dayBottom;
			sun.ambient_nightColor = new Color (0.2f, 0.2f, 0.35f);
			sun.ambient_dayColor = new Color (0.9f, 0.9f, 0.9f);
			sun.ambient_dawnBeginColor = new Color (0.4f, 0.35f, 0.45f);
			sun.ambient_dawnMiddleColor = new Color (0.8f, 0.55f, 0.45f);
			sun.ambient_postDawnBeginColor = new Color (0.85f, 0.75f, 0.7f);
			// Glow and flare alpha climbs 0 at night, 0.3 at dawn begin, 0.6 at dawn middle, 0.8
			// after dawn and 1 by day, while the sun texture stays opaque throughout.
			sun.sunGlow_nightColor = new Color (1, 0.5f, 0.2f, 0);
			sun.sunFlare_nightColor = new Color (1, 0.5f, 0.2f, 0);
			sun.sunTexture_nightColor = new Color (1, 0.4f, 0.2f, 1);
			sun.sunGlow_dawnBeginColor = new Color (1, 0.5f, 0.2f, 0.3f);
			sun.sunFlare_dawnBeginColor = new Color (1, 0.5f, 0.2f, 0.3f);
			sun.sunTexture_dawnBeginColor = new Color (1, 0.5f, 0.25f, 1);
			sun.sunGlow_dawnMiddleColor = new Color (1, 0.6f, 0.3f, 0.6f);
			sun.sunFlare_dawnMiddleColor = new Color (1, 0.6f, 0.3f, 0.6f);
			sun.sunTexture_dawnMiddleColor = new Color (1, 0.7f, 0.4f, 1);
			sun.sunGlow_postDawnBeginColor = new Color (1, 0.8f, 0.5f, 0.8f);
			sun.sunFlare_postDawnBeginColor = new Color (1, 0.8f, 0.5f, 0.8f);
			sun.sunTexture_postDawnBeginColor = new Color (1, 0.85f, 0.6f, 1);
			sun.sunGlow_dayColor = new Color (1, 1, 0.8f, 1);
			sun.sunFlare_dayColor = new Color (1, 1, 0.8f, 1);
			sun.sunTexture_dayBeginEndColor = new Color (1, 0.95f, 0.7f, 1);
			sun.sunTexture_dayMiddleColor = new Color (1, 1, 0.9f, 1);
			// The moon glow goes from alpha 0.5 at dawn begin to 0 at dawn middle.
			sun.moonGlow_dawnBeginColor = new Color (0.8f, 0.8f, 1, 0.5f);
			sun.moonGlow_dawnMiddleColor = new Color (0.8f, 0.8f, 1, 0);
			sun.platformAmbient_nightColor = new Color (0.25f, 0.25f, 0.4f);
			sun.platformAmbient_dawnBeginColor = new Color (0.45f, 0.4f, 0.5f);
			sun.platformAmbient_dawnMiddleColor = new Color (0.8f, 0.6f, 0.5f);
			sun.platformAmbient_postDawnBeginColor = new Color (0.9f, 0.8f, 0.75f);
			sun.platformAmbient_dayBeginColor = new Color (0.95f, 0.95f, 0.95f);
			sun.platformAmbient_dayMiddleColor = Color.white;
			return sun;
		}

		// ------------------------------------------------------------ the UI canvas

		void BuildCanvas(GameController gc, GameObject canvasGo)
		{
			Transform canvas = canvasGo.transform;
			ToolCanvasScript tc = toolCanvas;

			// Play, settings, about and workshop are stacked at y 0, -120, -240 and -360, each
			// calling its handler on the canvas script.
			tc.PlayButton = ButtonObj ("PlayButton", canvas, tc, "PlayButtonTouched", null, 0);
			tc.SettingsButton = ButtonObj ("SettingsButton", canvas, tc, "SettingsButtonTouched", null, -120);
			// Settings, about and workshop each carry a CanvasGroup; Play does not.
			tc.SettingsButton.gameObject.AddComponent<CanvasGroup> ();
			tc.AboutButton = ButtonObj ("AboutButton", canvas, tc, "AboutButtonTouched", null, -240);
			tc.AboutButton.gameObject.AddComponent<CanvasGroup> ();
			tc.WorkshopButton = ButtonObj ("WorkshopButton", canvas, tc, "WorkshopButtonTouched", null, -360);
			tc.WorkshopButton.gameObject.AddComponent<CanvasGroup> ();
			// The back button is 120 square at (-880, 460), so it spans x -940 to -820 and y 400
			// to 520. That leaves it 20 units inside the top-left corner of the 1920 by 1080
			// canvas, the same 20 as pauseButtonMargin.
			tc.BackButton = ButtonObj ("BackButton", canvas, tc, "BackButtonTouched", null, 0);
			RectTransform backRt = tc.BackButton.GetComponent<RectTransform> ();
			backRt.sizeDelta = new Vector2 (120, 120);
			backRt.anchoredPosition = new Vector2 (-880, 460);
			tc.BackButton.gameObject.SetActive (false);
			// Built with an empty label child and hidden, like the back button.
			tc.HardcoreButton = ButtonObj ("HardcoreButton", canvas, tc, "HardcoreButtonTouched", string.Empty, -460);
			tc.HardcoreButton.gameObject.SetActive (false);
			tc.pauseButtonMargin = 20f;

			// The toast: a background image, a second overlay image and the text.
			GameObject toastGo = UI ("Toast", canvas, 900, 120, 0, 380);
			Image toastBackground = ImageOn (toastGo);
			toastBackground.color = new Color (1, 1, 1, 0.9f);
			Image toastOverlay = ImageOn (UI ("ToastOverlay", toastGo.transform, 900, 120));
			// The overlay is black at an alpha of 40 out of 255.
			toastOverlay.color = new Color (0, 0, 0, 40f / 255f);
			Toast toast = toastGo.AddComponent<Toast> ();
			// The toast's text is a child, so it sits on top of both images.
			toast.text = TextObj ("ToastText", toastGo.transform);
			gc.toast = toast;

			// The line of instructions in the middle of the screen.
			GameObject messageGo = UI ("MessageText", canvas, 1200, 100, 0, 200);
			Text messageLabel = messageGo.AddComponent<Text> ();
			messageGo.AddComponent<CanvasGroup> ();
			MessageText message = messageGo.AddComponent<MessageText> ();
			message.text = messageLabel;
			messageGo.SetActive (false);
			gc.messageText = message;

			// The game timer: background image, time, split and best time.
			GameObject timerGo = UI ("Timer", canvas, 85, 50, 0, 500);
			ImageOn (timerGo);
			TimerScript timer = timerGo.AddComponent<TimerScript> ();
			timer.timerText = TextObj ("TimerText", timerGo.transform);
			timer.textSplit = TextObj ("TimerSplit", timerGo.transform, "/");
			timer.bestTimeText = TextObj ("BestTimeText", timerGo.transform);
			timer.SingleTimeWidth = 85;
			timer.DoubleTimeWidth = 160;
			// The default text colour is the same grey TextObj gives every label.
			timer.TextDefaultColor = new Color (0.2f, 0.2f, 0.2f, 1);
			timer.TextBetterColor = new Color (0.2f, 0.7f, 0.2f, 1);
			timer.TextGettingToWorseColor = new Color (0.9f, 0.6f, 0.1f, 1);
			timer.TextWorseColor = new Color (0.85f, 0.2f, 0.2f, 1);
			timerGo.SetActive (false);
			gc.Timer = timer;

			// The FPS counter is at (850, 510), near the top-right corner, with its Text on the
			// same object; it starts hidden and updates every 0.5.
			GameObject fps = UI ("FPSCounter", canvas, 200, 40, 850, 510);
			fps.AddComponent<Text> ();
			fps.AddComponent<HUDFPS> ().updateInterval = 0.5f;
			fps.SetActive (false);
			gc.FPSCounter = fps;
			// The version text is empty, at y -510 near the bottom edge.
			gc.versionText = TextObj ("VersionText", canvas, string.Empty, -510);

			// Panels the canvas opens.
			tc.prefabToolFailedLoadSettings = Prefab (FailedLoadSettingsPanel ());
			tc.prefabTutorialTouchPanel = Prefab (TutorialTouchPanel ());
			// LevelsPanel, list items, settings, workshop, unlock, rate and hardcore are stored as
			// their scripts; the failed-settings, tutorial, about and pause panels are stored as
			// GameObjects.
			tc.prefabLevelsPanel = Prefab (LevelsPanel ()).GetComponent<LevelsPanelScript> ();
			tc.prefabLevelPackListItem = Prefab (LevelPackListItem ()).GetComponent<LevelPackListItemScript> ();
			tc.prefabLevelListItem = Prefab (LevelListItem ()).GetComponent<LevelListItemScript> ();
			tc.prefabSettingsPanel = Prefab (SettingsPanel ()).GetComponent<SettingsPanelScript> ();
			tc.prefabAboutPanel = Prefab (AboutPanel ());
			tc.prefabWorkshopPanel = Prefab (WorkshopPanel ()).GetComponent<WorkshopPanelScript> ();
			tc.prefabPausePanel = Prefab (PausePanel ());
			tc.prefabUnlockLevelPanelInGame = Prefab (UnlockLevelPanelInGame ()).GetComponent<UnlockLevelPanelInGameScript> ();
			tc.prefabRateGamePanel = Prefab (RateGamePanel ()).GetComponent<RateGamePanelScript> ();
			tc.prefabHardcoreModeDescriptionPanel = Prefab (HardcoreDescriptionPanel ()).GetComponent<HardcoreModeDescriptionPanelScript> ();
		}

		/// <summary>
		/// Every panel is a 1400 by 900 root with the shared sprite at alpha 0.85.
		/// </summary>
		GameObject Panel(string name)
		{
			GameObject go = UI (name, null, 1400, 900);
			ImageOn (go).color = new Color (1, 1, 1, 0.85f);
			return go;
		}

		/// <summary>
		/// Its two buttons call the canvas script. This is safe to build here only because
		/// BuildCanvas runs after toolCanvas is assigned.
		/// </summary>
		GameObject FailedLoadSettingsPanel()
		{
			GameObject panel = Panel ("FailedLoadSettingsPanel");
			TextObj ("FailedLoadSettingsText", panel.transform, string.Empty, 200);
			ButtonObj ("TryAgainButton", panel.transform, toolCanvas, "TryAgainButtonTouched", string.Empty, 0);
			ButtonObj ("CreateNewSettingsButton", panel.transform, toolCanvas, "CreateNewSettingsButtonTouched", string.Empty, -120);
			return panel;
		}

		/// <summary>
		/// The tutorial panel is 960 wide, half of the 1920 canvas, with a faint 0.2 alpha image.
		/// </summary>
		GameObject TutorialTouchPanel()
		{
			GameObject panel = UI ("TutorialTouchPanel", null, 960, 1080);
			ImageOn (panel).color = new Color (1, 1, 1, 0.2f);
			return panel;
		}

		/// <summary>
		/// The mask and grid are both 2000 high, taller than the 900 panel, and the grid is the
		/// mask's child.
		/// </summary>
		GameObject LevelsPanel()
		{
			GameObject panel = Panel ("LevelsPanel");
			LevelsPanelScript lps = panel.AddComponent<LevelsPanelScript> ();
			GameObject mask = UI ("LevelsMask", panel.transform, 1300, 2000);
			lps.maskRT = mask.GetComponent<RectTransform> ();
			lps.gridWithItems = UI ("LevelsGrid", mask.transform, 1300, 2000);
			return panel;
		}

		GameObject LevelPackListItem()
		{
			GameObject item = UI ("LevelPackListItem", null, 1200, 140);
			ImageOn (item);
			LevelPackListItemScript script = item.AddComponent<LevelPackListItemScript> ();
			script.text1 = TextObj ("LevelPackName", item.transform, string.Empty, 25);
			script.text2 = TextObj ("LevelPackCompleted", item.transform, string.Empty, -25);
			return item;
		}

		/// <summary>
		/// This Button gets no persistent call, and LayoutElement.minHeight of 100 matches the
		/// item's height.
		/// </summary>
		GameObject LevelListItem()
		{
			GameObject item = UI ("LevelListItem", null, 1200, 100);
			Image background = ImageOn (item);
			item.AddComponent<Button> ();
			item.AddComponent<LayoutElement> ().minHeight = 100;
			LevelListItemScript script = item.AddComponent<LevelListItemScript> ();
			script.text1 = TextObj ("LevelName", item.transform, string.Empty, 20);
			script.text2 = TextObj ("LevelBestTime", item.transform, string.Empty, -20);
			script.RT = item.GetComponent<RectTransform> ();
			script.bckgImage = background;
			script.usualBlackTextColor = new Color (0.2f, 0.2f, 0.2f, 1);
			script.disabledGrayTextColor = new Color (0.6f, 0.6f, 0.6f, 1);
			script.whiteLevelCompletedTextColor = Color.white;
			// The usual background is the builder's shared sprite, while the bordered one is a
			// separate new sprite.
			script.usualWhiteBckgSprite = sprite;
			script.blackWithWhiteBorderSprite = new Sprite { name = "BlackWithWhiteBorder" };
			// The unlock panel is built and marked inside this item, so there is one such prefab,
			// held only by the item script.
			script.UnlockLevelPanelPrefab = Prefab (UnlockLevelPanel ());
			return item;
		}

		/// <summary>
		/// Cached so that the unlock panel and the in-game unlock panel share one next-level button
		/// prefab and one description prefab. The first call comes from LevelListItem, at
		/// prefabLevelListItem, before UnlockLevelPanelInGame runs.
		/// </summary>
		Button nextLevelButtonPrefab;
		Text nextLevelTextDescrPrefab;

		/// <summary>
		/// On the first call this builds a root button with no target and an empty label child and
		/// marks it; later calls return that same button.
		/// </summary>
		Button NextLevelButtonPrefab()
		{
			if (nextLevelButtonPrefab == null) {
				nextLevelButtonPrefab = ButtonObj ("NextLevelButton", null, null, null, string.Empty);
				Prefab (nextLevelButtonPrefab.gameObject);
			}
			return nextLevelButtonPrefab;
		}

		/// <summary>
		/// Built lazily the same way: a root text, marked once and then reused.
		/// </summary>
		Text NextLevelTextDescrPrefab()
		{
			if (nextLevelTextDescrPrefab == null) {
				nextLevelTextDescrPrefab = TextObj ("NextLevelDescr", null);
				Prefab (nextLevelTextDescrPrefab.gameObject);
			}
			return nextLevelTextDescrPrefab;
		}

		/// <summary>
		/// Both buttons get no persistent call, and the texts sit at y 60, 20, -20 and -60.
		/// </summary>
		GameObject UnlockLevelPanel()
		{
			GameObject panel = UI ("UnlockLevelPanel", null, 1200, 200);
			ImageOn (panel);
			UnlockLevelPanelScript script = panel.AddComponent<UnlockLevelPanelScript> ();
			// Null target and method, so any action for these buttons has to come from
			// UnlockLevelPanelScript.
			script.showVideoButton = ButtonObj ("ShowVideoButton", panel.transform, null, null, string.Empty, 60);
			script.showVideoDescr = TextObj ("ShowVideoDescr", panel.transform, string.Empty, 20);
			script.unlockCampaignButton = ButtonObj ("UnlockCampaignButton", panel.transform, null, null, string.Empty, -20);
			script.unlockCampaignDescr = TextObj ("UnlockCampaignDescr", panel.transform, string.Empty, -60);
			script.nextLevelButtonPrefab = NextLevelButtonPrefab ();
			script.nextLevelTextDescrPrefab = NextLevelTextDescrPrefab ();
			return panel;
		}

		/// <summary>
		/// Rows step down by 40 from 420 to -200. Texts and buttons sit at x 0, while sliders and
		/// dropdowns sit at x 300 on the same row.
		/// </summary>
		GameObject SettingsPanel()
		{
			GameObject panel = Panel ("SettingsPanel");
			Transform t = panel.transform;
			SettingsPanelScript s = panel.AddComponent<SettingsPanelScript> ();
			s.SettingsText = TextObj ("SettingsText", t, string.Empty, 420);
			s.LanguageText = TextObj ("LanguageText", t, string.Empty, 360);
			s.LanguageEnButton = ButtonObj ("LanguageEnButton", t, s, "LanguageEnButtonTouched", "English", 320);
			s.LanguageRuButton = ButtonObj ("LanguageRuButton", t, s, "LanguageRuButtonTouched", "Русский", 280);
			s.LanguageDeButton = ButtonObj ("LanguageDeButton", t, s, "LanguageDeButtonTouched", "Deutsch", 240);
			TextObj ("ShowFPSText", t, "FPS", 200);
			s.ShowFPSButton = ButtonObj ("ShowFPSButton", t, s, "ShowFPSButtonTouched", string.Empty, 200);
			s.ShowCompassText = TextObj ("ShowCompassText", t, string.Empty, 160);
			s.ShowCompassButton = ButtonObj ("ShowCompassButton", t, s, "ShowCompassButtonTouched", string.Empty, 160);
			s.SoundText = TextObj ("SoundText", t, string.Empty, 120);
			// The sound and music buttons have neither a call nor a label; the sliders on their
			// rows carry the volume.
			s.SoundButton = ButtonObj ("SoundButton", t, null, null, null, 120);
			s.soundsVolumeSlider = SliderObj ("SoundsVolumeSlider", t, s, "setSoundsVolume", 120);
			s.MusicText = TextObj ("MusicText", t, string.Empty, 80);
			s.MusicButton = ButtonObj ("MusicButton", t, null, null, null, 80);
			s.musicVolumeSlider = SliderObj ("MusicVolumeSlider", t, s, "setMusicVolume", 80);
			s.ControlsText = TextObj ("ControlsText", t, string.Empty, 40);
			s.ControlsButton = ButtonObj ("ControlsButton", t, s, "ControlsButtonTouched", null, 40);
			// ControlsButton was built with a null label, so this text is its only label child.
			s.ControlsButtonText = TextObj ("ControlsButtonLabel", s.ControlsButton.transform);
			s.ControlsHintButton = ButtonObj ("ControlsHintButton", t, s, "ControlsHintButtonTouched", null, 40);
			s.AntialiasingText = TextObj ("AntialiasingText", t, string.Empty, 0);
			// The antialiasing dropdown has four options; its caption starts as Off.
			s.AntialiasingDropdown = DropdownObj ("AntialiasingDropdown", t, s, "AntialiasingDropdownValueChangedHandler", 0, "Off", "2x", "4x", "8x");
			s.TimerText = TextObj ("TimerText", t, string.Empty, -40);
			s.TimerDropdown = DropdownObj ("TimerDropdown", t, s, "TimerDropdownValueChangedHandler", -40, "On replays", "Always", "Never");
			s.OrientationText = TextObj ("OrientationText", t, string.Empty, -80);
			s.OrientationDropdown = DropdownObj ("OrientationDropdown", t, s, "OrientationDropdownValueChangedHandler", -80, "Auto", "Portrait", "Portrait upside down", "Landscape left", "Landscape right");
			s.PausePositionText = TextObj ("PausePositionText", t, string.Empty, -120);
			s.PausePositionButton = ButtonObj ("PausePositionButton", t, s, "SetPausePositionButtonTouched", string.Empty, -120);
			s.DebugButton = ButtonObj ("DebugButton", t, s, "DebugButtonTouched", string.Empty, -160);
			// The button gets its own text child after creation instead of through the label
			// argument.
			s.RestorePurchases = ButtonObj ("RestorePurchasesButton", t, s, "RestorePurchasesButtonTouched", null, -200);
			s.RestorePurchasesText = TextObj ("RestorePurchasesText", s.RestorePurchases.transform);
			return panel;
		}

		/// <summary>
		/// Sliders are 400 by 40 at x 300, range 0 to 1 and start full.
		/// </summary>
		Slider SliderObj(string name, Transform parent, Object target, string method, float y)
		{
			GameObject go = UI (name, parent, 400, 40, 300, y);
			Slider slider = go.AddComponent<Slider> ();
			slider.minValue = 0;
			slider.maxValue = 1;
			// The value is assigned before the listener is attached, so no call to target can come
			// from this assignment.
			slider.value = 1;
			slider.onValueChanged.AddPersistentListener (target, method);
			return slider;
		}

		/// <summary>
		/// A dropdown whose first child is its caption; its change calls target.method with the dropdown itself.
		/// </summary>
		Dropdown DropdownObj(string name, Transform parent, Object target, string method, float y, params string[] options)
		{
			// The dropdown needs at least one option, since the caption reads options[0]. The
			// timer dropdown's three options make its caption On replays.
			GameObject go = UI (name, parent, 400, 60, 300, y);
			ImageOn (go);
			Dropdown dropdown = go.AddComponent<Dropdown> ();
			dropdown.captionText = TextObj (name + "Caption", go.transform, options [0]);
			foreach (string option in options) {
				dropdown.options.Add (new Dropdown.OptionData (option));
			}
			// The dropdown itself is passed as the call's argument, so one handler can read which
			// entry is selected.
			dropdown.onValueChanged.AddPersistentListener (target, method, dropdown);
			return dropdown;
		}

		/// <summary>
		/// Three unnamed-role texts at y 150, 0 and -150, with no buttons.
		/// </summary>
		GameObject AboutPanel()
		{
			GameObject panel = Panel ("AboutPanel");
			TextObj ("CreatedText", panel.transform, string.Empty, 150);
			TextObj ("WithHelpOfText", panel.transform, string.Empty, 0);
			TextObj ("MoreOurGamesText", panel.transform, string.Empty, -150);
			return panel;
		}

		/// <summary>
		/// Each skin button gets a text child made after it. Only the buy button has an empty label
		/// from ButtonObj.
		/// </summary>
		GameObject WorkshopPanel()
		{
			GameObject panel = Panel ("WorkshopPanel");
			Transform t = panel.transform;
			WorkshopPanelScript w = panel.AddComponent<WorkshopPanelScript> ();
			w.titleText = TextObj ("WorkshopTitleText", t, string.Empty, 400);
			w.rocketSkinText = TextObj ("RocketSkinText", t, string.Empty, 300);
			w.usualSkinButton = ButtonObj ("UsualSkinButton", t, w, "UsualSkinButtonClicked", null, 200);
			w.usualSkinText = TextObj ("UsualSkinText", w.usualSkinButton.transform);
			w.cosmicSkinButton = ButtonObj ("CosmicSkinButton", t, w, "CosmicSkinButtonClicked", null, 80);
			w.cosmicSkinText = TextObj ("CosmicSkinText", w.cosmicSkinButton.transform);
			w.telekineticSkinButton = ButtonObj ("TelekineticSkinButton", t, w, "TelekineticSkinButtonClicked", null, -40);
			w.telekineticSkinText = TextObj ("TelekineticSkinText", w.telekineticSkinButton.transform);
			w.CosmicSkinRequirementsText = TextObj ("CosmicSkinRequirementsText", t, string.Empty, -160);
			w.BuyTelekineticButton = ButtonObj ("BuyTelekineticButton", t, w, "BuyTelekineticSkinButtonClicked", string.Empty, -280);
			return panel;
		}

		/// <summary>
		/// Resume, restart and menu call the canvas script, not a script on the panel.
		/// </summary>
		GameObject PausePanel()
		{
			GameObject panel = Panel ("PausePanel");
			ButtonObj ("ResumeButton", panel.transform, toolCanvas, "ResumeButtonTouched", string.Empty, 120);
			ButtonObj ("RestartButton", panel.transform, toolCanvas, "RestartButtonTouched", string.Empty, 0);
			ButtonObj ("MenuButton", panel.transform, toolCanvas, "MenuButtonTouched", string.Empty, -120);
			return panel;
		}

		/// <summary>
		/// The two 600 square halves sit at x -350 and 350, covering -650 to -50 and 50 to 650
		/// inside the panel's 1400 width.
		/// </summary>
		GameObject UnlockLevelPanelInGame()
		{
			GameObject panel = Panel ("UnlockLevelPanelInGame");
			UnlockLevelPanelInGameScript u = panel.AddComponent<UnlockLevelPanelInGameScript> ();
			u.ShowVideoPanel = UI ("ShowVideoPanel", panel.transform, 600, 600, -350, 0);
			u.showVideoButton = ButtonObj ("ShowVideoButton", u.ShowVideoPanel.transform, null, null, string.Empty, 100);
			u.showVideoDescr = TextObj ("ShowVideoDescr", u.ShowVideoPanel.transform, string.Empty, 0);
			u.UnlockLevelsInAppPanel = UI ("UnlockLevelsInAppPanel", panel.transform, 600, 600, 350, 0);
			u.unlockCampaignButton = ButtonObj ("UnlockCampaignButton", u.UnlockLevelsInAppPanel.transform, null, null, string.Empty, 100);
			u.unlockCampaignDescr = TextObj ("UnlockCampaignDescr", u.UnlockLevelsInAppPanel.transform, string.Empty, 0);
			// These are the same cached prefabs the list item's unlock panel holds.
			u.nextLevelButtonPrefab = NextLevelButtonPrefab ();
			u.nextLevelTextDescrPrefab = NextLevelTextDescrPrefab ();
			return panel;
		}

		/// <summary>
		/// Neither button gets a persistent call.
		/// </summary>
		GameObject RateGamePanel()
		{
			GameObject panel = Panel ("RateGamePanel");
			RateGamePanelScript r = panel.AddComponent<RateGamePanelScript> ();
			r.RateTitleText = TextObj ("RateTitleText", panel.transform, string.Empty, 150);
			r.RateGameButton = ButtonObj ("RateGameButton", panel.transform, null, null, string.Empty, 0);
			r.CancelButton = ButtonObj ("CancelButton", panel.transform, null, null, string.Empty, -120);
			return panel;
		}

		/// <summary>
		/// The OK button has a label but no persistent call.
		/// </summary>
		GameObject HardcoreDescriptionPanel()
		{
			GameObject panel = Panel ("HardcoreModeDescriptionPanel");
			HardcoreModeDescriptionPanelScript h = panel.AddComponent<HardcoreModeDescriptionPanelScript> ();
			h.titleText = TextObj ("HardcoreTitleText", panel.transform, string.Empty, 300);
			h.descriptionText = TextObj ("HardcoreDescriptionText", panel.transform, string.Empty, 50);
			h.okButton = ButtonObj ("OkButton", panel.transform, null, null, "OK", -300);
			return panel;
		}

		// ------------------------------------------------------------ GameController's prefabs

		GameObject Hint()
		{
			// The hint's good and bad colours are the same green and red as the timer's better and
			// worse colours.
			GameObject hint = UI ("Hint", null, 300, 120);
			HintScript h = hint.AddComponent<HintScript> ();
			GameObject background = UI ("HintBackground", hint.transform, 300, 120);
			ImageOn (background);
			h.bckgImgRT = background.GetComponent<RectTransform> ();
			GameObject arrow = UI ("HintArrow", hint.transform, 40, 30);
			ImageOn (arrow);
			h.arrowRT = arrow.GetComponent<RectTransform> ();
			h.text = TextObj ("HintText", hint.transform);
			h.goodColor = new Color (0.2f, 0.7f, 0.2f, 1);
			h.badColor = new Color (0.85f, 0.2f, 0.2f, 1);
			return hint;
		}

		static GameObject LandingPad()
		{
			// The trigger box is 3 wide and 0.66 high, offset 0.17 up, so it spans y -0.16 to 0.5.
			GameObject pad = ParticlesObject ("LandingPad", null, 0, 0);
			Box (pad, 3, 0.66f, true, 0, 0.17f);
			pad.AddComponent<LandingPadTriggerScript> ();
			return pad;
		}

		/// <summary>
		/// The 2-1 countdown. Each number is a mesh; the placeholder art is the digit as a text.
		/// </summary>
		GameObject Countdown()
		{
			// Three numbers are built, holding digits 1, 2 and 3.
			GameObject root = Obj ("CountdownTimer", null);
			TimerBlockyNumbers t = root.AddComponent<TimerBlockyNumbers> ();
			t.numberOneObj = CountdownNumber ("CountdownNumber1", root.transform, "1");
			t.numberTwoObj = CountdownNumber ("CountdownNumber2", root.transform, "2");
			t.numberThreeObj = CountdownNumber ("CountdownNumber3", root.transform, "3");
			return root;
		}

		static GameObject CountdownNumber(string name, Transform parent, string digit)
		{
			// Each number has an empty mesh with the BlockyNumber material and a Text with its
			// digit, and starts inactive.
			GameObject go = Obj (name, parent);
			MeshObject (go, Mat ("BlockyNumber"));
			go.AddComponent<Text> ().text = digit;
			go.SetActive (false);
			return go;
		}

		GameObject CannonBall()
		{
			// The ball is a dynamic body of mass 2 with a circle of radius 0.3.
			GameObject ball = Obj ("CannonBall", null);
			SpriteOn (ball);
			ball.AddComponent<Rigidbody2D> ().mass = 2f;
			ball.AddComponent<CircleCollider2D> ().radius = 0.3f;
			return ball;
		}

		// ------------------------------------------------------------ the rocket

		/// <summary>
		/// The rocket as its prefab joins it: the hull is the dynamic body (thrust moves it, through
		/// engineBlockRigidBody); the engine block and the legs are bodies of their own held by the hull's
		/// FixedJoint2D and HingeJoint2Ds, kinematic parts of its shape while joined. The legs reach lowest, so
		/// they are what touches the ground. The camera and the smoke follow the engine block.
		/// </summary>
		GameObject Rocket(string name, RocketSkin skin)
		{
			// The Animator is present but disabled and is stored as TelekineticAnimation.
			GameObject root = Obj (name, null);
			RocketScript r = root.AddComponent<RocketScript> ();
			Animator animator = root.AddComponent<Animator> ();
			animator.enabled = false;
			r.rocketType = skin;
			r.TelekineticAnimation = animator;
			// Hardcore raises thrust from 20 to 23 and lowers the break forces, leg from 545 to
			// 370 and engine from 735 to 475.
			r.thrustPower = 20f;
			r.thrustPowerHardcore = 23f;
			r.LegHingeBreakForce = 545f;
			r.EngineHingeBreakForce = 735f;
			r.LegHingeBreakForceHardcore = 370f;
			r.EngineHingeBreakForceHardcore = 475f;
			r.maxRocketVelocity = 25f;
			r.maxDistanceFormStartPosition = 90f;
			r.timeToAcceptLanding = 1f;
			r.telekineticAnimationSpeedIdle = 0.5f;
			r.telekineticAnimationSpeedOneEngine = 2f;
			r.telekineticAnimationSpeedTwoEngines = 3f;

			// The body's 1 by 3 box spans y -1.5 to 1.5 about its position, with mass 2.
			GameObject body = Obj ("RocketBody", root.transform);
			Rigidbody2D rb = body.AddComponent<Rigidbody2D> ();
			rb.mass = 2f;
			Box (body, 1f, 3f);
			SpriteOn (body);
			body.AddComponent<RocketBodyScript> ().rocketScript = r;
			r.RocketBody = body;
			r.engineBlockRigidBody = rb;

			// The engine block is a child 1.1 below the body's centre; its kinematic body is the
			// one the body's FixedJoint2D connects to.
			GameObject engine = Obj ("EngineBlock", body.transform, 0, -1.1f);
			body.AddComponent<FixedJoint2D> ().connectedBody = JoinedBody (engine);
			// The 0.8 by 0.6 box reaches down to y -1.4 in body space, above the legs.
			r.engineBlockCollider = Box (engine, 0.8f, 0.6f);
			r.engineBlockGameObject = engine;
			r.engineBlockTransform = engine.transform;

			// The trail follows the engine block 0.3 under it.
			GameObject trail = Obj ("Trail", engine.transform, 0, -0.3f);
			trail.AddComponent<TrailRenderer> ();
			trail.AddComponent<TrailSript> ();

			// Legs sit at x -0.55 and 0.55, just outside the body's half-width of 0.5.
			r.leftLegCollider = Leg ("LeftLeg", body, -0.55f);
			r.rightLegCollider = Leg ("RightLeg", body, 0.55f);

			// The body's mesh, broken into pieces when the rocket explodes.
			GameObject mesh = Obj ("RocketBodyMesh", body.transform);
			MeshFilter meshFilter = mesh.AddComponent<MeshFilter> ();
			MeshRenderer meshRenderer = mesh.AddComponent<MeshRenderer> ();
			// Two cells of 0.5 across and six of 0.5 up make a 1 by 3 grid, the same size as the
			// body's box.
			MeshCreateFromPoints mcfp = mesh.AddComponent<MeshCreateFromPoints> ();
			mcfp.widthCellsCount = 2;
			mcfp.heightCellsCount = 6;
			mcfp.cellWidth = 0.5f;
			mcfp.cellHeight = 0.5f;
			mcfp.meshFilter = meshFilter;
			mcfp.meshRenderer = meshRenderer;
			mcfp.meshMaterial = Mat ("RocketBody");
			mcfp.colorizeMode = MeshCreateFromPoints.ColorizeMode.ColorEachTriangleRandomColorOfTwo;
			mcfp.breakingMeshMode = MeshCreateFromPoints.BreakingMeshMode.BreakOnPairedTriangles;
			// Cosmic is blue-grey, telekinetic is purple and any other skin is white.
			mcfp.meshColor = skin == RocketSkin.CosmicSkin ? new Color (0.3f, 0.3f, 0.5f) : skin == RocketSkin.TelekineticSkin ? new Color (0.6f, 0.3f, 0.7f) : Color.white;
			// The second colour is 20% toward black, so white becomes (0.8, 0.8, 0.8).
			mcfp.meshColor2 = Color.Lerp (mcfp.meshColor, new Color (0, 0, 0, 1), 0.2f);
			mcfp.sortinLayerName = "Rocket";
			// The grid's points are serialized with the object, as the editor leaves them.
			mcfp.CreatePoints ();
			r.rocketBodyMR = meshRenderer;

			// Engines, their fire and the smoke where the thrust hits a platform.
			r.LeftThrust = Obj ("LeftThrust", body.transform, -0.4f, -1.5f);
			r.RightThrust = Obj ("RightThrust", body.transform, 0.4f, -1.5f);
			r.leftFireParticleSystem = ParticlesObject ("LeftFire", r.LeftThrust.transform, 0, -0.3f).GetComponent<ParticleSystem> ();
			r.rightFireParticleSystem = ParticlesObject ("RightFire", r.RightThrust.transform, 0, -0.3f).GetComponent<ParticleSystem> ();
			// The sensor box is 2.5 by 4 centred at -4, so it covers y -6 to -2 under the body.
			GameObject smoke = Obj ("ThrustSmokeSensor", body.transform, 0, -4f);
			Box (smoke, 2.5f, 4f, true);
			ThrustImpactSmokeScript smokeScript = smoke.AddComponent<ThrustImpactSmokeScript> ();
			smokeScript.rocket = r;
			smokeScript.leftSmokePS = ParticlesObject ("LeftSmoke", smoke.transform, -0.4f, -1f).GetComponent<ParticleSystem> ();
			smokeScript.rightSmokePS = ParticlesObject ("RightSmoke", smoke.transform, 0.4f, -1f).GetComponent<ParticleSystem> ();

			// Legs come out when a platform is near below.
			GameObject legsSensor = Obj ("LegsSensor", body.transform, 0, -3.5f);
			Box (legsSensor, 2f, 3f, true);
			legsSensor.AddComponent<AutomaticLegsDeployScript> ().rocketScript = r;

			r.steamParticleObject = ParticlesObject ("Steam1", body.transform, -0.3f, -1.8f);
			r.steamParticleObject2 = ParticlesObject ("Steam2", body.transform, 0.3f, -1.8f);

			// The bar sits at y 2.2, above the body's top at 1.5. The fill starts with an x scale
			// of 0, so it is empty, and the bar starts hidden.
			r.ProgressBar = Obj ("ProgressBar", body.transform, 0, 2.2f);
			SpriteOn (r.ProgressBar);
			r.ProgressFillBar = Obj ("ProgressFillBar", r.ProgressBar.transform);
			r.ProgressFillBar.transform.localScale = new Vector3 (0, 1, 1);
			SpriteOn (r.ProgressFillBar);
			r.ProgressBar.SetActive (false);

			// The compass arrow is a child of the root, not of the body, so it does not take the
			// body's rotation.
			r.compassArrow = Obj ("CompassArrow", root.transform);
			r.compassArrowRenderer = SpriteOn (r.compassArrow);
			r.compassArrow.SetActive (false);

			r.fireworksPosTransform = Obj ("FireworksPosition", body.transform, 0, 3f).transform;
			r.fireworksPrefabs = new List<GameObject> { fireworksPrefab };
			r.prefabExplosion = explosionPrefab;
			r.prefabBurningWithSmoke = burningPrefab;
			r.rocketPartMaterial = rocketPartMaterial;
			// This list can only be built here, after all four objects it names exist.
			r.gameObjsToDeactivateOnExplode = new List<GameObject> { r.LeftThrust, r.RightThrust, r.steamParticleObject, r.steamParticleObject2 };

			// Explosion and thrust sounds are on the root; the thrust loops.
			r.audioSourceExplosion = AudioObject ("ExplosionSound", root.transform, false, 2f);
			r.audioSourceThrust = AudioObject ("ThrustSound", root.transform, true, 5f);
			r.audioSnEnginesOff = enginesOff;
			r.audioSn1EngineOn = oneEngineOn;
			r.audioSn2EnginesOn = twoEnginesOn;
			r.audioSnTransitionInDelay = 0.05f;
			r.audioSnTransitionOutDelay = 0.2f;
			return root;
		}

		static Rigidbody2D JoinedBody(GameObject part)
		{
			// Each joined part gets its own body, made kinematic.
			Rigidbody2D rb = part.AddComponent<Rigidbody2D> ();
			rb.isKinematic = true;
			return rb;
		}

		/// <summary>
		/// Each call adds another HingeJoint2D to the body, so the body ends with one hinge per
		/// leg.
		/// </summary>
		Collider2D Leg(string name, GameObject body, float x)
		{
			// A leg sits at y -1.9 with a 1 high box, so its bottom is at -2.4 in body space,
			// lower than anything else on the rocket.
			GameObject leg = Obj (name, body.transform, x, -1.9f);
			leg.tag = "rocketLeg";
			body.AddComponent<HingeJoint2D> ().connectedBody = JoinedBody (leg);
			BoxCollider2D box = Box (leg, 0.2f, 1f);
			SpriteOn (leg);
			RocketLegSparkScript spark = leg.AddComponent<RocketLegSparkScript> ();
			spark.ps = ParticlesObject (name + "Sparks", leg.transform, 0, -0.5f).GetComponent<ParticleSystem> ();
			// A burst is 6 particles; sparks appear above speed 2 and at least 0.3 apart.
			spark.particlesBurst = 6;
			spark.speedScratchSparksAppear = 2f;
			spark.minDelayBetweenSparks = 0.3f;
			return box;
		}

		// ------------------------------------------------------------ the placeholder level

		/// <summary>
		/// One level for every slot: the rocket starts resting on a launch platform, the landing pad with the
		/// landing site a short flight away on a higher platform; the level's moving parts keep well to the sides
		/// of that path.
		/// </summary>
		GameObject Level()
		{
			// Only LevelPrefabScript's RocketPosition and LandingSite are set on the level script.
			GameObject level = Obj ("PlaceholderLevel", null);
			Transform t = level.transform;
			LevelPrefabScript lps = level.AddComponent<LevelPrefabScript> ();
			GameObject launch = Obj ("LaunchPlatform", t, 0, 0);
			launch.tag = "platform";
			// The launch box is 4 by 1 at the origin, so its top is at y 0.5. The rocket position
			// below is at 2.9, and with the legs reaching 2.4 under it, the rocket stands exactly
			// on that top.
			Box (launch, 4, 1);
			SpriteOn (launch, Mat ("Platform"));
			// The legs reach 2.4 below the rocket's position: it stands on the platform's top.
			lps.RocketPosition = Obj ("RocketPosition", t, 0, 2.9f);

			// The landing platform at (10, 2) is 6 by 1, so its top is at y 2.5.
			GameObject platform = Obj ("LandingPlatform", t, 10, 2);
			platform.tag = "platform";
			Box (platform, 6, 1);
			SpriteOn (platform, Mat ("Platform"));

			// The site is centred on that top, at y 2.5, with a 3 by 0.5 trigger covering x 8.5 to
			// 11.5.
			GameObject site = ParticlesObject ("LandingSite", t, 10, 2.5f);
			Box (site, 3, 0.5f, true);
			lps.LandingSite = site;

			// Triggers: two good ones and an evil one, direct children of the level (the hints look for them
			// there), each wired to a platform that waits for it.
			TriggerScript good1 = Trigger ("TriggerGoodLeft", t, -18, 25, GameController.GameConstants.TAG_TRIGGER_GOOD);
			TriggerScript good2 = Trigger ("TriggerGoodRight", t, 18, 25, GameController.GameConstants.TAG_TRIGGER_GOOD);
			TriggerScript evil = Trigger ("TriggerEvil", t, 0, 75, GameController.GameConstants.TAG_TRIGGER_BAD);

			// A moving platform between two points; its controller waits for the first good trigger.
			GameObject pointA = Obj ("MovePointA", t, -30, 10);
			GameObject pointB = Obj ("MovePointB", t, -20, 10);
			PlatformController moving = PlatformObject ("MovingPlatform", t, -25, 10, 4, 0.5f);
			// The good trigger goes on the PlatformController's list, while the movement script's
			// own list stays empty.
			moving.triggerObjectScriptList = new List<TriggerScript> { good1 };
			MovingPlatformScript mps = moving.gameObject.AddComponent<MovingPlatformScript> ();
			mps.points = new List<GameObject> { pointA, pointB };
			mps.speed = 3f;
			mps.looping = MovingPlatformScript.Looping.StartMidEndMidStart;
			mps.triggerObjectScriptList = new List<TriggerScript> ();

			// A rotating platform, free running.
			PlatformController rotating = PlatformObject ("RotatingPlatform", t, -25, 25, 4, 0.5f);
			RotatingPlatformScript rps = rotating.gameObject.AddComponent<RotatingPlatformScript> ();
			rps.rotationSpeed = 45f;
			rps.triggerObjectScriptList = new List<TriggerScript> ();

			// A platform going round a pivot; it waits for the evil trigger.
			GameObject center = Obj ("MoveRotateCenter", t, 25, 40);
			GameObject pivot = Obj ("MoveRotatePivot", t, 25, 35);
			PlatformController moveRotate = PlatformObject ("MoveRotatePlatform", t, 25, 40, 3, 0.5f);
			MoveRotatePlatformScript mrps = moveRotate.gameObject.AddComponent<MoveRotatePlatformScript> ();
			mrps.centerObject = center;
			mrps.pivotObject = pivot;
			mrps.rotation = MoveRotatePlatformScript.Rotation.FullCircleLooping;
			mrps.rotationSpeed = 30f;
			mrps.rotateAngle = 90f;
			mrps.isSelfRotate = true;
			mrps.triggerObjectScriptList = new List<TriggerScript> { evil };

			// A platform that grows and shrinks; it waits for the second good trigger.
			PlatformController sizeChange = PlatformObject ("SizeChangePlatform", t, 25, 10, 1, 1);
			SizeChangeScript scs = sizeChange.gameObject.AddComponent<SizeChangeScript> ();
			scs.sizeList = new List<Vector2> { new Vector2 (3, 0.5f), new Vector2 (6, 0.5f) };
			scs.durationList = new List<float> { 2f, 2f };
			scs.looping = SizeChangeScript.Looping.StartMidEndMidStart;
			scs.triggerObjectScriptList = new List<TriggerScript> { good2 };

			// A cannon firing away from the landing path, onto a floor of its own.
			GameObject cannonGo = Obj ("Cannon", t, -40, 2);
			SpriteOn (cannonGo);
			cannonGo.AddComponent<AudioSource> ().clip = new AudioClip { name = "CannonShot", length = 0.5f };
			Cannon cannon = cannonGo.AddComponent<Cannon> ();
			GameObject spawn = Obj ("ProjectileSpawn", cannonGo.transform, -0.5f, 0.5f);
			spawn.transform.rotation = Quaternion.Euler (0, 0, 40);
			cannon.projectileSpawn = spawn.transform;
			cannon.projectilePrefab = cannonBallPrefab;
			GameObject flash = Obj ("MuzzleFlash", spawn.transform);
			MuzzleFlash muzzle = flash.AddComponent<MuzzleFlash> ();
			muzzle.flashHolder = Obj ("MuzzleFlashHolder", flash.transform);
			SpriteOn (muzzle.flashHolder);
			muzzle.flashTime = 0.05f;
			cannon.muzzleFlash = muzzle;
			cannon.delay = 1f;
			cannon.timeBetweenShots = 3f;
			cannon.muzzleVelocity = 12f;
			// The floor is 30 wide at (-50, -2), covering x -65 to -35. It carries no platform tag
			// and no sprite.
			GameObject cannonFloor = Obj ("CannonFloor", t, -50, -2);
			Box (cannonFloor, 30, 1);

			// A rock meshed by Delaunay triangulation of its outline.
			GameObject rock = Obj ("Rock", t, 35, 20);
			GameObject outline = Obj ("RockOutline", rock.transform);
			PolygonCollider2D outlineCollider = Polygon (outline, -3, -2, 2, -3, 4, 0, 1, 3, -2, 2);
			MeshObject (rock, null);
			DelaunayDemo delaunay = rock.AddComponent<DelaunayDemo> ();
			delaunay.material = Mat ("Rock");
			delaunay.outlines = new PolygonCollider2D[] { outlineCollider };
			// Holes is an empty array rather than null.
			delaunay.holes = new PolygonCollider2D[0];
			delaunay.boxDistance = 1f;
			delaunay.circleDistance = 0.7f;
			delaunay.sortinLayerName = "Level";

			// A cloud drifting on a sine wave around its anchor.
			GameObject cloudAnchor = Obj ("CloudAnchor", t, -30, 55);
			GameObject cloud = Obj ("SineWaveCloud", cloudAnchor.transform);
			SpriteOn (cloud);
			SineWaveMovementScript sine = cloud.AddComponent<SineWaveMovementScript> ();
			sine.startPos = SineWaveMovementScript.StartPos.Left;
			sine.amplitudeX = 6f;
			sine.amplitudeY = 0.4f;
			sine.omegaX = 0.3f;
			sine.omegaY = 1f;

			// A line between two points.
			GameObject lineA = Obj ("LinePointA", t, 30, 0);
			GameObject lineB = Obj ("LinePointB", t, 40, 5);
			GameObject line = Obj ("Line", t);
			line.AddComponent<LineRenderer> ();
			LineRendererScript lrs = line.AddComponent<LineRendererScript> ();
			lrs.objects = new List<Transform> { lineA.transform, lineB.transform };
			lrs.material = Mat ("Line");
			lrs.sortinLayerName = "Level";
			return level;
		}

		TriggerScript Trigger(string name, Transform parent, float x, float y, string tag)
		{
			// The tag passed in decides good or evil; every trigger has a 2 by 2 trigger box and a
			// sprite.
			GameObject go = Obj (name, parent, x, y);
			go.tag = tag;
			Box (go, 2, 2, true);
			SpriteOn (go);
			return go.AddComponent<TriggerScript> ();
		}

		/// <summary>
		/// The object's scale sets the platform's size: the unit box scales with it, so w 4 and h
		/// 0.5 give a 4 by 0.5 collider.
		/// </summary>
		PlatformController PlatformObject(string name, Transform parent, float x, float y, float w, float h)
		{
			GameObject go = Obj (name, parent, x, y);
			go.tag = "platform";
			go.transform.localScale = new Vector3 (w, h, 1);
			Box (go, 1, 1);
			SpriteOn (go, Mat ("Platform"));
			// A kinematic body, so the platform scripts move it rather than physics.
			go.AddComponent<Rigidbody2D> ().isKinematic = true;
			PlatformController pc = go.AddComponent<PlatformController> ();
			// The list starts empty and never null; callers replace it to make the platform wait
			// for a trigger.
			pc.triggerObjectScriptList = new List<TriggerScript> ();
			return pc;
		}
	}
}
