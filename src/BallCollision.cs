/*
 * Tracks which surface the ball is on and drives drag, bounce response, sounds and trail particles
 * from it. Ground-layer triggers tagged Slope, Ice, Water or Sand set terrainType in
 * OnTriggerEnter, and leaving them falls back to Grass. Per-frame raycasts in Update set
 * IsOnGround and SlopeAngle, which gate the trails. Start waits for StageManager's AllHolesLoaded,
 * or runs OnAllHolesLoaded at once when no StageManager exists; that handler resets terrain,
 * subscribes to the player's Shot, Stopped and Spawned events, and creates the trail effects.
 * Those three events then reset the per-shot state that the collision callbacks read:
 * firstImpactOnGround, bounceCount, canOverride, spawned and the sound timers.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Expects a GolfPlayer on a parent and a Rigidbody and BallPhysics on the same object; these are
/// fetched in Start.
/// </summary>
public class BallCollision : MonoBehaviour
{
    /// <summary>
    /// Compared against sqrMagnitude, so 0.1 means a speed of about 0.316.
    /// </summary>
    private const float SMOKE_MIN_VELOCITY_THRESHOLD = 0.1f;

	private GolfPlayer player;
	private Rigidbody playerRigidbody;
	private BallPhysics ballphysics;

	// Slope Stuff
	public float SlopeAngle {get; private set;}
	/// <summary>
	/// Set in Update. WasOnGround is left unchanged when the downward ray hits.
	/// </summary>
	public bool IsOnGround {get; private set;}
	public bool WasOnGround {get; private set;}

	// Terrain Or Status Stuff
	private TerrainType terrainType;
	/// <summary>
	/// Copied from terrainType when the ball stops, when a spawn lands in a trigger, and by
	/// SetStartsFrom* and UpdateTriggerDetectionCycle.
	/// </summary>
	private TerrainType prevTerrainType;
	// Set Trigger Cycle
	private Vector3 lastCollisionStayPoint = Vector3.zero;
	/// <summary>
	/// Counts enters into further triggers of the current terrain. Example: in Sand trigger A,
	/// entering overlapping Sand trigger B makes it 1, so leaving B only decrements it and leaving
	/// A resets to Grass.
	/// </summary>
	private int skipTrigger = 0;

	public bool IsOnSand { get { return terrainType == TerrainType.Sand; } }
	public bool WasOnSand { get { return prevTerrainType == TerrainType.Sand; } }

	public bool IsOnIce { get { return terrainType == TerrainType.Ice; } }
	public bool WasOnIce { get { return prevTerrainType == TerrainType.Ice; } }

	public bool IsOnGrass { get { return terrainType == TerrainType.Grass; } }
	public bool WasOnGrass { get { return prevTerrainType == TerrainType.Grass; } }

	public bool IsOnSlope { get { return terrainType == TerrainType.Slope; } }
	public bool WasOnSlope { get { return prevTerrainType == TerrainType.Slope; } }

	public bool IsOnWater { get { return terrainType == TerrainType.Water; } }
	public bool WasOnWater { get { return prevTerrainType == TerrainType.Water; } }

	// Vfx
	private ParticleSystem[] iceTrailVfx;
	private ParticleSystem[] sandTrailVfx;
	private ParticleSystem[] waterTrailVfx;
	private AudioSource woodRollAudioSource;

	private bool spawned;
	private bool isRespawning;

	/// <summary>
	/// One instance is reused by every WaitForRespawn run, giving the one-second window in which
	/// isRespawning stays true.
	/// </summary>
	private WaitForSeconds waitForRespawnCoroutine = new WaitForSeconds(1f);

	/// <summary>
	/// Set by a sand collision so OnTriggerEnter's sand case skips its own impact effect; Update
	/// clears it after a shot.
	/// </summary>
	private bool thereWasASandImpact;
	/// <summary>
	/// Set when a shot starts on sand, so that only the first grass bounce afterwards halves
	/// velocity.
	/// </summary>
	private bool isFirstBounceAfterSand;

	/// <summary>
	/// True after a recognized downward bounce with impulse above 1, and cleared on stop; it picks
	/// the sand bounce sound over the sand roll sound.
	/// </summary>
	public bool CameFromHeaven {get; private set;}

	private float startSqrVelocity;

	/// <summary>
	/// Written in FixedUpdate, before the physics step whose collision callbacks read it, so it
	/// holds the velocity just before impact.
	/// </summary>
	public Vector3 LastVelocity { get; private set; }

	/// <summary>
	/// True from a shot until the first Ground-layer bounce in OnCollisionEnter.
	/// </summary>
	private bool firstImpactOnGround;

	/// <summary>
	/// Counts down in Update while canPlayRampSound is false; it is started at
	/// ballRampSoundWaitTime.
	/// </summary>
	private float ballRampSoundremainingTime = 0f;
	bool canPlayRampSound = true;

	/// <summary>
	/// Per-shot bounce counter and override permission; OnPlayerStopped resets both.
	/// </summary>
	float bounceCount = 0f;
	bool canOverride = true;

	#region Getters

	public TerrainType TerrainType { get { return terrainType; } }

	public TerrainType PrevTerrainType { get { return prevTerrainType; } }

	/// <summary>
	/// Re-evaluated on every access. Bots get the monkey constant set, while humans, and the case
	/// with no player, get the default set.
	/// </summary>
	private GameConstantsSO gameConstantsSO { get { return player == null ? GameConstants.Instance.GameConstantsSO : (player.IsBot() ? GameConstants.Instance.GameConstantsSOForMonkeys : GameConstants.Instance.GameConstantsSO); } }

	#endregion

	#region Unity Messages

	/// <summary>
	/// AllHolesLoaded may fire after Start, so setup is deferred to it; with no StageManager, setup
	/// runs immediately as a successful load.
	/// </summary>
	private void Start()
	{
		player = GetComponentInParent<GolfPlayer>();
		playerRigidbody = GetComponent<Rigidbody>();
		ballphysics = GetComponent<BallPhysics>();

		if (StageManager.Instance)
		{
			StageManager.Instance.AllHolesLoaded += OnAllHolesLoaded;
		}
		else
		{
			OnAllHolesLoaded(true);
		}
	}

	private bool areEffectsEnabled = true;

	private float lastSplashBounceTime;
	private float lastBounceSoundTime;

	private void Update()
	{
		if (!canPlayRampSound)
		{
			ballRampSoundremainingTime -= Time.deltaTime;

			if (ballRampSoundremainingTime <= 0)
            {
				canPlayRampSound = true;
            }
		}

        // Plays the follow-up water sound once, 0.15 to 0.3 s after a splash bounce. Example: a
        // splash at 10.0 plays it in the first frame between 10.15 and 10.3, and setting the time
        // to -1 stops it from repeating.
        if (IsOnWater && TimeManager.time - lastSplashBounceTime < 0.3f && TimeManager.time - lastSplashBounceTime > 0.15f && lastSplashBounceTime > 0)
        {
	        var volume = player.IsPlayer() ? 0.6f : 0.2f;
	        lastSplashBounceTime = -1;
	        AudioRequestsManager.Instance.Request3DSound(player.BallGfxTransform, "ball_water", 0.1f, 1f, volume);
        }

		RaycastHit hit;
		// Unit direction from the ball toward the last contact point found by OnCollisionStay.
		Vector3 reverseVelocity = (lastCollisionStayPoint - playerRigidbody.transform.position).normalized;

		// A 0.12-long downward ray that ignores triggers. On a hit, the slope is the angle between
		// the hit normal and up.
		if (Physics.Raycast(playerRigidbody.transform.position, Vector3.down, out hit, 0.12f, player.GodRayMask, QueryTriggerInteraction.Ignore))
		{
			SlopeAngle = Vector3.Angle(Vector3.up, hit.normal);
			IsOnGround = true;
		}
		else if (Physics.Raycast(playerRigidbody.transform.position, reverseVelocity, out hit, 0.11f, player.GodRayMask, QueryTriggerInteraction.Ignore))
		{
			// Here the slope comes from the contact direction rather than a normal. A contact
			// straight below gives 0.
			SlopeAngle = Vector3.Angle(Vector3.up, -reverseVelocity);
			WasOnGround = IsOnGround;
			IsOnGround = true;
		}
		else
		{
			WasOnGround = IsOnGround;
			IsOnGround = false;

			// The ball just left a tilted, non-sand surface. The ramp sound plays when upward
			// speed exceeds the threshold and the sound is not already playing.
			if (WasOnGround && !IsOnGround && !IsOnSand && SlopeAngle != 0)
            {
				if (playerRigidbody.velocity.y > gameConstantsSO.BallRampSoundSqrMagnetudeThreshold && GameAudioManager.Instance != null && !GameAudioManager.Instance.IsPlayingSound("ball_ramp"))
				{
					canPlayRampSound = false;
					ballRampSoundremainingTime = ballRampSoundWaitTime;
					AudioRequestsManager.Instance.Request3DSound(player.BallGfxTransform, "ball_ramp", 0f, 1f, 0.3f);
				}
			}
        }

		// After a spawn the ball counts as grounded until a shot or a trigger entry clears
		// spawned.
		if (spawned)
		{
			IsOnGround = true;
		}

		// The sand trail is only switched off here; OnTriggerEnter's sand case switches it on. The
		// water fog follows the water trail.
		if (!player.Optimized && areEffectsEnabled)
		{
			if (IsOnIce && IsOnGround && !isRespawning)
			{
				SetupVfx(iceTrailVfx, true);
			}
			else
			{
				SetupVfx(iceTrailVfx, false);
			}

			if (!IsOnSand || !IsOnGround)
			{
				SetupVfx(sandTrailVfx, false);
			}

			if (!IsOnWater || !IsOnGround)
			{
				SetupVfx(waterTrailVfx, false);
				ToggleWaterFogEffect(false);
			}
			else if (!isRespawning)
			{
				SetupVfx(waterTrailVfx, true);
				ToggleWaterFogEffect(true);
			}

			//set the vfx positions at the ground
			if (iceTrailVfx != null && iceTrailVfx[0] != null)
			{
				iceTrailVfx[0].transform.position = player.BallGfxTransform.position;
			}

			if (sandTrailVfx != null && sandTrailVfx[0] != null)
			{
				sandTrailVfx[0].transform.position = player.BallGfxTransform.position;
			}

			if (waterTrailVfx != null && waterTrailVfx[0] != null)
			{
				waterTrailVfx[0].transform.position = player.BallGfxTransform.position;
			}
		}

		// Lets the next sand entry show its impact effect again after a shot.
		if (player.RecentlyShot())
		{
			thereWasASandImpact = false;
		}
	}

	/// <summary>
	/// Runs after Update, so when effects are disabled, any emission Update switched on is switched
	/// off again in the same frame.
	/// </summary>
	private void LateUpdate()
	{
		if (!areEffectsEnabled)
		{
			DisableAllVfxs();
		}
	}

	/// <summary>
	/// Sets both current and previous terrain to Sand so WasOnSand holds, and removes drag. When
	/// player is null, Start may not have run yet, so the rigidbody is looked up here.
	/// </summary>
	internal void SetStartsFromSand()
	{
		SetupTerrainBehaviour(TerrainType.Sand);
		prevTerrainType = TerrainType.Sand;

		if (player == null)
		{
			playerRigidbody = GetComponent<Rigidbody>();
		}

		playerRigidbody.drag = 0;
	}

	internal void SetStartsFromIce()
	{
		SetupTerrainBehaviour(TerrainType.Ice);
		prevTerrainType = TerrainType.Ice;

		if (player == null)
		{
			playerRigidbody = GetComponent<Rigidbody>();
		}

		// IceDragCoeff is used as is here, not multiplied by BallBaseDrag as in OnTriggerEnter.
		playerRigidbody.drag = gameConstantsSO.IceDragCoeff;
	}

	private void FixedUpdate()
	{
		LastVelocity = playerRigidbody.velocity;

		// A kinematic ball gets no spin from BallPhysics.
		if (playerRigidbody.isKinematic)
		{
			ballphysics.AngularVelocity = Vector3.zero;
		}
	}

	private void OnDestroy()
	{
		// Fix for MUL-4910.
		if (StageManager.Instance)
		{
			// Unsubscribed here so a destroyed ball no longer receives hole-load callbacks.
			StageManager.Instance.AllHolesLoaded -= OnAllHolesLoaded;
		}

		// Fix for MUL-2827. For some reason, the player is null here.
		if (player == null)
		{
			// UnregisterEvents dereferences player, so it is skipped when player is null.
			return;
		}

		UnregisterEvents();
	}

	/// <summary>
	/// Removing a handler that was never added does nothing in C#, which lets OnAllHolesLoaded call
	/// this before RegisterEvents to avoid double subscriptions.
	/// </summary>
	private void UnregisterEvents()
	{
		player.Shot -= OnPlayerShot;
		player.Stopped -= OnPlayerStopped;
		player.Spawned -= OnPlayerSpawned;
	}

	private void OnCollisionEnter(Collision collision)
	{
		// Downward pre-impact speed against a threshold. Example: LastVelocity.y = -3 with a
		// threshold of 2 gives 3 > 2, so the bounce is recognized.
		bool bounceOnGroundRecognized = LastVelocity.y * -1 > gameConstantsSO.BounceOnGroundRecognitionThreshold;
		// The contact is ground when the normal is within GroundRecognitionAngle of up. Example:
		// at 30 degrees, cos gives 0.866; a normal tilted 20 degrees (dot 0.94) passes and a wall
		// (dot 0) fails.
		bool isGroundAngleRecognized = Vector3.Dot(collision.contacts[0].normal, Vector3.up) > Mathf.Cos(gameConstantsSO.GroundRecognitionAngle * Mathf.Deg2Rad);

		if (GameManager.Instance != null)
		{
			// MUL-4819 - Disabled SHOT OUT OF BOUNDS for lucky shot.
			if (collision.collider.gameObject.layer == LayerMask.NameToLayer("Environment") && GameManager.Instance.CurrentGameState != GameState.GameStateTypes.PlayingLuckyShot)
			{
				// Environment-layer hits respawn the ball after 0.6 s, except during the
				// lucky-shot state. Without a GameManager, they always do.
				player.RespawnToLastShootPointDelayed(0.6f);
			}
		}
		else if (collision.collider.gameObject.layer == LayerMask.NameToLayer("Environment"))
		{
			player.RespawnToLastShootPointDelayed(0.6f);
		}

		// Only ice, grass and slope go through BallPhysics rolling resolution. Ice uses its own
		// angular drag, the other two use 1, and sand and water skip it.
		if (IsOnIce)
		{
			ballphysics.ResolveCollision(LastVelocity, collision.contacts[0].normal, gameConstantsSO.BallAngularDragOnIce);
		}

		if (IsOnGrass || IsOnSlope)
		{
			ballphysics.ResolveCollision(LastVelocity, collision.contacts[0].normal, 1);
		}

		if (collision.impulse.magnitude > 1)
		{
			// Keeps the current speed but points it along the mirrored pre-impact direction.
			// Example: LastVelocity (3,-4,0) on an up normal gives direction (0.6,0.8,0); at speed
			// 2 the result is (1.2,1.6,0).
			Vector3 reflection = Vector3.Reflect(LastVelocity.normalized, collision.contacts[0].normal);
			playerRigidbody.velocity = playerRigidbody.velocity.magnitude * reflection;
			if (AudioRequestsManager.Instance)
			{
				if (collision.collider.CompareTag("Grass") || collision.collider.CompareTag("Untagged"))
				{
					AudioRequestsManager.Instance.Request3DSound(player.BallGfxTransform, "bounce_green", 0f, 1f, 1.5f);
				}
				else if (collision.collider.CompareTag("Wood"))
				{
					// Wood sounds are rate-limited per ball. The cooldown is 0.14 s for players
					// and 0.3 s for others, or 0.3 and 0.35 on water. OnPlayerShot sets
					// lastBounceSoundTime to -1, so the first bounce after a shot always passes.
					var volume = player.IsPlayer() ? 1.5f : 0.75f;
					var cooldown = player.IsPlayer() ? 0.14f : 0.3f;
					if (IsOnWater)
					{
						cooldown = player.IsPlayer() ? 0.3f : 0.35f;
					}

					if (TimeManager.time - lastBounceSoundTime > cooldown)
					{
						lastBounceSoundTime = (float)TimeManager.time;
						if (IsOnWater)
						{
							volume = player.IsPlayer() ? 0.5f : 0.15f;
							AudioRequestsManager.Instance.Request3DSound(player.BallGfxTransform, "bounce_water", 0.1f, 1f, volume);
						}
						else
						{
							AudioRequestsManager.Instance.Request3DSound(player.BallGfxTransform, "bounce_wood", 0f, 1f, volume);
						}
					}
				}
				else if (collision.collider.CompareTag("Ice"))
				{
					AudioRequestsManager.Instance.Request3DSound(player.BallGfxTransform, "bounce_ice", 0f, 1f, 1.5f);
				}
			}

			if (bounceOnGroundRecognized)
			{
				CameFromHeaven = true;

				if (IsOnGrass && WasOnSand && isFirstBounceAfterSand)
				{
					playerRigidbody.velocity *= 0.5f;
					isFirstBounceAfterSand = false;
				}
			}
		}

		if (bounceOnGroundRecognized && isGroundAngleRecognized)
		{
			// The horizontal damping applies only to Ground-layer hits and only when
			// EnableBounceOverride is on.
			if (collision.collider.gameObject.layer == LayerMask.NameToLayer("Ground") && gameConstantsSO.EnableBounceOverride)
            {
				bounceCount++;

				// On the first ground bounce after a shot, a strong vertical impulse removes drag.
				// A weak one disables the override until the ball stops.
				if (firstImpactOnGround)
				{
					if (collision.impulse.y > gameConstantsSO.ImpulseOnBounceThreshold)
					{
						player.BallRigidbody.drag = 0;
					}
					else
					{
						canOverride = false;
					}
				}

				if (canOverride)
				{
					Vector3 velocity = player.BallRigidbody.velocity;

					// Scaling starts from the second ground bounce, because firstImpactOnGround is
					// cleared below. Example: with 0.9 and 0.1, bounceCount 2 multiplies x and z
					// by 0.9 - 0.2 = 0.7.
					if (!firstImpactOnGround)
					{
						velocity.z *= (gameConstantsSO.VelocityMagnitudeOnFirstBounce - (gameConstantsSO.VelocityMultiplierOnEachBounce) * bounceCount);
						velocity.x *= (gameConstantsSO.VelocityMagnitudeOnFirstBounce - (gameConstantsSO.VelocityMultiplierOnEachBounce) * bounceCount);
					}
					
					player.BallRigidbody.velocity = velocity;
				}

				firstImpactOnGround = false;
			}

			// Starts one radius above the centre and reaches 0.2 down, including triggers. A sand
			// trigger together with a Ground collider under the ball means it has sunk into the
			// sand.
			Ray rayDown = new Ray(player.BallRigidbody.transform.position + (player.BallRadius * Vector3.up), Vector3.down);
			var allHits = Physics.RaycastAll(rayDown, 0.2f, player.GodRayMask, QueryTriggerInteraction.Collide);
			bool isOnSand = false;
			bool clipping = false;
			for (int j = 0; j < allHits.Length; j++)
			{
				var closestHit = allHits[j];
				if (closestHit.collider.isTrigger && closestHit.collider.CompareTag("Sand"))
				{
					isOnSand = true;
				}

				if (closestHit.collider.gameObject.layer == LayerMask.NameToLayer("Ground"))
				{
					clipping = true;
				}
			}
			
			// Stops the ball and then snaps it onto the surface. StartCoroutine needs an active
			// object, hence the check.
			if (isOnSand && clipping)
			{
				player.StopMoving(true, false);
				if (gameObject.activeInHierarchy)
				{
					StartCoroutine(MoveOnGround());
				}
			}

			if (!player.Optimized)
			{
				if (IsOnSand && areEffectsEnabled)
				{
					thereWasASandImpact = true;
					// InverseLerp clamps to 0..1: an impulse of 4 gives 0.6, 0 gives about 0.33,
					// and 10 or more gives 1.
					var effectEmitterScale = Mathf.InverseLerp(-5, 10, collision.impulse.magnitude);
					EffectsManager.Instance.AddEffect("Fx_SandImpactBig", player.BallGfxTransform.position, effectEmitterScale);
				}

				if (IsOnWater && areEffectsEnabled)
				{
					var effectEmitterScale = Mathf.InverseLerp(-5, 10, collision.impulse.magnitude);
					EffectsManager.Instance.AddEffect("Fx_WaterSplash", player.BallGfxTransform.position, effectEmitterScale);
				}
			}
		}
	}

	/// <summary>
	/// Waits one frame, then casts 0.5 down, ignoring triggers, and places the centre one radius
	/// above the hit along its normal.
	/// </summary>
	private IEnumerator MoveOnGround()
	{
		// Wait a frame to let the particles be set.
		yield return null;
		var rayDown = new Ray(playerRigidbody.transform.position, Vector3.down);
		if (Physics.Raycast(rayDown, out var hit, 0.5f, player.GodRayMask, QueryTriggerInteraction.Ignore))
		{
			player.BallRigidbody.transform.position = hit.point + (hit.normal * player.BallRadius);
		}
	}

	/// <summary>
	/// Repeats the rolling resolution on every physics step of contact, not only on impact.
	/// </summary>
	private void OnCollisionStay(Collision collision)
	{
		if (IsOnIce)
		{
			ballphysics.ResolveCollision(LastVelocity, collision.contacts[0].normal, gameConstantsSO.BallAngularDragOnIce);
		}

		if (IsOnGrass || IsOnSlope)
		{
			ballphysics.ResolveCollision(LastVelocity, collision.contacts[0].normal, 1);
		}

		if (player.RecentlyShot())
		{
			// Sometimes the player's ball may still be touching other objects in the scene from the previous shot.

			return;
		}

		// Only recorded outside the just-shot window, so Update's second ray aims at contacts from
		// the current roll.
		lastCollisionStayPoint = collision.contacts[0].point;
	}

	/// <summary>
	/// Terrain changes only on Ground-layer triggers. A tag outside the four cases keeps the
	/// current terrain but still sets drag to the grass coefficient. The result is BallBaseDrag
	/// times the chosen coefficient; for example, base 0.5 and sand 4 give 2.
	/// </summary>
	private void OnTriggerEnter(Collider collider)
    {
		if (collider.gameObject.layer == LayerMask.NameToLayer("Ground"))
        {
			// The enum name, for example "Sand", is compared with the tag. Entering a second
			// trigger of the current terrain only bumps skipTrigger and leaves drag untouched.
			if (collider.CompareTag(terrainType.ToString()))
			{
				skipTrigger++;
				return;
			}

			string tag = GameUtils.GetTag(collider.gameObject);
			float drag = gameConstantsSO.GrassDragCoeff;
			switch (tag)
			{
				case "Slope":
					SetupTerrainBehaviour(TerrainType.Slope);
					player.SetShotTrajectory(ShotTrajectoryType.Simple);
					drag = gameConstantsSO.SlopeDragCoeff;

					// A spawn inside this trigger also sets the previous terrain, so the Was*
					// checks treat it as the starting surface.
					if (spawned)
					{
						spawned = false;
						prevTerrainType = TerrainType.Slope;
					}
					break;
				case "Ice":
					SetupTerrainBehaviour(TerrainType.Ice);
					player.SetShotTrajectory(ShotTrajectoryType.Simple);
					drag = gameConstantsSO.IceDragCoeff;

					if (spawned)
					{
						spawned = false;
						prevTerrainType = TerrainType.Ice;
					}

					if (!isRespawning && areEffectsEnabled)
					{
						SetupVfx(iceTrailVfx, true);
					}
					else
					{
						SetupVfx(iceTrailVfx, false);
					}

					break;
				case "Water":
					SetupTerrainBehaviour(TerrainType.Water);
					player.SetShotTrajectory(ShotTrajectoryType.Simple);
					player.DisableTrailForCollisions();
					drag = gameConstantsSO.GrassDragCoeff;

					if (spawned)
					{
						spawned = false;
						prevTerrainType = TerrainType.Water;
					}

					if (!isRespawning && areEffectsEnabled)
					{
						SetupVfx(waterTrailVfx, true);
						ToggleWaterFogEffect(true);
					}
					else
					{
						SetupVfx(waterTrailVfx, false);
					}

					// Effects and sound play only when entering water from another terrain. The
					// touch effect scale is fixed at InverseLerp(-5,10,1) = 0.4.
					if (!player.Optimized && !WasOnWater && areEffectsEnabled)
					{
						if (playerRigidbody.velocity.magnitude >= gameConstantsSO.WaterSplashSpeedThreshold)
						{
							var effectEmitterScale = Mathf.InverseLerp(-5, 10, 1);
							EffectsManager.Instance.AddEffect("Fx_WaterTouch", player.BallGfxTransform.position, effectEmitterScale);
						}

						if (AudioRequestsManager.Instance != null)
						{
							// A vertical speed above 0.2 is treated as a splash bounce and stamps
							// lastSplashBounceTime, so Update adds the follow-up water sound. A
							// slower entry plays the roll-in sound instead.
							if (Mathf.Abs(playerRigidbody.velocity.y) > 0.2f)
							{
								var volume = player.IsPlayer() ? 1f : 0.4f;
								AudioRequestsManager.Instance.Request3DSound(player.BallGfxTransform, "bounce_water", 0.1f, 1f, volume);
								lastSplashBounceTime = (float)TimeManager.time;
							}
							if (Mathf.Abs(playerRigidbody.velocity.y) <= 0.2f)
							{
								var volume = player.IsPlayer() ? 0.5f : 0.2f;
								AudioRequestsManager.Instance.Request3DSound(player.BallGfxTransform, "ball_water", 0.1f, 1f, volume);
							}
						}
					}
					break;
				case "Sand":
					SetupTerrainBehaviour(TerrainType.Sand);
					player.SetShotTrajectory(ShotTrajectoryType.Parabolic);
					drag = gameConstantsSO.SandDragCoeff;

					// A spawn on sand skips the trail and entry sound.
					if (spawned)
					{
						spawned = false;
						prevTerrainType = TerrainType.Sand;
					}
					else
					{
						if (areEffectsEnabled)
						{
							SetupVfx(sandTrailVfx, true);
						}
						else
						{
							SetupVfx(sandTrailVfx, false);
						}

						if (AudioRequestsManager.Instance != null)
						{
							if (CameFromHeaven)
							{
								AudioRequestsManager.Instance.Request3DSound(player.BallGfxTransform, "sand_ball_bounce", 0f, 1f, 1f);
							}
							else
							{
								AudioRequestsManager.Instance.Request3DSound(player.BallGfxTransform, "sand_ball", 0f, 1f, 1f);
							}
						}
					}

					// Skipped when a sand collision has already shown the impact since the last
					// shot.
					if (!player.Optimized && !thereWasASandImpact && areEffectsEnabled)
					{
						var effectEmitterScale = Mathf.InverseLerp(-5, 10, 1);
						EffectsManager.Instance.AddEffect("Fx_SandImpactBig", player.BallGfxTransform.position, effectEmitterScale);
					}
					break;
			}
			playerRigidbody.drag = gameConstantsSO.BallBaseDrag * drag;
		}

		// Restarts the roll sound when none exists or it has finished, storing the squared speed
		// as a baseline. Otherwise volume is ratio plus offset; for example, a baseline of 4 and a
		// current value of 1 give 0.25 + 0.2 = 0.45.
		if (collider.CompareTag("Wood") && AudioRequestsManager.Instance != null)
		{
			if (woodRollAudioSource == null)
			{
				woodRollAudioSource = AudioRequestsManager.Instance.Request3DSound(player.BallGfxTransform, "wood_ball_roll", 0f, 1f, 1f);
				startSqrVelocity = playerRigidbody.velocity.sqrMagnitude;
			}
			else if (!woodRollAudioSource.isPlaying)
			{
				woodRollAudioSource = AudioRequestsManager.Instance.Request3DSound(player.BallGfxTransform, "wood_ball_roll", 0f, 1f, 1f);
				startSqrVelocity = playerRigidbody.velocity.sqrMagnitude;
			}
			else
			{
				float sqrVelocity = playerRigidbody.velocity.sqrMagnitude;
				woodRollAudioSource.volume = sqrVelocity / startSqrVelocity + volumeBaseOffset;
			}
		}
	}

	/// <summary>
	/// Added to the speed ratio when scaling the wood roll volume.
	/// </summary>
	private float volumeBaseOffset = 0.2f;

	/// <summary>
	/// Keeps the wood roll sound going while the squared speed exceeds the threshold, and stops it
	/// once the ball slows below it.
	/// </summary>
	private void OnTriggerStay(Collider collider)
	{
		if (collider.CompareTag("Wood"))
		{
			if (playerRigidbody.velocity.sqrMagnitude > SMOKE_MIN_VELOCITY_THRESHOLD)
			{
				if (AudioRequestsManager.Instance != null)
				{
					if (woodRollAudioSource == null)
					{
						woodRollAudioSource = AudioRequestsManager.Instance.Request3DSound(player.BallGfxTransform, "wood_ball_roll", 0f, 1f, 1f);
						startSqrVelocity = playerRigidbody.velocity.sqrMagnitude;
					}
					else if (!woodRollAudioSource.isPlaying)
					{
						woodRollAudioSource = AudioRequestsManager.Instance.Request3DSound(player.BallGfxTransform, "wood_ball_roll", 0f, 1f, 1f);
						startSqrVelocity = playerRigidbody.velocity.sqrMagnitude;
					}
					else
					{
						float sqrVelocity = playerRigidbody.velocity.sqrMagnitude;
						woodRollAudioSource.volume = sqrVelocity / startSqrVelocity + volumeBaseOffset;
					}
				}
			}
			else
			{
				if (woodRollAudioSource != null && woodRollAudioSource.isPlaying)
				{
					woodRollAudioSource.Stop();
				}
			}
		}
	}

	private void OnTriggerExit(Collider collider)
    {
		// Only leaving a trigger of the current terrain matters. Pending skip counts are used up
		// first, so overlapping triggers of one kind reset to Grass only on the last exit.
		if (collider.gameObject.layer == LayerMask.NameToLayer("Ground") && collider.CompareTag(terrainType.ToString()))
        {
			if (skipTrigger > 0)
			{
				skipTrigger--;
				return;
			}
			ResetTerrainBehaviour();
        }

		if (collider.CompareTag("Wood"))
		{
			if (woodRollAudioSource != null && woodRollAudioSource.isPlaying)
			{
				woodRollAudioSource.Stop();
			}
		}
	}

	#endregion

	/// <summary>
	/// A failed load changes nothing. On success, terrain is reset, events are resubscribed, and
	/// new trail effects are created at the origin and then switched off until terrain enables
	/// them.
	/// </summary>
	private void OnAllHolesLoaded(bool success)
	{
		if (!success)
		{
			return;
		}

		ResetTerrainBehaviour();

		// Overwrites the drag ResetTerrainBehaviour just set, leaving plain BallBaseDrag until a
		// trigger or a stop changes it.
		playerRigidbody.drag = gameConstantsSO.BallBaseDrag;

		UnregisterEvents();
		RegisterEvents();

		if (!player.Optimized && areEffectsEnabled)
		{
			var iceTrailVfxGO = EffectsManager.Instance.AddEffect("Fx_IceTrail", Vector3.zero, 1);
			if (iceTrailVfxGO)
			{
				iceTrailVfx = iceTrailVfxGO.GetComponentsInChildren<ParticleSystem>(true);
			}

			var sandTrailVfxGO = EffectsManager.Instance.AddEffect("Fx_SandTrail", Vector3.zero, 1);
			if (sandTrailVfxGO)
			{
				sandTrailVfx = sandTrailVfxGO.GetComponentsInChildren<ParticleSystem>(true);
			}

			var waterTrailVfxGO = EffectsManager.Instance.AddEffect("Fx_WaterTrail", Vector3.zero, 1);

			if (waterTrailVfxGO)
			{
				waterTrailVfx = waterTrailVfxGO.GetComponentsInChildren<ParticleSystem>(true);
			}

			DisableAllVfxs();
		}
	}

	private void RegisterEvents()
	{
		player.Shot += OnPlayerShot;
		player.Stopped += OnPlayerStopped;
		player.Spawned += OnPlayerSpawned;
	}

	public void DisableAllVfxs()
	{
		SetupVfx(iceTrailVfx, false);
		SetupVfx(sandTrailVfx, false);
		SetupVfx(waterTrailVfx, false);
		ToggleWaterFogEffect(false);
	}

	/// <summary>
	/// A null array is ignored. Optimized balls and disabled effects force emission off. Only the
	/// emission module is toggled, so particles already emitted live out their lifetime.
	/// </summary>
	private void SetupVfx(ParticleSystem[] vfx, bool enabled)
	{
		if (vfx == null)
		{
			return;
		}

		if (player.Optimized || !areEffectsEnabled)
		{
			enabled = false;
		}

		foreach (var particle in vfx)
		{
			if (particle != null)
			{
				var emission = particle.emission;
				emission.enabled = enabled;
			}
		}
	}

	/// <summary>
	/// Marks the spawn, resets to Grass, and suppresses trails for the one-second respawn window.
	/// </summary>
	private void OnPlayerSpawned(Vector3 direction)
	{
	    spawned = true;
	    ResetTerrainBehaviour();
		isRespawning = true;

		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(WaitForRespawn());
		}
	}

	/// <summary>
	/// After the window, the ice trail resumes if the ball sits on ice ground.
	/// </summary>
	private IEnumerator WaitForRespawn()
	{
		yield return waitForRespawnCoroutine;
		isRespawning = false;

		if (IsOnIce && IsOnGround && areEffectsEnabled)
		{
			SetupVfx(iceTrailVfx, true);
		}
	}

	/// <summary>
	/// Arms the first-impact logic, and resets both sound timers to -1 so the first bounce and
	/// splash checks pass.
	/// </summary>
	private void OnPlayerShot()
	{
		firstImpactOnGround = true;

        Vector3 shootTransform = player.BallGfxTransform.position + Vector3.up * 0.15f;
		lastBounceSoundTime = -1;
		lastSplashBounceTime = -1;
		if (!player.Optimized && areEffectsEnabled && EffectsManager.Instance && GameManager.Instance && areEffectsEnabled)
		{
			if (player.IsOnSand)
			{
				// Effect size is power times 0.5, clamped to 0.5..1; for example, 0.6 gives 0.3,
				// which becomes 0.5.
				EffectsManager.Instance.AddEffect("Fx_SandImpactBig", player.BallGfxTransform.position, Mathf.Clamp(Manager<InputsManager>.Instance.InputBall.CurrentShootPower * 0.5f, 0.5f, 1f));
			}
			else if (player.IsPlayer())
			{
				// For human players, power above 0.8 shows the strong effect and above 0.6 the
				// normal one, placed 0.15 above the ball; lower power shows none.
				if (Manager<InputsManager>.Instance.InputBall.CurrentShootPower > 0.8f)
				{
					EffectsManager.Instance.AddEffect("Fx_ShotPower", shootTransform, 1);
				}
				else if (Manager<InputsManager>.Instance.InputBall.CurrentShootPower > 0.6f)
				{
					EffectsManager.Instance.AddEffect("Fx_ShotNormal", shootTransform, 1);
				}
			}
		}

		spawned = false;

		SetupVfx(sandTrailVfx, false);

		// A shot from sand starts with no drag, and the first later grass bounce is halved.
		if (IsOnSand)
		{
			playerRigidbody.drag = 0;
			isFirstBounceAfterSand = true;
		}
	}

	private void OnPlayerStopped()
	{
		// The resting terrain becomes the origin surface that the Was* checks read during the next
		// shot.
		prevTerrainType = terrainType;
		CameFromHeaven = false;

		if (areEffectsEnabled)
		{
			if (IsOnIce && IsOnGround && !isRespawning)
			{
				SetupVfx(iceTrailVfx, true);
			}
			// Fog is switched on regardless of terrain; Update turns it off again the next frame
			// unless the ball is grounded on water, effects are enabled and the ball is not
			// Optimized.
			ToggleWaterFogEffect(true);
		}

		SetupVfx(sandTrailVfx, false);

		if (IsOnGround && IsOnGrass)
		{
			playerRigidbody.drag = gameConstantsSO.BallBaseDrag * gameConstantsSO.GrassDragCoeff;
		}

		if (woodRollAudioSource != null && woodRollAudioSource.isPlaying)
		{
			woodRollAudioSource.Stop();
		}

		bounceCount = 0;
		canOverride = true;
    }

	/// <summary>
	/// Falls back to Grass and clears skip counts. Leaving sand after a shot keeps zero drag;
	/// otherwise grass drag applies.
	/// </summary>
	public void ResetTerrainBehaviour()
	{
		SetupTerrainBehaviour(TerrainType.Grass);
		skipTrigger = 0;
		player.SetShotTrajectory(ShotTrajectoryType.Simple);

		if (WasOnSand && !spawned)
		{
			playerRigidbody.drag = 0;
		}
		else
		{
			playerRigidbody.drag = gameConstantsSO.BallBaseDrag * gameConstantsSO.GrassDragCoeff;
		}
	}

	private void SetupTerrainBehaviour(TerrainType type)
	{
		terrainType = type;
	}

	/// <summary>
	/// On ice, the ice trail is stopped and the ice brake coefficient is used; every other terrain
	/// gets grass drag.
	/// </summary>
	public void OverrideTerrainBehaviour()
	{

		if (IsOnIce)
		{
			SetupVfx(iceTrailVfx, false);
			playerRigidbody.drag = gameConstantsSO.BallBaseDrag * gameConstantsSO.IceBrakerCoeff;
		}
		else
		{
			playerRigidbody.drag = gameConstantsSO.BallBaseDrag * gameConstantsSO.GrassDragCoeff;
		}
	}

	/// <summary>
	/// Copies the current terrain into the previous one so the Was* checks start from it.
	/// </summary>
	public void UpdateTriggerDetectionCycle()
	{
		prevTerrainType = terrainType;
	}

	/// <summary>
	/// While false, LateUpdate forces every trail and the fog off each frame.
	/// </summary>
	public void SetEffectsEnabled(bool enabled)
	{
		areEffectsEnabled = enabled;
	}

	/// <summary>
	/// Seconds the ramp sound timer starts from.
	/// </summary>
	private float ballRampSoundWaitTime = 5f;

	/// <summary>
	/// Shows or hides the child named SmokeUnderBall under the first water particle system. It does
	/// nothing when the trail or that child is absent.
	/// </summary>
	private void ToggleWaterFogEffect(bool enabled)
	{
		if (waterTrailVfx != null && waterTrailVfx.Length > 0)
		{
			var waterFogObject = waterTrailVfx[0];

			if (waterFogObject != null)
			{
				// Find the smoke child GameObject under the ball.
				var fogEffect = waterFogObject.transform.Find("SmokeUnderBall");
				if (fogEffect != null)
				{
					fogEffect.gameObject.SetActive(enabled);
				}
			}
		}
	}
}
