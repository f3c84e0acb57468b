using System;
using System.Collections.Generic;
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

namespace Host
{
    /// <summary>
    /// What the scene files and prefabs would hold: the objects of the menu and the map, built as
    /// Unity loads them (fields filled, then Awake), and the prefabs the scripts instantiate.
    /// </summary>
    public static class Scenes
    {
        public const string Menu = "Menu";
        public const string Map = "Desert";

        private static readonly string[] Tanks = { "Tank_Light", "Tank_Medium", "Tank_Heavy" };

        private static readonly string[] Effects =
        {
            "Fx_TankTrack", "Fx_TankExplosion", "Fx_SmallExplosion", "Fx_MediumExplosion", "Fx_LargeExplosion",
            "Fx_ExtraLargeExplosion"
        };

        /// <summary>Components of the scene being built, wired once all of them exist.</summary>
        private static readonly List<Component> ToWire = new List<Component>();

        /// <summary>Dialogs, inactive once the scene is built, as saved in a scene.</summary>
        private static readonly List<GameObject> Dialogs = new List<GameObject>();

        public static void RegisterScenes()
        {
            SceneManager.RegisterScene(Menu, BuildMenu);
            SceneManager.RegisterScene(Map, BuildMap);
        }

        // ================================================================ prefabs

        public static void RegisterPrefabs()
        {
            Engine.Build(() =>
            {
                foreach (string name in Effects)
                {
                    var fx = new GameObject(name);
                    var particles = fx.AddComponent<ParticleSystem>();
                    fx.AddComponent<ParticleColor>().particles = new[] { particles };
                    Engine.RegisterPrefab(fx);
                }

                foreach (string name in new[] { "Decoration_antenna", "Decoration_flag" })
                {
                    var decoration = new GameObject(name);
                    decoration.AddComponent<TankDecoration>();
                    Model(decoration.transform, "Mesh", Vector3.zero, new Vector3(0.2f, 0.8f, 0.2f));
                    Engine.RegisterPrefab(decoration);
                }

                var bullet = new GameObject("Bullet");
                bullet.AddComponent<Rigidbody>();
                // The tanks and the prop are the triggers a bullet enters; bullets and power-ups
                // are plain colliders, so they pass each other (Unity keeps them apart with the
                // layer collision settings, which the stand-in does not model).
                bullet.AddComponent<SphereCollider>().radius = 0.25f;
                bullet.AddComponent<PhotonView>();
                // Flies far enough to reach a tank at its shot distance.
                bullet.AddComponent<Bullet>().despawnDelay = 2.5f;
                Engine.RegisterPrefab(bullet);

                for (int i = 0; i < Tanks.Length; i++)
                {
                    Engine.RegisterPrefab(Tank(Tanks[i], (TankType)i, bullet));
                }

                Engine.RegisterPrefab(PowerupPrefab<ShieldPowerup>("Powerup_Shield"));
                Engine.RegisterPrefab(PowerupPrefab<NitroPowerup>("Powerup_Nitro"));
            });
        }

        /// <summary>
        /// A tank: body and turret renderers, the decoration points (one per decoration after
        /// "none", in library order), collider, rigidbody and view.
        /// </summary>
        private static GameObject Tank(string name, TankType type, GameObject bullet)
        {
            var tank = new GameObject(name);
            var body = Model(tank.transform, "Body", new Vector3(0f, 0.5f, 0f), new Vector3(2f, 1f, 3f));
            var turret = Model(tank.transform, "Turret", new Vector3(0f, 1.25f, 0f), new Vector3(1f, 0.5f, 1.5f));
            var top = new GameObject("DecorationPoint_Top").transform;
            top.SetParent(tank.transform, false);
            top.localPosition = new Vector3(0f, 1.5f, 0f);
            var rear = new GameObject("DecorationPoint_Rear").transform;
            rear.SetParent(tank.transform, false);
            rear.localPosition = new Vector3(0f, 1f, -1.5f);

            var box = tank.AddComponent<BoxCollider>();
            box.center = new Vector3(0f, 0.75f, 0f);
            box.size = new Vector3(2f, 1.5f, 3f);
            box.isTrigger = true;
            tank.AddComponent<Rigidbody>();
            tank.AddComponent<PhotonView>();

            var display = tank.AddComponent<PlayerDisplay>();
            display.TankRenderers = new[] { body, turret };
            Set(display, "m_DecorationPoints", new[] { top, rear });

            var player = tank.AddComponent<Player>();
            player.Type = type;
            player.bullet = bullet;
            return tank;
        }

