/*
 * Simulates one engine or rotor set: a rotation speed that spins up or down each frame and turns
 * the fan or rotor transforms. It also swaps low and high speed models at half speed and drives
 * start, run, shutdown, reverse and spark sounds plus smoke, fire and spray particles. SetEngine
 * must be called first, because it finds the child objects and computes maxGyro; until a fan or
 * rotor is found, Update does nothing. StartEngine and ShutdownEngine only change engineState, and
 * Update performs the gradual change. SetSpeed and SetReverse decide when the spray plays.
 */
using UnityEngine;

public class EngineData : MonoBehaviour
{
	public GameObject lowTexture;
	public GameObject hiTexture;
	public GameObject lowRotor;
	public GameObject hiRotor;
	public AudioSource runAudio;
	public AudioSource startAudio;
	public AudioSource shutAudio;
	public AudioSource blowAudio;
	public AudioSource reverseAudio;
	public AudioSource sparkAudio;

	public float runFactor;
	/// <summary>
	/// Converted in SetEngine to degrees per second: 10000 RPM gives 10000 / 60 * 360 = 60000.
	/// </summary>
	public float maxRPM = 10000;
	public float speedFactor = 0.22f;
	public float runPitch = 1f;

	private float maxGyro;
	/// <summary>
	/// Current spin in degrees per second; IsRunning means it has reached maxGyro and IsStarted
	/// means it is above zero.
	/// </summary>
	private float rotation;
	private bool engineState;
	private ParticleSystem engineSmoke;
	private ParticleSystem engineFire;
	private ParticleSystem engineSpray;
	private GameObject engineFan;
	private GameObject mainRotor;
	private GameObject tailRotor;
	private float enginePos;
	private Animator engineReverse;
	private int currentTexture;
	private bool audioRun;
	private bool audioStart;
	private bool audioShut;
	private float currentVolume = 1f;
	/// <summary>
	/// Volume used while MainVars.isLoud is set; it defaults to 0.
	/// </summary>
	protected float minVolume;
	private bool isSpraying;
	private float reverseTimer;

