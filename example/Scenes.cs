/*
 * Builds the game's two scenes in code for the host. Register makes the shared mixer and hands the
 * host one builder per build index, and the host runs a builder when that scene loads. Each
 * builder makes its top-level objects through Root, which leaves them inactive and records them in
 * _roots. It then fills components and fields on them and their children, and ends with
 * ActivateRoots, so Awake and OnEnable run only after every reference is assigned. The Start
 * builder also makes the audio service, and the Game builder reads it back through
 * AudioService.Instance to share its transition animator, intro clip and song notification with
 * the menus and radio.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Crosstales.Radio;
using Crosstales.Radio.Model;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The game's two scenes, built in code the way the scene files wire them, with blank placeholder
/// art: index 0 "Start" (title screen and the audio service kept across loads) and index 1 "Game".
/// </summary>
public static class Scenes
{
	/// <summary>The mixer asset both scenes share, with its exposed parameters.</summary>
	static AudioMixer _mixer;
	/// <summary>
	/// Roots made since the last ActivateRoots. The list is static and shared by both builders, so
	/// it holds only one scene's roots at a time as long as every builder ends by activating them.
	/// </summary>
	static readonly List<GameObject> _roots = new List<GameObject>();

	public static void Register()
	{
		// Made once per Register and handed to both the title screen and the audio service, so
		// both set one mixer.
		_mixer = new AudioMixer { name = "MainMixer" };
		_mixer.SetFloat("BGMVolume", 0);
		_mixer.SetFloat("SFXVolume", 0);
		_mixer.SetFloat("LowPassCutoff", 22000);
		// Only the builders are stored here. Nothing is built until LoadScene names the index and
		// the frame ends.
		Host.RegisterScene(0, "Start", BuildStart);
		Host.RegisterScene(1, "Game", BuildGame);
	}

	static void BuildStart()
	{
		// The service is a root of this scene too, so it wakes together with the title screen in
		// ActivateRoots below.
		BuildAudioService();
		Root("EventSystem").AddComponent<EventSystem>();

		GameObject title = Root("StartScreen", true);
		Animator intro = title.AddComponent<Animator>();
		Host.ClipEvent(intro, null, 2f, "OnIntroFinished");
		Host.ClipEvent(intro, "FastIntro", 0.2f, "OnIntroFinished");
		StartScreen screen = title.AddComponent<StartScreen>();
		screen.audioMixer = _mixer;
		screen.circleTransitionAnimator = Child(title, "TitleTransition").AddComponent<Animator>();
		screen.musicAudioSource = Source(title, "TitleMusic");
		screen.sfxTestAudioSource = Source(title, "SFXTest");
		screen.sfxClickAudioSource = Source(title, "ClickSFX");

		GameObject startMenu = Child(title, "StartMenu", ui: true);
		// Visible at alpha 1 but not interactable. The options and audio-mode groups below start
		// at alpha 0.
		screen.startMenuButtonsCanvasGroup = Group(startMenu, 1, false);
		screen.firstSelectedGameObject = Btn(startMenu, "Start", screen.OnStartPressed).gameObject;
		Btn(startMenu, "HowToPlay", screen.OnHowToPlayPressed);
		Btn(startMenu, "Options", screen.OnOptions);
		Btn(startMenu, "Exit", screen.OnExit);

		GameObject options = Child(title, "OptionsMenu", ui: true);
		screen.optionsMenuButtonsCanvasGroup = Group(options, 0, false);
		screen.musicVolumeSlider = Child(options, "MusicSlider", ui: true).AddComponent<Slider>();
		// The lambda drops the slider value, so OnBGMSliderChange runs with no argument on every
		// change. The SFX slider below is wired the same way.
		screen.musicVolumeSlider.onValueChanged.AddListener(v => screen.OnBGMSliderChange());
		screen.sfxVolumeSlider = Child(options, "SFXSlider", ui: true).AddComponent<Slider>();
		screen.sfxVolumeSlider.onValueChanged.AddListener(v => screen.OnSFXSliderChange());
		screen.optionsMenuFirstSelectedGameObject = screen.musicVolumeSlider.gameObject;
		Btn(options, "Back", screen.OnBack);

		GameObject audioMode = Child(title, "AudioModeMenu", ui: true);
		screen.audioModeMenuButtonsCanvasGroup = Group(audioMode, 0, false);
		screen.audioModeMenuFirstSelectedGameObject = Btn(audioMode, "Original", screen.OnOriginalMode).gameObject;
		Btn(audioMode, "Radio", screen.OnRadioMode);

		GameObject howToPlay = Child(title, "HowToPlayPanel", ui: true);
		// The only group here that starts interactable and blocking raycasts, though it is at
		// alpha 0.
		screen.howToPlayCanvasGroup = Group(howToPlay, 0, true);
		screen.howToPlayAnimator = howToPlay.AddComponent<Animator>();

		ActivateRoots();
	}

	/// <summary>Kept across loads by its own Awake; a later copy destroys itself.</summary>
	static void BuildAudioService()
	{
		// A UI root, so it has a RectTransform. It stays inactive until BuildStart activates its
		// roots.
		GameObject go = Root("AudioService", true);
		// An unnamed AudioSource on the service's own object, apart from the DeathSFX source on a
		// child.
		go.AddComponent<AudioSource>();
		AudioService service = go.AddComponent<AudioService>();
		service.audioMixer = _mixer;
		// Silent placeholder clips, 1.5 s and 3 s long.
		service.tapeChangeClip = Clip("TapeChange", 1.5f);
		service.tapeChangeClipIntro = Clip("TapeIntro", 3f);
		service.deathSFXAudioSource = Source(go, "DeathSFX");
		service.blackScreenCanvasGroup = Group(Child(go, "BlackScreen", ui: true), 0, false);
		service.circleTransitionAnimator = Child(go, "CircleTransition", ui: true).AddComponent<Animator>();

		GameObject notification = Child(go, "SongNotification", ui: true);
		notification.AddComponent<Animator>();
		service.bgmNotification = notification.AddComponent<BGMNotification>();
		service.bgmNotification.songNameText = Label(notification, "SongName");

		// Three songs with 120 s silent clips, song i paired with look child i. Only Look1 starts
		// active. The same looks array goes to the colour scheme changer, so both scripts index
		// one set of objects.
		string[] names = { "Downhill Dawn", "Raccoon Groove", "Asphalt Dreams" };
		service.songs = new List<BackgroundSong>();
		GameObject[] looks = new GameObject[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			looks[i] = Child(go, "Look" + (i + 1));
			looks[i].SetActive(i == 0);
			service.songs.Add(new BackgroundSong { name = names[i], audioClip = Clip(names[i], 120f), postProcessingProfileObject = looks[i] });
		}
		Child(go, "ColorScheme").AddComponent<ColorSchemeChanger>().PostPro = looks;
	}

	static void BuildGame()
	{
		// Read before this scene's roots wake. The service made in the Start scene lives on across
		// the load, and the results menu and radio below reuse its animator, intro clip and
		// notification.
		AudioService audio = AudioService.Instance;
		Root("EventSystem").AddComponent<EventSystem>();

		GameObject managers = Root("GameManager");
		GameManager manager = managers.AddComponent<GameManager>();
		managers.AddComponent<UnityAnalyticsManager>();
		// The kit system sits on the managers object. BuildBoard gives it the hidden kit model.
		manager.babyRaccoon = managers.AddComponent<BabyRaccoonSystem>();

		// The board comes first because BuildCamera needs its transform for the sun.
		LongBoardControls board = BuildBoard(manager);
		BuildCamera(manager, board);
		BuildHud(manager);
		BuildMenus(manager, audio);
		BuildRadio(audio);
		manager.roadGen = BuildRoad();

		ActivateRoots();
	}

	static LongBoardControls BuildBoard(GameManager manager)
	{
		GameObject go = Root("Board");
		go.tag = "Player";
		// Starts at y 0.25 and z 3 on the start segment. Its 0.2-high box spans y 0.15 to 0.35,
		// just above the road top at y 0.
		go.transform.position = new Vector3(0, 0.25f, 3);
		Rigidbody rb = go.AddComponent<Rigidbody>();
		rb.mass = 30;
		// The board's only collider, a solid 0.5 by 0.2 by 1.2 box centred on it, so it reaches
		// 0.6 fore and aft.
		Box(go, Vector3.zero, new Vector3(0.5f, 0.2f, 1.2f), false);
		LongBoardControls board = go.AddComponent<LongBoardControls>();
		board.RB = rb;
		board.anim = go.AddComponent<Animator>();
		board.turnSlidePower = 50;
		// Flat at 0 from input 0 to 0.5, then rising to 1 at input 1.
		board.tractionCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 0), new Keyframe(1, 1));
		// The trucks sit 0.4 fore and aft and 0.15 below the centre. The edge probes sit 1.5 out,
		// past the collider's 0.6 half-length.
		board.fTracksPoint = Child(go, "FrontTruck", 0, -0.15f, 0.4f).transform;
		board.bTracksPoint = Child(go, "BackTruck", 0, -0.15f, -0.4f).transform;
		board.frontEdgeDetect = Child(go, "FrontEdge", 0, 0, 1.5f).transform;
		board.backEdgeDetect = Child(go, "BackEdge", 0, 0, -1.5f).transform;
		board.slideDustPS = Particles(go, "SlideDust");
		board.FR_wheel_PS = Particles(go, "WheelFR");
		board.BR_wheel_PS = Particles(go, "WheelBR");
		board.FL_wheel_PS = Particles(go, "WheelFL");
		board.BL_wheel_PS = Particles(go, "WheelBL");
		manager.longBoardCTRL = board;

		BoardAudioController sound = go.AddComponent<BoardAudioController>();
		sound.LBC = board;
		sound.rideSound = Source(go, "RideSound");
		sound.driftSound = Source(go, "DriftSound");

		GameObject raccoon = Child(go, "Raccoon", 0, 0.3f, 0);
		RaccoonAnimations pose = raccoon.AddComponent<RaccoonAnimations>();
		pose.LBC = board;
		pose.anim = raccoon.AddComponent<Animator>();
		pose.leftHandSparks = Particles(raccoon, "LeftSparks");
		pose.rightHandSparks = Particles(raccoon, "RightSparks");
		GameObject kit = Child(raccoon, "Kit", 0, 0.5f, -0.2f);
		// Starts hidden. It goes to the baby raccoon system, not to the raccoon's own scripts.
		kit.SetActive(false);
		manager.babyRaccoon.babyBackRaccoon = kit;

		DeathManager death = go.AddComponent<DeathManager>();
		death.LBC = board;
		death.raccoon = raccoon;
		return board;
	}

	static void BuildCamera(GameManager manager, LongBoardControls board)
	{
		GameObject rig = Root("CameraRig");
		rig.transform.position = new Vector3(0, 1.25f, 0);
		manager.camRig = rig.AddComponent<CameraFollow>();
		manager.camRig.Cam = Child(rig, "MainCamera").AddComponent<Camera>();
		manager.camRig.noiseCRV = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		ChangeCameraAngle angles = rig.AddComponent<ChangeCameraAngle>();
		angles.cameraAngle = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			// Two spare views at x 3 and -3, 2 up and 4 ahead of the rig. Each has its own Camera
			// but is inactive at start, so MainCamera is the only live camera.
			angles.cameraAngle[i] = Child(rig, "CameraAngle" + (i + 1), i == 0 ? 3 : -3, 2, 4);
			angles.cameraAngle[i].AddComponent<Camera>();
			angles.cameraAngle[i].SetActive(false);
		}

		GameObject sun = Root("Sun");
		sun.transform.position = new Vector3(10, 20, 3);
		// The sun is a separate root, given the board's transform through FollowPosition.
		sun.AddComponent<FollowPosition>().thing = board.transform;
	}

	static void BuildHud(GameManager manager)
	{
		GameObject hud = Root("HUD", true);
		// UIManager's general canvas group is on the HUD root itself, so it covers every HUD
		// child.
		hud.AddComponent<UIManager>().generalCanvasGroup = hud.AddComponent<CanvasGroup>();

		GameObject scoring = Child(hud, "ScoreSystem", ui: true);
		// The chained assignment puts the one ScoreSystem in both the manager and the local.
		ScoreSystem score = manager.scoreSystem = scoring.AddComponent<ScoreSystem>();
		score.currentScoreText = Label(scoring, "Score", "0");
		score.scoreAnimator = score.currentScoreText.gameObject.AddComponent<Animator>();
		GameObject currentTrick = Child(scoring, "CurrentTrick", ui: true);
		score.currentTrickAnimator = currentTrick.AddComponent<Animator>();
		score.currentTrickScoreText = Label(currentTrick, "TrickScore", "0");
		score.trickScoreParent = Child(scoring, "TrickPopups", ui: true);
		score.scoreIncreaseParent = Child(scoring, "ScorePopups", ui: true);
		score.counterAudioSource = Source(scoring, "Counter");
		score.trickCompleteAudioSource = Source(scoring, "TrickComplete");
		// Pitch curve from 1 at key 0 to 2 at key 5.
		score.counterPitchCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(5, 2));
		score.trickScorePrefab = TrickPopup("TrickPopup");
		score.trickScoreInstantPrefab = TrickPopup("InstantTrickPopup");
		// A prefab. Its animator's clip event sends BumpScore 0.5 s after start, but only in
		// copies, since prefab scripts never run.
		GameObject increase = Host.Prefab("ScorePopup");
		ScoreIncrease bump = increase.AddComponent<ScoreIncrease>();
		bump.text = Label(increase, "Points");
		Host.ClipEvent(increase.AddComponent<Animator>(), null, 0.5f, "BumpScore");
		score.scoreIncreasePrefab = increase;

		GameObject missions = Child(hud, "Missions", ui: true);
		MissionManagerHUD missionHud = manager.missionManagerHUD = missions.AddComponent<MissionManagerHUD>();
		GameObject objective = Child(missions, "Objective", ui: true);
		missionHud.objectiveNotification = objective.AddComponent<ObjectiveNotification>();
		missionHud.objectiveNotification.animator = objective.AddComponent<Animator>();
		missionHud.objectiveNotification.objectiveDescriptionText = Label(objective, "ObjectiveDescription");
		missionHud.objectiveNotification.objectiveRewardText = Label(objective, "ObjectiveReward");
		// Ten missions, each with a type, a target, a description with two placeholders and a
		// points reward. The kit and 360 missions pay 2000, tight squeezes and the single drift
		// pay 1500, and the rest pay 1000.
		missionHud.possibleMissions = new List<Mission>
		{
			Mission(MissionType.NearMissCount, 2, "Near misses {0}/{1}", 1000),
			Mission(MissionType.TightSqueezeCount, 1, "Tight squeezes {0}/{1}", 1500),
			Mission(MissionType.EdgeLordCount, 1, "Edge jumps {0}/{1}", 1000),
			Mission(MissionType.SingleDrift, 600, "One drift {0}/{1}", 1500),
			Mission(MissionType.AirTimeCount, 300, "Air points {0}/{1}", 1000),
			Mission(MissionType.DriftTimeCount, 1000, "Drift points {0}/{1}", 1000),
			Mission(MissionType.TapeCount, 2, "Tapes {0}/{1}", 1000),
			Mission(MissionType.RescueKitCount, 1, "Kits saved {0}/{1}", 2000),
			Mission(MissionType.OneEighty, 1, "Air 180s {0}/{1}", 1000),
			Mission(MissionType.ThreeFiddy, 1, "Air 360s {0}/{1}", 2000),
		};

		GameObject wheel = Child(hud, "Collectables", ui: true);
		CollectablesHUD collectables = manager.collectablesHUD = wheel.AddComponent<CollectablesHUD>();
		// The wheel's animator sends LerpWheelFill 0.1 s after CollectPoints is set.
		Host.ClipEvent(wheel.AddComponent<Animator>(), "CollectPoints", 0.1f, "LerpWheelFill");
		collectables.pointsToCompleteWheel = 10;
		collectables.wheelFillImage = Child(wheel, "WheelFill", ui: true).AddComponent<Image>();
		collectables.yumAudioSource = RandomSource(wheel, "Yum");
		collectables.doritoAudioSource = RandomSource(wheel, "Dorito");
		GameObject roulette = Child(wheel, "Roulette", ui: true);
		roulette.AddComponent<AudioSource>();
		roulette.AddComponent<Rigidbody2D>().inertia = 10;
		RouletteTicker ticker = collectables.rouletteTicker = roulette.AddComponent<RouletteTicker>();
		ticker.fastAngularDrag = 0.5f;
		// Six prizes, from 100 to 2500.
		ticker.winnings = new List<int> { 100, 250, 500, 750, 1000, 2500 };
		ticker.triangleAnimator = Child(roulette, "Triangle", ui: true).AddComponent<Animator>();
	}

	static void BuildMenus(GameManager manager, AudioService audio)
	{
		GameObject pause = Root("PauseMenu", true);
		PauseMenu pauseMenu = manager.pauseMenu = pause.AddComponent<PauseMenu>();
		// The pause menu starts hidden and closed to clicks. The results menu below starts at
		// alpha 1 but is also not interactable.
		pauseMenu.canvasGroup = Group(pause, 0, false);
		pauseMenu.highScoreNumberText = Label(pause, "PauseHighScore");
		pauseMenu.continueButton = Btn(pause, "Continue", pauseMenu.OnContinue);
		Btn(pause, "PauseRetry", pauseMenu.OnRetry);
		Btn(pause, "PauseExit", pauseMenu.OnExit);
		pauseMenu.pauseTapeClickAudioSource = Source(pause, "TapeClick");
		pauseMenu.pauseTapeNoiseAudioSource = Source(pause, "TapeNoise");
		pauseMenu.scoreCounterAudioSource = Source(pause, "ScoreCounter");

		GameObject results = Root("Results", true);
		ResultsMenu resultsMenu = manager.resultsMenu = results.AddComponent<ResultsMenu>();
		resultsMenu.resultsMenuAnimator = results.AddComponent<Animator>();
		// SelectRetryButton follows 0.5 s after the results animator's Enabled parameter is set.
		Host.ClipEvent(resultsMenu.resultsMenuAnimator, "Enabled", 0.5f, "SelectRetryButton");
		resultsMenu.resultsMenuCanvasGroup = Group(results, 1, false);
		// Shared with the audio service, so both drive one transition animator.
		resultsMenu.circleTransitionAnimator = audio.circleTransitionAnimator;
		resultsMenu.highScoreNumberText = Label(results, "HighScore");
		resultsMenu.scoreNumberText = Label(results, "ResultScore");
		resultsMenu.newHighScoreGameObject = Child(results, "NewHighScore", ui: true);
		resultsMenu.newHighScoreGameObject.SetActive(false);
		resultsMenu.retryButton = Btn(results, "Retry", resultsMenu.OnRetry);
		Btn(results, "ResultsExit", resultsMenu.OnExit);

		GameObject boardGo = Root("Leaderboard", true);
		Leaderboard leaderboard = manager.leaderboard = resultsMenu.leaderboard = boardGo.AddComponent<Leaderboard>();
		// LEADERBOARD_URL replaces the base address. The three script names are appended directly,
		// so the value must end in a slash. When it is unset, the base is port 8089 on this
		// machine, the leaderboard server's default port.
		string server = Environment.GetEnvironmentVariable("LEADERBOARD_URL") ?? "http://127.0.0.1:8089/";
		leaderboard.addScoreUrl = server + "add_score.php";
		leaderboard.topScoresUrl = server + "top_scores.php";
		leaderboard.getRankUrl = server + "get_rank.php";
		leaderboard.leaderboardAnimator = boardGo.AddComponent<Animator>();
		// The leaderboard reuses the results menu's canvas group and retry button instead of
		// having its own.
		leaderboard.resultsCanvasGroup = resultsMenu.resultsMenuCanvasGroup;
		leaderboard.resultScreenFocusGameobject = resultsMenu.retryButton.gameObject;
		leaderboard.webGLGameObject = Child(boardGo, "WebGL", ui: true);
		leaderboard.leaderboardEntryTransform = Child(boardGo, "Entries", ui: true).transform;
		leaderboard.leaderboardEntryPrefab = Entry(Host.Prefab("LeaderboardEntry"), "");
		leaderboard.userRankLeaderboardEntry = Entry(Child(boardGo, "UserRank", ui: true), "My").GetComponent<LeaderboardEntry>();

		GameObject initialsGo = Child(boardGo, "Initials", ui: true);
		LeaderboardInitialsControllerGroup initials = leaderboard.leaderboardInitialsGroup = initialsGo.AddComponent<LeaderboardInitialsControllerGroup>();
		initials.canvasGroup = Group(initialsGo, 0, false);
		initials.nameEntryTexts = new Text[3];
		for (int i = 0; i < 3; i++)
		{
			// The three initials start as dashes at x -40, 0 and 40. The triangles marker below
			// starts at -40, over the first one.
			initials.nameEntryTexts[i] = Label(initialsGo, "Initial" + (i + 1), "-");
			((RectTransform)initials.nameEntryTexts[i].transform).anchoredPosition = new Vector2(-40 + 40 * i, 0);
		}
		initials.highScoreNumberText = Label(initialsGo, "InitialsHighScore");
		initials.submitButton = Btn(initialsGo, "Submit", initials.OnSubmit);
		initials.trianglesRectTransform = (RectTransform)Child(initialsGo, "Triangles", -40, 0, 0, true).transform;
		initials.tickAudioSource = Source(initialsGo, "Tick");
		initials.selectAudioSource = Source(initialsGo, "Select");

		// A second initials entry, typed into an InputField. Like the three-letter picker, it
		// starts hidden and closed to clicks.
		GameObject typedGo = Child(boardGo, "InitialsTyped", ui: true);
		LeaderboardInitialsGroup typed = typedGo.AddComponent<LeaderboardInitialsGroup>();
		typed.canvasGroup = Group(typedGo, 0, false);
		typed.initialsInputFieldObject = Child(typedGo, "InitialsInput", ui: true);
		typed.initialsInputField = typed.initialsInputFieldObject.AddComponent<InputField>();
		Btn(typedGo, "InitialsTypedSubmit", typed.OnSubmit);
	}

	static void BuildRadio(AudioService audio)
	{
		GameObject go = Root("Radio");
		SimplePlayer player = Child(go, "RadioPlayer").AddComponent<SimplePlayer>();
		// The player's source sits on its own child, apart from the service's source on the Radio
		// root.
		player.Source = player.gameObject.AddComponent<AudioSource>();
		player.Stations = new List<RadioStation>
		{
			Station("Night Drive FM", "Midnight Run", "The Pavers"),
			Station("Trash Panda Radio", "Bins at Dawn", "Ringtail"),
			Station("Gravity Waves", "Long Way Down", "Kicktail Trio"),
		};
		RadioService radio = go.AddComponent<RadioService>();
		radio.simplePlayer = player;
		radio.audioSource = go.AddComponent<AudioSource>();
		// The intro clip and the song notification both come from the audio service, so radio and
		// service share one notification.
		radio.tapeChangeClipIntro = audio.tapeChangeClipIntro;
		radio.tapeNoiseLoopClip = Clip("TapeNoiseLoop", 2f);
		radio.bgmNotification = audio.bgmNotification;
		// Three radio looks, one per station by count, all inactive at start.
		radio.postProcessingProfiles = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			radio.postProcessingProfiles[i] = Child(go, "RadioLook" + (i + 1));
			radio.postProcessingProfiles[i].SetActive(false);
		}
	}

	static RoadGenerator BuildRoad()
	{
		GameObject go = Root("Road");
		RoadGenerator road = go.AddComponent<RoadGenerator>();
		road.TapeFreq = 3;
		road.objectiveFreq = 2;
		road.bbRaccoonFreq = 4;
		road.bbRaccoonDeliveryDistance = 2;
		road.endlessQueueSize = 10;
		// The start segment is a live scene root with no turn. Every other piece below is a
		// prefab, kept out of the scene.
		road.startSegemnt = Segment(Root("StartSegment"), 0).GetComponent<RoadSegment>();

		GameObject effect = Host.Prefab("Sparkle");
		effect.AddComponent<DestroyAfterSeconds>().seconds = 1;
		GameObject tapeEffect = Host.Prefab("TapeEffect");
		tapeEffect.AddComponent<AudioSource>();
		tapeEffect.AddComponent<PickUpSoundEffect>().audioClips = new List<AudioClip> { Clip("TapeClick", 0.5f) };

		GameObject straight = Segment(Host.Prefab("Straight"), 0);
		for (int i = 0; i < 3; i++)
		{
			// Three snacks at z 5, 10 and 15, each worth 50 points. Each is a trigger only 1 wide
			// on the centre line.
			PickUp collectable = Trigger(straight, "Collectable", 5 + 5 * i, 1).AddComponent<PickUp>();
			collectable.collectable = true;
			collectable.pointAmount = 50;
			collectable.description = "Snack";
			collectable.PickUpEffect = effect;
		}
		// Starts at x 6, with its end point mirrored at x -6. Both are 12 along and inside the
		// road's x range of -8 to 8.
		GameObject obstacle = Child(straight, "Obstacle", 6, 0.5f, 12);
		Box(obstacle, Vector3.zero, Vector3.one, false);
		MoveObject mover = obstacle.AddComponent<MoveObject>();
		mover.speed = 2;
		mover.endPoint = Child(straight, "ObstacleEnd", -6, 0.5f, 12).transform;
		road.segments = new[] { straight };

		// Left pieces turn End by -5 degrees about y and right pieces by 5. All other pieces keep
		// 0.
		GameObject left = Segment(Host.Prefab("Left"), -5);
		// The booster spans the road's full 16 width at z 10, as do the tape, objective, kit and
		// drop-off triggers below.
		Trigger(left, "Booster", 10, 16).AddComponent<SpeedBooster>().speed = 30;
		road.leftSegments = new[] { left };
		road.rightSegments = new[] { Segment(Host.Prefab("Right"), 5) };

		GameObject tapeSegment = Segment(Host.Prefab("TapeSegment"), 0);
		PickUp tape = Trigger(tapeSegment, "Tape", 10, 16).AddComponent<PickUp>();
		tape.changeSong = true;
		tape.pointAmount = 500;
		tape.description = "Tape";
		tape.PickUpEffect = tapeEffect;
		road.tapeSegment = tapeSegment;

		GameObject objectiveSegment = Segment(Host.Prefab("ObjectiveSegment"), 0);
		Trigger(objectiveSegment, "Objective", 10, 16).AddComponent<ObjectivePickUp>().pickUpEffect = effect;
		road.objectiveSegment = objectiveSegment;

		GameObject kitSegment = Segment(Host.Prefab("KitSegment"), 0);
		GameObject kitZone = Trigger(kitSegment, "KitPickUp", 10, 16);
		BabyRaccoonPickUp kitPickUp = kitZone.AddComponent<BabyRaccoonPickUp>();
		kitPickUp.raccoon = Child(kitZone, "WaitingKit");
		kitPickUp.poofParticles = Child(kitZone, "Poof");
		kitPickUp.poofParticles.AddComponent<ParticleSystem>();
		// The poof particles start inactive, while the waiting kit model starts active.
		kitPickUp.poofParticles.SetActive(false);
		road.babyRaccoonPickupSegment = new[] { kitSegment };

		GameObject dropOffSegment = Segment(Host.Prefab("DropOffSegment"), 0);
		Trigger(dropOffSegment, "DropOff", 10, 16).AddComponent<BabyRaccoonDropOff>();
		road.babyRaccoonDropOffSegment = dropOffSegment;
		return road;
	}

	/// <summary>A road piece 16 wide and 20 long along its z, its end turned by the given degrees.</summary>
	static GameObject Segment(GameObject go, float turn)
	{
		RoadSegment segment = go.AddComponent<RoadSegment>();
		GameObject road = Child(go, "RoadSurface");
		road.tag = "Road";
		// The surface box spans x -8 to 8 and z 0 to 20, with centre y -0.5 and height 1, so its
		// top is at y 0.
		Box(road, new Vector3(0, -0.5f, 10), new Vector3(16, 1, 20), false);
		// A full-width trigger at z 1 marks the start of the piece.
		Trigger(go, "SegmentStart", 1, 16).AddComponent<SegmentStartTrigger>();
		segment.endPosition = Child(go, "End", 0, 0, 20);
		// Only End turns. The surface stays straight, so a turn of 5 shows only in End's rotation.
		segment.endPosition.transform.localRotation = Quaternion.Euler(0, turn, 0);
		return go;
	}

	static GameObject Trigger(GameObject parent, string name, float z, float width)
	{
		// Centred 0.5 up with height 1, the box runs from the road top at y 0 to y 1. Width sets
		// its x span, and its depth along z is 1.
		GameObject go = Child(parent, name, 0, 0.5f, z);
		Box(go, Vector3.zero, new Vector3(width, 1, 1), true);
		return go;
	}

	static GameObject TrickPopup(string name)
	{
		GameObject go = Host.Prefab(name);
		TrickScore popup = go.AddComponent<TrickScore>();
		popup.animator = go.AddComponent<Animator>();
		popup.text = Label(go, "TrickPoints");
		popup.description = Label(go, "TrickName");
		return go;
	}

	/// <summary>
	/// The prefix picks the child names: "" gives Rank, Name and Points, and "My" gives MyRank,
	/// MyName and MyPoints. Set then fills the private fields of those names.
	/// </summary>
	static GameObject Entry(GameObject go, string prefix)
	{
		LeaderboardEntry entry = go.AddComponent<LeaderboardEntry>();
		Set(entry, "rankText", Label(go, prefix + "Rank"));
		Set(entry, "nameText", Label(go, prefix + "Name"));
		Set(entry, "scoreText", Label(go, prefix + "Points"));
		return go;
	}

	static Mission Mission(MissionType type, int target, string format, int reward) =>
		new Mission(type, target) { descriptionFormat = format, pointsRewardAmount = reward };

	static RadioStation Station(string name, string title, string artist) =>
		new RadioStation { Name = name, Record = new RecordInfo { Title = title, Artist = artist } };

	static GameObject Root(string name, bool ui = false)
	{
		// Each root starts inactive and waits in _roots for ActivateRoots. The ui flag gives it a
		// RectTransform.
		GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		go.SetActive(false);
		_roots.Add(go);
		return go;
	}

	/// <summary>Scripts wake once the scene is wired, as when Unity loads a scene file.</summary>
	static void ActivateRoots()
	{
		foreach (GameObject go in _roots)
		{
			go.SetActive(true);
		}
		// Cleared so the next builder's ActivateRoots touches only its own roots.
		_roots.Clear();
	}

	static GameObject Child(GameObject parent, string name, float x = 0, float y = 0, float z = 0, bool ui = false)
	{
		// Children keep the default active state, so they wake with their root. Position and
		// rotation are local to the parent.
		GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		go.transform.localRotation = Quaternion.identity;
		return go;
	}

	static Text Label(GameObject parent, string name, string text = "")
	{
		Text label = Child(parent, name, ui: true).AddComponent<Text>();
		label.text = text;
		return label;
	}

	static Button Btn(GameObject parent, string name, UnityAction onClick)
	{
		GameObject go = Child(parent, name, ui: true);
		go.AddComponent<AudioSource>();
		Button button = go.AddComponent<Button>();
		// Each button gets its own AudioSource, its own ButtonSFX and two fresh 0.1 s clips, so no
		// clip is shared.
		button.onClick.AddListener(onClick);
		ButtonSFX sfx = go.AddComponent<ButtonSFX>();
		sfx.highlightAudioClip = Clip("Highlight", 0.1f);
		sfx.clickAudioClip = Clip("Click", 0.1f);
		return button;
	}

	static CanvasGroup Group(GameObject go, float alpha, bool interactable)
	{
		CanvasGroup group = go.AddComponent<CanvasGroup>();
		group.alpha = alpha;
		group.interactable = interactable;
		// blocksRaycasts follows interactable, so a hidden group (alpha 0, false) neither takes
		// clicks nor blocks them.
		group.blocksRaycasts = interactable;
		return group;
	}

	static AudioSource Source(GameObject parent, string name) => Child(parent, name).AddComponent<AudioSource>();

	static RandomAudioSource RandomSource(GameObject parent, string name)
	{
		AudioSource source = Source(parent, name);
		RandomAudioSource random = source.gameObject.AddComponent<RandomAudioSource>();
		// One 0.5 s clip named after the child.
		random.audioClips = new List<AudioClip> { Clip(name, 0.5f) };
		return random;
	}

	static ParticleSystem Particles(GameObject parent, string name) => Child(parent, name).AddComponent<ParticleSystem>();

	/// <summary>
	/// Silent stereo clips at 44100 Hz. The seconds become a whole count of sample frames, so 1.5 s
	/// gives 66150.
	/// </summary>
	static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 2, 44100, false);

	static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	/// <summary>A private field the scene file fills in ([SerializeField]).</summary>
	static void Set(object target, string field, object value) =>
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
