using UnityEngine;
using Xunit;

public class SoundTests : WorldTest
{
	[Fact]
	public void CockpitSoundsFollowTheAircraftAndPlayTouchdownAndFlapsOnce()
	{
		Sounds2D sounds = WorldScene.CockpitSounds();
		AudioSource engine = sounds.soundList[0].audioSource, takeoff = sounds.soundList[1].audioSource;
		AudioSource touchdown = sounds.soundList[2].audioSource, flaps = sounds.soundList[3].audioSource;

		// SetCamInterior: the panel view (0) of an airborne aircraft at speed 50, flaps 1.
		sounds.SetParams(2, 5, 1, 0, 50f, 1.2f, true, 0, 1f, true);
		Assert.True(engine.isPlaying);
		Assert.Equal(0.6f, engine.volume, 4);
		Assert.Equal(1.2f, engine.pitch, 4);
		Assert.False(takeoff.isPlaying);
		Assert.Empty(touchdown.played);
		Assert.Empty(flaps.played);

		// Every frame from AirportControl: flaps to 2, then the touchdown.
		sounds.SetParams(2, 5, 2, 0, 50f, 1.2f, true, 0, 1f, false);
		sounds.SetParams(2, 5, 2, 0, 50f, 1.2f, true, 0, 1f, false);
		Assert.Single(flaps.played);
		sounds.SetParams(2, 13, 2, 0, 40f, 1.1f, false, 0, 1f, false);
		sounds.SetParams(2, 13, 2, 0, 40f, 1.1f, false, 0, 1f, false);
		Assert.Single(touchdown.played);
		Assert.True(takeoff.isPlaying);
		Assert.Equal(0.52f, engine.volume, 4);

		// PressedInternal: a window view (1) has its own curve.
		sounds.SetParams(2, 13, 2, 1, 40f, 1.1f, false, 0, 1f, false);
		Assert.Equal(0.26f, engine.volume, 4);
		sounds.SetParams(2, 13, 2, 1, 100f, 1.1f, false, 0, 1f, false);
		Assert.Equal(0.5f, engine.volume, 4);

		// Airborne again, then a belly landing (collapsed 3): no touchdown sound.
		sounds.SetParams(2, 5, 2, 1, 100f, 1.1f, true, 0, 1f, false);
		Assert.False(takeoff.isPlaying);
		sounds.SetParams(2, 5, 2, 1, 100f, 1.1f, false, 3, 1f, false);
		Assert.Single(touchdown.played);

		// Leaving the cockpit mutes everything.
		sounds.SetMute();
		Assert.False(engine.isPlaying);
		Assert.False(touchdown.isPlaying);
		Assert.False(flaps.isPlaying);
	}
}