	private void Update()
	{
		if (!MainVars.GamePaused)
		{
			if ((engineFan != null) || (mainRotor != null) || (tailRotor != null))
			{
				float dTime = Time.deltaTime;
				VolumeCheck();

				if (rotation > 0f)
				{
					// enginePos decreases and is wrapped back into 0 to 360 each frame, so
					// rotation is applied in the negative direction.
					enginePos -= rotation * dTime;
					if (enginePos < 0f)
					{
						enginePos += 360f;
					}
					if (enginePos >= 360f)
					{
						enginePos -= 360f;
					}
					if (engineFan != null)
					{
						engineFan.transform.localEulerAngles = new Vector3(0f, 0f, enginePos);
					}
					if (mainRotor != null)
					{
						mainRotor.transform.localEulerAngles = new Vector3(0f, enginePos, 0f);
					}
					if (tailRotor != null)
					{
						tailRotor.transform.localEulerAngles = new Vector3(enginePos, 0f, 0f);
					}
				}

				if (engineState && (rotation < maxGyro))
				{
					// Spin-up is multiplicative, about e-fold per second, so it needs a nonzero
					// start; StartEngine supplies 10. At 60 frames per second, going from 10 to
					// 60000 takes roughly 9 seconds.
					float gtoRot = 1f + (1f * dTime);
					if (gtoRot > 4f)
					{
						gtoRot = 4f;
					}
					rotation *= gtoRot;
					if (rotation > maxGyro)
					{
						rotation = maxGyro;
					}
					// Run sound starts at 70 percent of full speed while spinning up, but stops
					// only below 80 percent while spinning down.
					if ((rotation > (maxGyro * 0.7f)) && !audioRun && (runAudio != null))
					{
						audioRun = true;
						runAudio.Play();
					}
					if (!audioStart && (startAudio != null))
					{
						audioStart = true;
						startAudio.Play();
					}
				}
				else if (!engineState && (rotation > 0f))
				{
					// Spin-down roughly halves rotation about every 1.4 seconds and snaps to zero
					// below 10, so IsStarted becomes false.
					float stoRot = 1f - (0.5f * dTime);
					if (stoRot < 0.1f)
					{
						stoRot = 0.1f;
					}
					rotation *= stoRot;
					if (rotation < 10f)
					{
						rotation = 0;
					}
					if (audioRun && (runAudio != null) && (rotation < (maxGyro * 0.8f)))
					{
						audioRun = false;
						runAudio.Stop();
						if (engineSmoke != null)
						{
							engineSmoke.Stop();
						}
					}
					if (!audioShut && (shutAudio != null))
					{
						audioShut = true;
						shutAudio.Play();
					}
				}

				// Swaps models when rotation crosses half of maxGyro in either direction;
				// lowTexture and hiTexture must be assigned because they are not null-checked.
				if (((currentTexture == 0) && (rotation >= (maxGyro * 0.5f))) || ((currentTexture == 1) && (rotation < (maxGyro * 0.5f))))
				{
					if (currentTexture == 0)
					{
						currentTexture = 1;
					}
					else
					{
						currentTexture = 0;
					}
					lowTexture.SetActive(currentTexture == 0);
					hiTexture.SetActive(currentTexture == 1);
					if (lowRotor != null)
					{
						lowRotor.SetActive(currentTexture == 0);
					}
					if (hiRotor != null)
					{
						hiRotor.SetActive(currentTexture == 1);
					}
				}

				// Ranges from 0 to 1 because rotation is capped at maxGyro.
				runFactor = (rotation / maxGyro);
				// After SetReverse the spray keeps playing for 10 seconds and then stops here,
				// unless StopSpray ends it sooner.
				if (reverseTimer > 0f)
				{
					reverseTimer -= Time.deltaTime;
					if (reverseTimer <= 0f)
					{
						reverseTimer = 0f;
						if (isSpraying)
						{
							isSpraying = false;
							if (engineSpray != null)
							{
								engineSpray.Stop();
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// true puts the engine straight at full speed with the run sound playing; false leaves it
	/// stopped. The child lookups run again on every call.
	/// </summary>
	public void SetEngine(bool engState)
	{
		GetObjects();
		maxGyro = maxRPM / 60f * 360f;
		audioRun = false;
		audioStart = false;
		audioShut = false;

		if (engState)
		{
			currentTexture = 1;
			lowTexture.SetActive(false);
			hiTexture.SetActive(true);
			if (lowRotor != null)
			{
				lowRotor.SetActive(false);
			}
			if (hiRotor != null)
			{
				hiRotor.SetActive(true);
			}
			audioRun = true;
			rotation = maxGyro;
			engineState = true;
			if (runAudio != null)
			{
				runAudio.Play();
			}
		}
		else
		{
			currentTexture = 0;
			lowTexture.SetActive(true);
			hiTexture.SetActive(false);
			if (lowRotor != null)
			{
				lowRotor.SetActive(true);
			}
			if (hiRotor != null)
			{
				hiRotor.SetActive(false);
			}
			rotation = 0f;
			engineState = false;
		}
	}

	public void ShutdownEngine()
	{
		engineState = false;
		audioStart = false;
		audioShut = false;
	}

	public void StartEngine()
	{
		engineState = true;
		audioRun = false;
		audioStart = false;
		audioShut = false;
		rotation = 10f;
	}

	public void SetReverse()
	{
		reverseTimer = 10f;
		isSpraying = MainVars.aircraftSpray;
		if (reverseAudio != null)
		{
			reverseAudio.Play();
		}
		if (engineReverse != null)
		{
			engineReverse.SetTrigger("Open");
		}
		if ((engineSpray != null) && isSpraying)
		{
			engineSpray.Play();
		}
	}

	public void StopSpray()
	{
		if (isSpraying)
		{
			reverseTimer = 0;
			isSpraying = false;
			if (engineSpray != null)
			{
				engineSpray.Stop();
			}
		}
	}

	public void BlowEngine()
	{
		if (engineSmoke != null)
		{
			engineSmoke.Play();
		}
		if (blowAudio != null)
		{
			blowAudio.Play();
		}
	}

	public void FireEngine()
	{
		if (engineFire != null)
		{
			engineFire.Play();
		}
	}

	public void SoundStop()
	{
		if (runAudio != null)
		{
			runAudio.Stop();
		}
		if (startAudio != null)
		{
			startAudio.Stop();
		}
		if (blowAudio != null)
		{
			blowAudio.Stop();
		}
		if (reverseAudio != null)
		{
			reverseAudio.Stop();
		}
	}

	public bool IsRunning()
	{
		return rotation >= maxGyro;
	}

	public bool IsStarted()
	{
		return rotation > 0f;
	}

	public void SetColors(float tColor)
	{
		if (engineSpray != null)
		{
			float color = tColor;
			ParticleSystem.MainModule module = engineSpray.main;
			Color tempColor = module.startColor.color;
			// Sets the spray to a grey at half the given level, keeping the original alpha; for
			// example, 1 gives 0.5 on each channel.
			color *= 0.5f;
			tempColor.r = color;
			tempColor.g = color;
			tempColor.b = color;
			module.startColor = tempColor;
		}
	}

	public void SetSpeed(float tSpd, bool isFlight)
	{
		// Pitch rises linearly with speed; with speedFactor 0.22, a speed of 5 gives 1 + 5 * 0.055
		// = 1.275.
		runPitch = 1f + tSpd * (speedFactor / 4f);
		if ((runAudio != null) && (speedFactor > 0f))
		{
			runAudio.pitch = runPitch;
		}
		// On the ground with spray enabled, spray starts at speed 4.8 or more. It stops below 4.8
		// only once any reverse timer has ended, and it also stops in flight or when spray is
		// turned off.
		if ((tSpd >= 4.8f) && MainVars.aircraftSpray && !isSpraying && !isFlight)
		{
			isSpraying = true;
			if (engineSpray != null)
			{
				engineSpray.Play();
			}
		}
		else if (!isFlight && MainVars.aircraftSpray && ((tSpd < 4.8f) && (reverseTimer <= 0f)))
		{
			if (isSpraying)
			{
				isSpraying = false;
				if (engineSpray != null)
				{
					engineSpray.Stop();
				}
			}
		}
		else
		{
			if ((isFlight || !MainVars.aircraftSpray) && isSpraying)
			{
				isSpraying = false;
				if (engineSpray != null)
				{
					engineSpray.Stop();
				}
			}
		}
	}

	public void SparkPlay()
	{
		if (sparkAudio != null)
		{
			sparkAudio.Play();
		}
	}

	public void SparkStop()
	{
		if (sparkAudio != null)
		{
			sparkAudio.Stop();
		}
	}

	private void GetObjects()
	{
		GetFan();
		GetRotor();
		GetSmoke();
		GetSpray();
		GetReverse();
	}

	private void GetRotor()
	{
		Component mainObject = gameObject.transform.Find("MainRotor");
		Component tailObject = gameObject.transform.Find("TailRotor");

		if (mainObject != null)
		{
			mainRotor = mainObject.gameObject;
		}
		if (tailObject != null)
		{
			tailRotor = tailObject.gameObject;
		}
	}

	private void GetFan()
	{
		Component fanObject = gameObject.transform.Find("Fan");
		if (fanObject != null)
		{
			engineFan = fanObject.gameObject;
		}
	}

	private void GetSmoke()
	{
		Component smokeObject = gameObject.transform.Find("Smoke");
		if (smokeObject != null)
		{
			Component smokeBlowObject = smokeObject.gameObject.transform.Find("EngineSmoke");
			Component smokeFireObject = smokeObject.gameObject.transform.Find("EngineFire");
			if (smokeBlowObject != null)
			{
				engineSmoke = smokeBlowObject.gameObject.GetComponent<ParticleSystem>();
			}
			if (smokeFireObject != null)
			{
				engineFire = smokeFireObject.gameObject.GetComponent<ParticleSystem>();
			}
		}
	}

	private void GetSpray()
	{
		Component sprayObject = gameObject.transform.Find("EngineSpray");
		if (sprayObject != null)
		{
			engineSpray = sprayObject.gameObject.GetComponent<ParticleSystem>();
		}
	}

	private void GetReverse()
	{
		Component reverseObject = gameObject.transform.Find("Reverse");
		if (reverseObject != null)
		{
			engineReverse = reverseObject.GetComponent<Animator>();
		}
	}

	private void VolumeCheck()
	{
		float effVol = 1f;
		if (MainVars.isLoud)
		{
			effVol = minVolume;
		}
		// Writes volumes only when the wanted level changes; blowAudio is left at its own volume.
		if (Mathf.Abs(effVol - currentVolume) > 0f)
		{
			currentVolume = effVol;
			if (runAudio != null)
			{
				runAudio.volume = effVol;
			}
			if (startAudio != null)
			{
				startAudio.volume = effVol;
			}
			if (shutAudio != null)
			{
				shutAudio.volume = effVol;
			}
			if (reverseAudio != null)
			{
				reverseAudio.volume = effVol;
			}
			if (sparkAudio != null)
			{
				sparkAudio.volume = effVol;
			}
		}
	}
}
