/*
 * Runs one tank in a match, or holds it still as a garage model. Awake reads the instantiation
 * data, and Start loads the type's definition and links the local human to the camera, the HUD
 * weapons and, on the master, the match timer. Update then drives the local human from input and
 * bots on the master. Shots, heals, nitro, deaths, respawns and game over go out as RPCs so every
 * client applies the same state, while kills and score are counted in TakeDamage. The state field
 * gates everything: only a tank in Play moves, shoots or takes damage, and RpcDie and RpcRespawn
 * switch it.
 */
using System;
using System.Collections;
using Assets.Scripts;
using Assets.Scripts.Data;
using Assets.Scripts.Framework;
using Assets.Scripts.UI;
using Assets.Scripts.Utilities;
using Assets.TanksMultiplayer.Scripts;
using UnityEngine;

namespace TanksMP
{
    /// <summary>
    /// A tank: the human's (instantiated with data { level, true, colour, decoration, decoration
    /// colour }), a bot (no data, driven by the master) or the garage preview model. The master owns
    /// health, damage, kills and score; what every client must see goes by RPC.
    /// </summary>
    public class Player : Photon.PunBehaviour
    {
        /// <summary>
        /// Looked up in TanksLibrary in Start for health, speed, shot delay and shot distance.
        /// </summary>
        public TankType Type;
        /// <summary>
        /// Taken from the pool by RpcShoot on each client; it needs a Bullet component.
        /// </summary>
        public GameObject bullet;
        public float ShotOffset = 1.5f;     // bullets start this far in front of the tank
        public float TurnSpeed = 120f;      // degrees per second
        /// <summary>
        /// Speed factor while nitro runs: a speed of 10 becomes 15.
        /// </summary>
        public float NitroMultiplier = 1.5f;
        /// <summary>
        /// Each RpcNitro restarts the timer at this many seconds rather than adding to what is
        /// left.
        /// </summary>
        public float NitroDuration = 5f;

        /// <summary>
        /// Set by RpcDie; null when no Player matched the killer's view id.
        /// </summary>
        [HideInInspector]
        public GameObject killedBy;
        /// <summary>
        /// Set in Start, but only for the local human tank.
        /// </summary>
        [HideInInspector]
        public FollowTarget camFollow;

        public PlayerDisplay Display { get; private set; }
        /// <summary>
        /// Comes from instantiation data, so bots and preview models stay at level 0.
        /// </summary>
        public int CurrentLevel { get; private set; }

        const float FxDespawnDelay = 2f;
        /// <summary>
        /// It also scales bot turning: inside this angle the turn input shrinks in proportion.
        /// </summary>
        const float AimAngle = 10f;         // bots fire when the enemy is within this angle

        /// <summary>
        /// True only from instantiation data; bots and preview models stay false.
        /// </summary>
        private bool _isHuman;
        /// <summary>
        /// The garage choices, applied only to humans; the decoration is applied again on respawn
        /// because death detaches it.
        /// </summary>
        private int _color;
        private int _decoration;
        private int _decorationMaterial;
        /// <summary>
        /// Null until Start, so MaxHealth, Drive and Shoot must not run before it.
        /// </summary>
        private TankTypeDefinition _definition;
        /// <summary>
        /// Each client keeps a copy that RpcHealth overwrites; TakeDamage and RpcHeal compute from
        /// it.
        /// </summary>
        private int _health;
        /// <summary>
        /// Only Play lets the tank drive, shoot, heal or be damaged.
        /// </summary>
        private PlayerState _state;
        private WeaponType _weapon;
        /// <summary>
        /// A Time.time value; Shoot does nothing before it, and each tank keeps its own.
        /// </summary>
        private float _nextShotTime;
        private float _nitroEndTime;

        void Awake()
        {
            Display = GetComponent<PlayerDisplay>();
            object[] data = photonView.instantiationData;
            // Without data the fields keep their defaults: level 0, not human.
            if (data != null)
            {
                CurrentLevel = (int)data[0];
                _isHuman = (bool)data[1];
                _color = (int)data[2];
                _decoration = (int)data[3];
                _decorationMaterial = (int)data[4];
            }
        }

