/*
 * Checks that an AudioSfx entry tied to an animator parameter creates a single "SfxAuto" audio
 * object, with its clip and volume, once the parameter holds the entry's value. It also checks
 * that the sound does not start again while the clip plays, and that nothing plays when the value
 * does not match. Build wires one Bool entry for "Fire" on a "PlayerA(Clone)" animator.
 */
using UnityEngine;
using Xunit;

public class SoundTests : SceneTest
{
	AudioSfx Build(out Animator anim)
	{
		anim = Make("PlayerA(Clone)").AddComponent<Animator>();
		var sfx = Make("Sfx").AddComponent<AudioSfx>();
		sfx.sfx = new[] { new SfxStruct { type = AudioSfx.TVarTipo.Bool, parameter = "Fire", value = "true", delay = 0.2f, sfx = SfxData.TSFX_File.Pistola, volume = 0.5f, pitch = 1f } };
		return sfx;
	}

	[Fact]
	public void AnimatorParameterPlaysItsSoundOnceAfterTheDelay()
	{
		Build(out var anim);
		anim.SetBool("Fire", true);
		// No SfxAuto exists after 2.1 s; one exists by 2.3 s.
		Host.Run(2.1f);
		Assert.Null(GameObject.Find("SfxAuto"));
		Host.Run(0.2f);
		var aud = GameObject.Find("SfxAuto").GetComponent<AudioSource>();
		Assert.Equal("Sfx/Pistola", aud.clip.name);
		Assert.True(aud.isPlaying);
		Assert.Equal(0.5f, aud.volume);
		// while the clip plays the same parameter does not start it again
		Host.Run(0.5f);
		// Counting by name among untagged objects shows exactly one SfxAuto, 0.5 s after it
		// appeared.
		Assert.Single(GameObject.FindGameObjectsWithTag("Untagged"), g => g.name == "SfxAuto");
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AParameterThatDoesNotHoldTheValuePlaysNothing()
	{
		Build(out var anim);
		anim.SetBool("Fire", false);
		Host.Run(3f);
		Assert.Null(GameObject.Find("SfxAuto"));
	}
}
