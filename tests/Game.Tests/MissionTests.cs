using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace GameTests;

using Assert = Xunit.Assert;

public class MissionTests
{
	readonly ITestOutputHelper output;
	public MissionTests(ITestOutputHelper o) { output = o; }

	[Fact]
	public void Explore()
	{
		TestGame.Fresh();
		EngineHost.LoadScene("Intro");
		Assert.True(TestGame.Until(() => TestGame.Loaded("PlayerEngine")));
		Program.Play("click");
		Program.Wait(6f);
		Program.Play("press fireButton");
		Program.Wait(2f);
		Program.Play("release fireButton");
		output.WriteLine("kills " + SessionData.instance.kill_human + " heads " + SessionData.instance.headshots_total + " wave " + EnemiesManager.Instance.CurrentWaveNumber);
		Camera cam = Camera.main;
		output.WriteLine("cam " + cam.transform.position + " fwd " + cam.transform.forward + " fov " + cam.fov + " screen " + Screen.width + "x" + Screen.height);
		output.WriteLine("player " + PlayerBehaviour.m_Instance.transform.position + " pos " + PlayerEngineBehaviour.Instance.CurrentPositionID);
		foreach (EnemyInstance e in EnemiesManager.Instance.ActiveEnemies)
		{
			output.WriteLine("enemy " + e.name + " " + e.transform.position + " dead " + e.IsDead() + " screen " + cam.WorldToScreenPoint(e.transform.position + Vector3.up * 1.5f));
			foreach (Transform c in e.GetComponentsInChildren<Transform>()) output.WriteLine("  tr " + c.name + " " + c.position + " " + c.localPosition + " " + c.localEulerAngles);
			foreach (Collider c in e.GetComponentsInChildren<Collider>()) output.WriteLine("  col " + c.name + " " + c.transform.position + " layer " + c.gameObject.layer + " en " + c.enabled + " " + c.gameObject.active);
		}
	}
}