        void Start()
        {
            GameManager gameManager = GameManager.GetInstance();
            // Done in Start so that singletons which set Instance in Awake are ready.
            _definition = Singleton<TanksLibrary>.Instance.GetTankDataForType(Type);
            // A tank starts with the full health of its level.
            _health = MaxHealth();

            if (_isHuman)
            {
                Display.SetColor(_color);
                Display.SetTankDecoration(_decoration, _decorationMaterial);
            }

            // Only the owner names the tank. CountBots includes this bot, so a lone bot is named
            // "Bot 1".
            if (photonView.isMine)
            {
                GetView().SetName(_isHuman ? PhotonNetwork.playerName : "Bot " + CountBots());
            }

            //bots are instantiated at zero
            if (!_isHuman && PhotonNetwork.isMasterClient)
            {
                transform.position = gameManager.GetSpawnPosition(GetView().GetTeamNew());
            }

            // Becoming GameManager's local player is what RpcDie and RpcRespawn compare against
            // later.
            if (_isHuman && photonView.isMine)
            {
                gameManager.SetLocalPlayer(this);

                // Needs a FollowTargetReference in the map; the camera then tracks this tank.
                camFollow = FindObjectOfType<FollowTargetReference>().FollowTarget;
                camFollow.target = transform;

                // HUD weapon choices from now on reach OnChangeWeapon.
                gameManager.ui.Weapons.OnChangeWeaponAction += OnChangeWeapon;
                gameManager.ui.Weapons.SetViewForState(PlayerState.Play);

                // The match timer is hooked only on the master's own human tank, so the time-out
                // RpcGameOver is sent from one place.
                if (PhotonNetwork.isMasterClient)
                {
                    gameManager.MatchTimeOverAction += OnMatchTimeOver;
                }
            }
        }

