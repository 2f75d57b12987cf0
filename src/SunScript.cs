/*
 * Drives a looping day/night cycle. curTime advances each frame and is divided by dayNightLength
 * to get a fraction of the cycle, which selects a phase: night, pre-dawn, two dawn halves,
 * post-dawn, day, or one of the mirrored dusk steps. Each phase blends linearly between two
 * keyframe colors and writes the result to the sky gradient, the global platform color, the
 * ambient light, the rocket, and the sun and moon materials. The sun and moon are swung around a
 * pivot, and the stars are replayed to match. StartMethod sets the state for the current time, and
 * Update advances it only while GameController.instance.updateBackground is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class SunScript : MonoBehaviour {

	/// <summary>
	/// Seconds elapsed in the current cycle; Update wraps it back by whole dayNightLength steps
	/// once it passes that length.
	/// </summary>
	public float curTime;

	[Tooltip("Time of whole day in seconds")]
	public float dayNightLength = 100;

	public float distanceFromCenterToSunMoon;

	public GameObject sunObject;
	public GameObject moonObject;

	public GameObject sunRotatinPivotPoint;

	public ParticleSystem stars;

	public List<ParticleSystem> cloudsList;

	/// <summary>
	/// Phase boundaries as fractions of the cycle. Update divides by the gap between neighbouring
	/// boundaries, so the values must rise strictly from preDawnTimeBegin to postDawnTimeEnd and
	/// from preDuskTimeBegin to postDuskTimeEnd; equal neighbours give a zero divisor.
	/// </summary>
	[Header("Dawn times")]
	[Range(0, 1)]
	public float preDawnTimeBegin = 0.15f;
	[Range(0, 1)]
	public float dawnTimeBegin = 0.2f;
	[Range(0, 1)]
	public float dawnTimeMid = 0.25f;
	[Range(0, 1)]
	public float dawnTimeEnd = 0.3f;
	[Range(0, 1)]
	public float postDawnTimeEnd = 0.35f;

	[Range(0, 1)]
	[Header("Dusk times")]
	public float preDuskTimeBegin = 0.65f;
	[Range(0, 1)]
	public float duskTimeBegin = 0.7f;
	[Range(0, 1)]
	public float duskTimeMid = 0.75f;
	[Range(0, 1)]
	public float duskTimeEnd = 0.8f;
	[Range(0, 1)]
	public float postDuskTimeEnd = 0.85f;

	/// <summary>
	/// Keyframe colors: each phase blends from one pair to the next, and dusk walks the dawn pairs
	/// backwards.
	/// </summary>
	[Header("Sky gradient colors")]
	public Color sky_nightColorTop;
	public Color sky_nightColorBottom;
	[Space(6)]
	public Color sky_dawnBeginColorTop;
	public Color sky_dawnBeginColorBottom;
	[Space(6)]
	public Color sky_dawnMiddleColorTop;
	public Color sky_dawnMiddleColorBottom;
	[Space(6)]
	public Color sky_postDawnBeginColorTop;
	public Color sky_postDawnBeginColorBottom;
	[Space(6)]
	public Color sky_dayBeginColorTop;
	public Color sky_dayBeginColorBottom;
	[Space(6)]
	public Color sky_dayMiddleColorTop;
	public Color sky_dayMiddleColorBottom;

	[Header("Ambient colors")]
	public Color ambient_nightColor;
	[Space(6)]
	public Color ambient_dayColor;
	[Space(6)]
	public Color ambient_dawnBeginColor;
	[Space(6)]
	public Color ambient_dawnMiddleColor;
	[Space(6)]
	public Color ambient_postDawnBeginColor;

	[Header("Sun texture, flare and glow colors")]
	public Color sunGlow_nightColor;
	public Color sunFlare_nightColor;
	public Color sunTexture_nightColor;
	[Space(6)]
	public Color sunGlow_dawnBeginColor;
	public Color sunFlare_dawnBeginColor;
	public Color sunTexture_dawnBeginColor;
	[Space(6)]
	public Color sunGlow_dawnMiddleColor;
	public Color sunFlare_dawnMiddleColor;
	public Color sunTexture_dawnMiddleColor;
	[Space(6)]
	public Color sunGlow_postDawnBeginColor;
	public Color sunFlare_postDawnBeginColor;
	public Color sunTexture_postDawnBeginColor;
	[Space(6)]
	public Color sunGlow_dayColor;
	public Color sunFlare_dayColor;
	public Color sunTexture_dayBeginEndColor;
	public Color sunTexture_dayMiddleColor;

	public Material glowSunMaterial;
	public SpriteRenderer sunFlareSR;
	public SpriteRenderer sunTextureSR;
	public MeshRenderer sunTextureMR;

	[Header("Moon glow colors")]
	public Color moonGlow_dawnBeginColor;
	public Color moonGlow_dawnMiddleColor;

	public Material glowMoonMaterial;

	[Header("Platform ambient colors")]
	public Color platformAmbient_nightColor;
	[Space(6)]
	public Color platformAmbient_dawnBeginColor;
	[Space(6)]
	public Color platformAmbient_dawnMiddleColor;
	[Space(6)]
	public Color platformAmbient_postDawnBeginColor;
	[Space(6)]
	public Color platformAmbient_dayBeginColor;
	[Space(6)]
	public Color platformAmbient_dayMiddleColor;

	public Material SpriteDiffuseGradientMaterial;

	public GameObject SunGlowObject;
	public GameObject SunFlareObject;
	public GameObject SunTextureObject;

	public GameObject MoonGlowObject;
	public GameObject MoonTextureObject;
	public MeshRenderer moonTextureMR;
	public Color moonTextureColor;
	public Vector2 moonSize;

	[Range(0, 1)]
	[Header("Sun object light intensity")]
	public float sunObjectDayIntensity = 0.5f;
	[Range(0, 1)]
	public float sunObjectDuskBeginIntensity = 2f;
	[Range(0, 1)]
	public float sunObjectDuskEndIntensity = 1.5f;
	[Range(0, 1)]
	[Header("Moon object light intensity")]
	public float moonObjectNightIntensity = 0.5f;
	[Range(0, 1)]
	public float moonObjectPreDawnBeginIntensity = 0.4f;
	[Range(0, 1)]
	public float moonObjectPreDawnEndIntensity = 0.1f;

	private float updatedLastTime; 

	// Use this for initialization
	public void StartMethod () {
		// Sets the visuals for the current curTime in one pass, so curTime and the references must
		// be assigned first. Colors for the blending phases are written only by Update.
		setSunAndMoonPosition ();

		setStars ();

		// With the default boundaries, night here means a fraction of at least 0.85 or at most
		// 0.15; for example, curTime 10 of 100 gives 0.1.
		float part = curTime / dayNightLength;

		if (part >= postDuskTimeEnd || part <= preDawnTimeBegin) {
			SetAmbientColor (ambient_nightColor);
			setSkyGradient (sky_nightColorTop, sky_nightColorBottom);

			setPlatformAmbientColor (platformAmbient_nightColor);

			glowSunMaterial.SetColor ("_TintColor", sunGlow_nightColor);
			sunFlareSR.color = sunFlare_nightColor;
			SetSunTextureColor (sunTexture_nightColor);

			setSunActive (false);
		}

		if (part >= dawnTimeMid && part <= duskTimeMid) {
			glowMoonMaterial.SetColor ("_TintColor", moonGlow_dawnMiddleColor);
		} else {
			glowMoonMaterial.SetColor ("_TintColor", moonGlow_dawnBeginColor);
		}

		//from postDawnBegins to PreDuskBegins the light is day
		if (part >= postDawnTimeEnd && part < preDuskTimeBegin) {
			glowSunMaterial.SetColor ("_TintColor", sunGlow_dayColor);
			sunFlareSR.color = sunFlare_dayColor;

			setMoonActive (false);

			SetAmbientColor (ambient_dayColor);
		} else {
			setMoonActive (true);
		}

		SetMoonTextureColor (moonTextureColor);
		SetMoonSize ();

		}

	public void SetMoonSize(){
		// moonSize is a Vector2, so the conversion to Vector3 sets the z scale to 0.
		moonTextureMR.transform.localScale = moonSize;
	}

	void setSkyGradient(Color topColor, Color bottomColor, bool setInstantly = true){
		// Every call in this class passes only two arguments, so setInstantly is true and the
		// write always happens. Passing false would limit writes to one per second of Time.time,
		// tracked in updatedLastTime.
		if(setInstantly || Time.time - updatedLastTime > 1){
			updatedLastTime = Time.time;
			SpriteDiffuseGradientMaterial.SetColor("_Color2", topColor);	
			SpriteDiffuseGradientMaterial.SetColor("_Color", bottomColor);
		}
	}

	//stars
	public void setStars(){
		// Particle lifetime equals the span from duskTimeMid around to dawnTimeMid, so a particle
		// emitted at duskTimeMid expires at dawnTimeMid. The defaults give (1 - 0.75 + 0.25) * 100
		// = 50 seconds.
		stars.startLifetime = (1 - duskTimeMid + dawnTimeMid) * dayNightLength;

		float part = curTime / dayNightLength;

		if (part > dawnTimeMid && part < duskTimeMid) {
			stars.Clear ();
			stars.Stop ();

		} else {
			float newTime = 0;

			// newTime is how far the cycle is past duskTimeMid, wrapping past the end. With the
			// defaults, part 0.9 gives 0.15 and part 0.1 gives 1 - 0.75 + 0.1 = 0.35, which is 15
			// and 35 seconds of fast-forward in a 100 second cycle.
			if (part >= duskTimeMid) {
				newTime = part - duskTimeMid;
			} else if (part <= dawnTimeMid) {
				newTime = 1 - duskTimeMid + part;
			}

			// Simulate with restart set to true fast-forwards from an empty system, so the star
			// field shows the time already spent in the night.
			stars.Simulate (newTime * dayNightLength, true);
			stars.Play ();

			// Orientation is reset to a fixed 325 degrees about z; Update then turns the stars at
			// half the sun's angular speed.
			stars.transform.eulerAngles = new Vector3 (0, 0, 325f);
		}
	}

	void setSunAndMoonPosition(){
		// Starting each call from the noon layout, with the sun above the pivot and the moon below
		// it, makes the rotation absolute rather than cumulative.
		sunObject.transform.position = sunRotatinPivotPoint.transform.position + new Vector3 (0, distanceFromCenterToSunMoon, 0);
		moonObject.transform.position = sunRotatinPivotPoint.transform.position + new Vector3 (0, -distanceFromCenterToSunMoon, 0);

		float part = curTime / dayNightLength;

		// Offset from midday, which lies halfway between dawnTimeEnd and duskTimeBegin. The
		// defaults give 0.3 + (0.7 - 0.3) / 2 = 0.5, so part 0.75 becomes 0.25 and the pair turns
		// 90 degrees about z, while at part 0.5 the sun sits straight above the pivot.
		float angle = part - (dawnTimeEnd + (duskTimeBegin - dawnTimeEnd) / 2);

		sunObject.transform.position = RotatingPlatformScript.RotatePointAroundPivot (sunObject.transform.position, sunRotatinPivotPoint.transform.position, new Vector3 (0, 0, angle * 360f));

		moonObject.transform.position = RotatingPlatformScript.RotatePointAroundPivot (moonObject.transform.position, sunRotatinPivotPoint.transform.position, new Vector3 (0, 0, angle * 360f));
	}

	void SetSunTextureColor(Color color){
		sunTextureMR.material.SetColor ("_TintColor", color);
	}

	void SetMoonTextureColor(Color color){
		moonTextureMR.material.SetColor ("_TintColor", color);
	}

	public void setSunActive(bool active){
		SunGlowObject.SetActive (active); 
		SunFlareObject.SetActive (active); 
		sunTextureMR.gameObject.SetActive (active);
	}

	public void setMoonActive(bool active){
		MoonGlowObject.SetActive (active); 
		moonTextureMR.gameObject.SetActive (active); 
		SetMoonTextureColor (moonTextureColor);
	}

	//ambient light
	public void SetAmbientColor(Color color){
		// One color feeds both the global ambient light and the rocket tint, so the two change
		// together.
		RenderSettings.ambientLight = color;
		SetRocketAmbientColorEdited (color);
	}

	//change rocket ambient color___ edited
	public void SetRocketAmbientColorEdited (Color color){
		HSBColor colorHSB = new HSBColor (color);
		// The rocket gets a paler, brighter version of the ambient color: saturation is divided by
		// 2.2 and brightness tripled, each clamped to 0..1. For example, s 0.44 becomes 0.2 and b
		// 0.2 becomes 0.6, while b 0.5 would reach 1.5 and clamp to 1.
		colorHSB.s = Mathf.Clamp01(colorHSB.s / 2.2f); 
		colorHSB.b = Mathf.Clamp01 (colorHSB.b * 3);
		MeshRenderer rocketMesh = GameController.instance.rocket.rocketBodyMR;
		// Reading .material gives each renderer its own material instance, so the rocket body and
		// each broken piece are tinted separately.
		rocketMesh.material.SetColor ("_Color", colorHSB.ToColor());
		foreach (MeshRenderer mrs in GameController.instance.rocket.brokenPiecesMR) {
			mrs.material.SetColor ("_Color", colorHSB.ToColor());
		}
	}
		

	//color part from 15% to 20% of day/night cycle
	void updatePreDawn(float partOfTimePeriod){

		// partOfTimePeriod runs from 0 to 1 across the phase. Update also calls this with 1 - t in
		// the last dusk step, which plays the same blend from dawn-begin back to night.
		setSkyGradient (Color.Lerp (sky_nightColorTop, sky_dawnBeginColorTop, partOfTimePeriod), Color.Lerp (sky_nightColorBottom, sky_dawnBeginColorBottom, partOfTimePeriod));

		setPlatformAmbientColor (Color.Lerp (platformAmbient_nightColor, platformAmbient_dawnBeginColor, partOfTimePeriod));

		SetAmbientColor (Color.Lerp (ambient_nightColor, ambient_dawnBeginColor, partOfTimePeriod));
		glowSunMaterial.SetColor ("_TintColor", Color.Lerp (sunGlow_nightColor, sunGlow_dawnBeginColor, partOfTimePeriod));
		sunFlareSR.color = Color.Lerp (sunFlare_nightColor, sunFlare_dawnBeginColor, partOfTimePeriod);
		SetSunTextureColor (Color.Lerp (sunTexture_nightColor, sunTexture_dawnBeginColor, partOfTimePeriod));

	}

	//color part from 20% to 25% of day/night cycle
	void updateFirstHalfOfDawn(float partOfTimePeriod){
		// Besides the shared targets, this step also blends the moon glow toward its mid color,
		// and the reversed dusk call takes it back.
		setSkyGradient (Color.Lerp (sky_dawnBeginColorTop, sky_dawnMiddleColorTop, partOfTimePeriod), Color.Lerp (sky_dawnBeginColorBottom, sky_dawnMiddleColorBottom, partOfTimePeriod));

		setPlatformAmbientColor (Color.Lerp (platformAmbient_dawnBeginColor, platformAmbient_dawnMiddleColor, partOfTimePeriod));

		SetAmbientColor (Color.Lerp (ambient_dawnBeginColor, ambient_dawnMiddleColor, partOfTimePeriod));
		glowSunMaterial.SetColor ("_TintColor", Color.Lerp (sunGlow_dawnBeginColor, sunGlow_dawnMiddleColor, partOfTimePeriod));
		sunFlareSR.color = Color.Lerp (sunFlare_dawnBeginColor, sunFlare_dawnMiddleColor, partOfTimePeriod);
		SetSunTextureColor (Color.Lerp (sunTexture_dawnBeginColor, sunTexture_dawnMiddleColor, partOfTimePeriod));

		//change moon glow color 
		glowMoonMaterial.SetColor ("_TintColor", Color.Lerp (moonGlow_dawnBeginColor, moonGlow_dawnMiddleColor, partOfTimePeriod));
	}

	//color part from 25% to 30% of day/night cycle
	void updateSecondHalfOfDawn(float partOfTimePeriod){
		setSkyGradient (Color.Lerp (sky_dawnMiddleColorTop, sky_postDawnBeginColorTop, partOfTimePeriod), Color.Lerp (sky_dawnMiddleColorBottom, sky_postDawnBeginColorBottom, partOfTimePeriod));

		setPlatformAmbientColor (Color.Lerp (platformAmbient_dawnMiddleColor, platformAmbient_postDawnBeginColor, partOfTimePeriod));

		SetAmbientColor (Color.Lerp (ambient_dawnMiddleColor, ambient_postDawnBeginColor, partOfTimePeriod));
		glowSunMaterial.SetColor ("_TintColor", Color.Lerp (sunGlow_dawnMiddleColor, sunGlow_postDawnBeginColor, partOfTimePeriod));
		sunFlareSR.color = Color.Lerp (sunFlare_dawnMiddleColor, sunFlare_postDawnBeginColor, partOfTimePeriod);
		SetSunTextureColor (Color.Lerp (sunTexture_dawnMiddleColor, sunTexture_postDawnBeginColor, partOfTimePeriod));
	}

	//color part from 30% to 35% of day/night cycle
	void updatePostDawn(float partOfTimePeriod){
		// Ends on the day keyframes, so its output at t = 1 matches what the day branch writes at
		// its start.
		setSkyGradient (Color.Lerp (sky_postDawnBeginColorTop, sky_dayBeginColorTop, partOfTimePeriod), Color.Lerp (sky_postDawnBeginColorBottom, sky_dayBeginColorBottom, partOfTimePeriod));

		setPlatformAmbientColor (Color.Lerp (platformAmbient_postDawnBeginColor, platformAmbient_dayBeginColor, partOfTimePeriod));

		SetAmbientColor (Color.Lerp (ambient_postDawnBeginColor, ambient_dayColor, partOfTimePeriod));
		glowSunMaterial.SetColor ("_TintColor", Color.Lerp (sunGlow_postDawnBeginColor, sunGlow_dayColor, partOfTimePeriod));
		sunFlareSR.color = Color.Lerp (sunFlare_postDawnBeginColor, sunFlare_dayColor, partOfTimePeriod);
		SetSunTextureColor (Color.Lerp (sunTexture_postDawnBeginColor, sunTexture_dayBeginEndColor, partOfTimePeriod));
	}

	//color of platform
	void setPlatformAmbientColor(Color color){
		// Global shader color: every material that reads _AmbientImitation picks it up without a
		// per-material write.
		Shader.SetGlobalColor ("_AmbientImitation", color);
	}
		

	// Update is called once per frame
	void Update () {

		if (GameController.instance.updateBackground) {
			// lastPart, the fraction before this frame's step, lets the branches below make
			// one-off changes on the first frame past a boundary.
			float lastPart = curTime / dayNightLength;

			//incrementing time 
			curTime += Time.deltaTime ;
			// part is computed before the wrap, so on the frame that passes the end of the cycle
			// it can be slightly above 1, and that frame falls into the night branch.
			float part = curTime / dayNightLength;

			while(curTime > dayNightLength){
				curTime -= dayNightLength;
			}

			MusicManager.instance.setAmbience ();

			//rotating stars
			stars.transform.Rotate(new Vector3(0,0,(Time.deltaTime/dayNightLength * 360)/2));


			setSunAndMoonPosition ();

			//for pre dawn begin
			if (part > preDawnTimeBegin && part < postDawnTimeEnd) {
				
				//dawn begin part
				if (part > preDawnTimeBegin && part < dawnTimeBegin) {
					// Example with the defaults: part 0.17 gives (0.17 - 0.15) / 0.05 = 0.4 of the
					// way from the night keyframes to the dawn-begin keyframes.
					float partOfTimePeriod = (part - preDawnTimeBegin) / ((dawnTimeBegin - preDawnTimeBegin));
				
					updatePreDawn (partOfTimePeriod);
				} 
				//first half of dawn 
				else if (part >= dawnTimeBegin && part < dawnTimeMid) {
					float partOfTimePeriod = (part - dawnTimeBegin) / ((dawnTimeMid - dawnTimeBegin));

					updateFirstHalfOfDawn(partOfTimePeriod);
				} 
				//second half of dawn
				else if (part >= dawnTimeMid && part < dawnTimeEnd) {
					float partOfTimePeriod = (part - dawnTimeMid) / ((dawnTimeEnd - dawnTimeMid));

					updateSecondHalfOfDawn (partOfTimePeriod);

				} 
				//post dawn part
				else {
					float partOfTimePeriod = (part - dawnTimeEnd) / ((postDawnTimeEnd - dawnTimeEnd));

					updatePostDawn (partOfTimePeriod);

				}
 
				//if it's the beginning of dawn set day objects as active 
				if (part == preDawnTimeBegin || lastPart < preDawnTimeBegin) {
					// lastPart is below preDawnTimeBegin only on the first frame inside this
					// block, so the sun objects are switched on once per cycle.
					setSunActive (true); 
				}
			} 
				
			//duskTimeBegin to duskTimeMid to duskTimeEnd 
			else if (part > preDuskTimeBegin && part < postDuskTimeEnd) {

				//from moon to post dusk
				if (part > preDuskTimeBegin && part < duskTimeBegin) {
					// Dusk reuses the dawn steps in reverse: for example, part 0.675 gives t = 0.5
					// and calls updatePostDawn(0.5), halfway between the day and post-dawn-begin
					// keyframes.
					float partOfTimePeriod = (part - preDuskTimeBegin) / ((duskTimeBegin - preDuskTimeBegin));

					updatePostDawn (1 - partOfTimePeriod);
				} 
				//post dusk to second half of dawn
				else if (part >= duskTimeBegin && part < duskTimeMid) {
					float partOfTimePeriod = (part - duskTimeBegin) / ((duskTimeMid - duskTimeBegin));

					updateSecondHalfOfDawn (1 - partOfTimePeriod);
				} 
				//second half of dawn to first half of dawn
				else if (part >= duskTimeMid && part < duskTimeEnd) {

					// Stars restart on the first frame at or past duskTimeMid, the point from
					// which setStars plays them instead of clearing them.
					if (part == duskTimeMid || lastPart < duskTimeMid) {
						setStars ();
					}

					float partOfTimePeriod = (part - duskTimeMid) / ((duskTimeEnd - duskTimeMid));

					updateFirstHalfOfDawn (1 - partOfTimePeriod);

				} 
				//first half of dawn to pre dawn
				else {
					float partOfTimePeriod = (part - duskTimeEnd) / ((postDuskTimeEnd - duskTimeEnd));

					updatePreDawn (1 - partOfTimePeriod);
				}

				//set mood objects as active if it is the beginning of night
				if (part == preDuskTimeBegin || lastPart < preDuskTimeBegin) {
					setMoonActive (true);
				}

			} 

			//postDawnTimeEnd to preDuskTimeBegin
			else if (part >= postDawnTimeEnd && part <= preDuskTimeBegin) {
				// Example with the defaults: part 0.425 gives t = (0.425 - 0.35) / 0.3 = 0.25,
				// which the first half maps to 0.5 of the way from day-begin to day-middle. The
				// middle colors peak at t 0.5 and then blend back.
				float partOfTimePeriod = (part - postDawnTimeEnd) / ((preDuskTimeBegin - postDawnTimeEnd));

				//lerping two sky colors
				if (partOfTimePeriod < 0.5f) {
					setSkyGradient (Color.Lerp (sky_dayBeginColorTop, sky_dayMiddleColorTop, partOfTimePeriod / 0.5f), Color.Lerp (sky_dayBeginColorBottom, sky_dayMiddleColorBottom, partOfTimePeriod / 0.5f));

					//platform ambient color
					setPlatformAmbientColor (Color.Lerp (platformAmbient_dayBeginColor, platformAmbient_dayMiddleColor, partOfTimePeriod / 0.5f));

					SetSunTextureColor (Color.Lerp (sunTexture_dayBeginEndColor, sunTexture_dayMiddleColor, partOfTimePeriod / 0.5f));
				} else {
					setSkyGradient (Color.Lerp (sky_dayMiddleColorTop, sky_dayBeginColorTop, (partOfTimePeriod - 0.5f) / 0.5f), Color.Lerp (sky_dayMiddleColorBottom, sky_dayBeginColorBottom, (partOfTimePeriod - 0.5f) / 0.5f));

					//platform ambient color
					setPlatformAmbientColor (Color.Lerp (platformAmbient_dayMiddleColor, platformAmbient_dayBeginColor, (partOfTimePeriod - 0.5f) / 0.5f));

					SetSunTextureColor (Color.Lerp (sunTexture_dayMiddleColor, sunTexture_dayBeginEndColor, (partOfTimePeriod - 0.5f) / 0.5f));
				}

				//bot stuff
				if (part == postDawnTimeEnd || lastPart < postDawnTimeEnd) {
					// Moon objects are hidden once, on the first frame of the day span.
					setMoonActive (false);
				}
			}

			//postDuskTimeEnd to preDawnTimeBegin
			else {
				//top stuff
				if (part == postDuskTimeEnd || lastPart < postDuskTimeEnd) {
					// This condition holds on the first night frame after dusk. It also holds in
					// the early part of the cycle, where lastPart stays below postDuskTimeEnd, so
					// the call repeats each frame until preDawnTimeBegin.
					setSunActive (false);
				}
			}
		}
	}
}
