using UnityEngine;
using Xunit;

/// <summary>Job 29: traps, in the level the start builds.</summary>
public class TrapsTests : EngineTest
{
	static bool TrapsIgnorePlayer() { return Physics.GetIgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("CollisionTraps")); }

	[Fact]
	public void SpikesRiseEachCycleAndHurtThePlayerOrKillAnEnemyOnlyWhileRising()
	{
		PlayerController player = EnemyTests.Level();
		// Spikes under the floor where the player stands, and more 4 m away: they rise 1 m after 2.5 s, every 5.5 s.
		SpikesTrap spikes = PropsTests.Box<SpikesTrap>("Spikes", new Vector3(0, -1.2f, 0), false, typeof(SpikesTrapCollisionController));
		SpikesTrap more = PropsTests.Box<SpikesTrap>("MoreSpikes", new Vector3(4, -1.2f, 0), false, typeof(SpikesTrapCollisionController));
		AIPatrolController enemy = EnemyTests.Enemy(false, new Vector3(4, 0, 5));
		foreach (Component c in new Component[] { spikes, more, enemy }) c.gameObject.SetActive(true);
		Host.Run(2.5f);
		Assert.Equal(100, player.combat.health);
		Host.Run(0.3f);
		Assert.True(spikes.makesHurt);
		Assert.Equal(99, player.combat.health);
		Assert.True(TrapsIgnorePlayer());
		// Up, they are harmless: an enemy stepping onto them is not hurt, nor as they sink.
		Host.Run(0.4f);
		Assert.False(more.makesHurt);
		enemy.transform.position = new Vector3(4, 0, 0);
		Host.Run(2.4f);
		Assert.Equal(-1.2f, more.transform.position.y, 3);
		Assert.Equal(20, enemy.combat.health);
		// Rising under it next time kills it.
		Host.Run(3.1f);
		Assert.Equal(EAIState.eSTATE_DYING, enemy.currentState);
		Assert.Empty(errors);
	}

	[Fact]
	public void AThorFistHurtsOnlyWhileItStrikes()
	{
		PlayerController player = EnemyTests.Level();
		ThorFistTrap fist = EnemyTests.Inactive<ThorFistTrap>("Fist", new Vector3(0, 3, 0));
		fist.origin = PropsTests.Mark("Up", new Vector3(0, 3, 0)).gameObject;
		fist.destination = PropsTests.Mark("Down", Vector3.zero).gameObject;
		fist.initialDelay = 1;
		GameObject knuckles = Make("Knuckles", typeof(BoxCollider), typeof(ThorFistTrapCollisionController));
		knuckles.transform.parent = fist.transform;
		knuckles.transform.localPosition = Vector3.zero;
		AIPatrolController enemy = EnemyTests.Enemy(false, new Vector3(4, 0, 5));
		fist.gameObject.SetActive(true);
		enemy.gameObject.SetActive(true);
		// After its own delay and the strike's, it comes down on the player over 0.75 s.
		Host.Run(1.4f);
		Assert.Equal(100, player.combat.health);
		Host.Run(0.9f);
		Assert.Equal(99, player.combat.health);
		Assert.False(fist.makesHurt);
		// At rest on the floor it doesn't hurt an enemy that walks into it; its next strike does.
		enemy.transform.position = new Vector3(0.6f, 0, 0);
		Host.Run(1);
		Assert.Equal(20, enemy.combat.health);
		Host.Run(5);
		Assert.Equal(EAIState.eSTATE_DYING, enemy.currentState);
		Assert.Empty(errors);
	}

	[Fact]
	public void FlamesBurnInTheirOnPhaseDangerousThingsHurtOnTouchAndAnEnemyBombExplodesAfterLanding()
	{
		PlayerController player = EnemyTests.Level();
		FlamesTrap flames = EnemyTests.Inactive<FlamesTrap>("Flames", new Vector3(0, 0, -3));
		flames.gameObject.AddComponent<ParticleEmitter>();
		flames.leakActionSource = flames.gameObject.AddComponent<AudioSource>();
		flames.leakLoopSource = flames.gameObject.AddComponent<AudioSource>();
		DangerousObject danger = PropsTests.Box<DangerousObject>("Danger", new Vector3(4, 0, 0), false);
		flames.gameObject.SetActive(true);
		danger.gameObject.SetActive(true);
		Host.Run(3.4f);
		Assert.True(flames.particleEmitter.emit);
		Host.Run(0.2f);
		Assert.False(flames.particleEmitter.emit);
		Host.Run(1.5f);
		Assert.True(flames.particleEmitter.emit);
		// Its particles reaching the player are reported by the engine (none fly here: sent as it would).
		player.SendMessage("OnParticleCollision", flames.gameObject);
		Assert.Equal(90, player.combat.health);
		flames.TurnOff();
		Host.Run(2.5f);
		Assert.False(flames.particleEmitter.emit);

		danger.TurnOff();
		player.transform.position = new Vector3(4, 0, 0);
		Host.Run(0.2f);
		Assert.Equal(90, player.combat.health);
		danger.TurnOn();
		Host.Run(0.2f);
		Assert.Equal(88, player.combat.health);

		// A bomb dropped by an enemy arms on landing and goes off 9.5 s later, then clears itself away.
		EnemyBombController bomb = EnemyTests.Inactive<EnemyBombController>("EnemyBomb", new Vector3(4, 0.3f, 1.5f));
		bomb.gameObject.AddComponent<SphereCollider>();
		bomb.gameObject.AddComponent<Rigidbody>();
		bomb.gameObject.AddComponent<RotateOverAxis>();
		bomb.explosionParticles = new GameObject("Blast");
		AIPatrolController enemy = EnemyTests.Enemy(false, new Vector3(5, 0, 3));
		bomb.gameObject.SetActive(true);
		enemy.gameObject.SetActive(true);
		Host.Run(9.4f);
		Assert.Equal(88, player.combat.health);
		Host.Run(0.2f);
		Assert.Equal(86, player.combat.health);
		Assert.Equal(18, enemy.combat.health);
		Host.Run(1.1f);
		Assert.False(bomb);
		Assert.Empty(errors);
	}
}