        private static MeshRenderer Model(Transform parent, string name, Vector3 position, Vector3 size)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = position;
            go.transform.localScale = size;
            return go.AddComponent<MeshRenderer>();
        }

        private static GameObject PowerupPrefab<T>(string name) where T : Powerup
        {
            var go = new GameObject(name);
            go.AddComponent<SphereCollider>().radius = 1f;
            Model(go.transform, "Mesh", Vector3.zero, Vector3.one);
            T powerup = go.AddComponent<T>();
            var shield = powerup as ShieldPowerup;
            if (shield != null)
            {
                shield.Amount = 50;
            }
            return go;
        }

        // ================================================================ menu

        private static void BuildMenu()
        {
            // The managers and libraries outlive the menu: built on the first load only. The
            // libraries come first, since ProgressManager's data reads them when it starts.
            Persistent<TanksLibrary>();
            Persistent<BoostersLibrary>();
            Persistent<CurrencyLibrary>();
            Persistent<PlayerLibrary>();
            Persistent<BattleRewardLibrary>();
            Persistent<MapsLibrary>();
            Persistent<ThemedLibrary>();
            Persistent<ProgressManager>();
            Persistent<Localization>();
            Persistent<TutorialManager>();
            Persistent<Encryptor>();
            Persistent<AudioManager>();
            Persistent<PoolManager>();
            Persistent<NetworkManagerCustom>();

            var iap = new GameObject("IAPManager");
            iap.tag = "IapManager";
            Wired(iap.AddComponent<IAPManager>(), "IAPManager");

            // The garage preview: the camera stays outside the rig, whose first child is the model.
            var previewCamera = new GameObject("PreviewCamera");
            previewCamera.transform.position = new Vector3(0f, 2f, -10f);
            var camera = previewCamera.AddComponent<Camera>();
            camera.orthographic = true;
            var preview = new GameObject("TankPreview").AddComponent<TankPreview>();
            Set(preview, "m_TankDrawingCamera", camera);

            Transform ui = new GameObject("UI").transform;

            // Shared dialogs first, so the wiring finds the one of each.
            var confirm = Dialog<ConfirmDialog>("ConfirmDialog", ui);
            MakeButton("ConfirmButton", confirm.transform, confirm.OnConfirmClick, "OK");
            Message("MessageDialog", ui);
            var shop = Shop(ui);

            var garage = Dialog<GarageDialog>("GarageDialog", ui);
            Tab("DecorationsButton", "DecorationsButtonImage", garage);
            Tab("ColorsButton", "ColorsButtonImage", garage);
            Set(garage, "TopPanleButtonActiveColor", Color.yellow);
            Set(garage, "TopPanleButtonInactiveColor", Color.gray);
            MakeButton("SaveButton", garage.transform, garage.SaveChanges, "SAVE");
            var colors = Dialog<DecorationColorPanel>("DecorationColorPanel", garage.transform, false);
            Set(garage, "DecorationColorPanel", colors);

            var tanks = Dialog<TankPreviewPanel>("TankPreviewPanel", ui);
            MakeButton("PrevButton", tanks.transform, () => tanks.ChangeTank(-1), "<");
            MakeButton("NextButton", tanks.transform, () => tanks.ChangeTank(1), ">");
            tanks.LockedPanel = Node("LockedPanel", tanks.transform);
            tanks.PriceUnlock = Add<Text>("PriceUnlock", tanks.LockedPanel.transform);
            tanks.IconPriceUnlock = Add<Image>("IconPriceUnlock", tanks.LockedPanel.transform);
            MakeButton("UnlockButton", tanks.LockedPanel.transform, tanks.UnlockTank, "UNLOCK");

            var upgrade = Dialog<UpgradeDialog>("UpgradeDialog", ui);
            foreach (string item in new[] { "HealthItems", "DamageItem", "SpeedItem", "RateOfFireItem", "BulletSpeedItem" })
            {
                Set(upgrade, item, Wired(Add<UpgradeDialogItem>(item, upgrade.transform)));
            }
            // The dialog adds its own listeners to these two.
            UpgradeButtons(upgrade, null, null);

            var boosters = Dialog<BoostersDialog>("BoostersDialog", ui);
            var boosterUpgrade = Dialog<BoosterUpgradeDialog>("BoosterUpgradeDialog", ui);
            foreach (string item in new[] { "DamageItem", "RefillTimeItem", "ExplosionRadiusItem" })
            {
                Set(boosterUpgrade, item, Wired(Add<BoosterUpgradeItem>(item, boosterUpgrade.transform)));
            }
            UpgradeButtons(boosterUpgrade, boosterUpgrade.Upgade, boosterUpgrade.SpeedUp);
            boosters.UpgradeDialog = boosterUpgrade;

            var refill = Dialog<RefillEnergyDialog>("RefillEnergyDialog", ui);
            refill.PriceObject = Node("PriceObject", refill.transform);
            refill.PriceText = Add<Text>("PriceText", refill.PriceObject.transform);
            refill.RefillButton = MakeButton("RefillButton", refill.transform, refill.RefillEnergy, "");
            refill.RefillButtonText = refill.RefillButton.GetComponent<Text>();
            MakeButton("FreeButton", refill.transform, refill.RefillFree, "WATCH AD");

            var levelUp = Dialog<PlayerLevelUpDialog>("PlayerLevelUpDialog", ui);
            ExitDialog(ui);
            var cheat = Dialog<DetectedCheatDialog>("DetectedCheatDialog", ui, false);
            MakeButton("CloseGameButton", cheat.transform, cheat.CloseGame, "CLOSE GAME");

            // The main screen.
            var top = Add<MainMenuTopPanel>("TopPanel", ui);
            Wired(top);
            MakeButton("AddEnergy", top.transform, refill.Show, "+");
            var starter = MakeButton("StarterPackButton", ui, null, "STARTER PACK");
            Wired(starter.gameObject.AddComponent<StarterPackButton>());
            top.StarterPackButton = starter;
            Set(garage, "StarterPackButton", starter.gameObject);
            Wired(Add<PlayerPanel>("PlayerPanel", ui));

            Localized(MakeButton("PlayButton", ui, () => NetworkManagerCustom.GetInstance().Play(), "PLAY"));
            Localized(MakeButton("GarageButton", ui, garage.Show, "GARAGE"));
            MakeButton("TanksButton", ui, tanks.Show, "TANKS");
            tanks.UpgradeButton = Localized(MakeButton("UpgradeButton", ui, upgrade.Show, "UPGRADE")).gameObject;
            Localized(MakeButton("BoostersButton", ui, boosters.Show, "BOOSTERS"));
            Products(ui);

            WireAll();
            // What the item prefabs hold besides their references.
            boosters.ItemPrefab.DamageName.text = "Damage";
            levelUp.ItemPrefab.MainColor = Color.white;
            levelUp.ItemPrefab.EnergyColor = Color.yellow;
            boosterUpgrade.RefillTimeItem.NameText.text = "Refill time";
            boosterUpgrade.ExplosionRadiusItem.NameText.text = "Explosion radius";

            // A second message dialog for converting crystals into a missing currency; the
            // first wiring gave every MessageDialog field the plain one.
            var convert = Message("ConvertResourceDialog", ui);
            WireAll();
            Set(garage, "ConvertResourceDialog", convert);
            upgrade.ConvertResourceDialog = convert;
            boosterUpgrade.ConvertResourceDialog = convert;

            CloseDialogs();
        }

