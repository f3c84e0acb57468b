/*
 * Builds in code the objects of the Menu and Desert scenes and of the prefabs. RegisterPrefabs
 * makes effect, decoration, bullet, tank and power-up templates inside Engine.Build and registers
 * them by name. RegisterScenes maps the two scene names to BuildMenu and BuildMap. The builders
 * use helpers that create children, set fields directly or by name through Set, and queue
 * components in the shared ToWire list. WireAll passes them to SceneLoading.Wire, and Finish then
 * deactivates the dialogs collected in Dialogs. Both lists are emptied after use, so each build
 * starts clean.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts;
using Assets.Scripts.Data;
using Assets.Scripts.Framework.UI;
using Assets.Scripts.IAP;
using Assets.Scripts.Powerups;
using Assets.Scripts.TriggerObjects.ExplosionObjects;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Boosters;
using Assets.Scripts.UI.Game;
using Assets.Scripts.UI.Garage;
using Assets.Scripts.UI.Shop;
using Assets.Scripts.UI.Upgrade;
using Assets.TanksMultiplayer.Scripts;
using Tanks.Effects;
using TanksMP;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host;

/// <summary>What the scene files and prefabs would hold, built as Unity loads them (fields filled, then Awake).</summary>
public static class Scenes
{
    /// <summary>
    /// Program loads Menu at start. Map is the only other name registered, served by BuildMap.
    /// </summary>
    public const string Menu = "Menu";
    public const string Map = "Desert";

    /// <summary>
    /// Index i becomes (TankType)i when the tanks are built, so this order must match TankType's.
    /// BuildMap reuses these names for bot prefabs.
    /// </summary>
    private static readonly string[] Tanks = { "Tank_Light", "Tank_Medium", "Tank_Heavy" };
    /// <summary>
    /// Components waiting for SceneLoading.Wire, shared by both builders and emptied by WireAll.
    /// </summary>
    private static readonly List<Component> ToWire = new();
    /// <summary>
    /// Dialog objects created since the last Finish, which turns them off.
    /// </summary>
    private static readonly List<GameObject> Dialogs = new();

    public static void RegisterScenes()
    {
        SceneManager.RegisterScene(Menu, BuildMenu);
        SceneManager.RegisterScene(Map, BuildMap);
    }

    public static void RegisterPrefabs() => Engine.Build(() =>
    {
        foreach (string name in new[] { "Fx_TankTrack", "Fx_TankExplosion", "Fx_SmallExplosion", "Fx_MediumExplosion", "Fx_LargeExplosion", "Fx_ExtraLargeExplosion" })
        {
            var fx = new GameObject(name);
            var particles = fx.AddComponent<ParticleSystem>();
            // a played effect turns its object off, so the pool reuses it
            var main = particles.main;
            main.stopAction = ParticleSystemStopAction.Disable;
            // The color component gets the one particle system of its object.
            fx.AddComponent<ParticleColor>().particles = new[] { particles };
            Engine.RegisterPrefab(fx);
        }
        foreach (string name in new[] { "Decoration_antenna", "Decoration_flag" })
        {
            var decoration = new GameObject(name, typeof(TankDecoration));
            Model(decoration, "Mesh", Vector3.zero, new(0.2f, 0.8f, 0.2f));
            Engine.RegisterPrefab(decoration);
        }

        // Bullets and power-ups are plain colliders that pass each other (Unity's layer settings); tanks and the barrel are triggers.
        var bullet = new GameObject("Bullet", typeof(Rigidbody));
        bullet.AddComponent<SphereCollider>().radius = 0.25f;
        bullet.AddComponent<PhotonView>();
        bullet.AddComponent<Bullet>().despawnDelay = 2.5f; // reaches a tank at its shot distance
        Engine.RegisterPrefab(bullet);
        for (int i = 0; i < Tanks.Length; i++)
        {
            // The same bullet prefab is given to every tank, and the tank's type comes from its
            // position in Tanks.
            Engine.RegisterPrefab(Tank(Tanks[i], (TankType)i, bullet));
        }

        foreach (var (name, type) in new[] { ("Powerup_Shield", typeof(ShieldPowerup)), ("Powerup_Nitro", typeof(NitroPowerup)) })
        {
            var powerup = new GameObject(name);
            powerup.AddComponent<SphereCollider>().radius = 1f;
            Model(powerup, "Mesh", Vector3.zero, Vector3.one);
            // AddComponent by type returns a plain Component. Only the shield gets an Amount of
            // 50; the nitro keeps its defaults.
            if (powerup.AddComponent(type) is ShieldPowerup shield)
            {
                shield.Amount = 50;
            }
            Engine.RegisterPrefab(powerup);
        }
    });

    /// <summary>Body and turret, the decoration points (in library order after "none"), trigger, rigidbody and view.</summary>
    private static GameObject Tank(string name, TankType type, GameObject bullet)
    {
        var tank = new GameObject(name);
        // Body first, then turret. The body, 1 tall centered at 0.5, spans y 0 to 1. The turret,
        // 0.5 tall at 1.25, sits on it from 1 to 1.5.
        var renderers = new[] { Model(tank, "Body", new(0f, 0.5f, 0f), new(2f, 1f, 3f)), Model(tank, "Turret", new(0f, 1.25f, 0f), new(1f, 0.5f, 1.5f)) };
        // Top sits at the turret's top, y 1.5. Rear sits at z -1.5, the back face of the 3-deep
        // body.
        var points = new[] { Node("DecorationPoint_Top", tank, new(0f, 1.5f, 0f)).transform, Node("DecorationPoint_Rear", tank, new(0f, 1f, -1.5f)).transform };
        var box = tank.AddComponent<BoxCollider>();
        box.center = new(0f, 0.75f, 0f);
        // The box spans y 0 to 1.5 over the body's 2 by 3 footprint, covering body and turret.
        box.size = new(2f, 1.5f, 3f);
        box.isTrigger = true;
        tank.AddComponent<Rigidbody>();
        tank.AddComponent<PhotonView>();
        var display = tank.AddComponent<PlayerDisplay>();
        display.TankRenderers = renderers;
        // Set reaches the field by name, including a non-public one.
        Set(display, "m_DecorationPoints", points);
        var player = tank.AddComponent<Player>();
        player.Type = type;
        player.bullet = bullet;
        return tank;
    }

    private static void BuildMenu()
    {
        // Managers and libraries outlive the menu; the libraries first, as ProgressManager's data reads them.
        foreach (Type type in new[]
                 {
                     typeof(TanksLibrary), typeof(BoostersLibrary), typeof(CurrencyLibrary), typeof(PlayerLibrary), typeof(BattleRewardLibrary),
                     typeof(MapsLibrary), typeof(ThemedLibrary), typeof(ProgressManager), typeof(Localization), typeof(TutorialManager),
                     typeof(Encryptor), typeof(AudioManager), typeof(PoolManager), typeof(NetworkManagerCustom)
                 })
        {
            // A manager is made only when no root has one yet. On a later Menu load the ones kept
            // by DontDestroyOnLoad are reused, not duplicated.
            if (!Engine.Roots.Any(root => root.GetComponent(type) != null))
            {
                var manager = new GameObject(type.Name, type);
                // Data comes from a text resource of the type's name when one exists; otherwise
                // the component keeps its defaults.
                if (Resources.Load<TextAsset>(type.Name) != null)
                {
                    SceneLoading.Fill(manager.GetComponent(type), type.Name);
                }
                Object.DontDestroyOnLoad(manager);
            }
        }

        var iap = new GameObject("IAPManager") { tag = "IapManager" };
        // Unlike the managers, this object is made on every Menu build and is not kept across
        // loads. It is filled without a resource check and queued for wiring.
        SceneLoading.Fill(Wired(iap.AddComponent<IAPManager>()), "IAPManager");

        // The preview camera stays outside the rig, whose first child is the model.
        var camera = Node("PreviewCamera", null, new(0f, 2f, -10f)).AddComponent<Camera>();
        camera.orthographic = true;
        // The preview gets its camera through its m_TankDrawingCamera field.
        Set(new GameObject("TankPreview").AddComponent<TankPreview>(), "m_TankDrawingCamera", camera);

        Transform ui = new GameObject("UI").transform;
        Add<TankDragPreview>("PreviewDrag", ui); // the area over the preview that turns it

        // Shared dialogs first, so the wiring finds the one of each.
        var confirm = Dialog<ConfirmDialog>("ConfirmDialog", ui);
        // Clicking confirms through the dialog's own handler.
        Button("ConfirmButton", confirm, confirm.OnConfirmClick, "OK");
        Message("MessageDialog", ui);

        var shop = Dialog<ShopDialog>("ShopDialog", ui);
        string[] tabs = { "SelectCrystalsButton", "SelectGoldButton", "SelectBoostersButton", "SelectOffersButton" };
        for (int i = 0; i < tabs.Length; i++)
        {
            // Tab i becomes ShopCategory i, so crystals, gold, boosters and offers must follow the
            // enum's order. Each tab is labeled with its category name in upper case.
            var tab = Field<ShopCategoryButton>(shop, tabs[i]);
            tab.Category = (ShopCategory)i;
            tab.ClickButton = tab.gameObject.AddComponent<Button>();
            tab.BackIamge = tab.gameObject.AddComponent<Image>();
            tab.gameObject.AddComponent<Text>().text = tab.Category.ToString().ToUpperInvariant();
            tab.ActiveColor = Color.yellow;
            tab.InactiveColor = Color.gray;
        }
        // The inner Field makes CurrentOffersParent under the shop; the starter pack item is
        // created inside it.
        var starterPack = Wired(Field<ShopOfferItem>(shop, "StarterPackItem", Field<Transform>(shop, "CurrentOffersParent")));
        Button("BuyButton", starterPack, starterPack.Buy, "BUY");

        var garage = Dialog<GarageDialog>("GarageDialog", ui);
        foreach (string tab in new[] { "Decorations", "Colors" })
        {
            // No listener is attached. The button and its image only fill the garage's
            // DecorationsButton/ColorsButton and matching image fields.
            var button = Button(tab + "Button", garage, null, tab.ToUpperInvariant());
            Set(garage, tab + "Button", button);
            Set(garage, tab + "ButtonImage", button.gameObject.AddComponent<Image>());
        }
        Set(garage, "TopPanleButtonActiveColor", Color.yellow);
        Set(garage, "TopPanleButtonInactiveColor", Color.gray);
        Button("SaveButton", garage, garage.SaveChanges, "SAVE");
        // A nested panel with no close button, also stored in the garage's field.
        Set(garage, "DecorationColorPanel", Dialog<DecorationColorPanel>("DecorationColorPanel", garage, false));

        var tanks = Dialog<TankPreviewPanel>("TankPreviewPanel", ui);
        // Lambdas step the previewed tank back or forward by one.
        Button("PrevButton", tanks, () => tanks.ChangeTank(-1), "<");
        Button("NextButton", tanks, () => tanks.ChangeTank(1), ">");
        var locked = tanks.LockedPanel = Node("LockedPanel", tanks);
        // The price text and icon sit inside LockedPanel but fill fields of the preview panel.
        Field<Text>(tanks, "PriceUnlock", locked);
        Field<Image>(tanks, "IconPriceUnlock", locked);
        Button("UnlockButton", locked, tanks.UnlockTank, "UNLOCK");

        var upgrade = Dialog<UpgradeDialog>("UpgradeDialog", ui);
        foreach (string item in new[] { "HealthItems", "DamageItem", "SpeedItem", "RateOfFireItem", "BulletSpeedItem" })
        {
            Wired(Field<UpgradeDialogItem>(upgrade, item));
        }
        UpgradeButtons(upgrade, null, null); // the dialog adds its own listeners

        var boosters = Dialog<BoostersDialog>("BoostersDialog", ui);
        // Created as a sibling under UI, not inside the boosters dialog, and linked through its
        // UpgradeDialog field.
        var boosterUpgrade = boosters.UpgradeDialog = Dialog<BoosterUpgradeDialog>("BoosterUpgradeDialog", ui);
        foreach (string item in new[] { "DamageItem", "RefillTimeItem", "ExplosionRadiusItem" })
        {
            Wired(Field<BoosterUpgradeItem>(boosterUpgrade, item));
        }
        // Unlike the upgrade dialog, these buttons get their listeners here.
        UpgradeButtons(boosterUpgrade, boosterUpgrade.Upgade, boosterUpgrade.SpeedUp);

        var refill = Dialog<RefillEnergyDialog>("RefillEnergyDialog", ui);
        Field<Text>(refill, "PriceText", refill.PriceObject = Node("PriceObject", refill));
        // The label starts empty. RefillButtonText is the Text that Button puts on the same
        // object.
        refill.RefillButton = Button("RefillButton", refill, refill.RefillEnergy, "");
        refill.RefillButtonText = refill.RefillButton.GetComponent<Text>();
        Button("FreeButton", refill, refill.RefillFree, "WATCH AD");

        var levelUp = Dialog<PlayerLevelUpDialog>("PlayerLevelUpDialog", ui);
        ExitDialog(ui);
        var cheat = Dialog<DetectedCheatDialog>("DetectedCheatDialog", ui, false);
        Button("CloseGameButton", cheat, cheat.CloseGame, "CLOSE GAME");

        // The main screen.
        var top = Wired(Add<MainMenuTopPanel>("TopPanel", ui));
        Button("AddEnergy", top, refill.Show, "+");
        // The one object serves as the top panel's button, carries its own StarterPackButton
        // component, and fills the garage's field.
        var starter = top.StarterPackButton = Button("StarterPackButton", ui, null, "STARTER PACK");
        Wired(starter.gameObject.AddComponent<StarterPackButton>());
        Set(garage, "StarterPackButton", starter.gameObject);
        Wired(Add<PlayerPanel>("PlayerPanel", ui));
        // The lambda looks up the network manager when clicked, so a manager kept from an earlier
        // load is the one used.
        Button("PlayButton", ui, () => NetworkManagerCustom.GetInstance().Play(), "PLAY", true);
        Button("GarageButton", ui, garage.Show, "GARAGE", true);
        Button("TanksButton", ui, tanks.Show, "TANKS");
        // This is the main screen's upgrade button, distinct from the UpgradeButton inside the
        // upgrade dialog.
        tanks.UpgradeButton = Button("UpgradeButton", ui, upgrade.Show, "UPGRADE", true).gameObject;
        Button("BoostersButton", ui, boosters.Show, "BOOSTERS", true);

        // The store's tank products, one selectable at a time.
        var products = Node("TankProducts", ui);
        // With one ToggleGroup, turning one product's toggle on turns the others off.
        var group = products.AddComponent<ToggleGroup>();
        string[] ids = { "tank_light", "tank_medium", "tank_heavy" };
        for (int i = 0; i < ids.Length; i++)
        {
            var product = Add<IAPProduct>(ids[i], products);
            product.id = ids[i];
            // The product value follows the order of ids: 0 light, 1 medium, 2 heavy.
            product.value = i;
            product.buyButton = Button("BuyButton", product, product.Purchase, "BUY").gameObject;
            product.sold = Hidden("Sold", product, "SOLD");
            var toggle = Add<Toggle>("SelectButton", product);
            toggle.group = group;
            toggle.onValueChanged.AddListener(product.IsSelected);
            product.selectButton = toggle.gameObject;
            product.selected = Hidden("Selected", product, "SELECTED");
        }
        var restore = Add<IAPProductRestore>("RestoreButton", products);
        restore.gameObject.AddComponent<Button>().onClick.AddListener(restore.Restore);

        // Wiring runs here as well as in Finish, because the lines below dereference ItemPrefab
        // and NameText, which nothing here sets before this call.
        WireAll();
        // What the item prefabs hold besides their references.
        boosters.ItemPrefab.DamageName.text = "Damage";
        levelUp.ItemPrefab.MainColor = Color.white;
        levelUp.ItemPrefab.EnergyColor = Color.yellow;
        boosterUpgrade.RefillTimeItem.NameText.text = "Refill time";
        boosterUpgrade.ExplosionRadiusItem.NameText.text = "Explosion radius";

        // A second message dialog, for converting crystals; the first wiring gave every MessageDialog field the plain one.
        var convert = Message("ConvertResourceDialog", ui);
        Set(garage, "ConvertResourceDialog", convert);
        upgrade.ConvertResourceDialog = boosterUpgrade.ConvertResourceDialog = convert;
        // Finish wires the new dialog and turns off every dialog made in this build.
        Finish();
    }

    /// <summary>
    /// Shared layout of the two upgrade dialogs. Set walks the runtime type, so fields of the
    /// derived dialog are found through the ModalDialog parameter. The price text and icon are
    /// children of the upgrade button, and the time-left text sits inside its own object.
    /// </summary>
    private static void UpgradeButtons(ModalDialog dialog, UnityAction upgrade, UnityAction speedUp)
    {
        var upgradeButton = Button("UpgradeButton", dialog, upgrade, "UPGRADE");
        Set(dialog, "UpgradeButton", upgradeButton);
        Field<Text>(dialog, "UpgradePrice", upgradeButton);
        Field<Image>(dialog, "UpgradePriceIcon", upgradeButton);
        var speedUpButton = Button("SpeedUpButton", dialog, speedUp, "SPEED UP");
        Set(dialog, "SpeedUpButton", speedUpButton);
        Field<Text>(dialog, "SpeedUpPrice", speedUpButton);
        var timer = Node("CurrentTimeLeftObject", dialog);
        Set(dialog, "CurrentTimeLeftObject", timer);
        Field<Text>(dialog, "CurrentTimeLeft", timer);
    }

    private static void BuildMap()
    {
        // The spawns stand at opposite corners, 30 units apart on each axis.
        var red = Node("RedSpawn", null, new(-15f, 0f, -15f));
        // Only its area counts; off, so that bullets fly through it (Unity's layer settings).
        var area = red.AddComponent<BoxCollider>();
        // An 8 by 8 footprint, 1 high. Only the red spawn has one.
        area.size = new(8f, 1f, 8f);
        area.enabled = false;
        var blue = Node("BlueSpawn", null, new(15f, 0f, 15f));

        var game = new GameObject("GameManager", typeof(PhotonView), typeof(GameManager)).GetComponent<GameManager>();
        game.maxScore = 10;
        // Each team has one spawn and a material in its color, named from the type: Red gives
        // "team_red".
        Team Team(TeamType type, Color color, GameObject spawn) => new()
        {
            Type = type, name = type.ToString(), spawns = new[] { spawn.transform },
            material = new Material((Material)null) { name = "team_" + type.ToString().ToLowerInvariant(), color = color }
        };
        game.teams = new[] { Team(TeamType.Red, Color.red, red), Team(TeamType.Blue, Color.blue, blue) };

        Transform ui = new GameObject("UI").transform;
        // The UI root carries UIGame, stored in the game manager's ui field.
        var uiGame = game.ui = ui.gameObject.AddComponent<UIGame>();
        var weapons = Add<WeaponsController>("Weapons", ui);
        // Weapons are built in the order Main, FirstAid, Rocket, Mortar, each with a refill object
        // holding its image and text that starts off, and each queued for wiring.
        weapons.Weapons = Array.ConvertAll(new[] { WeaponType.Main, WeaponType.FirstAid, WeaponType.Rocket, WeaponType.Mortar }, type =>
        {
            var weapon = Add<UiWeapon>(type.ToString(), weapons);
            weapon.Type = type;
            var refill = weapon.RefillObject = Node("RefillObject", weapon);
            Field<Image>(weapon, "RefillImage", refill);
            Field<Text>(weapon, "RefillText", refill);
            refill.SetActive(false);
            return Wired(weapon);
        });
        Wired(weapons);
        Wired(Add<KillView>("KillView", ui));
        Wired(Add<HudText>("HudText", ui));
        // Queued for wiring, then turned off at start.
        Wired(Add<FillObject>("FillObject", ui)).gameObject.SetActive(false);

        // The screens the match shows and hides.
        var loading = uiGame.LoadingScreen = Node("LoadingScreen", ui);
        Add<Text>("Text", loading).text = "WAITING FOR PLAYERS...";
        loading.SetActive(false);
        // The death screen holds the death and spawn-delay texts of UIGame and starts off.
        var death = uiGame.DeathScreen = Node("DeathScreen", ui);
        Field<Text>(uiGame, "DeathText", death);
        Field<Text>(uiGame, "SpawnDelayText", death);
        death.SetActive(false);
        Field<Text>(uiGame, "GameOverText", ui).gameObject.SetActive(false);
        uiGame.ScoreButton = Button("ScoreButton", ui, null, "SCORE"); // UIGame listens to it itself

        Dialog<ScoreDialog>("ScoreDialog", ui);
        GameOver(ui, uiGame);
        var sharing = Dialog<SharingDialog>("SharingDialog", ui);
        Button("ShareButton", sharing, sharing.OnShareClick, "SHARE");
        ExitDialog(ui);
        Wired(uiGame);

        var bots = new GameObject("BotSpawner").AddComponent<BotSpawner>();
        bots.maxBots = 3;
        // Looks up the tank prefabs by name, so RegisterPrefabs must have run first, as Program
        // does.
        bots.prefabs = Array.ConvertAll(Tanks, Engine.GetPrefab);

        var spawner = new GameObject("PowerupSpawner", typeof(PhotonView)).AddComponent<PowerupSpawner>();
        spawner.Prefabs = new[] { "Powerup_Shield", "Powerup_Nitro" }.Select(name => Engine.GetPrefab(name).GetComponent<Powerup>()).ToArray();
        // Points follow the order of Prefabs: the shield point at x -5, the nitro point at x 5.
        spawner.Points = new[] { Node("ShieldPoint", spawner, new(-5f, 0f, 0f)).transform, Node("NitroPoint", spawner, new(5f, 0f, 0f)).transform };

        // A barrel that bullets blow up, hurting the tanks around it.
        var barrel = Node("Barrel", null, new(0f, 0f, 6f));
        barrel.AddComponent<PhotonView>();
        var box = barrel.AddComponent<BoxCollider>();
        box.size = new(1.5f, 2f, 1.5f);
        box.isTrigger = true;
        // The model stands on the ground, from y 0 to 2, with the same size as the box.
        Model(barrel, "Mesh", new(0f, 1f, 0f), new(1.5f, 2f, 1.5f));
        var explosive = barrel.AddComponent<ExplosionObjectBullet>();
        explosive.Health = 2;
        explosive.ExplosionDamage = 60;
        explosive.ExplosionRadius = 6f;
        // ~0 sets every bit, so the explosion checks all layers.
        explosive.PhysicsMask = ~0;
        explosive.DamageOutline = barrel.AddComponent<DamageOutlineFlash>();

        var cameraObject = Node("MainCamera", null, new(0f, 20f, -10f));
        // Unity's Camera.main finds the camera by this tag.
        cameraObject.tag = "MainCamera";
        var follow = cameraObject.AddComponent<FollowTarget>();
        follow.Camera = cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<FollowTargetReference>().FollowTarget = follow;
        Add<AudioListener>("AudioListener", cameraObject);

        new GameObject("EveryplayThumbnailPool").AddComponent<EveryplayThumbnailPool>();
        Finish();
    }

    /// <summary>End of match: the rewards tab (rows, totals, ad bonus) and the score tab (one list per team).</summary>
    private static void GameOver(Transform ui, UIGame uiGame)
    {
        var dialog = Dialog<GameOverDialog>("GameOverDialog", ui, false);
        // Experience rewards: 10 per kill, 50 for a victory.
        dialog.ExpKillReward = 10;
        dialog.ExpVictoryReward = 50;
        dialog.WatchVideoReward = ScriptableObject.CreateInstance<GoldReward>();
        // FromJsonOverwrite sets only the named fields: icon, 100 gold, no crystal price.
        JsonUtility.FromJsonOverwrite("{\"Icon\":\"icon_gold\",\"Amount\":100,\"PriceCrystals\":0}", dialog.WatchVideoReward);
        // Rewards selects category 1 and Score category -1. Each button carries the Image used as
        // its selected background.
        dialog.ButtonRewardBackSelected = Button("RewardsButton", dialog, () => dialog.SelectCategory(1), "REWARDS").gameObject.AddComponent<Image>();
        dialog.ScoreButton = Button("ScoreButton", dialog, () => dialog.SelectCategory(-1), "SCORE");
        dialog.ButtonScoreBackSelected = dialog.ScoreButton.gameObject.AddComponent<Image>();

        var rewards = dialog.BodyReward = Node("BodyReward", dialog);
        Field<Transform>(dialog, "RewardsParent", rewards);
        Field<Text>(dialog, "TotalGoldReward", rewards);
        Field<Text>(dialog, "TotalExpReward", rewards);
        dialog.BonusButton = Button("BonusButton", rewards, dialog.GetBonus, "WATCH AD").gameObject;
        // The reward-amount text sits inside the bonus button.
        Field<Text>(dialog, "WatchVideoRewardAmountText", dialog.BonusButton);

        var score = dialog.BodyScore = Node("BodyScore", dialog);
        Field<Text>(dialog, "RedTeamHeadText", score);
        Field<Transform>(dialog, "RedTeamParent", score);
        Field<Text>(dialog, "BlueTeamHeadText", score);
        Field<Transform>(dialog, "BlueTeamParent", score);
        Button("ExitButton", dialog, uiGame.Exit, "MENU");
    }

    // ---------------------------------------------------------------- helpers

    private static T Wired<T>(T component) where T : Component
    {
        // Queues the component for WireAll and returns it, so a creation call can be wrapped
        // inline.
        ToWire.Add(component);
        return component;
    }

    /// <summary>Wires the scene's unset references, then closes its dialogs, as saved in a scene.</summary>
    private static void Finish()
    {
        WireAll();
        // Dialogs start closed, and the emptied list keeps the next scene's build from touching
        // these.
        Dialogs.ForEach(dialog => dialog.SetActive(false));
        Dialogs.Clear();
    }

    private static void WireAll()
    {
        // Runs in queue order. Clearing ensures each component is wired once and nothing carries
        // over into the next scene.
        ToWire.ForEach(SceneLoading.Wire);
        ToWire.Clear();
    }

    /// <summary>
    /// Makes a queued dialog with a CanvasGroup in its CanvasGroup field and, unless told not to,
    /// an X button calling CloseModal. It stays active until Finish.
    /// </summary>
    private static T Dialog<T>(string name, Object parent, bool closeButton = true) where T : ModalDialog
    {
        T dialog = Wired(Add<T>(name, parent));
        Set(dialog, "CanvasGroup", dialog.gameObject.AddComponent<CanvasGroup>());
        if (closeButton)
        {
            Button("CloseButton", dialog, dialog.CloseModal, "X");
        }
        Dialogs.Add(dialog.gameObject);
        return dialog;
    }

    private static MessageDialog Message(string name, Transform ui)
    {
        var dialog = Dialog<MessageDialog>(name, ui);
        // Text comes from the OK button's own object, where Button put the label.
        dialog.ButtonText = Button("OkButton", dialog, dialog.OnOkClick, "OK").GetComponent<Text>();
        return dialog;
    }

    private static void ExitDialog(Transform ui)
    {
        // No close button; the dialog closes only through yes or no.
        var exit = Dialog<ConfirmExitDialog>("ConfirmExitDialog", ui, false);
        Button("ConfirmButton", exit, exit.ConfirmClick, "YES");
        Button("CancelButton", exit, exit.CancelClick, "NO");
    }

    /// <summary>A child object of parent (a GameObject or a component's object; none for a root).</summary>
    private static GameObject Node(string name, Object parent, Vector3 position = default)
    {
        var go = new GameObject(name);
        // With worldPositionStays false the position below is local to the parent. Any other
        // parent, or null, leaves a root object.
        go.transform.SetParent((parent as GameObject)?.transform ?? (parent as Component)?.transform, false);
        go.transform.localPosition = position;
        return go;
    }

    private static T Add<T>(string name, Object parent) where T : Component
    {
        var go = Node(name, parent);
        // Reuses a component the new object already has, so Add<Transform> returns its own
        // Transform, as Field<Transform> relies on.
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>A child of parent (default: owner) named like the owner's field it fills.</summary>
    private static T Field<T>(Component owner, string field, Object parent = null) where T : Component
    {
        T child = Add<T>(field, parent ?? owner);
        // Set throws MissingFieldException when the owner has no such field.
        Set(owner, field, child);
        return child;
    }

    private static MeshRenderer Model(GameObject parent, string name, Vector3 position, Vector3 size)
    {
        var go = Node(name, parent, position);
        // The scale is the size, so a unit model at position (0,0.5,0) scaled (2,1,3) spans y 0 to
        // 1.
        go.transform.localScale = size;
        return go.AddComponent<MeshRenderer>();
    }

    private static GameObject Hidden(string name, Object parent, string text)
    {
        var label = Add<Text>(name, parent);
        label.text = text;
        // Starts inactive; the caller receives the object, not the Text.
        label.gameObject.SetActive(false);
        return label.gameObject;
    }

    /// <summary>A button with its label; the listener stands for the scene's persistent one; a localized label's key is its text.</summary>
    private static Button Button(string name, Object parent, UnityAction onClick, string label, bool localized = false)
    {
        var button = Add<Button>(name, parent);
        // The label shares the button's object, so GetComponent<Text> on the button finds it.
        button.gameObject.AddComponent<Text>().text = label;
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        if (localized)
        {
            // The localization key is the label text itself.
            button.gameObject.AddComponent<Localize>().Key = label;
        }
        return button;
    }

    /// <summary>Sets a serialized field by name, also a protected or private one.</summary>
    private static void Set(object target, string field, object value)
    {
        // Searches each type from the runtime one down through its bases, one level at a time. A
        // private field declared in a base class is found, which a single lookup on the derived
        // type misses.
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo info = type.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (info != null)
            {
                info.SetValue(target, value);
                return;
            }
        }
        // A misspelled field name fails while the scene is built instead of being silently
        // ignored.
        throw new MissingFieldException(target.GetType().Name, field);
    }
}
