/*
 * Spawns and expires tap-to-collect buffs during play. Initialize counts BUFF_SPAWN blocks on the
 * current map as the cap on live buffs and restarts a loop that, once the stage reaches the
 * configured limit, waits a random number of seconds and tries to spawn one. A spawn picks a buff
 * by weighted probability, skipping ad buffs when no video ad can be shown and buffs whose type is
 * already active. Update ages the entries and drops ended ones, one per frame. HasBuffType checks
 * both running active skills and this list, so a click buff is not added on top of the matching
 * skill.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ClickBuffManager : MonoBehaviour
{
	private static ClickBuffManager _instance;
	/// <summary>
	/// Lazily creates a GameObject hosting the component on first access; later accesses return
	/// that same instance.
	/// </summary>
	public static ClickBuffManager Instance
	{
		get
		{
			if (_instance == null)
			{
				var container = new GameObject("ClickBuffManagerContainer");
				_instance = container.AddComponent<ClickBuffManager>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Live buffs, each with a seq unique within this manager; Update removes an entry once its
	/// state is NONE.
	/// </summary>
	public List<UserClickBuffInfo> _lstUserClickBuffInfo = new List<UserClickBuffInfo>();
	private int _maxBuff;

	public void Initialize()
	{
		// Reset before counting so repeated calls don't accumulate; a map with no BUFF_SPAWN
		// blocks yields 0, and SpawnClickBuff then adds nothing.
		_maxBuff = 0;

		foreach (var block in GameGlobal.Instance._gameScene._map._lstBlock)
		{
			if (block._blockInfo.type != BLOCK_TYPE.BUFF_SPAWN)
			{
				continue;
			}

			++_maxBuff;
		}

		StopCoroutine("Co_WaitAndSpawn");
		StartCoroutine("Co_WaitAndSpawn");
	}

	IEnumerator Co_WaitAndSpawn()
	{
		ClickBuffDataInfo info = DataManager.Instance._clickBuffDataInfo;

		while (true)
		{
			// Until the current stage reaches stageLimit the loop polls every frame without
			// waiting; for example, stageLimit 5 at stage 3 just keeps yielding.
			if (info.stageLimit > GameGlobal.Instance._ingameData._curStage)
			{
				yield return null;
				continue;
			}

			// The wait is drawn between the configured min and max respawn times and is a whole
			// number of seconds.
			int waitSec = util.Random(info.respawnTimeMinLimit, info.respawnTimeMaxLimit);
			yield return new WaitForSeconds(waitSec);

			SpawnClickBuff();
		}
	}

	void Update()
	{
		// Only one entry is removed per frame: willRemoveSeq keeps the last ended seq, so several
		// entries ending together leave over successive frames. Removal waits until after the loop
		// because changing the list during foreach would throw.
		long willRemoveSeq = 0;
		foreach (UserClickBuffInfo uinfo in _lstUserClickBuffInfo)
		{
			// WAIT_CLICK entries end after remainTime from the data table, ON_BUFF ones after
			// their own duration; entries in other states, such as SPAWN, are only aged here.
			uinfo.elapsed += Time.deltaTime;
			if (uinfo.state == USER_CLICK_BUFF_STATE.ON_BUFF)
			{
				if (uinfo.elapsed >= uinfo.info.duration)
				{
					uinfo.SetState(USER_CLICK_BUFF_STATE.NONE);
					willRemoveSeq = uinfo.seq;
				}
			}
			else if (uinfo.state == USER_CLICK_BUFF_STATE.WAIT_CLICK)
			{
				if (uinfo.elapsed >= DataManager.Instance._clickBuffDataInfo.remainTime)
				{
					uinfo.SetState(USER_CLICK_BUFF_STATE.NONE);
					willRemoveSeq = uinfo.seq;
				}
			}
			else if (uinfo.state == USER_CLICK_BUFF_STATE.NONE)
			{
				willRemoveSeq = uinfo.seq;
			}
		}

		if (willRemoveSeq != 0)
		{
			int index = _lstUserClickBuffInfo.FindIndex(x => x.seq == willRemoveSeq);
			if (index != -1)
			{
				_lstUserClickBuffInfo.RemoveAt(index);
			}
		}
	}

	/// <summary>
	/// _seq starts at 0 and is incremented before use, so the first seq is 1 and 0 in Update means
	/// nothing to remove.
	/// </summary>
	private long _seq;
	private void SpawnClickBuff()
	{
		// The cap counts every live entry, including fusion buffs added by AddFusionBuff.
		if (_lstUserClickBuffInfo.Count >= _maxBuff)
		{
			return;
		}

		ClickBuffInfo clickBuffInfo = GetRandomClickBuffInfo();
		if (clickBuffInfo == null)
		{
			return;
		}

		UserClickBuffInfo userClickBuffInfo = new UserClickBuffInfo();
		_seq++;
		userClickBuffInfo.info = clickBuffInfo;
		userClickBuffInfo.seq = _seq;
		userClickBuffInfo.elapsed = 0f;
		_lstUserClickBuffInfo.Add(userClickBuffInfo);

		userClickBuffInfo.SetState(USER_CLICK_BUFF_STATE.SPAWN);
	}

	/// <summary>
	/// Adds the buff with the given id directly in ON_BUFF state, with no spawn or click step;
	/// ignored while any FUSION entry is live, and not limited by _maxBuff.
	/// </summary>
	public void AddFusionBuff(int id)
	{
		if (_lstUserClickBuffInfo.FindIndex(x => x.info.type == CLICK_BUFF_TYPE.FUSION) != -1)
		{
			return;
		}

		UserClickBuffInfo userClickBuffInfo = new UserClickBuffInfo();
		_seq++;
		userClickBuffInfo.info = DataManager.Instance._lstClickBuffInfo.Find(x => x.id == id);
		userClickBuffInfo.seq = _seq;
		userClickBuffInfo.elapsed = 0f;
		_lstUserClickBuffInfo.Add(userClickBuffInfo);

		userClickBuffInfo.SetState(USER_CLICK_BUFF_STATE.ON_BUFF);
	}

	ClickBuffInfo GetRandomClickBuffInfo()
	{
		// Weighted pick: with probs 10, 30 and 60 the total is 100; a roll of 35 passes the first
		// entry (running sum 10) and stops at the second, whose running sum 40 is the first to
		// reach it.
		int total = 0; // 토탈 확률
		foreach (ClickBuffInfo info in DataManager.Instance._lstClickBuffInfo)
		{
			total += info.prob;
		}

		bool isAbleShowAnyVideoAd = AdManager.Instance.IsAbleShowAnyVideoAd();
		// Up to 100 rolls; a roll is rejected when it needs an ad that can't be shown or its type
		// is already active, and null comes back if all 100 are rejected.
		for (int i = 0; i < 100; ++i)
		{
			ClickBuffInfo info = null;
			int rand = util.Random(1, total); //확률 만큼 구간을 잡고 거기에 해당하는 번호를 가진 목록 고르기
			int t = 0; // 간격
			foreach (ClickBuffInfo cInfo in DataManager.Instance._lstClickBuffInfo)
			{
				t += cInfo.prob;
				if (t >= rand)
				{
					info = cInfo;
					break;
				}
			}

			if (info.isShowAd && !isAbleShowAnyVideoAd)
			{
				continue;
			}

			if (!HasBuffType(info.type))
			{
				return info;
			}
		}

		return null;
	}

	/// <summary>
	/// For the five skill-linked types, value holds an active skill id; the result is that skill's
	/// level value at the player's current skill level, or at max level for ad buffs. Other types
	/// give 0.
	/// </summary>
	public float GetValue(ClickBuffInfo clickBuffInfo)
	{
		switch (clickBuffInfo.type)
		{
			case CLICK_BUFF_TYPE.ATTACK_POWER_INCREASE:
			case CLICK_BUFF_TYPE.ATTACK_SPEED_INCRESE:
			case CLICK_BUFF_TYPE.CRITICAL_RATIO_INCREASE:
			case CLICK_BUFF_TYPE.CRITICAL_DAMAGE_INCREASE:
			case CLICK_BUFF_TYPE.FEVER_TIME:
				{
					int activeSkillId = (int)clickBuffInfo.value;
					int maxLevel = DataManager.Instance.GetActiveSkillMaxLevel(activeSkillId);
					ActiveSkill target = GameGlobal.Instance._ingameData._lstActiveSkill.Find(x => x._id == activeSkillId);
					int lv = clickBuffInfo.isShowAd ? maxLevel : target._level;
					WTLog.Log(string.Format("{0},{1}", activeSkillId, lv));
					ActiveSkillLevelInfo actLvInfo = DataManager.Instance.GetActiveSkillLevelInfo(activeSkillId, lv);
					return actLvInfo.value;
				}
		}
		return 0;
	}

	/// <summary>
	/// True when a same-kind active skill is PLAYING or a same-type click buff is already listed;
	/// FUSION checks only the list, and types not handled here give false.
	/// </summary>
	public bool HasBuffType(CLICK_BUFF_TYPE type)
	{
		switch (type)
		{
			case CLICK_BUFF_TYPE.ATTACK_POWER_INCREASE:
				{
					foreach (ActiveSkill activeSkill in GameGlobal.Instance._ingameData._lstActiveSkill)
					{
						if (activeSkill._state != ActiveSkill.STATE.PLAYING)
						{
							continue;
						}

						if (activeSkill._info.type != ACTIVE_SKILL_TYPE.ATTACK_POWER_INCREASE)
						{
							continue;
						}

						return true;
					}

					foreach (UserClickBuffInfo userClickBuffInfo in _lstUserClickBuffInfo)
					{
						if (userClickBuffInfo.info.type != CLICK_BUFF_TYPE.ATTACK_POWER_INCREASE)
						{
							continue;
						}

						return true;
					}
				}
				break;
			case CLICK_BUFF_TYPE.ATTACK_SPEED_INCRESE:
				{
					foreach (ActiveSkill activeSkill in GameGlobal.Instance._ingameData._lstActiveSkill)
					{
						if (activeSkill._state != ActiveSkill.STATE.PLAYING)
						{
							continue;
						}

						if (activeSkill._info.type != ACTIVE_SKILL_TYPE.ATTACK_SPEED_INCRESE)
						{
							continue;
						}

						return true;
					}

					foreach (UserClickBuffInfo userClickBuffInfo in _lstUserClickBuffInfo)
					{
						if (userClickBuffInfo.info.type != CLICK_BUFF_TYPE.ATTACK_SPEED_INCRESE)
						{
							continue;
						}

						return true;
					}
				}
				break;
			case CLICK_BUFF_TYPE.CRITICAL_RATIO_INCREASE:
				{
					foreach (ActiveSkill activeSkill in GameGlobal.Instance._ingameData._lstActiveSkill)
					{
						if (activeSkill._state != ActiveSkill.STATE.PLAYING)
						{
							continue;
						}

						if (activeSkill._info.type != ACTIVE_SKILL_TYPE.CRITICAL_RATIO_INCREASE)
						{
							continue;
						}

						return true;
					}

					foreach (UserClickBuffInfo userClickBuffInfo in _lstUserClickBuffInfo)
					{
						if (userClickBuffInfo.info.type != CLICK_BUFF_TYPE.CRITICAL_RATIO_INCREASE)
						{
							continue;
						}

						return true;
					}
				}
				break;
			case CLICK_BUFF_TYPE.CRITICAL_DAMAGE_INCREASE:
				{
					foreach (ActiveSkill activeSkill in GameGlobal.Instance._ingameData._lstActiveSkill)
					{
						if (activeSkill._state != ActiveSkill.STATE.PLAYING)
						{
							continue;
						}

						if (activeSkill._info.type != ACTIVE_SKILL_TYPE.CRITICAL_DAMAGE_INCREASE)
						{
							continue;
						}

						return true;
					}

					foreach (UserClickBuffInfo userClickBuffInfo in _lstUserClickBuffInfo)
					{
						if (userClickBuffInfo.info.type != CLICK_BUFF_TYPE.CRITICAL_DAMAGE_INCREASE)
						{
							continue;
						}

						return true;
					}
				}
				break;
			case CLICK_BUFF_TYPE.FEVER_TIME:
				{
					foreach (ActiveSkill activeSkill in GameGlobal.Instance._ingameData._lstActiveSkill)
					{
						if (activeSkill._state != ActiveSkill.STATE.PLAYING)
						{
							continue;
						}

						if (activeSkill._info.type != ACTIVE_SKILL_TYPE.FEVER_TIME)
						{
							continue;
						}

						return true;
					}

					foreach (UserClickBuffInfo userClickBuffInfo in _lstUserClickBuffInfo)
					{
						if (userClickBuffInfo.info.type != CLICK_BUFF_TYPE.FEVER_TIME)
						{
							continue;
						}

						return true;
					}
				}
				break;
			case CLICK_BUFF_TYPE.FUSION:
				{
					foreach (UserClickBuffInfo userClickBuffInfo in _lstUserClickBuffInfo)
					{
						if (userClickBuffInfo.info.type != CLICK_BUFF_TYPE.FUSION)
						{
							continue;
						}

						return true;
					}
				}
				break;
		}

		return false;
	}
}