        /// <summary>
        /// The shop: one tab button per category, the lists, the owned-boosters panel and the
        /// starter pack inside the offers panel.
        /// </summary>
        private static ShopDialog Shop(Transform ui)
        {
            var shop = Dialog<ShopDialog>("ShopDialog", ui);
            var tabs = new[]
            {
                "SelectCrystalsButton", "SelectGoldButton", "SelectBoostersButton", "SelectOffersButton"
            };
            for (int i = 0; i < tabs.Length; i++)
            {
                var tab = Add<ShopCategoryButton>(tabs[i], shop.transform);
                tab.Category = (ShopCategory)i;
                tab.ClickButton = tab.gameObject.AddComponent<Button>();
                tab.BackIamge = tab.gameObject.AddComponent<Image>();
                tab.gameObject.AddComponent<Text>().text = tab.Category.ToString().ToUpperInvariant();
                tab.ActiveColor = Color.yellow;
                tab.InactiveColor = Color.gray;
                Set(shop, tabs[i], tab);
            }

            var offers = Node("CurrentOffersParent", shop.transform);
            Set(shop, "CurrentOffersParent", offers.transform);
            var starterPack = Add<ShopOfferItem>("StarterPackItem", offers.transform);
            MakeButton("BuyButton", starterPack.transform, starterPack.Buy, "BUY");
            Set(shop, "StarterPackItem", Wired(starterPack));
            return shop;
        }

