/*
 * Checks the splash timeline: the logo animator's On flag turns on between 0.28 s and 0.32 s and
 * off between 0.88 s and 0.92 s, and the Menu scene replaces Logo between 1.88 s and 1.92 s.
 */
using UnityEngine;
using Xunit;

public class SplashTests : SceneTest
{
	public SplashTests() : base("Logo") { }

	[Fact]
	public void SplashAnimatesTheLogoThenLoadsTheMenu()
	{
		var logo = Make("logo");
		var anim = logo.AddComponent<Animator>();
		Make("LogoSrc").AddComponent<LogoSrc>().logo = logo;

		Host.Run(0.28f);
		Assert.False(anim.GetBool("On"));
		Host.Run(0.04f);
		Assert.True(anim.GetBool("On"));
		Host.Run(0.56f);
		Assert.True(anim.GetBool("On"));
		Host.Run(0.04f);
		Assert.False(anim.GetBool("On"));
		Host.Run(0.96f);
		Assert.Equal("Logo", ActiveScene);
		Host.Run(0.04f);
		Assert.Equal("Menu", ActiveScene);
		Assert.Empty(Host.Errors);
	}
}
