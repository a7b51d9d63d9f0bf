// The game's scenes, built in code as the editor held them: the objects, components and inspector values that
// the scripts' Awake/Start/Update and lookups need, and nothing else (the scripts do the work).
// Used as Host.SceneBuilder = Scenes.Build; Application.LoadLevel(name) then builds the named scene.
using System;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Holds no state of its own: each Build call makes new objects. The one exception is
/// ArmjobDungeon's GameManager, which is made only when none is found.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Const, so it can serve as a case label in Build. It is also the menu's defaultLevelToLoad,
	/// so renaming it changes both together.
	/// </summary>
	public const string FirstLevel = "ArmjobDungeon";

	/// <summary>Builds the scene of that name (the scenes in the build settings).</summary>
	public static void Build(string name)
	{
		// Names are matched exactly and case-sensitively. Each case builds its objects into
		// whatever scene Host is loading.
		switch (name) {
			case "MainMenu": MainMenu(); break;
			// The loading screen is a single root object holding only its controller.
			case "LoadingScreen": Make("LoadingScreen", null, typeof(LoadingScreenController)); break;
			case "MainMenuDemo": MainMenuDemo(); break;
			case FirstLevel: ArmjobDungeon(); break;
			// Any other name logs the error and builds nothing. The caller gets no exception.
			default: Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings."); break;
		}
	}

	// ---- scenes ----

	static void MainMenu()
	{
		// A root object with no parent, so it keeps the default layer.
		Make("GameManager", null, typeof(GameManager));
		// UIRoot sets the NGUI layer before returning, so everything Make puts under this
		// transform inherits that layer.
		Transform ui = UIRoot("Camera");
		// The controller and the localization sit on one object, so C<> finds both on the same
		// GameObject.
		GameObject menu = Make("MainMenu", ui, typeof(MainMenuController), typeof(MainMenuLocalization));
		MainMenuController controller = C<MainMenuController>(menu);
		controller.defaultLevelToLoad = FirstLevel;
		// Positions are in pixels from the screen centre. The UI camera maps one unit to one
		// pixel, so these buttons sit 40 px above and 40 px below centre.
		controller.continueGameButton = Button("ContinueGameButton", ui, 0, 40, "Button");
		// A child of the continue button with sprite name "Highlight". The controller stores the
		// GameObject, not the sprite.
		controller.continueGameInitialHighlight = Sprite("ContinueGameInitialHighlight", controller.continueGameButton.transform, "Highlight").gameObject;
		controller.newGameButton = Button("NewGameButton", ui, 0, -40, "Button");

		// The confirm panel's widgets are transparent until EnableConfirmNewGamePanel plays their colour tweens.
		GameObject panel = Make("ConfirmNewGamePanel", ui);
		// Both labels are kept in locals because the localization block below also needs them.
		UILabel panelTitle = Label("Title", panel.transform), deleteAlert = Label("DeleteSavedGameAlert", panel.transform);
		// Confirm and cancel sit 100 px left and right of the panel origin, 80 px below it.
		GameObject confirm = Button("ConfirmButton", panel.transform, -100, -80, "Ok_Icon"), cancel = Button("CancelButton", panel.transform, 100, -80, "Cancel_Icon");
		foreach (GameObject widget in new[] { panelTitle.gameObject, deleteAlert.gameObject, confirm, cancel })
			Fade(widget, Clear(Color.white), Color.white, 0.5f);
		controller.confirmNewGamePanel = panel;
		// The controller keeps the buttons' BoxColliders, added by Button, rather than their
		// GameObjects.
		controller.confirmNewGameButton = confirm.collider;
		controller.cancelNewGameButton = cancel.collider;

		// Shown by the buttons: it fades to black at once.
		GameObject fadeOut = Sprite("FadeOutPanel", ui, "Black").gameObject;
		// This is the only Fade enabled at build time. Its tween is therefore already switched on
		// whenever the deactivated panel is activated. The sprite starts transparent.
		Fade(fadeOut, Clear(Black), Black, 1.0f).enabled = true;
		// Deactivated last, after its tweener is configured, so it stays hidden until something
		// activates it.
		fadeOut.SetActive(false);
		controller.fadeOutPanel = fadeOut;

		// The same object as the controller, since the menu was made with both components.
		MainMenuLocalization localization = C<MainMenuLocalization>(menu);
		localization.mainMenuLocalization = new LocalizationUtility();
		// Both labels are named "Label". Only their parent buttons tell them apart.
		localization.newGameButtonLabel = Label("Label", controller.newGameButton.transform);
		localization.continueGameButtonLabel = Label("Label", controller.continueGameButton.transform);
		localization.newGamePanelTitle = panelTitle;
		localization.deleteSavedGameLabel = deleteAlert;
	}

	/// <summary>
	/// Builds no GameManager, unlike MainMenu and ArmjobDungeon.
	/// </summary>
	static void MainMenuDemo()
	{
		LevelManager level = C<LevelManager>(Make("LevelManager", null, typeof(LevelManager)));
		// A travel level whose default next level is the main menu.
		level.levelType = ELevelType.eTRAVEL;
		level.defaultNextLevelName = "MainMenu";
		// Only the demo controller is built; its UI root's camera is named "Camera".
		Make("DemoMenu", UIRoot("Camera"), typeof(DemoMenuController));
	}

	static void ArmjobDungeon()
	{
		// The managers first: LevelManager's Awake finds the player and the cameras that the later objects use.
		if (!Object.FindObjectOfType(typeof(GameManager))) Make("GameManager", null, typeof(GameManager));
		// Holds only its component; no inspector values are set.
		Make("ItemsManager", null, typeof(ItemsManager));
		LevelManager level = C<LevelManager>(Make("LevelManager", null, typeof(LevelManager)));
		level.levelType = ELevelType.eDUNGEON;
		// One bit per named layer is OR-ed in. For example, layers 8 and 9 would give 0x300.
		level.selectableLayers = Mask("Enemies", "NPCS", "InteractiveObjects", "Auto3DTargets", "Dungeon");
		// Matches the spawn point's adventureState set further down.
		level.defaultCurrentAdventureState = EAdventureState.eARMJOB_PLANET_PART_1;
		level.defaultNextLevelName = "MainMenu";
		LocalizationManager localization = C<LocalizationManager>(Make("LocalizationManager", null, typeof(LocalizationManager)));
		// Each localization table is its own fresh, unconfigured instance.
		localization.dialoguesLocalization = new LocalizationUtility();
		localization.menusLocalization = new LocalizationUtility();
		localization.tutorialsLocalization = new LocalizationUtility();
		localization.treasuresLocalization = new LocalizationUtility();
		localization.genericDialogues = new GenericDialoguesID();
		// Resources.Load gives null when no asset exists at that path. The cast then leaves
		// XMLFile null.
		C<DialogueManager>(Make("LevelDialogues", null, typeof(DialogueManager))).XMLFile = (TextAsset) Resources.Load("XML/armjob_dialogues");
		C<TutorialManager>(Make("LevelTutorials", null, typeof(TutorialManager))).XMLFile = (TextAsset) Resources.Load("XML/armjob_tutorials");
		Make("TreasuresManager", null, typeof(TreasuresManager));
		Make("InputManager", null, typeof(InputManager));

		// The selector templates the items copy (Auto3DController, GrabberController).
		GameObject auto3DSelector = Make("Auto3DObjectiveSelector", null, typeof(Auto3DObjectiveSelector), typeof(RotateOverAxis));
		// The animated texture is a MeshRenderer child. The rotator is the RotateOverAxis on the
		// selector itself.
		C<Auto3DObjectiveSelector>(auto3DSelector).animatedTexture = Make("AnimatedTexture", auto3DSelector.transform, typeof(MeshRenderer));
		C<Auto3DObjectiveSelector>(auto3DSelector).rotator = C<RotateOverAxis>(auto3DSelector);
		GameObject grabberSelector = Make("GrabberObjectiveSelector", null, typeof(GrabberObjectiveSelector), typeof(RotateOverAxis));
		// Built exactly like the 3D selector above: a MeshRenderer child and its own
		// RotateOverAxis.
		C<GrabberObjectiveSelector>(grabberSelector).animatedTexture = Make("AnimatedTexture", grabberSelector.transform, typeof(MeshRenderer));
		C<GrabberObjectiveSelector>(grabberSelector).rotator = C<RotateOverAxis>(grabberSelector);

		// The room: a floor, the spawn point, a checkpoint around it and the exit 12 m ahead.
		Make("DynamicObjects", null);
		// Centre y -0.5 and height 1 put the top face at y 0. The 40 × 40 size spans -20 to 20 on
		// x and z.
		BoxCollider floor = C<BoxCollider>(Make("Floor", null, typeof(BoxCollider)));
		// Dungeon is in both LevelManager's selectableLayers and the player's rayCastingLayers.
		floor.gameObject.layer = LayerMask.NameToLayer("Dungeon");
		floor.center = new Vector3(0, -0.5f, 0);
		floor.size = new Vector3(40, 1, 40);
		// Left at the world origin, where the checkpoint and the camera's LookAt are centred.
		PlayerSpawnLocation spawn = C<PlayerSpawnLocation>(Make("PlayerSpawnLocation", null, typeof(PlayerSpawnLocation)));
		spawn.adventureState = EAdventureState.eARMJOB_PLANET_PART_1;
		Make("PlayerSpawnLocationManager", null, typeof(PlayerSpawnLocationManager));
		// Trigger lifts the box by half its height. This box therefore spans y 0 to 2, and -1.5 to
		// 1.5 on x and z around the spawn point.
		GameObject checkpoint = Trigger("Checkpoint", 0, new Vector3(3, 2, 3), typeof(CheckpointTrigger));
		// The checkpoint's location is its own transform, i.e. the origin.
		C<CheckpointTrigger>(checkpoint).checkpointLocation = checkpoint.transform;
		// A 4 × 2 × 1 box at z 12, covering z 11.5 to 12.5 and x -2 to 2.
		LevelLoader exit = C<LevelLoader>(Trigger("LevelLoader", 12, new Vector3(4, 2, 1), typeof(LevelLoader)));
		exit.useDefaultNextLevel = false;
		// The same name as the level's defaultNextLevelName, set explicitly on the loader.
		exit.nextLevelName = "MainMenu";

		// The main camera under its CameraManager, behind and above the player, looking at it.
		GameObject rig = At(Make("CameraController", null, typeof(CameraManager)), 0, 5.5f, -5);
		rig.transform.LookAt(Vector3.zero);
		// The z of -5 equals the rig's distance behind the spawn point.
		C<ThirdPersonCameraController>(rig).offset = new Vector3(0, 0, -5);
		// The camera sits at the rig's local origin, so it shares the rig's pose. The MainCamera
		// tag lets Camera.main find it.
		Make("Main Camera", rig.transform, typeof(Camera)).tag = "MainCamera";

		// Built after the cameras, so the player exists only from this call on.
		Player(spawn.transform);

		// A second UI root, also placed at x 1000, with its camera named GUI_Camera.
		Transform ui = UIRoot("GUI_Camera");
		// The HUD must exist first: PauseMenu adds its tweener to the HUD's pause button.
		GameObject pauseButton = Hud(ui);
		PauseMenu(ui, pauseButton);
	}

	// ---- the player ----

	static void Player(Transform spawn)
	{
		// Two AudioSources are added in a row. Below, they are told apart only by the order
		// GetComponents returns them in.
		GameObject player = Make("Player", null, typeof(Rigidbody), typeof(CapsuleCollider), typeof(Animator), typeof(AudioSource), typeof(AudioSource),
			typeof(PlayerAudioClips), typeof(PlayerController), typeof(CinematicPlayerController), typeof(CharacterMotorMecanim), typeof(ComboController));
		player.tag = "Player";
		player.layer = LayerMask.NameToLayer("Player");
		// With the capsule's default height of 2, a centre at y 1 puts its bottom at the player's
		// feet.
		C<CapsuleCollider>(player).center = new Vector3(0, 1, 0);
		// Stops physics from tipping the capsule over; rotation can still be set through the
		// transform.
		C<Rigidbody>(player).freezeRotation = true;
		C<Animator>(player).Play("Base Layer.Idle");
		PlayerController controller = C<PlayerController>(player);
		controller.combat = new CombatStats();
		controller.shaders = new PlayerShaders();
		controller.spawnLocation = spawn;
		// Only the floor's layer, so rays ignore triggers, enemies and the UI.
		controller.rayCastingLayers = Mask("Dungeon");
		Component[] sources = player.GetComponents(typeof(AudioSource));
		// Index 0 is the voice source and index 1 the sfx source.
		controller.voiceAudioSource = (AudioSource) sources[0];
		controller.sfxAudioSource = (AudioSource) sources[1];
		controller.skinnedMeshrenderer = C<SkinnedMeshRenderer>(Make("Body", player.transform, typeof(SkinnedMeshRenderer)));
		// Two new default materials, one for each material slot.
		controller.skinnedMeshrenderer.materials = new[] { new Material(), new Material() };
		// The bones down to the right hand's finger, where picked-up objects are held.
		Transform bone = player.transform;
		// Each name becomes a child of the previous bone and inherits the Player layer. The first
		// bone is 1 m up, each later one 0.1 m higher, so Finger0 ends at local y 1.9.
		foreach (string name in "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/Bip001 R Finger0".Split('/'))
			bone = At(Make(name, bone), 0, bone == player.transform ? 1 : 0.1f, 0).transform;
		// The hit effect the player's prefab names.
		controller.combat.hitParticlesFX = Make("HitParticles", null);
		// Inactive from the start; only the reference in combat stats keeps it.
		controller.combat.hitParticlesFX.SetActive(false);
	}

	// ---- the HUD ----

	/// <summary>The HUD under the UI root; returns its pause button (the pause menu turns it).</summary>
	static GameObject Hud(Transform ui)
	{
		// One object carries both the HUD controller and the item-button controller.
		GameObject hud = Make("HUD", ui, typeof(HUDController), typeof(ItemActivationButtonController));
		HUDController controller = C<HUDController>(hud);
		// Starts opaque black because startAtFrom is true, and fades to clear over 1.5 s.
		controller.fadeInOutTweener = Fade(Sprite("Fade", hud.transform, "Black").gameObject, Black, Clear(Black), 1.5f);
		// startAtFrom false, so the flash starts clear. It lasts 0.035 s, about one 1/30 s frame.
		controller.flashFrameTweener = Fade(Sprite("Flash", hud.transform, "White").gameObject, Color.white, Clear(Color.white), 0.035f, false);

		GameObject dialogues = Make("Dialogues", hud.transform, typeof(TweenScale));
		// Make has left the TweenScale disabled. Tween gives it 0.3 s and a callback on the HUD
		// object.
		controller.dialogueTweener = Tween(dialogues, 0.3f, hud, "OnDialogueTweenPositionEnded");
		// The left and right panels sit 250 px either side of centre and 250 px below it. The out
		// parameters fill the controller's portrait and name fields.
		controller.leftDialogueGo = DialoguePanel("LeftDialogue", dialogues.transform, -250, out controller.leftCharacterSprite, out controller.leftCharacterNameLabel);
		controller.rightDialogueGo = DialoguePanel("RightDialogue", dialogues.transform, 250, out controller.rightCharacterSprite, out controller.rightCharacterNameLabel);

		GameObject tutorials = Make("Tutorials", hud.transform, typeof(TweenScale));
		controller.tutorialTweener = Tween(tutorials, 0.3f, hud, "OnTutorialTweenPositionEnded");
		controller.leftTutorialGo = Make("LeftTutorial", tutorials.transform);
		// Title and text labels are children of LeftTutorial; only the text label gets a
		// typewriter.
		controller.currentTutorialTitleLabel = Label("Title", controller.leftTutorialGo.transform);
		controller.currentTutorialTextLabel = Label("Text", controller.leftTutorialGo.transform);
		controller.currentTutorialTextLabel.gameObject.AddComponent<TypewriterEffect>();
		// An empty sprite name, to be filled in later.
		controller.tutorialSprite = Sprite("ItemSprite", controller.leftTutorialGo.transform, "");
		// The quit button stays active (the HUD reads its sprite while the tutorial panel is still hidden).
		controller.TutorialQuitButton = Button("QuitButton", tutorials.transform, -450, -330, "Ok_Icon");

		// The buttons, which hide while a dialogue shows.
		GameObject pauseButton = Button("PauseButton", hud.transform, 450, 330, "PauseIcon");
		// Placed 420 px right of and 300 px below the HUD origin.
		GameObject itemButton = Button("ItemButton", hud.transform, 420, -300, "ItemButton");
		// Added directly rather than through Make, so it is disabled here.
		itemButton.AddComponent<TweenScale>().enabled = false;
		// startAtFrom is false, so both buttons start fully visible, even though the tweens run
		// from clear to white.
		controller.tweensOnDialogue = new UITweener[] {
			Fade(pauseButton, Clear(Color.white), Color.white, 0.3f, false), Fade(itemButton, Clear(Color.white), Color.white, 0.3f, false) };
		// An empty array, so no tweens play for tutorials.
		controller.tweensOnTutorial = new UITweener[0];
		ItemActivationButtonController items = C<ItemActivationButtonController>(hud);
		items.itemActivationButton = itemButton;
		// Both icons are children of the item button. ItemIcon sets each controller's item type.
		items.auto3DItemIconController = C<ItemIconController>(ItemIcon("Auto3DIcon", itemButton.transform, EItemType.eITEM_3DGLASSES, typeof(ItemIconController)));
		items.grabberItemIconController = C<ItemIconController>(ItemIcon("GrabberIcon", itemButton.transform, EItemType.eITEM_GRABBER, typeof(ItemIconController)));

		// Placed at (-450, 340) px and stretched to 200 × 20 px by scale.
		At(Make("LifeBar", hud.transform, typeof(UISlicedSprite), typeof(LifeBarController)), -450, 340, 0).transform.localScale = new Vector3(200, 20, 1);
		GameObject magic = At(Make("MagicBar", hud.transform, typeof(UISlicedSprite), typeof(TweenColor), typeof(MagicBarController)), -450, 310, 0);
		magic.transform.localScale = new Vector3(200, 20, 1);
		// Background and foreground are siblings of the bar under the HUD, at the HUD origin. Make
		// leaves their TweenColors disabled.
		C<MagicBarController>(magic).background = Make("MagicBarBackground", hud.transform, typeof(UISlicedSprite), typeof(TweenColor));
		C<MagicBarController>(magic).foreground = Make("MagicBarForeground", hud.transform, typeof(UISlicedSprite), typeof(TweenColor));
		return pauseButton;
	}

	static GameObject DialoguePanel(string name, Transform parent, float x, out UISprite portrait, out UILabel nameLabel)
	{
		// Placed at x, 250 px below the parent origin.
		GameObject panel = At(Make(name, parent), x, -250, 0);
		// The text label comes first: the HUD takes the panel's first label and its typewriter.
		Label("Text", panel.transform).gameObject.AddComponent<TypewriterEffect>();
		portrait = Sprite("Portrait", panel.transform, "");
		nameLabel = Label("Name", panel.transform);
		return panel;
	}

	// ---- the pause menu ----

	static void PauseMenu(Transform ui, GameObject pauseButton)
	{
		GameObject menu = Make("PauseMenu", ui, typeof(PauseMenuController));
		PauseMenuController controller = C<PauseMenuController>(menu);
		controller.backgroundPanel = Make("Background", menu.transform, typeof(UIPanel));
		controller.foregroundPanel = Make("Foreground", menu.transform, typeof(UIPanel));
		Transform background = controller.backgroundPanel.transform, foreground = controller.foregroundPanel.transform;
		// Added directly, so it is disabled on the next line rather than by Make.
		controller.pauseButtonRotationTweener = pauseButton.AddComponent<TweenScale>();
		controller.pauseButtonRotationTweener.enabled = false;
		// Grid and White both fade in over 0.3 s and start transparent.
		controller.backgroundGridSpriteTweener = Fade(Sprite("Grid", background, "Grid").gameObject, Clear(Color.white), Color.white, 0.3f);
		controller.backgroundWhiteSpriteTweener = Fade(Sprite("White", background, "White").gameObject, Clear(Color.white), Color.white, 0.3f);
		// Its end (either way) is the menu's faded-in / faded-out event.
		controller.foregroundSpriteTweener = Fade(Sprite("Frame", foreground, "Frame").gameObject, Clear(Color.white), Color.white, 0.3f);
		controller.foregroundSpriteTweener.eventReceiver = menu;
		// Fade's startAtFrom default leaves this sprite transparent until the tween plays.
		controller.foregroundSpriteTweener.callWhenFinished = "OnMenuFadedInEvent";
		GameObject panels = Make("Panels", foreground, typeof(TweenScale));
		// The Panels object's TweenScale, left disabled by Make.
		controller.panelsTweener = C<TweenScale>(panels);

		// The six panels and their header icons and thumbs, in EPauseMenuPanelType order.
		string[] names = { "Help", "Items", "Map", "Options", "Statistics", "Treasures" };
		// Both arrays have six entries, so index i addresses the same panel in each. buttons is
		// empty.
		controller.pauseMenuPanels = new UIPanel[names.Length];
		controller.panelsHeaders = new PanelsHeaders { icons = new GameObject[names.Length], thumbs = new GameObject[names.Length], buttons = new GameObject[0] };
		Transform headers = Make("Headers", foreground).transform;
		for (int i = 0; i < names.Length; i++) {
			// Named after the entry, e.g. "HelpPanel". Make disables no tweener here because
			// UIPanel is not one.
			controller.pauseMenuPanels[i] = C<UIPanel>(Make(names[i] + "Panel", panels.transform, typeof(UIPanel)));
			controller.panelsHeaders.icons[i] = Make(names[i] + "Icon", headers, typeof(UISprite), typeof(TweenScale));
			controller.panelsHeaders.thumbs[i] = Make(names[i] + "Thumb", headers, typeof(UISprite));
			// Each thumb starts transparent and fades in over 0.25 s.
			Fade(controller.panelsHeaders.thumbs[i], Clear(Color.white), Color.white, 0.25f);
		}

		// Each label is named by its key in the menus table; the map ones are filled from XML/maps.
		controller.pauseMenuTextLabels = new PauseMenuTextLabels();
		Transform texts = Make("Texts", foreground).transform;
		// For each public field, an object named after the field is made with a component of the
		// field's type, and that component is stored. For example, a UILabel field named X gives
		// an object X carrying a UILabel.
		foreach (FieldInfo field in typeof(PauseMenuTextLabels).GetFields())
			field.SetValue(controller.pauseMenuTextLabels, Make(field.Name, texts, field.FieldType).GetComponent(field.FieldType));

		// The casts index the array built above, so the enum values must follow the order of
		// names.
		ItemsPanel(controller.pauseMenuPanels[(int) EPauseMenuPanelType.eITEMS_PANEL].gameObject);
		MapPanel(controller.pauseMenuPanels[(int) EPauseMenuPanelType.eMAP_PANEL].gameObject);
		TreasuresPanel(controller.pauseMenuPanels[(int) EPauseMenuPanelType.eTREASURES_PANEL].gameObject);
	}

	static void ItemsPanel(GameObject panel)
	{
		ItemsPanelController items = panel.AddComponent<ItemsPanelController>();
		Transform t = panel.transform;
		// ItemIcon disables the extra TweenScale.
		items.auto3DIcon = ItemIcon("Auto3DItem", t, EItemType.eITEM_3DGLASSES, typeof(ItemIconIdentifier), typeof(TweenScale));
		items.grabberIcon = ItemIcon("GrabberItem", t, EItemType.eITEM_GRABBER, typeof(ItemIconIdentifier), typeof(TweenScale));
		// Red Forbidden sprites that start transparent and fade in over 0.3 s.
		items.auto3DForbiddenTweener = Fade(Sprite("Auto3DForbidden", t, "Forbidden").gameObject, Clear(Color.red), Color.red, 0.3f);
		items.grabberForbiddenTweener = Fade(Sprite("GrabberForbidden", t, "Forbidden").gameObject, Clear(Color.red), Color.red, 0.3f);
		// The controller stores the labels' GameObjects, not the UILabel components.
		items.itemName = Label("ItemName", t).gameObject;
		items.itemDescription = Label("ItemDescription", t).gameObject;
		Fade(items.itemDescription, Clear(Color.white), Color.white, 0.25f);
		// Make leaves the TweenScale disabled, and the controller keeps only that tweener.
		items.iconSelectorPositionTweener = Make("IconSelector", t, typeof(UISprite), typeof(TweenScale)).GetComponent<TweenScale>();
	}

	static void MapPanel(GameObject panel)
	{
		MapPanelController map = panel.AddComponent<MapPanelController>();
		Transform t = panel.transform;
		map.mapKeys = Make("MapKeys", t);
		map.mapSymbols = Make("MapSymbols", t);
		map.planetMap = Make("PlanetMap", t, typeof(UISprite));
		// An orthographic camera high above the room, looking down.
		map.mapCamera = Make("MapCamera", t, typeof(Camera), typeof(MapCameraController));
		// A world position, not a local one: the panel sits under the UI root at x 1000, and this
		// moves the camera back above the room.
		map.mapCamera.transform.position = new Vector3(0, 30, 0);
		// A 90° pitch points the camera straight down.
		map.mapCamera.transform.rotation = Quaternion.Euler(90, 0, 0);
		C<Camera>(map.mapCamera).orthographic = true;
		// A half-height of 20 shows 40 units top to bottom, the full length of the 40 m floor.
		C<Camera>(map.mapCamera).orthographicSize = 20;
		MapCameraController camera = C<MapCameraController>(map.mapCamera);
		camera.mapAttributes = new MapAttributes();
		// Both symbol templates are children of MapSymbols.
		camera.mapSymbols = new MapSymbols {
			playerSymbolPrefab = Make("PlayerSymbol", map.mapSymbols.transform, typeof(UISprite)),
			objectiveSymbolPrefab = Make("ObjectiveSymbol", map.mapSymbols.transform, typeof(UISprite)) };
	}

	static void TreasuresPanel(GameObject panel)
	{
		TreasuresPanelController treasures = panel.AddComponent<TreasuresPanelController>();
		treasures.nameLabel = Label("TreasureName", panel.transform);
		treasures.descriptionLabel = Label("TreasureDescription", panel.transform);
		// Each iteration adds 100 first, so the two buttons land at x -50 and 50.
		int x = -150;
		foreach (string id in new[] { "Treasure01", "Treasure02" }) {
			GameObject button = Button(id, panel.transform, x += 100, 0, "Treasure_Locked");
			// Starts at opaque gray and tweens to white.
			Fade(button, Gray, Color.white, 0.25f);
			// Each button's id repeats its object name.
			button.AddComponent<TreasureIdButton>().id = id;
		}
	}

	// ---- helpers ----

	/// <summary>An object with components, under parent (on its layer) at its origin. NGUI tweeners start disabled
	/// (they wait to be played).</summary>
	static GameObject Make(string name, Transform parent, params Type[] components)
	{
		// A new GameObject starts at the world origin.
		GameObject go = new GameObject(name);
		if (parent != null) {
			// The parent is assigned first. Resetting the local values afterwards puts the child
			// at the parent's origin, whatever the parent's world pose.
			go.transform.parent = parent;
			// Copies the parent's layer as it is now; a later change to the parent's layer does
			// not reach children already made.
			go.layer = parent.gameObject.layer;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
		}
		foreach (Type type in components)
			if (go.AddComponent(type) is UITweener tweener) tweener.enabled = false;
		return go;
	}

	/// <summary>
	/// Unity's GetComponent gives null when the component is absent.
	/// </summary>
	static T C<T>(GameObject go) where T : Component { return go.GetComponent<T>(); }

	static GameObject At(GameObject go, float x, float y, float z)
	{
		// Sets the local position and returns the same object, so calls can be chained onto Make.
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static int Mask(params string[] layers)
	{
		int mask = 0;
		// Each layer name sets one bit, and duplicate names set the same bit.
		foreach (string layer in layers) mask |= 1 << LayerMask.NameToLayer(layer);
		return mask;
	}

	static readonly Color Black = new Color(0, 0, 0, 1), Gray = new Color(0.5f, 0.5f, 0.5f, 1);

	/// <summary>
	/// Keeps the colour and sets alpha to 0.
	/// </summary>
	static Color Clear(Color c) { return new Color(c.r, c.g, c.b, 0); }

	/// <summary>The NGUI root, far from the room, with its orthographic camera (one unit a pixel).</summary>
	static Transform UIRoot(string cameraName)
	{
		// 1000 m from the 40 m room, so the UI and the room never overlap in space.
		GameObject root = At(Make("UI Root", null), 1000, 0, 0);
		// Set before any children are made, so Make copies it to all of them.
		root.layer = LayerMask.NameToLayer("NGUI");
		// 10 units back, facing +z toward the widgets.
		Camera camera = C<Camera>(At(Make(cameraName, root.transform, typeof(Camera)), 0, 0, -10));
		camera.orthographic = true;
		// With the 768 px height set in Program, the size is 384. The camera then sees 768 units,
		// one per pixel.
		camera.orthographicSize = Screen.height * 0.5f;
		// Renders only the NGUI layer, so the room never shows through the UI camera.
		camera.cullingMask = 1 << root.layer;
		return root.transform;
	}

	/// <summary>A trigger box on the Triggers layer, z metres ahead of the spawn point, with its script.</summary>
	static GameObject Trigger(string name, float z, Vector3 size, Type script)
	{
		// Make is called with no parent, so At's local position is a world position here.
		GameObject trigger = At(Make(name, null, typeof(BoxCollider), script), 0, 0, z);
		// Set after Make, so only the trigger itself is on Triggers.
		trigger.layer = LayerMask.NameToLayer("Triggers");
		BoxCollider box = C<BoxCollider>(trigger);
		// Lifted by half the height, so the box's bottom rests on the floor at y 0.
		box.center = new Vector3(0, size.y * 0.5f, 0);
		box.size = size;
		box.isTrigger = true;
		return trigger;
	}

	static UILabel Label(string name, Transform parent) { return C<UILabel>(Make(name, parent, typeof(UILabel))); }

	static UISprite Sprite(string name, Transform parent, string spriteName)
	{
		UISprite sprite = C<UISprite>(Make(name, parent, typeof(UISprite)));
		sprite.spriteName = spriteName;
		return sprite;
	}

	/// <summary>A button: a sprite with a collider, at (x, y) pixels from its parent.</summary>
	static GameObject Button(string name, Transform parent, float x, float y, string spriteName)
	{
		GameObject button = At(Make(name, parent, typeof(BoxCollider), typeof(UISprite)), x, y, 0);
		// With the default zero centre, the collider covers 40 px on each side of the button's
		// origin.
		C<BoxCollider>(button).size = new Vector3(80, 80, 1);
		C<UISprite>(button).spriteName = spriteName;
		return button;
	}

	/// <summary>An item's icon: a sprite with its colour tweener and the given components, for that item.</summary>
	static GameObject ItemIcon(string name, Transform parent, EItemType type, params Type[] more)
	{
		GameObject icon = Make(name, parent, typeof(UISprite));
		// The TweenColor comes first, so it is the icon's first tweener.
		Fade(icon, Clear(Color.white), Color.white, 0.25f);
		foreach (Type t in more)
			if (icon.AddComponent(t) is UITweener tweener) tweener.enabled = false;
		// Sets the item type on whichever of the two components was added.
		if (C<ItemIconController>(icon)) C<ItemIconController>(icon).itemType = type;
		if (C<ItemIconIdentifier>(icon)) C<ItemIconIdentifier>(icon).itemType = type;
		return icon;
	}

	/// <summary>The object's tweener (already added), set to call back receiver when it ends.</summary>
	static UITweener Tween(GameObject go, float duration, GameObject receiver, string callback)
	{
		// Takes the object's first UITweener; on the objects passed in, that is their only one, a
		// TweenScale.
		UITweener tweener = C<UITweener>(go);
		tweener.duration = duration;
		tweener.eventReceiver = receiver;
		tweener.callWhenFinished = callback;
		return tweener;
	}

	/// <summary>A colour tweener on the object's widget; the widget starts at `from`, or at `to` when startAtFrom is false.</summary>
	static TweenColor Fade(GameObject go, Color from, Color to, float duration, bool startAtFrom = true)
	{
		TweenColor tweener = go.AddComponent<TweenColor>();
		// Added directly rather than through Make, so it is disabled here.
		tweener.enabled = false;
		tweener.from = from;
		tweener.to = to;
		tweener.duration = duration;
		UIWidget widget = C<UIWidget>(go);
		// Objects without a UIWidget get the tweener but keep their colour unchanged.
		if (widget) widget.color = startAtFrom ? from : to;
		return tweener;
	}
}