        /// <summary>Upgrade and speed-up buttons with their prices, and the running-upgrade timer.</summary>
        private static void UpgradeButtons(ModalDialog dialog, UnityAction upgrade, UnityAction speedUp)
        {
            var upgradeButton = MakeButton("UpgradeButton", dialog.transform, upgrade, "UPGRADE");
            Set(dialog, "UpgradeButton", upgradeButton);
            Set(dialog, "UpgradePrice", Add<Text>("UpgradePrice", upgradeButton.transform));
            Set(dialog, "UpgradePriceIcon", Add<Image>("UpgradePriceIcon", upgradeButton.transform));
            var speedUpButton = MakeButton("SpeedUpButton", dialog.transform, speedUp, "SPEED UP");
            Set(dialog, "SpeedUpButton", speedUpButton);
            Set(dialog, "SpeedUpPrice", Add<Text>("SpeedUpPrice", speedUpButton.transform));
            var timer = Node("CurrentTimeLeftObject", dialog.transform);
            Set(dialog, "CurrentTimeLeftObject", timer);
            Set(dialog, "CurrentTimeLeft", Add<Text>("CurrentTimeLeft", timer.transform));
        }

        /// <summary>The tank products of the store, one selectable at a time, and the restore button.</summary>
        private static void Products(Transform ui)
        {
            var list = Node("TankProducts", ui);
            var group = list.AddComponent<ToggleGroup>();
            string[] ids = { "tank_light", "tank_medium", "tank_heavy" };
            for (int i = 0; i < ids.Length; i++)
            {
                var product = Add<IAPProduct>(ids[i], list.transform);
                product.id = ids[i];
                product.value = i;
                product.buyButton = MakeButton("BuyButton", product.transform, product.Purchase, "BUY").gameObject;
                product.sold = Add<Text>("Sold", product.transform).gameObject;
                product.sold.GetComponent<Text>().text = "SOLD";
                product.sold.SetActive(false);
                var toggle = Add<Toggle>("SelectButton", product.transform);
                toggle.group = group;
                toggle.onValueChanged.AddListener(product.IsSelected);
                product.selectButton = toggle.gameObject;
                product.selected = Add<Text>("Selected", product.transform).gameObject;
                product.selected.GetComponent<Text>().text = "SELECTED";
                product.selected.SetActive(false);
            }

            var restore = Add<IAPProductRestore>("RestoreButton", list.transform);
            restore.gameObject.AddComponent<Button>().onClick.AddListener(restore.Restore);
        }

        // ================================================================ map

