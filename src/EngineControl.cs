/*
 * Coordinates a set of EngineData components as one aircraft power plant. StartEngines and
 * ShutdownEngines set an index that Update walks through the engines one at a time. Each engine
 * starts only after the previous one reaches full rotation, and each shutdown waits 3 seconds
 * after the engine falls below full rotation. SetSpeed sets a target that Update reaches at one
 * unit per second and pushes to every engine together with the flight flag. BlowEngine picks one
 * engine for the failure effects and FireEngine reuses it.
 */
using UnityEngine;

public class EngineControl : MonoBehaviour
{
	public EngineData[] engines;

	private int engineStart = -1;
	private int engineShutdown = -1;
	private float engineTimer;
	private float maxSpeed = 5f;
	/// <summary>
	/// Set by BlowEngine so ReverseEngine does nothing until SetEngines or StartEngines clears it.
	/// </summary>
	private bool noReverse;
	private float currentSpeed;
	private float engineSpeed;
	private int engineBlowed;
	private bool onFlight;
	private bool flightStatus;

	private void Update()
	{
		if (!MainVars.GamePaused)
		{
			if (engineShutdown >= 0)
			{
				if (engines[engineShutdown].IsRunning())
				{
					engines[engineShutdown].ShutdownEngine();
				}
				else
				{
					engineTimer += Time.deltaTime;
					// The 3-second wait starts once IsRunning turns false, that is as soon as the
					// engine drops below full rotation, not when it fully stops.
					if (engineTimer > 3f)
					{
						engineShutdown++;
						engineTimer = 0;
						if (engineShutdown >= engines.Length)
						{
							engineShutdown = -1;
						}
					}
				}
			}

			if (engineStart >= 0)
			{
				if (!engines[engineStart].IsRunning())
				{
					// StartEngine sets rotation to 10, so IsStarted becomes true and the call is
					// made only once per engine.
					if (!engines[engineStart].IsStarted())
					{
						engines[engineStart].StartEngine();
					}
				}
				else
				{
					engineStart++;
					if (engineStart >= engines.Length)
					{
						engineStart = -1;
					}
				}
			}

			// Also runs when only the flight flag changed, so engines learn of takeoff or landing
			// even at a steady speed.
			if ((Mathf.Abs(currentSpeed - engineSpeed) > 0f) || (onFlight != flightStatus))
			{
				if (currentSpeed < engineSpeed)
				{
					currentSpeed += Time.deltaTime;
					if (currentSpeed > engineSpeed)
					{
						currentSpeed = engineSpeed;
					}
				}
				else
				{
					currentSpeed -= Time.deltaTime;
					if (currentSpeed < engineSpeed)
					{
						currentSpeed = engineSpeed;
					}
				}
				flightStatus = onFlight;
				for (int i = 0; i < engines.Length; i++)
				{
					engines[i].SetSpeed(currentSpeed, onFlight);
				}
			}
		}
	}

	public void SetEngines(bool isOn)
	{
		noReverse = false;
		for (int i = 0; i < engines.Length; i++)
		{
			engines[i].SetEngine(isOn);
		}
	}

	public void SetColors(float tColor)
	{
		for (int i = 0; i < engines.Length; i++)
		{
			engines[i].SetColors(tColor);
		}
	}

	public void StartEngines()
	{
		engineStart = 0;
		engineTimer = 0f;
		noReverse = false;
	}

	public void ShutdownEngines()
	{
		engineShutdown = 0;
		engineTimer = 0f;
		for (int i = 0; i < engines.Length; i++)
		{
			engines[i].StopSpray();
		}
	}

	public void ReverseEngine()
	{
		if (!noReverse)
		{
			for (int i = 0; i < engines.Length; i++)
			{
				engines[i].SetReverse();
			}
		}
	}

	public void SparkPlay()
	{
		for (int i = 0; i < engines.Length; i++)
		{
			engines[i].SparkPlay();
		}
	}

	public void SparkStop()
	{
		for (int i = 0; i < engines.Length; i++)
		{
			engines[i].SparkStop();
		}
	}

	public void BlowEngine()
	{
		// Expects at least one engine; the chosen index is kept so FireEngine sets the same engine
		// on fire.
		engineBlowed = Random.Range(0, engines.Length);
		noReverse = true;
		engines[engineBlowed].BlowEngine();
		for (int i = 0; i < engines.Length; i++)
		{
			engines[i].StopSpray();
		}
	}

	public void FireEngine()
	{
		engines[engineBlowed].FireEngine();
		for (int i = 0; i < engines.Length; i++)
		{
			engines[i].StopSpray();
		}
	}

	public void SoundStop()
	{
		for (int i = 0; i < engines.Length; i++)
		{
			engines[i].SoundStop();
		}
	}

	public void SetSpeed(float tCurSpeed, float tTgtSpeed, bool isFlight)
	{
		// Overshoots the target by its distance from the current speed, then clamps to between the
		// target and maxSpeed, with maxSpeed applied last. For example, current 2 and target 3
		// gives 4, current 4 and target 3 gives 3, and current 0 and target 4 gives 5.
		float tempSpeed = tTgtSpeed + (tTgtSpeed - tCurSpeed);
		if (tempSpeed < tTgtSpeed)
		{
			tempSpeed = tTgtSpeed;
		}
		if (tempSpeed > maxSpeed)
		{
			tempSpeed = maxSpeed;
		}
		engineSpeed = tempSpeed;
		onFlight = isFlight;
	}
}
