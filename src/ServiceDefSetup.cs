/*
 * Base for defence setup services: it holds the scene, HUD and game, and each service must supply
 * teardown and game-info hooks.
 */
using UnityEngine;

public abstract class ServiceDefSetup
{
	protected SceneRtsGameDefenceSetup mScene;
	protected RtsHudDefenceSetup mHud;
	protected RtsGameDefenceSetup mGame;

	public abstract void UnInit();
	public abstract void OnGameInfoInit();

	public ServiceDefSetup(SceneRtsGameDefenceSetup scene, RtsGameDefenceSetup game, RtsHudDefenceSetup hud)
	{
		mScene = scene;
		mHud = hud;
		mGame = game;
	}
}
