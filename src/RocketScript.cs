/*
 * Drives a two-engine rocket. The rocket is an engine block joined to a body by a FixedJoint2D,
 * with two legs on HingeJoint2Ds. Start sets how hard the joints can be pulled before they break,
 * using hardcore or normal values. setLeftThrust and setRightThrust switch the flames, the engine
 * sound mix and the telekinetic animation speed. Each physics step, FixedUpdate pushes the engine
 * block at each firing thruster. It also advances the landing timer that TriggerLandingProgressBar
 * starts, and it checks speed, distance, joint and height limits. Breaking any limit calls
 * ReplaceRocketBodyWithPieces, and the isRocketExploded flag it sets shuts off thrust, landing and
 * the timer.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Audio;

public class RocketScript : MonoBehaviour {

	//Engine and ship block
	public GameObject engineBlockGameObject;
	public Transform engineBlockTransform;
	public Rigidbody2D engineBlockRigidBody;

	/// <summary>
	/// Force from each firing engine in normal mode; hardcore uses thrustPowerHardcore instead.
	/// </summary>
	public float thrustPower = 65.0f;
	public float thrustPowerHardcore = 75.0f;

	//Thruster stuff
	public GameObject LeftThrust;
	public GameObject RightThrust;

	public ParticleSystem leftFireParticleSystem;
	public ParticleSystem rightFireParticleSystem;

	public bool isRightEngineFiring;
	public bool isLeftEngineFiring;

	//Rocket body stuff
	public GameObject RocketBody;

	private Rigidbody2D rocketBodyRigidbody2D;

	public MeshRenderer rocketBodyMR;

	private HingeJoint2D LeftLegHingeJoint;
	private HingeJoint2D RightLegHingeJoint;

	/// <summary>
	/// Current leg state; setLegsDeployed reads it to pick the target angle and returns early when
	/// the state would not change.
	/// </summary>
	public bool isLegsDeployed;

	public GameObject prefabRocketBodyPieces;

	//! Explosion
	public Collider2D leftLegCollider;
	public Collider2D rightLegCollider;
	public Collider2D engineBlockCollider;

	public GameObject prefabExplosion;
	public GameObject prefabBurningWithSmoke;

	[Header("Hinge strengths")]
	public float LegHingeBreakForce = 545.0f;
	public float EngineHingeBreakForce = 735.0f;
	public float LegHingeBreakForceHardcore = 370.0f;
	public float EngineHingeBreakForceHardcore = 475.0f;

	private FixedJoint2D jointEnginesAndBody;

	/// <summary>
	/// Once true, FixedUpdate skips thrust, landing and failure checks and only waits for the wreck
	/// to fall out of the level.
	/// </summary>
	public bool isRocketExploded;

	private GameObject burningWithSmokeObj;
	private GameObject burningWithSmokeObj2;
	private GameObject explosion;
	public List<MeshRenderer> brokenPiecesMR = new List<MeshRenderer>();

	public List<GameObject> gameObjsToDeactivateOnExplode = new List<GameObject>();

	public GameObject steamParticleObject;
	public GameObject steamParticleObject2;

	/// <summary>
	/// Speed limit for the rocket body. It is compared squared against the body's velocity, so a
	/// speed equal to the limit already counts as too fast.
	/// </summary>
	public float maxRocketVelocity;

	//! Progress bar
	public GameObject ProgressBar;
	public GameObject ProgressFillBar;

	[Header("Telekinetic rocket skin stuff")]
	public Animator TelekineticAnimation;

	public float telekineticAnimationSpeedIdle = 0.5f;
	public float telekineticAnimationSpeedOneEngine = 2.0f;
	public float telekineticAnimationSpeedTwoEngines = 3.0f;

	/// <summary>
	/// Seconds the rocket must stay on the landing site before the level counts as won.
	/// </summary>
	public float timeToAcceptLanding;

	private bool standingOnLandSite;

	private float deltaTimeLanding;

	public Vector2 RocketStartPosition;
	/// <summary>
	/// Radius around RocketStartPosition; leaving it before winning destroys the rocket.
	/// </summary>
	public float maxDistanceFormStartPosition;
	public GameObject compassArrow;
	public SpriteRenderer compassArrowRenderer;

	[Header("Sounds")]
	public AudioSource audioSourceExplosion;

	public AudioSource audioSourceThrust;

	public AudioMixerSnapshot audioSnEnginesOff;
	public AudioMixerSnapshot audioSn1EngineOn;
	public AudioMixerSnapshot audioSn2EnginesOn;

	public float audioSnTransitionInDelay;
	public float audioSnTransitionOutDelay;

	//Fireworks
	[Header("Fireworks")]
	public Transform fireworksPosTransform;	
	public List<GameObject> fireworksPrefabs;


	public PhysicsMaterial2D rocketPartMaterial;

	[Header("RocketType stuff")]
	public RocketSkin rocketType;

	/// <summary>
	/// Each call resets the landing timer, so leaving the site and coming back starts the count
	/// again. Calls after an explosion are ignored so the bar stays hidden.
	/// </summary>
	public void TriggerLandingProgressBar(bool active){
		if (isRocketExploded) {
			return;
		}
		standingOnLandSite = active;
		ProgressBar.SetActive (active);
		deltaTimeLanding = 0;
	}


	// Use this for initialization
	void Start () {
		leftFireParticleSystem.Stop ();
		rightFireParticleSystem.Stop ();

		jointEnginesAndBody = RocketBody.GetComponent<FixedJoint2D>();

		// The first hinge returned becomes the left leg and the second the right; any further
		// hinges are ignored. The component order on RocketBody therefore decides which leg is
		// which.
		HingeJoint2D[] hjs = RocketBody.GetComponents<HingeJoint2D>();
		foreach (HingeJoint2D hj in hjs) {
			if (LeftLegHingeJoint == null) {
				LeftLegHingeJoint = hj;
			} else if (RightLegHingeJoint == null){
				RightLegHingeJoint = hj;
			}
		}

		// With the default field values, normal mode uses break forces of 545 for the legs and 735
		// for the engine joint. Hardcore lowers them to 370 and 475, so the rocket breaks apart
		// more easily.
		if (!GameController.instance.global.hardcore) {
			LeftLegHingeJoint.breakForce = LegHingeBreakForce; // some amount that you like
			RightLegHingeJoint.breakForce = LegHingeBreakForce; // some amount that you like

			jointEnginesAndBody.breakForce = EngineHingeBreakForce;
		} else {
			LeftLegHingeJoint.breakForce = LegHingeBreakForceHardcore; // some amount that you like
			RightLegHingeJoint.breakForce = LegHingeBreakForceHardcore; // some amount that you like

			jointEnginesAndBody.breakForce = EngineHingeBreakForceHardcore;
		}

		rocketBodyRigidbody2D = RocketBody.GetComponent<Rigidbody2D>();

		compassArrowRenderer = compassArrow.GetComponent<SpriteRenderer> ();

		// Reapplies the scene's ambient colour to the rocket whenever its body mesh is rebuilt.
		rocketBodyMR.GetComponent<MeshCreateFromPoints>().onMeshGenerated += onMeshGenerated;

		SetAnimation ();
	}

	public void SetAnimation(){
		// Only the telekinetic skin reacts. The three checks cover no engine, one engine and two
		// engines, so exactly one speed is set.
		if (rocketType == RocketSkin.TelekineticSkin) {
			if (!isLeftEngineFiring && !isRightEngineFiring) {
				TelekineticAnimation.speed = telekineticAnimationSpeedIdle;
			}

			if (!isLeftEngineFiring && isRightEngineFiring || isLeftEngineFiring && !isRightEngineFiring) {
				TelekineticAnimation.speed = telekineticAnimationSpeedOneEngine;
			}

			if (isLeftEngineFiring && isRightEngineFiring) {
				TelekineticAnimation.speed = telekineticAnimationSpeedTwoEngines;
			}
		}
	}

	public void onMeshGenerated(){
		GameController.instance.sunScript.SetRocketAmbientColorEdited (RenderSettings.ambientLight);
	}

	//physics
	void FixedUpdate(){

		if (isRocketExploded == false) {
			// Counting stops as soon as deltaTimeLanding reaches the threshold or the level is
			// won, so the win block below runs only once.
			if (!GameController.instance.isLevelWon && standingOnLandSite && deltaTimeLanding < timeToAcceptLanding) {
				deltaTimeLanding += Time.deltaTime;
				ProgressFillBar.transform.localScale = new Vector3 (Mathf.Clamp(deltaTimeLanding / timeToAcceptLanding, 0.0f, 1.0f),ProgressFillBar.transform.localScale.y, ProgressFillBar.transform.localScale.z);
				// The bar is scaled by the landing fraction and shifted by fraction/2 − 0.5,
				// keeping its left edge fixed for a bar of unit width. For example, fraction 0.4
				// gives scale 0.4 and x = −0.3, so the bar spans −0.5 to −0.1.
				ProgressFillBar.transform.localPosition = new Vector3 (Mathf.Clamp(deltaTimeLanding / timeToAcceptLanding, 0.0f, 1.0f) / 2.0f - 0.5f, ProgressFillBar.transform.localPosition.y, ProgressFillBar.transform.localPosition.z);

				if (deltaTimeLanding >= timeToAcceptLanding) {
					setLeftThrust (false);
					setRightThrust (false);

					Toast.Show (L.succesfulLanding);
					GameController.instance.isLevelWon = true;
					MusicManager.instance.audioSourceSuccess.Play ();
					GameController.instance.Timer.PauseTimer (false);

					// setBestLevelTime reports whether this landing beat the stored time. The
					// record message appears only when the timer is also visible.
					bool isNewBestTime = GameController.instance.setBestLevelTime (GameController.instance.currentLevelPackId, GameController.instance.currentLevelId, GameController.instance.Timer.getTimePassed ());

					if (GameController.instance.Timer.ShowingTimer () && isNewBestTime) {
						Toast.ShowAppend (GameController.FirstLetterToUpper (L.brokenTimeRecord), 5.0f, false);
					}

					ProgressBar.SetActive (false);

					bool levelLast = GameController.instance.checkIfLevelLastInLevelPack (GameController.instance.currentLevelPackId, GameController.instance.currentLevelId);
					if (levelLast) {
						Toast.ShowAppend (" " + L.chapter + " " + GameController.instance.getLevelPack (GameController.instance.currentLevelPackId).name + " " + L.isCompletedFemaleFormRu, 5.0f, false);

						// Finishing the last level of the final pack outside hardcore adds the
						// hardcore-unlocked note; finishing the first pack adds the cosmic skin
						// hint.
						if (GameController.instance.currentLevelPackId == GameController.instance.levelPacksList [GameController.instance.levelPacksList.Count - 1].id && !GameController.instance.global.hardcore) {
							Toast.ShowAppend (GameController.FirstLetterToUpper (L.hardcoreModeUnlocked), 5.0f, false);
						}

						if (GameController.instance.currentLevelPackId == GameController.instance.levelPacksList[0].id && !GameController.instance.global.hardcore){
							Toast.ShowAppend (GameController.FirstLetterToUpper (L.cosmicSkinUnlockedHint), 5.0f, false);
						}
					}

					// The next-level prompt appears for every win except the last level of the
					// final pack.
					if (!levelLast || (levelLast && GameController.instance.currentLevelPackId != GameController.instance.levelPacksList [GameController.instance.levelPacksList.Count - 1].id)) {
						MessageText.Show (L.touchScreenNextLevel);
					}
						
					// Each fireworks effect is parented to the body and handed the shared
					// fireworks audio source.
					foreach (GameObject fireworksPrefab in fireworksPrefabs) {
						GameObject tempFireworks = Instantiate (fireworksPrefab);
						tempFireworks.transform.position = fireworksPosTransform.position;
						tempFireworks.transform.SetParent (RocketBody.transform);
						tempFireworks.GetComponent<FireworksAudioScript> ().audioSource = MusicManager.instance.audioSourceFireworks;
					}

					// Show rate dialogue
					if (!GameController.instance.global.showedRateDialog) {
						float resultFromGlobal;
						bool gotBestTimeLevel = GameController.instance.global.bestTimesLevels.TryGetValue (GameController.instance.getResourceLabyrinthLevelName (1, 7), out resultFromGlobal);
						if (gotBestTimeLevel) {
							GameController.instance.ToolCanvas.ActivateRateGamePanel ();
							GameController.instance.global.showedRateDialog = true;
							Global.Save (GameController.instance.global, true);
						}
					}
				}
			}

			// After a win, neither the failure checks nor the thrust run, so the rocket coasts
			// with engines off.
			if (!GameController.instance.isLevelWon) {
				// Squared values avoid a square root. With maxRocketVelocity 10 the threshold is
				// 100, and a velocity of (6,8) has a squared magnitude of 100, so it triggers.
				if (rocketBodyRigidbody2D.velocity.sqrMagnitude >= maxRocketVelocity * maxRocketVelocity) {
					ReplaceRocketBodyWithPieces ();
					Toast.Show (L.tooHighSpeed);
				}

				// The isRocketExploded guard keeps a rocket from exploding a second time in the
				// same step.
				if (!isRocketExploded && ((Vector2)RocketBody.transform.position - RocketStartPosition).sqrMagnitude > maxDistanceFormStartPosition * maxDistanceFormStartPosition) {
					ReplaceRocketBodyWithPieces ();
					Toast.Show (L.rocketWentTooFar);
				}

				//Check for broken link
				if (!isRocketExploded && jointEnginesAndBody == null)
				{
					ReplaceRocketBodyWithPieces ();
				}
					
				if (RocketBody != null) {

					// Falling below the bottom of the cloud layer deactivates the whole rocket
					// without the explosion sequence, but it still counts as a failure.
					if (RocketBody.transform.position.y < GameController.instance.cloudsBottomInitialPos.y) {
						gameObject.SetActive (false);
						isRocketExploded = true;
						GameController.instance.addFailCountLevel (GameController.instance.currentLevelPackId, GameController.instance.currentLevelId);

						Toast.Show (L.rocketWentTooFar);
						if (GameController.instance.isTutorial) {
							GameController.instance.CloseTutorial ();
						}

						if (!GameController.instance.isLevelWon) {
							MessageText.Show (L.touchScreenRestart);
						}
					}
				}

				//CODE FOR THRUSTERS
				float rocketAngle = engineBlockTransform.eulerAngles.z + 90.0f;

				if (rocketAngle > 360.0f) {
					rocketAngle -= 360.0f;
				} else if (rocketAngle < 0.0f) {
					rocketAngle += 360.0f;
				}

				float resultThrustPower = thrustPower;

				if (GameController.instance.global.hardcore) {
					resultThrustPower = thrustPowerHardcore;
				}

				// The force points along the rocket's up axis: at 90 degrees with power 65 it is
				// (0,65).
				Vector2 force = new Vector2 (Mathf.Cos (rocketAngle * Mathf.Deg2Rad) * resultThrustPower, Mathf.Sin (rocketAngle * Mathf.Deg2Rad) * resultThrustPower);

				//Adds the thrust for the left engine
				if (isLeftEngineFiring) {
					// Force is applied at each thruster's position. One engine alone therefore
					// also turns the rocket, while two engines push it mostly straight.
					engineBlockRigidBody.AddForceAtPosition (force, LeftThrust.transform.position, ForceMode2D.Force);
				}

				//Adds the thrust for the right engine
				if (isRightEngineFiring) {
					engineBlockRigidBody.AddForceAtPosition (force, RightThrust.transform.position, ForceMode2D.Force);
				}

			}

		} else {
			// After an explosion, the rocket is deactivated once the engine block is 12 units
			// below the cloud bottom.
			if (engineBlockTransform.position.y < (GameController.instance.cloudsBottomInitialPos.y - 12.0f)) {
				gameObject.SetActive (false);
			}
				
		}

		// This runs on every physics step after a crash or win, so StopTimer, and RocketCrashed
		// after a crash, are called repeatedly while the object is active.
		if (isRocketExploded || GameController.instance.isLevelWon) {
			GameController.instance.Timer.StopTimer (false);

			if (isRocketExploded){
				GameController.instance.Timer.RocketCrashed ();
			}
		}
	}

	/// <summary>
	/// Callers in FixedUpdate check isRocketExploded before calling, and the flag is set first so
	/// later steps skip thrust and checks. The fail count is raised on every call.
	/// </summary>
	public void ReplaceRocketBodyWithPieces(){
		GameController.instance.addFailCountLevel (GameController.instance.currentLevelPackId, GameController.instance.currentLevelId);

		isRocketExploded = true;

		setLeftThrust (false);
		setRightThrust (false);

		bool attachModel = false;

		if (attachModel) {
			GameObject tempRocketBodyPieces = Instantiate (prefabRocketBodyPieces, RocketBody.transform.position, RocketBody.transform.rotation);
			tempRocketBodyPieces.transform.SetParent(gameObject.transform);

			explosion = Instantiate (prefabExplosion, RocketBody.transform.position, Quaternion.identity);

			//Tying burning fire to the bodies
			//Takes the component first of the middle body part, this is the body itself

			GameObject RocketBodyPart = tempRocketBodyPieces.GetComponent<RocketBodyPiecesScript> ().rocketBodyPiece1;

			//Instantiate fire simulation on the rocket body
			burningWithSmokeObj = Instantiate (prefabBurningWithSmoke);
			//Attach fire particle simulation to the body
			burningWithSmokeObj.GetComponent<FollowObject> ().objectToFollow = RocketBodyPart;

			//Makes smoke from the engine block
			burningWithSmokeObj2 = Instantiate (prefabBurningWithSmoke);
			//Attach fire particle simulation to the engine block
			burningWithSmokeObj2.GetComponent<FollowObject> ().objectToFollow = engineBlockGameObject;


			RocketCenterExplosionScript tempRocketCenterExplosionScript = tempRocketBodyPieces.GetComponent<RocketBodyPiecesScript> ().centerOfExplosion.GetComponent<RocketCenterExplosionScript> ();

			//Colliders of the legs and the engine are affected by the explosion
			tempRocketCenterExplosionScript.collidersToAffect.Add (leftLegCollider);
			tempRocketCenterExplosionScript.collidersToAffect.Add (rightLegCollider);
			tempRocketCenterExplosionScript.collidersToAffect.Add (engineBlockCollider);

			RocketBodyPiecesScript tempRocketBodyPiecesScriptHandler = tempRocketBodyPieces.GetComponent<RocketBodyPiecesScript> ();
			//Explosion affects the rocket body pieces
			tempRocketCenterExplosionScript.collidersToAffect.Add (tempRocketBodyPiecesScriptHandler.rocketBodyPiece1.GetComponent<Collider2D> ());
			tempRocketCenterExplosionScript.collidersToAffect.Add (tempRocketBodyPiecesScriptHandler.rocketBodyPiece2.GetComponent<Collider2D> ());
			tempRocketCenterExplosionScript.collidersToAffect.Add (tempRocketBodyPiecesScriptHandler.rocketBodyPiece3.GetComponent<Collider2D> ());
			tempRocketCenterExplosionScript.collidersToAffect.Add (tempRocketBodyPiecesScriptHandler.rocketBodyPiece4.GetComponent<Collider2D> ());
			tempRocketCenterExplosionScript.collidersToAffect.Add (tempRocketBodyPiecesScriptHandler.rocketBodyPiece5.GetComponent<Collider2D> ());
			tempRocketCenterExplosionScript.collidersToAffect.Add (tempRocketBodyPiecesScriptHandler.rocketBodyPiece6.GetComponent<Collider2D> ());

			Destroy (RocketBody);
			RocketBody = tempRocketBodyPieces;
		} else {
			// RocketBody stays alive but hidden, because its transform is still used below for the
			// explosion position.
			RocketBody.GetComponent<SpriteRenderer> ().enabled = false;
			RocketBody.GetComponent<BoxCollider2D> ().enabled = false;

			// Removing every joint frees the legs and engine block to fall separately. It also
			// nulls jointEnginesAndBody and the leg hinges, which setLegsDeployed checks for.
			Joint2D[] tempJoit2Ds = RocketBody.GetComponents<Joint2D> ();
			for (int i = tempJoit2Ds.Length - 1; i >= 0; i--){
				Destroy(tempJoit2Ds[i]);
			}

			Destroy (RocketBody.GetComponent<Rigidbody2D> ());

			foreach (GameObject gameObjToDeactivate in gameObjsToDeactivateOnExplode) {
				gameObjToDeactivate.SetActive (false);
			}

			// The mesh is split into physical pieces, and brokenPiecesMR is refilled with their
			// renderers, replacing any earlier entries.
			List<GameObject> tempBrokenPieces = GetComponentInChildren<MeshCreateFromPoints> ().BreakMeshOnParts ();

			brokenPiecesMR.Clear ();

			foreach (GameObject brokenPiece in tempBrokenPieces) {
				brokenPiecesMR.Add (brokenPiece.GetComponent<MeshRenderer> ());
			}

			// Reapplies the ambient colour now that the piece renderers exist; the intact mesh is
			// then hidden so only the pieces show.
			GameController.instance.sunScript.SetRocketAmbientColorEdited (RenderSettings.ambientLight);

			GetComponentInChildren<MeshCreateFromPoints> ().meshRenderer.enabled = false;

			explosion = Instantiate (prefabExplosion, RocketBody.transform.position, Quaternion.identity);

			//Explosion
			{
				RocketCenterExplosionScript explosionScript
					= explosion.AddComponent<RocketCenterExplosionScript> ();

				// The explosion pushes every piece, which first gets rocketPartMaterial, along
				// with both legs and the engine block.
				explosionScript.powerOfExplosion = 250.0f;

				foreach (GameObject piece in tempBrokenPieces) {
					Collider2D tempCollider2D = piece.GetComponent<Collider2D> ();
					tempCollider2D.sharedMaterial = rocketPartMaterial;
					explosionScript.collidersToAffect.Add (tempCollider2D);	
				}

				//Colliders of the legs and the engine are affected by the explosion
				explosionScript.collidersToAffect.Add (leftLegCollider);
				explosionScript.collidersToAffect.Add (rightLegCollider);
				explosionScript.collidersToAffect.Add (engineBlockCollider);
			}




			//Makes smoke from the engine block
			burningWithSmokeObj2 = Instantiate (prefabBurningWithSmoke);
			//Attach fire particle simulation to the engine block
			burningWithSmokeObj2.GetComponent<FollowObject> ().objectToFollow = engineBlockGameObject;


			ProgressBar.SetActive (false);
		}


		GameController.instance.StartShake ();


		if (GameController.instance.isTutorial) {
			GameController.instance.CloseTutorial ();
		}

		// No restart prompt is shown if the level was already won.
		if (!GameController.instance.isLevelWon) {
			MessageText.Show (L.touchScreenRestart);
		}

		audioSourceExplosion.Play ();
	}

	/// <summary>
	/// The flames start only when stopped, so an emitting system is not restarted. The flag is set
	/// before the sound and animation updates because both read it.
	/// </summary>
	public void setLeftThrust(bool active){
		if (active) {				
			if (leftFireParticleSystem.isStopped) {
				leftFireParticleSystem.Play ();
			}
		} else {
			leftFireParticleSystem.Stop ();
		}

		isLeftEngineFiring = active;

		checkThrustSound ();
		SetAnimation ();
	}

	public void setRightThrust(bool active){
		if (active) {
			if (rightFireParticleSystem.isStopped) {
				rightFireParticleSystem.Play();
				rightFireParticleSystem.startLifetime = rightFireParticleSystem.startLifetime;
			}
		} else {
			rightFireParticleSystem.Stop ();
		}

		isRightEngineFiring = active;

		checkThrustSound ();
		SetAnimation ();
	}

	/// <summary>
	/// The thrust source is started once and then kept playing; the mixer snapshots choose the
	/// loudness for one or two engines. With no engine firing, only the engines-off snapshot is
	/// transitioned to.
	/// </summary>
	public void checkThrustSound(){
		if (isRightEngineFiring || isLeftEngineFiring) {
			if (!audioSourceThrust.isPlaying) {
				audioSourceThrust.Play ();
			}

			if (isRightEngineFiring && isLeftEngineFiring) {
				audioSn2EnginesOn.TransitionTo (audioSnTransitionInDelay);
			} else {
				audioSn1EngineOn.TransitionTo (audioSnTransitionInDelay);
			}
		}else{
			if (audioSourceThrust.isPlaying) {
				audioSnEnginesOff.TransitionTo (audioSnTransitionOutDelay);
			}
		}
	}

	/// <summary>
	/// The target angle comes from the previous state: retracted legs go to 140 and deployed legs
	/// to 0. Equal min and max lock each hinge at that angle, with the right leg mirrored, so
	/// deploying sets −140 on the right. Hinges destroyed by an explosion are skipped.
	/// </summary>
	public void setLegsDeployed(bool deployed){
		if (deployed == isLegsDeployed) {
			return;
		}
		float legsExtended;
		if (isLegsDeployed == false) {
			legsExtended = 140;
		} else {
			legsExtended = 0;
		}
		isLegsDeployed = deployed;
		JointAngleLimits2D tempLimit;

		tempLimit = new JointAngleLimits2D ();
		if (LeftLegHingeJoint != null) {
			tempLimit.min = legsExtended;
			tempLimit.max = legsExtended;
			LeftLegHingeJoint.limits = tempLimit;
		}

		if (RightLegHingeJoint != null) {
			tempLimit.min = -legsExtended;
			tempLimit.max = -legsExtended;
			RightLegHingeJoint.limits = tempLimit;
		}
	}

	/// <summary>
	/// Passes level pack index 0 to the completed-on-normal check.
	/// </summary>
	public static bool RequirementsForCosmicSkinAreMet(){
		return GameController.instance.checkIfLastLevelInLevelPackIsCompletedOnNormal (0);
	}

	/// <summary>
	/// Removes the explosion and smoke objects created during the crash, then the rocket itself.
	/// </summary>
	public void Destroy(){
		Destroy (burningWithSmokeObj);
		Destroy (burningWithSmokeObj2);
		Destroy (explosion);
		Destroy (gameObject);
		
	}

}