        private static void BuildMap()
        {
            var red = Spawn("RedSpawn", new Vector3(-15f, 0f, -15f), true);
            var blue = Spawn("BlueSpawn", new Vector3(15f, 0f, 15f), false);

            var manager = new GameObject("GameManager");
            manager.AddComponent<PhotonView>();
            var game = manager.AddComponent<GameManager>();
            game.maxScore = 10;
            game.teams = new[]
            {
                new Team { Type = TeamType.Red, name = "Red", material = TeamMaterial("team_red", Color.red), spawns = new[] { red } },
                new Team { Type = TeamType.Blue, name = "Blue", material = TeamMaterial("team_blue", Color.blue), spawns = new[] { blue } }
            };

            Transform ui = new GameObject("UI").transform;
            var uiGame = ui.gameObject.AddComponent<UIGame>();
            game.ui = uiGame;

            var weapons = Add<WeaponsController>("Weapons", ui);
            var types = new[] { WeaponType.Main, WeaponType.FirstAid, WeaponType.Rocket, WeaponType.Mortar };
            weapons.Weapons = new UiWeapon[types.Length];
            for (int i = 0; i < types.Length; i++)
            {
                var weapon = Add<UiWeapon>(types[i].ToString(), weapons.transform);
                weapon.Type = types[i];
                weapon.RefillObject = Node("RefillObject", weapon.transform);
                weapon.RefillImage = Add<Image>("RefillImage", weapon.RefillObject.transform);
                weapon.RefillText = Add<Text>("RefillText", weapon.RefillObject.transform);
                weapon.RefillObject.SetActive(false);
                weapons.Weapons[i] = Wired(weapon);
            }
            Wired(weapons);
            Wired(Add<KillView>("KillView", ui));
            Wired(Add<HudText>("HudText", ui));
            Wired(Add<FillObject>("FillObject", ui)).gameObject.SetActive(false);

            // The screens the match shows and hides.
            uiGame.LoadingScreen = Node("LoadingScreen", ui);
            Add<Text>("Text", uiGame.LoadingScreen.transform).text = "WAITING FOR PLAYERS...";
            uiGame.LoadingScreen.SetActive(false);
            uiGame.DeathScreen = Node("DeathScreen", ui);
            uiGame.DeathText = Add<Text>("DeathText", uiGame.DeathScreen.transform);
            uiGame.SpawnDelayText = Add<Text>("SpawnDelayText", uiGame.DeathScreen.transform);
            uiGame.DeathScreen.SetActive(false);
            uiGame.GameOverText = Add<Text>("GameOverText", ui);
            uiGame.GameOverText.gameObject.SetActive(false);
            // UIGame listens to this one itself.
            uiGame.ScoreButton = MakeButton("ScoreButton", ui, null, "SCORE");

            Dialog<ScoreDialog>("ScoreDialog", ui);
            GameOver(ui, uiGame);
            var sharing = Dialog<SharingDialog>("SharingDialog", ui);
            MakeButton("ShareButton", sharing.transform, sharing.OnShareClick, "SHARE");
            ExitDialog(ui);
            Wired(uiGame);

            var bots = new GameObject("BotSpawner").AddComponent<BotSpawner>();
            bots.maxBots = 3;
            bots.prefabs = Array.ConvertAll(Tanks, Engine.GetPrefab);

            var powerups = new GameObject("PowerupSpawner");
            powerups.AddComponent<PhotonView>();
            var spawner = powerups.AddComponent<PowerupSpawner>();
            spawner.Prefabs = new Powerup[]
            {
                Engine.GetPrefab("Powerup_Shield").GetComponent<ShieldPowerup>(),
                Engine.GetPrefab("Powerup_Nitro").GetComponent<NitroPowerup>()
            };
            spawner.Points = new[]
            {
                Point("ShieldPoint", powerups.transform, new Vector3(-5f, 0f, 0f)),
                Point("NitroPoint", powerups.transform, new Vector3(5f, 0f, 0f))
            };

            Barrel(new Vector3(0f, 0f, 6f));

            var cameraObject = new GameObject("MainCamera");
            cameraObject.tag = "MainCamera";
            cameraObject.transform.position = new Vector3(0f, 20f, -10f);
            var follow = cameraObject.AddComponent<FollowTarget>();
            follow.Camera = cameraObject.AddComponent<Camera>();
            cameraObject.AddComponent<FollowTargetReference>().FollowTarget = follow;
            Add<AudioListener>("AudioListener", cameraObject.transform);

            new GameObject("EveryplayThumbnailPool").AddComponent<EveryplayThumbnailPool>();

            WireAll();
            CloseDialogs();
        }

