/*
 * Keeps one persistent on/off flag for each TYPE in PlayerPrefs, stored as 1 or 0. Initialize
 * subscribes a stage-clear handler that turns a flag on when any skill or artifact table entry
 * matches the current stage. Clear turns every flag off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class RedBallHelper
{
	public enum TYPE
	{
		ACTIVE_SKILL = 0,
		PASSIVE_SKILL,
		ARTIFACT,
	}

	private static bool _initialized = false;
	public static void Initialize()
	{
		// The static guard makes sure the stage-clear handler is added only once, however many
		// times Initialize is called.
		if (_initialized)
		{
			return;
		}
		_initialized = true;

		EH.ON_STAGE_CLEAR += stage =>
		{
			// The handler ignores its stage argument and compares against _curStage. Each loop
			// stops at its first match because one match is enough to set that flag.
			foreach (KeyValuePair<int, ActiveSkillInfo> activeSkillInfo in DataManager.Instance._dicActiveSkillInfo)
			{
				if (activeSkillInfo.Value.activeStage == GameGlobal.Instance._ingameData._curStage)
				{
					RedBallHelper.SetActiveRedBall(TYPE.ACTIVE_SKILL, true);
					break;
				}
			}
			foreach (KeyValuePair<int, PassiveSkillInfo> passiveSkillInfo in DataManager.Instance._dicPassiveSkillInfo)
			{
				if (passiveSkillInfo.Value.activeStage == GameGlobal.Instance._ingameData._curStage)
				{
					RedBallHelper.SetActiveRedBall(TYPE.PASSIVE_SKILL, true);
					break;
				}
			}
			foreach (KeyValuePair<int, ArtifactStageInfo> artifactStageInfo in DataManager.Instance._dicArtifactStageInfo)
			{
				if (artifactStageInfo.Value.stage == GameGlobal.Instance._ingameData._curStage)
				{
					RedBallHelper.SetActiveRedBall(TYPE.ARTIFACT, true);
					break;
				}
			}
		};
	}

	public static void Clear()
	{
		foreach (TYPE type in Enum.GetValues(typeof(TYPE)))
		{
			SetActiveRedBall(type, false);
		}
	}

	public static void SetActiveRedBall(TYPE type, bool flag)
	{
		string key = PlayerPrefabsKey.REDBALL(type);
		int value = flag ? 1 : 0;
		PlayerPrefs.SetInt(key, value);
	}

	public static bool GetActiveRedBall(TYPE type)
	{
		string key = PlayerPrefabsKey.REDBALL(type);
		// GetInt returns 0 for a key that has never been set, so an unset flag reads as false.
		return PlayerPrefs.GetInt(key) != 0;
	}
}