        void Update()
        {
            // Dead tanks and tanks in any other state neither drive nor fire.
            if (_state != PlayerState.Play)
            {
                return;
            }

            if (_isHuman && photonView.isMine)
            {
                Drive(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
                // Holding fire keeps calling Shoot; its cooldown sets the firing rate.
                if (Input.GetButton("Fire1"))
                {
                    Shoot();
                }
            }
            else if (!_isHuman && PhotonNetwork.isMasterClient && !GameManager.GetInstance().GameOver)
            {
                // Bot AI runs only on the master, and stops once the game is over.
                UpdateBot();
            }
        }

        public PhotonView GetView()
        {
            return photonView;
        }

        /// <summary>
        /// The level's maximum counts as full, as does anything above it.
        /// </summary>
        public bool HealthIsMax()
        {
            return _health >= MaxHealth();
        }

        int MaxHealth()
        {
            return _definition.GetHealthForLevel(CurrentLevel);
        }

        /// <summary>
        /// Counts every non-human Player in the scene, this one included.
        /// </summary>
        int CountBots()
        {
            return Array.FindAll(FindObjectsOfType<Player>(), p => !p._isHuman).Length;
        }

        #region MOVING AND SHOOTING
        /// <summary>
        /// turn and move are in -1..1. Example: a speed of 10 with nitro, move 1 and a 0.02 s frame
        /// gives 10 × 1.5 × 0.02 = 0.3 units forward.
        /// </summary>
        void Drive(float turn, float move)
        {
            float speed = _definition.GetSpeedForLevel(CurrentLevel);
            if (IsNitroActive())
            {
                speed *= NitroMultiplier;
            }

            // The rotation is rebuilt from yaw alone, so any pitch or roll is dropped each frame.
            float yaw = transform.rotation.eulerAngles.y + turn * TurnSpeed * Time.deltaTime;
            transform.rotation = Quaternion.Euler(new Vector3(0f, yaw, 0f));
            // Moves the transform directly, with no physics forces.
            transform.position = transform.position + transform.forward * (move * speed * Time.deltaTime);
        }

        // bot on the master: turns to the nearest enemy, closes in to ShotDistance, fires when aimed
        void UpdateBot()
        {
            // Searches every Player on each call for the nearest enemy still in play.
            Player target = null;
            float distance = float.MaxValue;
            int myTeam = GetView().GetTeamNew();
            foreach (Player player in FindObjectsOfType<Player>())
            {
                // Skips dead tanks and teammates; the bot itself is skipped as its own teammate.
                if (player._state != PlayerState.Play || player.GetView().GetTeamNew() == myTeam)
                {
                    continue;
                }

                float d = (player.transform.position - transform.position).magnitude;
                if (d < distance)
                {
                    distance = d;
                    target = player;
                }
            }

            if (target == null)
            {
                return;
            }

            // signed angle from our heading to the target, in -180..180; full turn until AimAngle
            float targetYaw = Quaternion.LookRotation(target.transform.position - transform.position).eulerAngles.y;
            // Example: target yaw 10 and own yaw 350 give (10 − 350 + 540) % 360 − 180 = 20, a
            // turn to the right. The +540 keeps the % operand positive.
            float angle = (targetYaw - transform.rotation.eulerAngles.y + 540f) % 360f - 180f;
            // With AimAngle 10, an angle of 20 gives a full turn of 1 and an angle of 5 gives 0.5.
            float turn = Math.Max(-1f, Math.Min(1f, angle / AimAngle));

            // Drives forward while farther than ShotDistance; inside it the bot only turns.
            Drive(turn, distance > _definition.ShotDistance ? 1f : 0f);

            if (distance <= _definition.ShotDistance && Math.Abs(angle) < AimAngle)
            {
                Shoot();
            }
        }

        void Shoot()
        {
            if (Time.time < _nextShotTime)
            {
                return;
            }

            // a booster shot needs a booster in stock and no refill running
            bool main = _weapon == WeaponType.Main;
            // Short-circuit order matters: stock is used up only after the refill check passes, so
            // a refilling slot costs nothing.
            if (!main && (IsRefilling(_weapon) || !ProgressManager.Instance.UseBooster(_weapon)))
            {
                return;
            }

            // Main and booster shots share this cooldown, taken from the level's shot delay.
            _nextShotTime = Time.time + _definition.GetShotDelayForLevel(CurrentLevel);
            if (main)
            {
                // Every client spawns its own bullet from the same pose, ShotOffset ahead of the
                // tank.
                photonView.RPC("RpcShoot", PhotonTargets.All, transform.position + transform.forward * ShotOffset, transform.rotation);
                return;
            }

            int level;
            BoosterDefinition booster = GetBooster(_weapon, out level);
            // A booster lands at the full ShotDistance straight ahead, whatever lies between.
            Vector3 impact = transform.position + transform.forward * _definition.ShotDistance;
            // The cast drops any fraction of the damage, so 12.7 becomes 12. The weapon type goes
            // as a byte.
            photonView.RPC("RpcBoosterShot", PhotonTargets.All, impact, (int)booster.GetDamageForLevel(level), booster.GetExplosionRadiusForLevel(level), (byte)_weapon);

            // Starts the slot's refill on the local HUD, which IsRefilling reads on the next shot.
            GameManager.GetInstance().ui.Weapons.StartRefillCurrentBooster(_weapon);
        }

        /// <summary>
        /// Reads the local HUD, so the answer concerns the local player's weapon slots.
        /// </summary>
        bool IsRefilling(WeaponType type)
        {
            return Array.Exists(GameManager.GetInstance().ui.Weapons.Weapons, w => w.Type == type && w.IsRefilling());
        }

        static BoosterDefinition GetBooster(WeaponType type, out int level)
        {
            // The level comes from the local progress data, whichever tank asks.
            level = ProgressManager.Instance.GetBoosterLevel(type);
            return Singleton<BoostersLibrary>.Instance.GetDefinitionByType(type);
        }

        [PunRPC]
        void RpcShoot(Vector3 position, Quaternion rotation)
        {
            // Each client takes its own bullet from the pool and passes it this tank.
            PoolManager.Spawn(bullet, position, rotation).GetComponent<Bullet>().Init(this);
        }

        // rocket or mortar hit: every client shows the explosion, the master damages the enemies
        [PunRPC]
        void RpcBoosterShot(Vector3 impact, int damage, float radius, byte type)
        {
            ThemedLibrary library = Singleton<ThemedLibrary>.Instance;
            // Mortar gets the large explosion; every other booster gets the medium one.
            GameObject fx = (WeaponType)type == WeaponType.Mortar ? library.GetLargeExplosion() : library.GetMediumExplosion();
            // The effect goes back to the pool after FxDespawnDelay seconds.
            PoolManager.Despawn(PoolManager.Spawn(fx, impact, Quaternion.identity), FxDespawnDelay);

            // Other clients stop here, so damage is dealt once, on the master.
            if (!PhotonNetwork.isMasterClient)
            {
                return;
            }

            int myTeam = GetView().GetTeamNew();
            foreach (Collider col in Physics.OverlapSphere(impact, radius, ~0)) // all layers
            {
                // Only a collider on the same object as the Player component counts as a hit.
                Player player = col.gameObject.GetComponent<Player>();
                // Teammates are spared, and so is the shooter, which is on its own team.
                if (player != null && player.GetView().GetTeamNew() != myTeam)
                {
                    player.TakeDamage(gameObject, damage);
                }
            }
        }

        // HUD weapon slot: first aid heals at once (only a tank in play), any other becomes the weapon
        void OnChangeWeapon(WeaponType type)
        {
            if (type != WeaponType.FirstAid)
            {
                _weapon = type;
                return;
            }

            // First aid is spent only in play, and the weapon in hand stays as it was.
            if (_state == PlayerState.Play && ProgressManager.Instance.UseBooster(WeaponType.FirstAid))
            {
                int level;
                BoosterDefinition firstAid = GetBooster(WeaponType.FirstAid, out level);
                // The heal amount is the first-aid booster's damage value for its level, sent to
                // the master to clamp.
                photonView.RPC("RpcHeal", PhotonTargets.MasterClient, (int)firstAid.GetDamageForLevel(level));
            }
        }

        [PunRPC]
        void RpcHeal(int amount)
        {
            // Example: health 80, heal 30 and max 100 broadcast 100.
            photonView.RPC("RpcHealth", PhotonTargets.All, Math.Min(_health + amount, MaxHealth()));
        }

        [PunRPC]
        void RpcHealth(int health)
        {
            // Every client, the master included, overwrites its copy here.
            _health = health;
        }
        #endregion

        #region NITRO
        public void ActivateNitro()
        {
            // Sent to all, so every copy of this tank speeds up for the same time.
            photonView.RPC("RpcNitro", PhotonTargets.All);
        }

        [PunRPC]
        void RpcNitro()
        {
            _nitroEndTime = Time.time + NitroDuration;
        }

        public bool IsNitroActive()
        {
            // Compared against each client's own clock.
            return Time.time < _nitroEndTime;
        }
        #endregion

        #region DAMAGE, DEATH AND RESPAWN
        /// <summary>
        /// Master only. The shield takes the damage first; at 0 health the tank dies and the killer
        /// (attacker, null for scenery) scores.
        /// </summary>
        public void TakeDamage(GameObject attacker, int damage)
        {
            GameManager gameManager = GameManager.GetInstance();
            // Dead tanks and tanks after game over take no damage.
            if (_state != PlayerState.Play || gameManager.GameOver)
            {
                return;
            }

            int shield = GetView().GetShield();
            if (shield > 0)
            {
                // The shield soaks damage first: a shield of 30 against 50 damage leaves shield 0
                // and 20 for health.
                int absorbed = Math.Min(shield, damage);
                GetView().SetShield(shield - absorbed);
                damage -= absorbed;
            }

            // Damage that is fully absorbed, or is zero or less, stops here.
            if (damage <= 0)
            {
                return;
            }

            int health = _health - damage;
            if (health > 0)
            {
                // A hit that leaves health above 0 only updates health on every client.
                photonView.RPC("RpcHealth", PhotonTargets.All, health);
                return;
            }

            // Only a Player can be a killer; any other attacker counts as no killer.
            Player killer = attacker != null ? attacker.GetComponent<Player>() : null;
            // A human's death goes on its owning Photon player; a bot's goes on its own view.
            if (_isHuman)
            {
                photonView.owner.AddDeath();
            }
            else
            {
                GetView().AddDeath();
            }

            if (killer != null)
            {
                // Kills are split the same way between players and bot views.
                if (killer._isHuman)
                {
                    killer.photonView.owner.AddKill();
                }
                else
                {
                    killer.GetView().AddKill();
                }
                // The killer's team scores; a death with no killer gives no score.
                PhotonNetwork.room.AddScore(killer.GetView().GetTeamNew());
            }

            // 0 stands for "no killer" in the view id.
            photonView.RPC("RpcDie", PhotonTargets.All, killer != null ? killer.GetView().viewID : 0);

            // Checked after scoring, so the kill that reaches the goal ends the match. The flag
            // check keeps RpcGameOver from going out twice.
            if (!gameManager.GameOver && gameManager.IsGameOver())
            {
                photonView.RPC("RpcGameOver", PhotonTargets.All, killer != null ? killer.GetView().GetTeamNew() : -1);
            }
        }

        [PunRPC]
        void RpcDie(int killerViewId)
        {
            GameManager gameManager = GameManager.GetInstance();
            // FindLast returns null when no view matches, as with 0.
            Player killer = Array.FindLast(FindObjectsOfType<Player>(), p => p.GetView().viewID == killerViewId);
            killedBy = killer != null ? killer.gameObject : null;

            _health = 0;
            // Leaving Play blocks input, bot logic and further damage until RpcRespawn.
            _state = PlayerState.WaitForRespawn;

            GameObject fx = PoolManager.Spawn(Singleton<ThemedLibrary>.Instance.GetTankExplosionFx(), transform.position, transform.rotation);
            ParticleColor particleColor = fx.GetComponent<ParticleColor>();
            if (particleColor != null)
            {
                // The explosion is tinted with the dead tank's team colour when the effect has a
                // ParticleColor.
                particleColor.SetColor(gameManager.teams[GetView().GetTeamNew()].material.color);
            }
            PoolManager.Despawn(fx, FxDespawnDelay);

            // Decorations are left behind in the world; RpcRespawn puts a human's back.
            Display.DetachDecorations();
            // Renderers and colliders go off together, so the wreck is neither seen nor hit.
            SetVisible(false);

            // The kill counter shows only on the killer's own client.
            if (killer != null && killer == gameManager.localPlayer)
            {
                gameManager.ShowAmountKills();
            }

            if (!_isHuman && PhotonNetwork.isMasterClient)
            {
                // Only the master respawns bots, after the GameManager's respawn time.
                StartCoroutine(RespawnBot(gameManager.respawnTime));
            }

            // last: an ad shown here may respawn the tank at once
            if (this == gameManager.localPlayer)
            {
                gameManager.ui.Weapons.SetViewForState(PlayerState.WaitForRespawn);
                gameManager.DisplayDeath();
            }
        }

        IEnumerator RespawnBot(float delay)
        {
            yield return new WaitForSeconds(delay);
            CmdRespawn();
        }

        /// <summary>
        /// Nothing once the match is over (an ad may still answer then).
        /// </summary>
        public void CmdRespawn()
        {
            GameManager gameManager = GameManager.GetInstance();
            // A respawn is also dropped while disconnected.
            if (gameManager.GameOver || !PhotonNetwork.connected)
            {
                return;
            }

            // The spawn point is chosen on the calling client and sent, so every client places the
            // tank at the same spot.
            photonView.RPC("RpcRespawn", PhotonTargets.All, gameManager.GetSpawnPosition(GetView().GetTeamNew()));
        }

        [PunRPC]
        void RpcRespawn(Vector3 position)
        {
            GameManager gameManager = GameManager.GetInstance();
            transform.position = position;
            // A respawned tank returns at its level's full health.
            _health = MaxHealth();
            _state = PlayerState.Play;
            SetVisible(true);
            if (_isHuman)
            {
                // Needed because RpcDie detached the decoration.
                Display.SetTankDecoration(_decoration, _decorationMaterial);
            }

            if (this == gameManager.localPlayer)
            {
                camFollow.HideMask(false);
                gameManager.ui.Weapons.SetViewForState(PlayerState.Play);
            }
        }

        void SetVisible(bool visible)
        {
            foreach (Renderer tankRenderer in GetComponentsInChildren<Renderer>())
            {
                tankRenderer.enabled = visible;
            }
            // Colliders follow visibility, as in RpcDie.
            EnableColliders(visible);
        }

        void EnableColliders(bool enable)
        {
            foreach (Collider tankCollider in GetComponentsInChildren<Collider>())
            {
                tankCollider.enabled = enable;
            }
        }
        #endregion

        #region GAME OVER
        // master: the match time ran out
        void OnMatchTimeOver()
        {
            // Guards against ending a match that a kill has already ended.
            if (!GameManager.GetInstance().GameOver)
            {
                photonView.RPC("RpcGameOver", PhotonTargets.All, -1);
            }
        }

        // DisplayGameOver works out the winner from the score itself
        [PunRPC]
        void RpcGameOver(int teamIndex)
        {
            GameManager gameManager = GameManager.GetInstance();
            gameManager.ui.Weapons.SetViewForState(PlayerState.GameOver);
            gameManager.DisplayGameOver(teamIndex);
        }
        #endregion

        /// <summary>
        /// Makes this an unmoving model for the garage, on the preview camera's layer.
        /// </summary>
        public void PrepareForPreview()
        {
            // Turns off Update, so no input or bot logic runs.
            enabled = false;
            photonView.enabled = false;
            foreach (Rigidbody body in GetComponentsInChildren<Rigidbody>())
            {
                // Kinematic bodies keep physics from moving the model.
                body.isKinematic = true;
            }
            EnableColliders(false);
            gameObject.SetLayerRecursively(TankPreview.Instance.gameObject.layer);
        }
    }
}