        private static Material TeamMaterial(string name, Color color)
        {
            var material = new Material((Material)null);
            material.name = name;
            material.color = color;
            return material;
        }

        private static Transform Point(string name, Transform parent, Vector3 position)
        {
            var point = Node(name, parent).transform;
            point.position = position;
            return point;
        }

        private static Transform Spawn(string name, Vector3 position, bool area)
        {
            var spawn = new GameObject(name);
            spawn.transform.position = position;
            if (area)
            {
                // Only its area counts; off, so that bullets fly through it (Unity would keep it
                // out of their way with the layer collision settings).
                var box = spawn.AddComponent<BoxCollider>();
                box.size = new Vector3(8f, 1f, 8f);
                box.enabled = false;
            }
            return spawn.transform;
        }

        /// <summary>
        /// End of match: head text, the rewards tab (rows, totals, ad bonus) and the score tab
        /// (one list per team).
        /// </summary>
        private static void GameOver(Transform ui, UIGame uiGame)
        {
            var dialog = Dialog<GameOverDialog>("GameOverDialog", ui, false);
            dialog.ExpKillReward = 10;
            dialog.ExpVictoryReward = 50;
            dialog.WatchVideoReward = ScriptableObject.CreateInstance<GoldReward>();
            JsonUtility.FromJsonOverwrite("{\"Icon\":\"icon_gold\",\"Amount\":100,\"PriceCrystals\":0}", dialog.WatchVideoReward);

            var rewardsTab = MakeButton("RewardsButton", dialog.transform, () => dialog.SelectCategory(1), "REWARDS");
            dialog.ButtonRewardBackSelected = rewardsTab.gameObject.AddComponent<Image>();
            dialog.ScoreButton = MakeButton("ScoreButton", dialog.transform, () => dialog.SelectCategory(-1), "SCORE");
            dialog.ButtonScoreBackSelected = dialog.ScoreButton.gameObject.AddComponent<Image>();

            dialog.BodyReward = Node("BodyReward", dialog.transform);
            dialog.RewardsParent = Node("RewardsParent", dialog.BodyReward.transform).transform;
            dialog.TotalGoldReward = Add<Text>("TotalGoldReward", dialog.BodyReward.transform);
            dialog.TotalExpReward = Add<Text>("TotalExpReward", dialog.BodyReward.transform);
            dialog.BonusButton = MakeButton("BonusButton", dialog.BodyReward.transform, dialog.GetBonus, "WATCH AD").gameObject;
            dialog.WatchVideoRewardAmountText = Add<Text>("WatchVideoRewardAmountText", dialog.BonusButton.transform);

            dialog.BodyScore = Node("BodyScore", dialog.transform);
            dialog.RedTeamHeadText = Add<Text>("RedTeamHeadText", dialog.BodyScore.transform);
            dialog.RedTeamParent = Node("RedTeamParent", dialog.BodyScore.transform).transform;
            dialog.BlueTeamHeadText = Add<Text>("BlueTeamHeadText", dialog.BodyScore.transform);
            dialog.BlueTeamParent = Node("BlueTeamParent", dialog.BodyScore.transform).transform;
            MakeButton("ExitButton", dialog.transform, uiGame.Exit, "MENU");
        }

        /// <summary>A prop that bullets blow up, hurting the tanks around it.</summary>
        private static void Barrel(Vector3 position)
        {
            var barrel = new GameObject("Barrel");
            barrel.transform.position = position;
            barrel.AddComponent<PhotonView>();
            var box = barrel.AddComponent<BoxCollider>();
            box.size = new Vector3(1.5f, 2f, 1.5f);
            box.isTrigger = true;
            Model(barrel.transform, "Mesh", new Vector3(0f, 1f, 0f), new Vector3(1.5f, 2f, 1.5f));
            var explosive = barrel.AddComponent<ExplosionObjectBullet>();
            explosive.Health = 2;
            explosive.ExplosionDamage = 60;
            explosive.ExplosionRadius = 6f;
            explosive.PhysicsMask = ~0;
            explosive.DamageOutline = barrel.AddComponent<DamageOutlineFlash>();
        }

        // ================================================================ helpers

        /// <summary>
        /// A manager that lives across scenes, on its own root object, filled from its data file
        /// when there is one; built only when none exists yet.
        /// </summary>
        private static void Persistent<T>() where T : Component
        {
            if (Object.FindObjectOfType<T>() != null)
            {
                return;
            }

            var go = new GameObject(typeof(T).Name);
            T component = go.AddComponent<T>();
            string data = typeof(T).Name;
            if (Resources.Load<TextAsset>(data) != null)
            {
                SceneLoading.Fill(component, data);
            }
            Object.DontDestroyOnLoad(go);
        }

        private static T Wired<T>(T component, string data = null) where T : Component
        {
            if (data != null)
            {
                SceneLoading.Fill(component, data);
            }
            ToWire.Add(component);
            return component;
        }

        private static void WireAll()
        {
            foreach (Component component in ToWire)
            {
                SceneLoading.Wire(component);
            }
            ToWire.Clear();
        }

        private static void CloseDialogs()
        {
            foreach (GameObject dialog in Dialogs)
            {
                dialog.SetActive(false);
            }
            Dialogs.Clear();
        }

        /// <summary>A dialog with its CanvasGroup and, unless told otherwise, a close button.</summary>
        private static T Dialog<T>(string name, Transform parent, bool closeButton = true) where T : ModalDialog
        {
            T dialog = Wired(Add<T>(name, parent));
            Set(dialog, "CanvasGroup", dialog.gameObject.AddComponent<CanvasGroup>());
            if (closeButton)
            {
                MakeButton("CloseButton", dialog.transform, dialog.CloseModal, "X");
            }
            Dialogs.Add(dialog.gameObject);
            return dialog;
        }

        /// <summary>A message dialog whose OK button carries the button text.</summary>
        private static MessageDialog Message(string name, Transform ui)
        {
            var dialog = Dialog<MessageDialog>(name, ui);
            dialog.ButtonText = MakeButton("OkButton", dialog.transform, dialog.OnOkClick, "OK").GetComponent<Text>();
            return dialog;
        }

        private static void ExitDialog(Transform ui)
        {
            var exit = Dialog<ConfirmExitDialog>("ConfirmExitDialog", ui, false);
            MakeButton("ConfirmButton", exit.transform, exit.ConfirmClick, "YES");
            MakeButton("CancelButton", exit.transform, exit.CancelClick, "NO");
        }

        /// <summary>A tab button of the garage with its background image on the same object.</summary>
        private static void Tab(string button, string image, GarageDialog garage)
        {
            var tab = MakeButton(button, garage.transform, null, button.Replace("Button", "").ToUpperInvariant());
            Set(garage, button, tab);
            Set(garage, image, tab.gameObject.AddComponent<Image>());
        }

        private static GameObject Node(string name, Transform parent)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go;
        }

        private static T Add<T>(string name, Transform parent) where T : Component
        {
            return Node(name, parent).AddComponent<T>();
        }

        /// <summary>A button with its label; the listener stands for the scene's persistent one.</summary>
        private static Button MakeButton(string name, Transform parent, UnityAction onClick, string label)
        {
            var button = Add<Button>(name, parent);
            button.gameObject.AddComponent<Text>().text = label;
            if (onClick != null)
            {
                button.onClick.AddListener(onClick);
            }
            return button;
        }

        /// <summary>The button's label comes from the language file, its key being the default text.</summary>
        private static Button Localized(Button button)
        {
            button.gameObject.AddComponent<Localize>().Key = button.GetComponent<Text>().text;
            return button;
        }

        /// <summary>Sets a serialized field by name, also a protected or private one.</summary>
        private static void Set(object target, string field, object value)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field,
                    BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (info != null)
                {
                    info.SetValue(target, value);
                    return;
                }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }
    }
}
